/*
 * Builds a page that lists a vendor fee detail as editable rows, one section per fee type, and
 * saves the edits. Construction appends each row's view to rowContainer and its view model to
 * CurrentRows together, so both hold the same rows in the same order. Striping, saving and the add
 * button all work through CurrentRows. Save applies deletes and edits to the fee details, adds new
 * charges to the model, sends App.vendor to the server, then runs the caller's refresh action and
 * closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriRo.CustomControls;
using FenriRo.Enums;
using FenriRo.Pages.Base;
using FenriRo.PCL;
using FenriRo.ViewModels;
using FenriRo.Subviews.FeeEdit;
using Xamarin.Forms;
using FenriRo.Models;
using Xamarin.Essentials;

namespace FenriRo.Pages
{
	public class FeeDetailEditPage : Pages.Base.BaseContentPage
	{
		readonly FenriRoVendorFeeDetail Model;
		StackLayout feeDetailLayout;
		ScrollView scrollView;
		/// <summary>
		/// View models of the rows actually shown, in screen order; rows that got no view are not
		/// here and so are never striped or saved.
		/// </summary>
		readonly List<FeeEditViewModel> CurrentRows = new List<FeeEditViewModel>();
		readonly StackLayout rowContainer = new StackLayout { Spacing = 0 };
		readonly BottomNavLayout bottomNavLayout = new BottomNavLayout();

		readonly HUDMode HUDMode;
		/// <summary>
		/// Optional; run after a successful save, and after an exception, before the page closes.
		/// </summary>
		readonly Action RefreshAction;

		public FeeDetailEditPage(FenriRoVendorFeeDetail model, HUDMode hudMode, Action refreshAction = null) : base(false, false, false)
		{
			NavigationBarView.Title = "fee detail edit";

			Model = model;
			HUDMode = hudMode;
			RefreshAction = refreshAction;

			// The fields must be set before this call, because CreateFeeRow reads HUDMode for
			// every row it builds.
			StackLayout layout = CreateLayout(model);
			MainLayout.Children.Add(layout,
										Constraint.Constant(0),
										Constraint.Constant(0),
										Constraint.RelativeToParent((p) => { return p.Width; }),
										Constraint.RelativeToParent((p) => { return p.Height; })
									);
			Content = MasterLayout;
		}

		private StackLayout CreateLayout(FenriRoVendorFeeDetail model)
		{
			// Rows are appended in call order, so this sequence fixes the order of the sections on
			// screen.
			CreateFeeRowsForType(model, 1);
			CreateFeeRowsForType(model, 5);
			CreateFeeRowsForType(model, 2);
            CreateFeeRowsForType(model, 3);

            // Runs once all rows exist, so the stripes alternate over the complete list.
            RefreshBackgroundColors();

            scrollView = new ScrollView { Content = rowContainer, BackgroundColor = Color.White};

			CreateBottomNavButtons();

			feeDetailLayout = new StackLayout { Spacing = 0, Padding = 0, BackgroundColor = Color.White};
			feeDetailLayout.Children.Add(scrollView);
			feeDetailLayout.Children.Add(bottomNavLayout);
			feeDetailLayout.BindingContext = model;

			return feeDetailLayout;
		}

		private void CreateFeeRowsForType(FenriRoVendorFeeDetail model, int feeType)
		{
			// Takes the first fee group with this FeeTypeId and reads its Details directly, so the
			// model must contain a group for every type requested above.
			var fees = model.Fees.Where(x => x.FeeTypeId == feeType).FirstOrDefault().Details;
			foreach (var fee in fees)
			{
				// These entries are group headers: each child gets its own row and the header
				// itself gets none.
				if (fee.LookupCode == LookupCode.ServicesYouCannotShopFor || fee.LookupCode == LookupCode.TotalLenderFees)
				{
					foreach (var child in fee.FeeDetails)
					{
						CreateFeeRow(child, feeType);
					}
					continue;
				}
				else if (App.IsManualShowPremium && fee.LookupCode == LookupCode.OwnersTitleInsurance && fee.FeeDetails.Count > 0)
				{
					// With manual premiums shown, the owner's title insurance row becomes its
					// coverage premium child, read-only and carrying the parent's buyer percent;
					// with no such child, control falls through and the parent gets an ordinary
					// row.
					var child = fee.FeeDetails.FirstOrDefault(f => f.LookupCode == LookupCode.OwnersCoveragePremiumLECD);
					if (child != null)
					{
						child.IsEditable = false;
						child.BuyerPercent = fee.BuyerPercent;
						CreateFeeRow(child, feeType);
						continue;
					}
				}
				else if (App.IsManualShowPremium && fee.LookupCode == LookupCode.LendersTitleInsurance && fee.FeeDetails.Count > 0)
				{
					// Same substitution for lender's title insurance, using the lender's coverage
					// premium child.
					var child = fee.FeeDetails.FirstOrDefault(f => f.LookupCode == LookupCode.LendersCoveragePremiumLECD);
					if (child != null)
					{
						child.IsEditable = false;
						child.BuyerPercent = fee.BuyerPercent;
						CreateFeeRow(child, feeType);
						continue;
					}
				}


				// Every other fee, and title insurance parents without a matching child, get a row
				// as is.
				CreateFeeRow(fee, feeType);
			}

            // The separator carries the add button; new charges are appended to the end of
            // rowContainer, wherever this separator sits.
            if (feeType == FeeType.Other)
            {
                var separator = CreateOtherChargesSeparator();
                rowContainer.Children.Add(separator);
            }
		}

		private void CreateFeeRow(IFeeDetail fee, int feeType)
		{
			// Fee type, mode and sales amount are stamped on the fee before the view model is
			// built from it; a missing sales amount becomes 0.
			fee.FeeType = feeType;
			fee.FeeMode = HUDMode;
			fee.SalesAmount = App.searchModel.SalesAmount.GetValueOrDefault();

			var viewmodel = FeeEditViewModel.Create(fee, HUDMode);
			viewmodel.IsNew = false;

			// Hidden fees, and row types with no view, are skipped entirely.
			if (viewmodel.IsVisible)
			{
				StackLayout feeEditView = GetFeeEditView(viewmodel);
				if (feeEditView != null)
				{
					// The binding paths are just "IsVisible" and "BackgroundColor", resolved
					// against the row view's binding context.
					feeEditView.SetBinding(StackLayout.IsVisibleProperty, nameof(viewmodel.IsVisible));
					feeEditView.SetBinding(BackgroundColorProperty, nameof(viewmodel.BackgroundColor));
					rowContainer.Children.Add(feeEditView);
					CurrentRows.Add(viewmodel);
				}
			}
		}

		private void RefreshBackgroundColors()
		{
			// j counts only visible rows, so hidden rows don't break the pattern: visible, hidden,
			// visible gives eee, skipped, white.
			int j = 0;
			foreach (FeeEditViewModel vm in CurrentRows)
			{
				if (vm.IsVisible == true)
				{
					vm.BackgroundColor = j % 2 == 0 ? Color.FromHex("eee") : Color.White;
					j++;
				}
			}
		}

        async void SaveButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await StartLoadingPage();

                foreach (FeeEditViewModel viewmodel in CurrentRows)
				{
                    // Every commission row writes its value to App.CommissionPercent, so when
                    // there are several, the last one wins.
                    if (viewmodel.EditFeeRowType == EditFeeRowType.EditCommissionAndPercentOfAmount)
                    {
                        App.CommissionPercent = (decimal)viewmodel.Commission;
                    }

					// A deleted row is hidden and its fee detail flagged, but the detail stays in
					// the model.
					if (viewmodel.IsDeleted)
					{
						viewmodel.IsVisible = false;
						viewmodel.FeeDetail.IsDeleted = true;
					}
					else if (viewmodel.IsModified)
					{
						// Edited values are pushed into the fee detail first, so a new charge
						// already holds them when it is added to the model.
						viewmodel.UpdateFeeDetail();

						if (viewmodel.IsNew)
						{
							Model.AddFeeDetail(viewmodel.FeeDetail);
							// Once in the model it is not added again when a failed save is retried.
							viewmodel.IsNew = false;
						}
					}
				}



                decimal buyerTotal = 0;
                decimal sellerTotal;
                decimal borrowerTotal;
                // Totals are computed over App.vendor before it is sent.
                PCL.Helper.CalcTotals(App.vendor, out buyerTotal, out sellerTotal, out borrowerTotal);

                //Save the fee estimate result
                var result = await OrderControl.SaveFeeEstimateV2(App.vendor.Vendor.Token, App.vendor);
                // A null payload counts as a failure even when Errored is false.
                var errored = result.Errored || result.Payload == null;


				// A save that failed keeps this page and its edits open, and the user is told;
				// otherwise the previous page is refreshed and this page is closed.
				await StopLoadingPage();

				if (errored)
				{
					await DisplayAlert("Message", "Your fees could not be saved. " + result.Exception, "OK");
					return;
				}

                if (RefreshAction != null)
                {
                    RefreshAction();
                }

                await Navigation.PopAsync();
			}
            catch (Exception ex)
            {
				// The loading overlay must be removed before the alert, or it would cover it.
				await StopLoadingPage();
				await DisplayAlert("Message", "Your fees could not be saved. " + ex.Message, "OK");
				// The previous page is refreshed from the server, so this page, whose rows belong to
				// the model it replaces, is closed too.
				if (RefreshAction != null)
				{
					RefreshAction();
				}
				await Navigation.PopAsync();
			}
		}
		void AddFees_Clicked(object sender, EventArgs e)
		{
            // A new other charge starts with zero buyer and seller percents, an empty name and a
            // fresh Guid that keeps its OtherChargeId distinct from every other charge.
            FeeEditViewModel viewmodel = FeeEditViewModel.Create(new FeeDetail { IsPopulating = true, 
                                                                                 FeeType = FeeType.Other,
																				 LookupCode = LookupCode.NewOtherCharges,
																				 FeeMode = HUDMode,
																				 BuyerPercent = 0,
																				 SellerPercent = 0,
																				 Name = "",
                                                                                 OtherChargeId = Guid.NewGuid(),
                                                                             }, 
																		 HUDMode);
			viewmodel.Line2Text = "Total Amount : ";
			// Marks the row so the save loop adds its fee detail to the model.
			viewmodel.IsNew = true;


			StackLayout feeDetailView = GetFeeEditView(viewmodel);
            if (feeDetailView != null)
            {
                feeDetailView.SetBinding(StackLayout.IsVisibleProperty, nameof(viewmodel.IsVisible));
                feeDetailView.SetBinding(BackgroundColorProperty, nameof(viewmodel.BackgroundColor));
                rowContainer.Children.Add(feeDetailView);
                CurrentRows.Add(viewmodel);
				// Not awaited; the scroll runs while the handler returns.
				scrollView.ScrollToAsync(feeDetailView, ScrollToPosition.End, true);
            }
		}

		/// <summary>
		/// Closes the page without running the save loop.
		/// </summary>
		void BackButton_Clicked(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}


		StackLayout CreateSeparator(string text)
		{
			var label = new TCLabel { Text = text, TextColor = Color.Black, FontSize = App.LabelFontSize };

			return new StackLayout { BackgroundColor = UIConstants.HUDRowPurple,
											Padding = new Thickness(10),
											Orientation = StackOrientation.Horizontal,
											Spacing = 0,
											Children = { label }
										};
		}

        private StackLayout CreateOtherChargesSeparator()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += AddFees_Clicked;

			// iOS loads the image from an Images/Add path; other platforms load it by bare file
			// name.
			ImageSource imageSource = ImageSource.FromFile(Device.RuntimePlatform == Device.iOS ? "Images/Add/add.png" : "add.png");
			Image image = new Image { Source = imageSource, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 35, WidthRequest = 35 };
			image.GestureRecognizers.Add(tapGestureRecognizer);

			Frame imageFrame = new Frame { Padding = 1, HeightRequest = 35, WidthRequest = 35,
				BackgroundColor = Color.Transparent, Content = image, HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand, BorderColor = Color.Black
			};

			StackLayout separatorLayout = CreateSeparator("Other Charges : ");

			// On Android the icon sits inside a black-bordered frame; on other platforms it is
			// added bare.
			if (Device.RuntimePlatform == Device.Android)
			{
				separatorLayout.Children.Add(imageFrame);
			}
			else
			{
				separatorLayout.Children.Add(image);
			}
            return separatorLayout;
		}
	

		private void CreateBottomNavButtons()
		{
			bottomNavLayout.BackButton.Clicked += BackButton_Clicked;
			bottomNavLayout.ContinueButton.Clicked += SaveButton_Clicked;

			bottomNavLayout.BackButton.Text = "   Cancel    ";
			bottomNavLayout.ContinueButton.Text = "   Save   ";
		}

		/// <summary>
		/// Picks the row view for the view model's row type; a null view model, None, or any type
		/// not listed returns null, and callers then add no row.
		/// </summary>
		static StackLayout GetFeeEditView(FeeEditViewModel viewModel)
		{
			if (viewModel != null)
			{
				switch (viewModel.EditFeeRowType)
				{
					case EditFeeRowType.ReadOnlyAmount: return new FeeEditROAmtView(viewModel);
					case EditFeeRowType.EditPercentOfAmount: return new FeeEditPctOfAmtView(viewModel);
					case EditFeeRowType.EditAmount: return new FeeEditAmtView(viewModel);
					case EditFeeRowType.EditCommissionAndPercentOfAmount: return new FeeEditCommAndPctOfAmtView(viewModel);
					case EditFeeRowType.ReadOnlyPercentOfAmount: return new FeeEditROPctOfAmtView(viewModel);
					case EditFeeRowType.EditNewOtherCharge: return new FeeEditNewOtherChargeView(viewModel);
					case EditFeeRowType.EditNewOtherChargeRefiHomeEquity: return new FeeEditNewOtherChargeRefiHomeEquityView(viewModel);
					case EditFeeRowType.None: return null;
				}
			}

			return null;
		}
	}
}

/*
 * Shows a read-only summary of an order assembled in the shared App members (search model, buyers,
 * sellers, lender, realtor, other contact, chosen vendor and its fees), then submits it. The
 * constructor wires the bottom navigation buttons and calls CreateDetailForm, which stacks the
 * section layouts from the per-entity grid builders and the fee block from CreateHudLayout. Every
 * label is built once from the App values read at construction, so those values must already be
 * set when the page is created, and later changes do not show here. Pressing Continue disables the
 * button and runs PlaceOrder, which copies the same App values into a ConsumerOrderModel, sends it
 * through OrderControl.CompleteOrder and, on success, pushes a ThankYouPage with the returned id.
 * The SearchNeeds values 1 to 6 decide which totals, HUD mode, title type and optional rows
 * appear.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using Plugin.Messaging;
using FenriRo.Pages.Base;
using FenriRo.Models;
using FenriRo.PCL;
using FenriRo.CustomControls;
using System.Linq;

namespace FenriRo.Pages
{
    public class DoubleCheckPage : Pages.Base.BaseContentPage
    {
        /// <summary>
        /// Holds the id returned by a successful CompleteOrder call; it stays 0 until an order goes
        /// through and is then passed to ThankYouPage.
        /// </summary>
        long OrderId = 0;

        /// <summary>
        /// Shared styling constants that every grid builder below applies to its caption and value
        /// labels; all are None or Start, so captions and values look the same, and changing one
        /// restyles every section at once.
        /// </summary>
        public const FontAttributes LabelFontAttributes = FontAttributes.None;
        public const FontAttributes ValueFontAttributes = FontAttributes.None;
        public const TextAlignment LabelAlignment = TextAlignment.Start;
        public const TextAlignment ValueAlignment = TextAlignment.Start;

        /// <summary>
        /// Kept as a field because both click handlers and PlaceOrder need its ContinueButton to
        /// disable and re-enable it around a submission.
        /// </summary>
        private readonly BottomNavLayout bottomNavLayout = new BottomNavLayout();
        /// <summary>
        /// The placeholder text is replaced in the constructor before CreateDetailForm places this
        /// label, so "Loading..." is not seen once construction succeeds.
        /// </summary>
        private readonly TCLabel infoLabel = new TCLabel
        {
            Text = "Loading...",
			FontSize = App.LabelFontSize,
            TextColor = Color.Black
        };

        public DoubleCheckPage() : base(false, true, false)
        {
            NavigationBarView.Title = "double check";
            // Any exception while building the page, such as a null App.vendor or one thrown from
            // a grid builder, is caught below and shown as an alert; the page is then left without
            // the Content assignment at the end of this block.
            try
            {
                // Handlers are subscribed once per page instance, so a new DoubleCheckPage brings
                // fresh subscriptions on its own bottom bar.
                bottomNavLayout.BackButton.Clicked += BackButton_Clicked;
                bottomNavLayout.ContinueButton.Clicked += ContinueButton_Clicked;
                // The spaces are part of the caption text and widen the Back button's label.
                bottomNavLayout.BackButton.Text = "   Back    ";
                bottomNavLayout.ContinueButton.Text = "Place Order";

                string labelText = "Here are the details of your search, selection, and estimate from {0}. Please check to make sure all of the information is correct before submitting the form.";
                // The vendor's name fills the {0} slot; App.vendor.Vendor must be non-null here or
                // the catch below reports the error.
                labelText = string.Format(labelText, App.vendor.Vendor.Name);
                
                infoLabel.Text = labelText;

				BackgroundColor = UIConstants.LightPurple;
                // Called only after infoLabel.Text is set, because CreateDetailForm adds that same
                // label instance to the form.
                ScrollView detailLayout = CreateDetailForm();
                

                // The form and bottom bar are stacked in a centred column with a requested width
                // of 600, so on wider screens the content does not stretch edge to edge.
                StackLayout mainLayout = new StackLayout
                {
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					WidthRequest = 600,
					Children =
					{
						detailLayout,
						bottomNavLayout
					}
                };
                // MainLayout takes constraints, so the column is pinned at the origin and sized to
                // the parent's full width and height through the two RelativeToParent lambdas.
                MainLayout.Children.Add(
                        mainLayout,
                        Constraint.Constant(0),
                        Constraint.Constant(0),
                        Constraint.RelativeToParent((p) =>
                        {
                            return p.Width;
                        }),
                        Constraint.RelativeToParent((p) =>
                        {
                            return p.Height;
                        })
                );

                // Content is set to the base class's MasterLayout rather than to the local stack
                // built above.
                Content = MasterLayout;

                BindingContext = App.searchModel;

            }
            catch (Exception ex)
            {
                // The alert is posted to the main thread and its task is not awaited, so the
                // constructor returns before the user dismisses it.
                Device.BeginInvokeOnMainThread(() => DisplayAlert("Error", ex.Message, "OK"));
            }
        }

        /// <summary>
        /// The button is disabled before the order is sent so a second tap cannot submit the same
        /// order twice; PlaceOrder re-enables it once CompleteOrder returns, in both the error and
        /// success branches.
        /// </summary>
        private void ContinueButton_Clicked(object sender, EventArgs e)
        {
            bottomNavLayout.ContinueButton.IsEnabled = false;
            PlaceOrder();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited; the handler returns at once and the previous page comes back
            // when navigation finishes.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Returns true when any of the five contact fields holds a non-blank value;
        /// whitespace-only text counts as blank, so a model with only a space in CompanyName
        /// returns false and the lender section stays hidden.
        /// </summary>
        private bool UsingLender(LenderModel model)
        {
            if (!string.IsNullOrWhiteSpace(model.CompanyName) || !string.IsNullOrWhiteSpace(model.FirstName) || !string.IsNullOrWhiteSpace(model.LastName)
            || !string.IsNullOrWhiteSpace(model.EmailAddress) || !string.IsNullOrWhiteSpace(model.Phone))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same five-field test as UsingLender, applied to the realtor model; one non-blank field
        /// is enough to show the realtor section.
        /// </summary>
        private bool UsingRealtor(RealtorModel model)
        {
            if (!string.IsNullOrWhiteSpace(model.CompanyName) || !string.IsNullOrWhiteSpace(model.FirstName) || !string.IsNullOrWhiteSpace(model.LastName)
            || !string.IsNullOrWhiteSpace(model.EmailAddress) || !string.IsNullOrWhiteSpace(model.Phone))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Also checks SpecialInstructions, so instructions alone, with every contact field blank,
        /// are enough to show the "Other Information" section.
        /// </summary>
        private bool UsingOther(OtherInstructions model)
        {
            if (!string.IsNullOrWhiteSpace(model.CompanyName) || !string.IsNullOrWhiteSpace(model.FirstName) || !string.IsNullOrWhiteSpace(model.LastName)
                || !string.IsNullOrWhiteSpace(model.EmailAddress) || !string.IsNullOrWhiteSpace(model.Phone) || !string.IsNullOrWhiteSpace(model.SpecialInstructions))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds every section up front and then adds only the relevant ones. The order on screen
        /// is the header labels, then buyers, sellers, lender, realtor, other, closing agent,
        /// property, fee block, assumptions and the closing note.
        /// </summary>
        public ScrollView CreateDetailForm()
		{
            ScrollView mainScrollView = new ScrollView();

            StackLayout detailLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
			


			// All section layouts are built before any visibility check, so each grid builder runs
			// even for sections that end up hidden; App.Lender, App.Realtor and
			// App.OtherInstructions must therefore be non-null even when unused. Concatenating
			// with string.Empty turns a null BuyerBorrower into a title of just " Information:".
			StackLayout consumerLayout = CreateSectionLayout(string.Empty + App.searchModel.BuyerBorrower + " Information:", CreateConsumerGrid(App.searchModel.OrderBuyers));
			
			StackLayout sellerLayout = CreateSectionLayout(string.Empty + "SELLER Information:", CreateSellerGrid(App.searchModel.OrderSellers));
			
			StackLayout lenderLayout = CreateSectionLayout("Lender Information:", CreateLenderGrid(App.Lender));
			
			StackLayout realtorLayout = CreateSectionLayout("Realtor Information:", CreateRealtorGrid(App.Realtor));
			
			StackLayout otherConLayout = CreateSectionLayout("Other Information:", CreateOtherGrid(App.OtherInstructions));
			
			StackLayout tcLayout = CreateSectionLayout("Closing Agent:", CreateTitleAgentGrid(App.vendor.Vendor));
			
			StackLayout propertyLayout = CreateSectionLayout("Property Information:", CreatePropertyInfoGrid(App.vendor.Vendor));


			// Builds the fee estimate block; this is where the totals are calculated and the HUD
			// mode is chosen from SearchNeeds.
			StackLayout titleLayout = CreateHudLayout();

            // Starts as an empty layout so the unconditional add further down always has something
            // to insert; it is replaced with a real section only when there are returned
            // questions.
            var assumptionsLayout = new StackLayout();
            if (App.ReturnedErnstQuestions != null && App.ReturnedErnstQuestions.Count > 0)
            {
                assumptionsLayout = CreateSectionLayout("Assumptions:", CreateAssumptionsGrid(App.ReturnedErnstQuestions));
            }

            TCLabel doublecheckLabel = new TCLabel
            {
                Text = "DOUBLE CHECK TIME:",
                TextColor = Color.Black
            };

            detailLayout.Children.Add(doublecheckLabel);

            

            detailLayout.Children.Add(infoLabel);

			// Buyer and seller sections are shown only when their lists have entries; an empty
			// list would otherwise show a title over an empty grid.
			if (App.searchModel.OrderBuyers.Count > 0)
            {
				detailLayout.Children.Add(consumerLayout);
            }

            if (App.searchModel.OrderSellers.Count > 0)
            {
                detailLayout.Children.Add(sellerLayout);
            }

            // Contact sections depend on the Using* checks above, so a contact with every field
            // blank is left out entirely.
            if (UsingLender(App.Lender))
            {
                detailLayout.Children.Add(lenderLayout);
            }

            if (UsingRealtor(App.Realtor))
            {
                detailLayout.Children.Add(realtorLayout);
            }

            if (UsingOther(App.OtherInstructions))
            {
                detailLayout.Children.Add(otherConLayout);
            }

			// The closing agent, property, fee and assumptions sections are added for every order,
			// whatever the SearchNeeds value.
			detailLayout.Children.Add(tcLayout);
			detailLayout.Children.Add(propertyLayout);
            
			detailLayout.Children.Add(titleLayout);
            detailLayout.Children.Add(assumptionsLayout);

            TCLabel freeLabel = new TCLabel
            {
                Text = "Placing an order is FREE!\nYOU WILL NOT PAY FOR ESTIMATED FEES UNTIL THE TRANSACTION IS CLOSED.",
                FontSize = App.LabelFontSize,
                TextColor = UIConstants.TextColorDark,
                LineBreakMode = LineBreakMode.WordWrap
            };

            detailLayout.Children.Add(freeLabel);

            // On iOS the top padding is 25 instead of 10; the other three sides are 10 on every
            // platform.
            detailLayout.Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10, 25, 10, 10) : new Thickness(10);


            // The 20-unit bottom padding leaves space below the final note inside the scroll area.
            mainScrollView.Padding = new Thickness(0, 0, 0, 20);
            mainScrollView.Content = detailLayout;

			return mainScrollView;
        }

        /// <summary>
        /// Copies the shared App state into a ConsumerOrderModel, sends it, and navigates on
        /// success. It is async void, so the caller cannot await it or catch its exceptions; the
        /// loading page is shown before the network call and stopped after the result is handled.
        /// </summary>
        public async void PlaceOrder()
        {
            // ClosingDate uses a custom format; the "/" in it is the current culture's date
            // separator, so the text follows the device culture's separator.
            ConsumerOrderModel order = new ConsumerOrderModel()
			{
				ClosingDate = App.searchModel.ClosingDate.ToString("MM/dd/yyyy"),
				ConsumerOrderTypeId = App.searchModel.ConsumerOrderTypeId
			};
			// Only a null value falls back to "Email" (and to "Morning" on the next line); an
			// empty string is passed through unchanged.
			order.ContactMethod = App.searchModel.ContactMethod != null ? App.searchModel.ContactMethod : "Email";
			order.ContactTime = App.searchModel.ContactTime != null ? App.searchModel.ContactTime : "Morning";
			// Missing loan and sales amounts are sent as 0 rather than null.
			order.LoanAmount = App.searchModel.LoanAmount ?? 0.0m;
			order.SalesPrice = App.searchModel.SalesAmount ?? 0.0m;
			// The order's title insurance flag comes from searchModel.OwnersTitleInsurance, while
			// the property grid's "Owners Title Insurance" row displays App.IncludeOP.
			order.NeedTitleInsurance = App.searchModel.OwnersTitleInsurance;
			// The buyer and seller lists and the contact models are assigned by reference, so the
			// order object shares them with the App state shown on this page.
			order.OrderBuyers = App.searchModel.OrderBuyers;
			order.OrderSellers = App.searchModel.OrderSellers;
			order.Lender = App.Lender;
			order.Realtor = App.Realtor;
			order.OtherConsumerType = App.OtherInstructions;
            order.SearchID = App.searchModel.SearchID.ToString();
            order.VendorToken = App.vendor.Vendor.Token;
            order.County = App.searchModel.CountyName;
            order.ConsumerStreetAddress = App.searchModel.ConsumerStreetAddress;
            // With no signed-in user, the empty Guid's string form is sent as the user id.
            order.UserId = App.User == null ? Guid.Empty.ToString() : App.User.UserId;
            // City and state ids are cast to int for the order model. Any fractional part is
            // dropped by the cast.
            order.CityId = (int)App.searchModel.CityID;
            order.StateId = (int)App.searchModel.StateID;
            order.ZipCode = App.searchModel.ZipCode;
            // The whole vendor object, including its fee data, goes into FeeDetail, not only the
            // vendor token set above.
            order.FeeDetail = App.vendor;
            order.IsAddressValidated = App.IsAddressValidated;

			await StartLoadingPage();

            // CompleteOrder reports failure through result.Errored rather than by throwing; on
            // success, Payload carries the new order id.
            var result = await OrderControl.CompleteOrder(order);

            // On error the button is re-enabled so the user can retry; no message is shown from
            // this method.
            if (result.Errored)
            {
                bottomNavLayout.ContinueButton.IsEnabled = true;
            } else
            {
                OrderId = result.Payload;

                // The thank-you page is pushed on top of this one, so this page stays on the
                // navigation stack beneath it; the button is re-enabled only after the push
                // completes.
                await Navigation.PushAsync(new ThankYouPage(OrderId));
                bottomNavLayout.ContinueButton.IsEnabled = true;
            }

            // The loading page is stopped after both branches, so on success it is stopped after
            // ThankYouPage has been pushed.
            await StopLoadingPage();
        }

        /// <summary>
        /// Wraps a caption and a grid in a white, padded vertical stack; every section on the page
        /// goes through this, so changing the padding or colour here changes all of them.
        /// </summary>
        public StackLayout CreateSectionLayout(string title, Grid grid)
        {
            TCLabel titleLabel = new TCLabel
            {
                Text = title,
                TextColor = UIConstants.TextColorDark,
				FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.None
            };
            
            StackLayout sectionLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(8.0, 10.0, 8.0, 8.0),
				BackgroundColor = Color.White,
                Children =
                {
                    titleLabel,
                    grid

                }
            };

            return sectionLayout;
        }

        /// <summary>
        /// Builds the fee estimate block: a validity caption and date text, up to three totals rows
        /// chosen by SearchNeeds, and the HUDContainer with the fee lines. All four total rows are
        /// created, but only the ones matching the mode are added.
        /// </summary>
        public StackLayout CreateHudLayout()
        {
            TCLabel feeEstimateLabel = new TCLabel
            {
                Text = "Your fee estimate is good through",
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = LabelFontAttributes,
                FontSize = App.LabelFontSize,
                TextColor = UIConstants.TextColorDark
            };

            // The validity text is shown exactly as App.vendor supplies it, with no formatting
            // here.
            TCLabel feeEstimateValid = new TCLabel
            {
                Text = App.vendor.FeeEstimateValidDates,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = LabelFontAttributes,
                FontSize = App.LabelFontSize,
                TextColor = UIConstants.TextColorDark
            };

            TCLabel sellingLabel = new TCLabel
            {
                Text = "Seller Net Proceeds:",
				TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
				FontSize = App.LabelFontSize
            };

            // "$0.00" is a placeholder; it is replaced only in selling mode when SalesAmount has a
            // value, otherwise the net proceeds row shows this fixed text.
            TCLabel sellingValue = new TCLabel
            {
                Text = "$0.00",
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = App.LabelFontSize
            };

            StackLayout sellingNPLayout = new StackLayout
            {
                BackgroundColor = UIConstants.HUDRowPurple,
                Padding = new Thickness(10.0),
                Spacing = 0.0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    sellingLabel,
                    sellingValue
                }
            };

            TCLabel totalBuyerLabel = new TCLabel
            {
                Text = "Buyer Total:",
				TextColor = Color.Black,
                FontAttributes = FontAttributes.None,
				FontSize = App.LabelFontSize
            };

            TCLabel totalBuyerValue = new TCLabel
            {
                Text = "$0.00",
				TextColor = Color.Black,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = App.LabelFontSize
            };

            StackLayout totalBuyerLayout = new StackLayout
            {
                BackgroundColor = UIConstants.HUDRowPurple,
                Padding = new Thickness(10.0),
                Spacing = 0.0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    totalBuyerLabel,
                    totalBuyerValue
                }
            };

            TCLabel borrowerLabel = new TCLabel
            {
                Text = "Borrower Total:",
				TextColor = Color.Black,
                FontAttributes = FontAttributes.None,
				FontSize = App.LabelFontSize
            };

            TCLabel borrowerValue = new TCLabel
            {
                Text = "$0.00",
				TextColor = Color.Black,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = App.LabelFontSize
            };

            StackLayout borrowerLayout = new StackLayout
            {
                BackgroundColor = UIConstants.HUDRowPurple,
                Padding = new Thickness(10.0),
                Spacing = 0.0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    borrowerLabel,
                    borrowerValue
                }
            };

            TCLabel totalSellerLabel = new TCLabel
            {
                Text = "Seller Total:",
				TextColor = Color.Black,
                FontAttributes = FontAttributes.None,
				FontSize = App.LabelFontSize
            };

            TCLabel totalSellerValue = new TCLabel
            {
                Text = "$0.00",
				TextColor = Color.Black,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = App.LabelFontSize
            };

            StackLayout totalSellerLayout = new StackLayout
            {
                BackgroundColor = UIConstants.HUDRowPurple,
                Padding = new Thickness(10.0),
                Spacing = 0.0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
					totalSellerLabel,
                    totalSellerValue
                }
            };

            decimal totalFees;
			decimal sellerCharges;
			decimal borrowerCharges;

			// CalcTotals fills all three outputs from the vendor's fees; totalFees is what appears
			// as "Buyer Total", while sellerCharges is also used below for net proceeds.
			FenriRo.PCL.Helper.CalcTotals(App.vendor, out totalFees, out sellerCharges, out borrowerCharges);

			

            // The "C" format uses the current culture's currency symbol and grouping, while the
            // fixed "$0.00" placeholders do not, so the two can differ on non-US devices.
            totalBuyerValue.Text = totalFees.ToString("C");
			totalSellerValue.Text = sellerCharges.ToString("C");
			borrowerValue.Text = borrowerCharges.ToString("C");



            // ShowToggles is set before PopulateFees, and the mode is switched only after the fees
            // are populated.
            HUDContainer hudContainer = new HUDContainer();
			hudContainer.ShowToggles = true;
            hudContainer.PopulateFees(App.vendor);

			// SearchNeeds 1 or 2 selects Buyer mode, 3 or 4 Seller, and 5 or 6 Borrower; any other
			// value leaves the container in whatever mode it starts in.
			if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2)
			{

				hudContainer.SwitchMode(HUDMode.Buyer);
			}
			else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4)
			{
				hudContainer.SwitchMode(HUDMode.Seller);
			}
			else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6)
			{
				hudContainer.SwitchMode(HUDMode.Borrower);
			}

            StackLayout titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5.0, 10.0, 5.0, 8.0),
                BackgroundColor = Color.White,
                Spacing = 0.0,
                Children =
                {
                    feeEstimateLabel,
                    feeEstimateValid
                }
            };

			// Modes 1 and 2 show buyer and seller totals; 3 and 4 show the same two plus seller
			// net proceeds; 5 and 6 show only the borrower total; any other value shows just the
			// validity text and the HUD container.
			if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2)
			{
				titleLayout.Children.Add(totalBuyerLayout);
                titleLayout.Children.Add(totalSellerLayout);
			}
			else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4)
			{
				titleLayout.Children.Add(totalBuyerLayout);
				titleLayout.Children.Add(totalSellerLayout);

				if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4)
				{
					if (App.searchModel.SalesAmount.HasValue)
					{
						// Net proceeds are the sales amount minus seller charges; for example,
						// 250000 minus 15000 gives 235000, shown as "$235,000.00" under a US
						// culture. If the charges exceed the sales amount, a negative value is
						// shown.
						var netProceeds = App.searchModel.SalesAmount.Value - sellerCharges;
						sellingValue.Text = netProceeds.ToString("C");
					}
                    // The net proceeds row is added even when SalesAmount is null, in which case
                    // it keeps its "$0.00" placeholder.
                    titleLayout.Children.Add(sellingNPLayout);
				}
			}
			else if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6)
			{
                titleLayout.Children.Add(borrowerLayout);
			}

            // The HUD fee list always comes last in the block, below whichever totals rows were
            // added.
            titleLayout.Children.Add(hudContainer);

            return titleLayout;
        }

		/// <summary>
		/// Gives each buyer three auto-height rows (name, phone, email), with captions in column 0
		/// and values in column 1. With two buyers there are six rows, and the second buyer's rows
		/// are 3, 4 and 5; an empty list yields a grid with no rows.
		/// </summary>
		public Grid CreateConsumerGrid(List<ConsumerOrderBuyerModel> models)
		{
			RowDefinitionCollection collection = new RowDefinitionCollection
			{

			};
			int rowCount = models.Count * 3;

			for (int i = 0; i < rowCount; i++)
			{
				collection.Add(new RowDefinition { Height = GridLength.Auto });
			}

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			int iterations = 0;
			foreach (var buyer in models)
			{
                // rowCt is taken before iterations is pre-incremented on the next line, so the row
                // base is zero-based while the "Name n" caption is one-based: the first buyer is
                // "Name 1:" at row 0.
                int rowCt = (3 * iterations);
                
				grid.Children.Add(new TCLabel { Text = "Name " + ++iterations + ": ", TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start, FontAttributes = LabelFontAttributes, FontSize = App.LabelFontSize }, 0, rowCt);
                // A null first or last name is concatenated as an empty string, so the value may
                // start or end with the separating space.
                grid.Children.Add(new TCLabel { Text = buyer.FirstName + " " + buyer.LastName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, rowCt);
                grid.Children.Add(new TCLabel { Text = "Phone: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 1 + rowCt);
                grid.Children.Add(new TCLabel { Text = buyer.Phone, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 1 + rowCt);
                grid.Children.Add(new TCLabel { Text = "Email: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 2 + rowCt);
                grid.Children.Add(new TCLabel { Text = buyer.Email, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 2 + rowCt);
            }
			 
			return grid;
		}

		/// <summary>
		/// Same three-rows-per-entry layout and numbering as CreateConsumerGrid, built from the
		/// seller list.
		/// </summary>
		public Grid CreateSellerGrid(List<ConsumerOrderSellerModel> models)
		{
			RowDefinitionCollection collection = new RowDefinitionCollection
			{

			};
			int rowCount = models.Count * 3;

			for (int i = 0; i < rowCount; i++)
			{
				collection.Add(new RowDefinition { Height = GridLength.Auto });
			}

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            int iterations = 0;
			foreach (var seller in models)
			{
                // Computed before the pre-increment below, so seller k (counting from 1) starts at
                // row 3 × (k − 1).
                int rowCt = (3 * iterations);
                grid.Children.Add(new TCLabel { Text = "Name " + ++iterations + ": ", TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start, FontAttributes = LabelFontAttributes, FontSize = App.LabelFontSize }, 0, rowCt);
                grid.Children.Add(new TCLabel { Text = seller.FirstName + " " + seller.LastName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, rowCt);
                grid.Children.Add(new TCLabel { Text = "Phone: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 1 + rowCt);
                grid.Children.Add(new TCLabel { Text = seller.Phone, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 1 + rowCt);
                grid.Children.Add(new TCLabel { Text = "Email: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 2 + rowCt);
                grid.Children.Add(new TCLabel { Text = seller.Email, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 2 + rowCt);
            }

			return grid;
		}

		/// <summary>
		/// Fixed four-row grid: company, full name, phone and email, each as a caption and value
		/// pair.
		/// </summary>
		public Grid CreateLenderGrid(LenderModel model)
		{
			RowDefinitionCollection collection = new RowDefinitionCollection
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			};

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			grid.Children.Add(new TCLabel { Text = "Company: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 0);
			grid.Children.Add(new TCLabel { Text = model.CompanyName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 0);

			grid.Children.Add(new TCLabel { Text = "Name: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 1);
			// First and last names are joined with one space; if both are null the value is a
			// single space.
			grid.Children.Add(new TCLabel { Text = model.FirstName + " " + model.LastName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 1);

			grid.Children.Add(new TCLabel { Text = "Phone: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 2);
			grid.Children.Add(new TCLabel { Text = model.Phone, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 2);

			grid.Children.Add(new TCLabel { Text = "Email: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 3);
			grid.Children.Add(new TCLabel { Text = model.EmailAddress, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 3);

			return grid;
		}

		/// <summary>
		/// Same four rows, in the same order, as the lender grid, built from the realtor model.
		/// </summary>
		public Grid CreateRealtorGrid(RealtorModel model)
		{
			RowDefinitionCollection collection = new RowDefinitionCollection
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			};

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			grid.Children.Add(new TCLabel { Text = "Company: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 0);
			grid.Children.Add(new TCLabel { Text = model.CompanyName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes}, 1, 0);

			grid.Children.Add(new TCLabel { Text = "Name: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 1);
			grid.Children.Add(new TCLabel { Text = model.FirstName + " " + model.LastName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 1);

			grid.Children.Add(new TCLabel { Text = "Phone: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 2);
			grid.Children.Add(new TCLabel { Text = model.Phone, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 2);

			grid.Children.Add(new TCLabel { Text = "Email: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 3);
			grid.Children.Add(new TCLabel { Text = model.EmailAddress, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 3);

			return grid;
		}

		/// <summary>
		/// Lists the company, name, email, phone and special instructions; email comes before phone
		/// here, unlike the lender and realtor grids, and the instructions go in row index 4.
		/// </summary>
		public Grid CreateOtherGrid(OtherInstructions model)
		{
			RowDefinitionCollection collection = new RowDefinitionCollection
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			};

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			grid.Children.Add(new TCLabel { Text = "Company: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 0);
			grid.Children.Add(new TCLabel { Text = model.CompanyName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes}, 1, 0);

			grid.Children.Add(new TCLabel { Text = "Name: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 1);
			grid.Children.Add(new TCLabel { Text = model.FirstName + " " + model.LastName, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 1);

			grid.Children.Add(new TCLabel { Text = "Email: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 2);
			grid.Children.Add(new TCLabel { Text = model.EmailAddress, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 2);

			grid.Children.Add(new TCLabel { Text = "Phone: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 3);
			grid.Children.Add(new TCLabel { Text = model.Phone, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 3);

			grid.Children.Add(new TCLabel { Text = "Special Instructions: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 4);
			grid.Children.Add(new TCLabel { Text = model.SpecialInstructions, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 4);

			return grid;
		}

		/// <summary>
		/// Shows the closing agent's company, address, phone and email from the vendor model in
		/// four caption and value rows.
		/// </summary>
		public Grid CreateTitleAgentGrid(FenriRoVendor model)
		{
			RowDefinitionCollection collection = new RowDefinitionCollection
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto }
			};

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			grid.Children.Add(new TCLabel { Text = "Company: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 0);
			grid.Children.Add(new TCLabel { Text = model.Name,  FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 0);

			grid.Children.Add(new TCLabel { Text = "Address: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 1);
			string address = string.Empty;

			// A vendor without an address object is shown with a fixed virtual-service message
			// instead of a street address.
			if (model.Address == null)
			{
				address = "Virtual Service - We Come To You!";
			}
			else
			{
				// The address is built as street, a line break, then "City, State Zip", so the
				// value label takes two lines.
				address += model.Address.Street;
				address += "\n";
				address += model.Address.City;
				address += ", ";
				address += model.Address.State;
				address += " ";
				address += model.Address.ZipCode;
			}

			grid.Children.Add(new TCLabel { Text = address, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 1);

			grid.Children.Add(new TCLabel { Text = "Phone: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 2);
			grid.Children.Add(new TCLabel { Text = model.Phone, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 2);

			grid.Children.Add(new TCLabel { Text = "Email: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 3);
			grid.Children.Add(new TCLabel { Text = model.Email, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 3);

			

			return grid;
		}

		/// <summary>
		/// Lists the closing date, property address, title type, optional owners title insurance,
		/// loan amount, sales price and optional loan type, all read from App.searchModel and
		/// App.IncludeOP; the vendor parameter is not read.
		/// </summary>
		public Grid CreatePropertyInfoGrid(FenriRoVendor model)
		{
			RowDefinitionCollection collection = new RowDefinitionCollection
			{
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Auto },
			};

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			grid.Children.Add(new TCLabel { Text = "Closing Date: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 0);
			var closingDate = new TCLabel { Text = App.searchModel.ClosingDate.ToString("MM/dd/yyyy"), FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes };
			grid.Children.Add(closingDate, 1, 0);

			grid.Children.Add(new TCLabel { Text = "Address: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 1);
			string proAddress = string.Empty;
			// The property address is joined on one line as "Street City, ST Zip"; null parts
			// become empty strings, leaving their separators in place.
			proAddress += App.searchModel.ConsumerStreetAddress;
			proAddress += " ";
			proAddress += App.searchModel.CityName;
			proAddress += ", ";
			proAddress += App.searchModel.StateAbbrev;
			proAddress += " ";
			proAddress += App.searchModel.ZipCode;

			grid.Children.Add(new TCLabel { Text = proAddress, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 1);

			grid.Children.Add(new TCLabel { Text = "Type of Title: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 2);

			string attributeText = string.Empty;
			// 1 and 2 map to "Purchase", 3 and 4 to "Selling", 5 to "Refinancing" and 6 to "Home
			// Equity Loan"; any other value leaves the title type blank.
			if (App.searchModel.SearchNeeds == 1 || App.searchModel.SearchNeeds == 2)
				attributeText = "Purchase";
			else if (App.searchModel.SearchNeeds == 3 || App.searchModel.SearchNeeds == 4)
				attributeText = "Selling";
			else if (App.searchModel.SearchNeeds == 5)
				attributeText = "Refinancing";
			else if (App.searchModel.SearchNeeds == 6)
				attributeText = "Home Equity Loan";

			var attributeLabel = new TCLabel { Text = attributeText, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes };
			grid.Children.Add(attributeLabel, 1, 2);


			// The owners title row appears for every SearchNeeds value below 5; when it is
			// skipped, row 3 stays empty and its auto height collapses.
			if (App.searchModel.SearchNeeds < 5)
			{
                grid.Children.Add(new TCLabel { Text = "Owners Title Insurance: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 3);
				var op = new TCLabel { Text = App.IncludeOP ? "Yes" : "No", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes };
				grid.Children.Add(op, 1, 3);
			}
			grid.Children.Add(new TCLabel { Text = "Loan Amount: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 4);
			string loanAmount = string.Empty;
			// A missing loan amount is shown with the fixed text "$0.00"; a present one is
			// formatted with the culture's currency format.
			if (!App.searchModel.LoanAmount.HasValue)
			{
				loanAmount = "$0.00";
			}
			else
			{
				loanAmount = App.searchModel.LoanAmount.Value.ToString("C");
			}

			var loanText = new TCLabel { Text = loanAmount, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes };
			grid.Children.Add(loanText, 1, 4);


			var salesText = new TCLabel { Text = "Sales Price: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes };
			grid.Children.Add(salesText, 0, 5);
			string salesAmount = string.Empty;
			// Same handling as the loan amount: fixed "$0.00" when absent, culture currency format
			// otherwise.
			if (!App.searchModel.SalesAmount.HasValue)
			{
				salesAmount = "$0.00";
			}
			else
			{
				salesAmount = App.searchModel.SalesAmount.Value.ToString("C");
			}
			grid.Children.Add(new TCLabel { Text = salesAmount, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes }, 1, 5);


			// The loan type row is shown for every SearchNeeds value except 2 and 4, and it goes
			// in row index 6.
			if (App.searchModel.SearchNeeds != 2 && App.searchModel.SearchNeeds != 4)
			{
                grid.Children.Add(new TCLabel { Text = "Loan Type: ", FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, 6);
				var loanType = new TCLabel { Text = App.searchModel.LoanTypeText, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes };
				grid.Children.Add(loanType, 1, 6);
			}

			return grid;
		}

		/// <summary>
		/// Lists each returned question with its formatted answer, one per row in the order given,
		/// and can add a payoff row below them. The answer column is a fixed 75 units wide with 10
		/// units of spacing, so long answers must wrap within that width.
		/// </summary>
		public Grid CreateAssumptionsGrid(List<ErnstResponseViewModel> model)
		{
            var payoffAmountAssumption = "Payoff to existing lender(s) amount equals : ";
			RowDefinitionCollection collection = new RowDefinitionCollection();
			foreach (ErnstResponseViewModel q in model)
			{
				collection.Add(new RowDefinition { Height = GridLength.Auto });
			}

			// An extra row is reserved whenever the payoff amount is zero, whatever the mode;
			// outside modes 3 and 4 nothing is placed in it, and the empty auto-height row takes
			// no space.
			if (App.PayoffAmount == decimal.Zero)
			{
				collection.Add(new RowDefinition { Height = GridLength.Auto });
			}

			Grid grid = new Grid
			{
				RowDefinitions = collection
			};

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 75 });
			grid.ColumnSpacing = 10;

			for (int i = 0; i < model.Count; i++)
			{
				grid.Children.Add(new TCLabel { Text = model[i].Question, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, i);

				var ansLabel = new TCLabel { Text = model[i].FormattedAnswer, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start, FontAttributes = ValueFontAttributes };
				grid.Children.Add(ansLabel, 1, i);
			}

			// The payoff row appears only in selling modes 3 and 4 with a zero payoff, at row
			// index model.Count, directly below the last question; with three questions it lands
			// in row 3 and shows zero in currency format.
			if ((App.searchModel.SearchNeeds == 3 && App.PayoffAmount == decimal.Zero)
				|| (App.searchModel.SearchNeeds == 4 && App.PayoffAmount == decimal.Zero))
			{
				grid.Children.Add(new TCLabel { Text = payoffAmountAssumption, FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = LabelAlignment, FontAttributes = LabelFontAttributes }, 0, model.Count);

				var payoffLabel = new TCLabel { Text = App.PayoffAmount.ToString("C"), FontSize = App.LabelFontSize, TextColor = Color.Black, HorizontalTextAlignment = ValueAlignment, FontAttributes = ValueFontAttributes };
				grid.Children.Add(payoffLabel, 1, model.Count);
			}

			return grid;
		}
	}
}

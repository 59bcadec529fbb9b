/*
 * A Xamarin.Forms view that gathers refinance discount inputs and writes each picker choice into
 * the bound RefinanceDiscountPageModel. Turning on the reissue switch shows a loan-count picker,
 * and the count chosen there shows one to three prior-policy age pickers. Each time more inputs
 * appear, the host page scrolls to its bottom, but only when it is a RefinanceInfoPage inside a
 * NavigationPage that is the Detail of a MasterDetailPage. A separate info tap shows the
 * eligibility text in an alert.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TXDiscountView : ContentView
	{
		/// <summary>
		/// Defaults to TwoWay binding and to a model instance created here, so the handlers below
		/// write into whichever model instance is current.
		/// </summary>
		public static readonly BindableProperty RefinanceDiscountPageModelProperty = BindableProperty.Create("RefinanceDiscountPageModel", typeof(RefinanceDiscountPageModel), typeof(FLDiscountView), new RefinanceDiscountPageModel(), BindingMode.TwoWay);

		public RefinanceDiscountPageModel RefinanceDiscountPageModel
		{
			set { SetValue(RefinanceDiscountPageModelProperty, value); }
			get { return (RefinanceDiscountPageModel)GetValue(RefinanceDiscountPageModelProperty); }
		}

		/// <summary>
		/// Set while the info alert is open and cleared after it is dismissed.
		/// </summary>
		bool _isTapped = false;
		/// <summary>
		/// Holds the last chosen loan count, and is reset to 0 when the switch turns off.
		/// </summary>
		int _numOfLoans = 0;
		public TXDiscountView()
		{
			InitializeComponent();

			// Index 0 of each picker is a placeholder with Value 0, and selecting it starts every
			// picker on that placeholder.
			HowManyLoansPicker.ItemsSource = new List<PickerModel> {
				new PickerModel { Value = 0, Text = "-- Select --" },
				new PickerModel { Value = 1, Text = "1" },
				new PickerModel { Value = 2, Text = "2" },
				new PickerModel { Value = 3, Text = "3" }
			};
			HowManyLoansPicker.SelectedIndex = 0;

			AgeOfPriorPolicyPicker.ItemsSource = new List<PickerModel> {
				new PickerModel { Value = 0, Text = "-- Select --" },
				new PickerModel { Value = 8, Text = "0-4 years" },
				new PickerModel { Value = 9, Text = "4-8 years" },
				new PickerModel { Value = 10, Text = "Over 8 years" }
			};
			AgeOfPriorPolicyPicker.SelectedIndex = 0;

			AgeOfPriorPolicyPicker2.ItemsSource = new List<PickerModel> {
				new PickerModel { Value = 0, Text = "-- Select --" },
				new PickerModel { Value = 8, Text = "0-4 years" },
				new PickerModel { Value = 9, Text = "4-8 years" },
				new PickerModel { Value = 10, Text = "Over 8 years" }
			};
			AgeOfPriorPolicyPicker2.SelectedIndex = 0;

			AgeOfPriorPolicyPicker3.ItemsSource = new List<PickerModel> {
				new PickerModel { Value = 0, Text = "-- Select --" },
				new PickerModel { Value = 8, Text = "0-4 years" },
				new PickerModel { Value = 9, Text = "4-8 years" },
				new PickerModel { Value = 10, Text = "Over 8 years" }
			};
			AgeOfPriorPolicyPicker3.SelectedIndex = 0;
		}

		/// <summary>
		/// Setting the loan picker back to index 0 raises its SelectedIndexChanged event when the
		/// index actually changes.
		/// </summary>
		void IsReissueEligibleSwitch_Toggled(object sender, ToggledEventArgs e)
		{
			if (e.Value)
			{
				HowManyLoansLayout.IsVisible = true;
				ScrollToBottomOfPage();
			}
			else
			{
				HowManyLoansLayout.IsVisible = false;
				PriorPolicyAmountLayout.IsVisible = false;

				_numOfLoans = 0;
				HowManyLoansPicker.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// The count is the selected item's Value, not its index, and it is stored both here and on
		/// the model. For example, choosing "2" gives Value 2, which shows layouts 1 and 2, hides
		/// 3, and then scrolls. The placeholder Value 0 falls to the default case, which hides all
		/// three layouts and does not scroll.
		/// </summary>
		void HowManyLoansPicker_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			var picker = (sender as Picker);
			var selectedItem = picker.SelectedItem as PickerModel;
			_numOfLoans = selectedItem.Value;
			RefinanceDiscountPageModel.NumOfLoans = _numOfLoans;
			switch (_numOfLoans)
			{
				case 1:
					PriorPolicyAmountLayout.IsVisible = true;
					PriorPolicyAmountLayout2.IsVisible = false;
					PriorPolicyAmountLayout3.IsVisible = false;
					ScrollToBottomOfPage();
					break;
				case 2:
					PriorPolicyAmountLayout.IsVisible = true;
					PriorPolicyAmountLayout2.IsVisible = true;
					PriorPolicyAmountLayout3.IsVisible = false;
					ScrollToBottomOfPage();
					break;
				case 3:
					PriorPolicyAmountLayout.IsVisible = true;
					PriorPolicyAmountLayout2.IsVisible = true;
					PriorPolicyAmountLayout3.IsVisible = true;
					ScrollToBottomOfPage();
					break;
				default:
					PriorPolicyAmountLayout.IsVisible = false;
					PriorPolicyAmountLayout2.IsVisible = false;
					PriorPolicyAmountLayout3.IsVisible = false;
					break;
			}
		}

		/// <summary>
		/// The stored number is the item's Value rather than its index, so "4-8 years" at index 2
		/// stores 9.
		/// </summary>
		void AgeOfPriorPolicyPicker_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			var picker = (sender as Picker);
			var selectedItem = picker.SelectedItem as PickerModel;
			RefinanceDiscountPageModel.AgeOfPriorPolicy = selectedItem.Value;
		}

		void AgeOfPriorPolicyPicker2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			var picker = (sender as Picker);
			var selectedItem = picker.SelectedItem as PickerModel;
			RefinanceDiscountPageModel.AgeOfPriorPolicy2 = selectedItem.Value;
		}

		void AgeOfPriorPolicyPicker3_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			var picker = (sender as Picker);
			var selectedItem = picker.SelectedItem as PickerModel;
			RefinanceDiscountPageModel.AgeOfPriorPolicy3 = selectedItem.Value;
		}

		void ReissueInfo_Tapped(object sender, EventArgs e)
		{
			// Ignores repeated taps while an alert is still showing.
			if (_isTapped)
				return;
			_isTapped = true;
			var text = "The Refinance rate shall apply when the following conditions are met: \n1. A prior loan policy issued insuring the property. \n2. The new loan must fully take up, renew, extend or satisfy an old mortgage that is already insured by a prior loan policy. \n3. The policy effective date of the new loan policy must be within 8 years of the Policy effective date of the prior policy.";
			// The alert is posted to the main thread, so this handler returns before the user
			// dismisses it; the flag is cleared once the alert is dismissed, so taps meanwhile
			// open no second alert.
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Message", text, "OK");
				_isTapped = false;
			});
		}

		/// <summary>
		/// Each cast that fails makes the method return quietly, so in any other navigation layout
		/// the page simply does not scroll.
		/// </summary>
		void ScrollToBottomOfPage()
		{
			var masterDetailPage = Application.Current.MainPage as MasterDetailPage;
			if (masterDetailPage == null)
			{
				return;
			}

			var navigationPage = masterDetailPage.Detail as NavigationPage;
			if (navigationPage == null)
			{
				return;
			}

			// The exact type comparison skips pages derived from RefinanceInfoPage.
			if (navigationPage.CurrentPage.GetType() == typeof(RefinanceInfoPage))
			{
				var currentPage = navigationPage.CurrentPage as RefinanceInfoPage;
				// Both elements are looked up by name in the page content, and the scroll runs
				// only if both are found.
				var myScrollView = currentPage.Content.FindByName<ScrollView>("myScrollView");
				var scrollToLabel = currentPage.Content.FindByName<Label>("ScrollToLabel");

				if (myScrollView != null && scrollToLabel != null)
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						// The returned task is not awaited, so the scroll animation finishes after
						// this call has returned.
						myScrollView.ScrollToAsync(scrollToLabel, ScrollToPosition.End, true);
					});
				}
			}
		}
	}
}

/*
 * Edits a refinance discount model passed in through a two-way bindable property. Two switches
 * turn the substitution and reissue discounts on or off. Each shows or hides its input section and
 * writes matching values into the model, and the age picker writes the chosen age value there too.
 * Turning a section on scrolls the hosting refinance page to its end. Two info taps show
 * explanation alerts, and a shared flag keeps them from stacking.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace FenriRo
{
    public partial class FLDiscountView : ContentView
    {
        /// <summary>
        /// Shared by both info handlers, so while either alert is open, taps on either info element
        /// are ignored.
        /// </summary>
        bool _isTapped = false;

        /// <summary>
        /// The default model is created once with the static field, so views that never receive a
        /// bound model all share that one instance.
        /// </summary>
        public static readonly BindableProperty RefinanceDiscountPageModelProperty = BindableProperty.Create(propertyName: "RefinanceDiscountPageModel",
            returnType: typeof(RefinanceDiscountPageModel), declaringType: typeof(FLDiscountView), defaultValue: new RefinanceDiscountPageModel(), BindingMode.TwoWay);

        public RefinanceDiscountPageModel RefinanceDiscountPageModel
        {
            get => (RefinanceDiscountPageModel)GetValue(RefinanceDiscountPageModelProperty);
            set => SetValue(RefinanceDiscountPageModelProperty, value);
        }

        public FLDiscountView()
        {
            InitializeComponent();

            // Value is the stored age code and 0 is the placeholder. Because the list is in order,
            // each Value equals its index, e.g. "4-5 years" is index 3 and stores 3.
            AgeOfPriorPolicyPicker.ItemsSource = new List<PickerModel>(){
                new PickerModel() { Value = 0, Text = "-- Select --" },
                new PickerModel() { Value = 1, Text = "0-3 years" },
                new PickerModel() { Value = 2, Text = "3-4 years" },
                new PickerModel() { Value = 3, Text = "4-5 years" },
                new PickerModel() { Value = 4, Text = "5-10 years" },
                new PickerModel() { Value = 5, Text = "Over 10 years" },
            };

            // Selecting the placeholder up front gives the picker a non-null SelectedItem, which
            // the substitution switch handler casts and reads when turned on.
            AgeOfPriorPolicyPicker.SelectedIndex = 0;
        }
        
        void IsSubstitutionEligibleSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                // Turning the switch on stores the age the picker shows, 0 for "-- Select --", so
                // the model distinguishes "eligible but no age chosen" (0) from "not eligible"
                // (null).
                RefinanceDiscountPageModel.AgeOfPriorPolicy = ((PickerModel)AgeOfPriorPolicyPicker.SelectedItem).Value;
                AgeOfPriorPolicyLayout.IsVisible = true;
                // Called only after the layout is made visible, so the scroll target accounts for
                // the newly shown section.
                ScrollToBottomOfPage();
            }
            else
            {
                // Null marks the substitution rate as not applying; the picker keeps its last
                // selection, which turning the switch on again stores once more.
                RefinanceDiscountPageModel.AgeOfPriorPolicy = null;
                AgeOfPriorPolicyLayout.IsVisible = false;
            }
        }
        
        void IsReissueEligibleSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                // default(decimal) is 0, so turning reissue on resets any earlier amount to 0
                // rather than restoring it. Turning it off stores null. IsEligibleForReissue is
                // set alongside so the flag and the amount stay in step.
                RefinanceDiscountPageModel.PriorPolicyAmount = default(decimal);
                PriorPolicyAmountLayout.IsVisible = true;
                RefinanceDiscountPageModel.IsEligibleForReissue = true;
                ScrollToBottomOfPage();
            }
            else
            {
                RefinanceDiscountPageModel.PriorPolicyAmount = null;
                PriorPolicyAmountLayout.IsVisible = false;
                RefinanceDiscountPageModel.IsEligibleForReissue = false;
            }
        }
        
        void AgeOfPriorPolicyPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var selectedItem = (sender as Picker).SelectedItem as PickerModel;
            // Stores the item's Value, not its label or index, so the model gets the age code from
            // the list above.
            RefinanceDiscountPageModel.AgeOfPriorPolicy = selectedItem.Value;
        }

        void SubstitutionInfo_Tapped(object sender, EventArgs e)
        {
            // Returns at once if an alert from this or the other info element is still showing.
            if (_isTapped)
                return;
            _isTapped = true;
            string message = "The substitution rate shall apply to a mortgage policy when the following conditions are met: \n• When the liability amount is less than $250,000 - A substitution loan must be made to the SAME borrower by the SAME lender on the SAME property. \n• When the liability amount is $250,000 or more -A substitution loan must be made to the SAME borrower by ANY lender on the SAME property. \n• The prior policy effective date must be within 10 years of the effective date of the new policy.";
            // The flag clears once the alert is dismissed, so taps meanwhile open no second alert.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Runs on the main thread because DisplayAlert is a UI call; the await holds the
                // flag set until the user presses OK.
                await Application.Current.MainPage.DisplayAlert("Message", message, "OK");
                _isTapped = false;
            });
        }

        void ReissueInfo_Tapped(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;
            string message = "The reissue discount rate shall apply to a mortgage policy when the following conditions are met: \n• A previous owner's policy was issued insuring the seller or the mortgagor in the current transaction.  \n• A copy of the prior policy must be provided to the agent/ underwriter.  \n• One of the following conditions must be met:  \n   – The current owner has an owner's policy and the new policy is insuring real property which is unimproved except for roads, bridges, drainage facilities and utilities.  \n   – The new policy has an effective date of less than 3 years after the effective date of the policy insuring the current seller or the mortgagor.  \n   – The new loan policy is issued on refinancing of property insured by the original Owner's policy which insured the title of the current mortgagor.";
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert("Message", message, "OK");
                // Clearing the flag here rather than after BeginInvokeOnMainThread keeps it set
                // for as long as the alert is on screen.
                _isTapped = false;
            });
        }

        //Scrolls to the bottom of the page so the elements added becomes visible to the user
        void ScrollToBottomOfPage()
        {
            // Each host check returns quietly when the app is not laid out as a master-detail page
            // with a navigation page on its detail side, so no scroll happens.
            var masterDetailPage = Application.Current.MainPage as MasterDetailPage;
            if (masterDetailPage == null)
                return;

            var navPage = masterDetailPage.Detail as NavigationPage;
            if (navPage == null)
                return;

            // Compares exact types, so a page derived from RefinanceInfoPage does not match.
            if (navPage.CurrentPage.GetType() == typeof(RefinanceInfoPage))
            {
                var currPage = navPage.CurrentPage as RefinanceInfoPage;
                // Both elements are looked up by name in the page content. If either name is
                // missing, the scroll is skipped.
                var myScrollView = currPage.Content.FindByName<ScrollView>("myScrollView");
                var scrollToLabel = currPage.Content.FindByName<Label>("ScrollToLabel");
                if(myScrollView != null && scrollToLabel != null)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // End places the label at the bottom of the visible area. The returned
                        // task is not awaited, so this method returns before the animation
                        // finishes.
                        myScrollView.ScrollToAsync(scrollToLabel, ScrollToPosition.End, true);
                    });
            }
            
        }
    }
}

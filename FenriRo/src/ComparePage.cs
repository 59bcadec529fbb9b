/*
 * Shows a comparison of the vendors passed in, each drawn as a CompareLayout built from that
 * vendor's fee details. The constructor registers the page in CompareHelper, then LoadData fetches
 * the details and fills the page behind a loading indicator. Each vendor's details button toggles
 * its own panel, and its more-information button opens GetMoreDetailsPage modally. Its place-order
 * button starts an order for that vendor and closes the page. Each handler that closes the page
 * also clears CompareHelper.Helper.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Microcharts;

using static FenriRo.Cells.SearchResultCellHelper;
using FenriRo.Models;
using FenriRo.PCL;
using FenriRo.Pages.Base;

namespace FenriRo
{
    public class ComparePage : Pages.Base.BaseContentPage, ICompareHelper
    {
        /// <summary>
        /// Added below the scroll view once the data has loaded.
        /// </summary>
        private readonly TCButton closeButton = new TCButton("Close", UIConstants.PrimaryColor, false);

        public ComparePage(List<FenriRo.Models.FenriRoVendor> chosenVendors) : base(true, false, false)
        {
            NavigationBarView.Title = "compare";

            // Registers this page in a static slot so other pages can call back into it; Close,
            // Place Order and PlaceOrderFromGetMoreDetails clear that slot when they close the page.
            CompareHelper.Helper = this;

            Icon = ImageSource.FromFile("logo.png") as FileImageSource;
            BackgroundColor = Color.White;

            closeButton.Clicked += closeButton_Clicked;

            Content = MasterLayout;

            LoadData(chosenVendors);
        }

        void closeButton_Clicked(object sender, EventArgs e)
        {
            // The pop is started without awaiting it, and the static slot is cleared straight
            // after so it no longer points at this page.
            Navigation.PopModalAsync();
            CompareHelper.Helper = null;
        }

        /// <summary>
        /// Awaited without a caller, so an exception thrown here is not returned to the
        /// constructor. Vendors are fetched one after another, and a vendor whose fee details come
        /// back null is left out of the comparison, so the list shown can be shorter than chosenVendors.
        /// </summary>
        public async void LoadData (List<FenriRoVendor> chosenVendors)
        {
            await StartLoadingPage();

            var scrollView = new ScrollView();

            var vendors = new List<FenriRoVendorFeeDetail>();

            foreach (var vendor in chosenVendors)
            {
                var vendorInfo = await CompanyControl.GetFeeDetailsV1(vendor.Token);

                if (vendorInfo != null)
                {
                    var vendorDetail = vendorInfo.Payload;
                    // Copies the rating from the chosen vendor onto the fetched detail, so the
                    // detail carries the rating the caller already had.
                    vendorDetail.Vendor.RatingAverage = vendor.RatingAverage;

                    vendors.Add(vendorDetail);
                }
            }



            var detailsLayout = new StackLayout
            {
                Spacing = 20
            };

            var outerLayout =new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                BackgroundColor = UIConstants.LightPurple
            };

            foreach (var vendor in vendors)
            {
                var layout = new CompareLayout(vendor);

                // Held in a local inside the loop so that each details button toggles the panel of
                // its own vendor.
                var hudLayout = layout.HudLayout;

                layout.DetailsButton.Clicked += (sender, e) =>
                {
                    hudLayout.IsVisible = !hudLayout.IsVisible;
                };

                layout.MoreInformationButton.Clicked += MoreInformationButton_Clicked;
                
                layout.PlaceOrderButton.Clicked += PlaceOrderButton_Clicked;                

                detailsLayout.Children.Add(layout);
            }

            detailsLayout.Padding = 10;

            scrollView.Content = detailsLayout;

            outerLayout.Children.Add(scrollView);

            outerLayout.Children.Add(closeButton);

            // Pins the comparison to the top-left corner of MainLayout and sizes it to the
            // parent's full width and height.
            MainLayout.Children.Add(outerLayout, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

            Content = MasterLayout;

            await StopLoadingPage();
        }

        private void PlaceOrderButton_Clicked(object sender, EventArgs e)
        {

            // The button's BindingContext must hold a boxed Guid vendor token. Any other type
            // throws InvalidCastException, and null throws NullReferenceException.
            var vendorToken = (Guid)((TCButton)sender).BindingContext;

            CellFunctions.PlaceOrder(vendorToken);

            Navigation.PopModalAsync();
            CompareHelper.Helper = null;
        }

        private void MoreInformationButton_Clicked(object sender, EventArgs e)
        {
            // Uses the same BindingContext rule as the place-order handler.
            var vendorToken = (Guid)((TCButton)sender).BindingContext;

            Navigation.PushModalAsync(new GetMoreDetailsPage (vendorToken, false));
        }

        /// <summary>
        /// Part of ICompareHelper. It closes this page and clears the static slot the same way the
        /// close button does.
        /// </summary>
        public void PlaceOrderFromGetMoreDetails ()
        {
            Navigation.PopModalAsync();

            CompareHelper.Helper = null;
        }
    }

    /// <summary>
    /// Holds at most one compare page at a time in a static property. ComparePage sets it to itself
    /// when built and to null when it closes.
    /// </summary>
    public class CompareHelper
    {
        public static ICompareHelper Helper
        {
            get;
            set;
        }
    }
}

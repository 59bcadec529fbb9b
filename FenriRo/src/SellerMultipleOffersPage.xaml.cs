/*
 * Shows a list of seller offers, each a ResultsPageModel held in a page model bound to the view.
 * The constructor seeds the list with a first offer and subscribes to "Add Offer" messages from
 * SellerResultsPage, which append further offers. Tapping an offer opens its results page, and the
 * new-offer button opens SellerInfoPage with a clone of the last offer's property info. One
 * _isTapped flag blocks overlapping navigation from repeated taps.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellerMultipleOffersPage : ContentPage
    {
        /// <summary>
        /// Set while a navigation or alert is awaited, so taps during that time are ignored;
        /// cleared once the await finishes.
        /// </summary>
        private bool _isTapped;
        private readonly MultipleOffersPageModel _multipleOffersPageModel = new MultipleOffersPageModel();

        public SellerMultipleOffersPage(ResultsPageModel resultsPageModel)
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            BindingContext = _multipleOffersPageModel;

            if (resultsPageModel != null)
            {
                _multipleOffersPageModel.ResultsPageModels.Add(resultsPageModel);
            }

            // Messages with this key from any SellerResultsPage reach this page and add offers
            // here.
            MessagingCenter.Subscribe<SellerResultsPage, ResultsPageModel>(this, "Add Offer",
                HandleAddingOffer, null);
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // Returning true consumes the hardware back press, so leaving goes only through
            // Back_Clicked and its confirmation.
            return true;
        }

        // --------------------------------------------
        // Event handler for offer click
        // --------------------------------------------
        private async void Offer_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            await Navigation.PushAsync(new SellerResultsPage(e.Item as ResultsPageModel));

            _isTapped = false;
        }

        // --------------------------------------------
        // Event handlers for offer creation and exit
        // --------------------------------------------
        private async void NewOffer_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            // Last() throws InvalidOperationException on an empty list, which is the case if the
            // constructor got null and no offer message has arrived.
            var pageModel = _multipleOffersPageModel.ResultsPageModels.Last().PropertyInfoPageModel.Clone();
            await Navigation.PushAsync(new SellerInfoPage(pageModel));

            _isTapped = false;
        }

        private async void Back_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            const string message = "You will lose your offers if you go back. Are you sure you want to go back?";
            const string accept = "Discard Offers";
            // DisplayAlert returns true only for the accept button, so Cancel leaves the page
            // open.
            if (await DisplayAlert("Message", message, accept, "Cancel"))
            {
                await Navigation.PopAsync();
            }

            _isTapped = false;
        }

        // --------------------------------------------
        // Message Subscribers
        // --------------------------------------------
        private void HandleAddingOffer(SellerResultsPage sender, ResultsPageModel offer)
        {
            // Null payloads are dropped, so the list holds only offers.
            if(offer != null)
            {
                _multipleOffersPageModel.ResultsPageModels.Add(offer);
            }
        }
    }
}

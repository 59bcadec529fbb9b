/*
 * Shows a list of buyer offers bound to a MultipleOffersPageModel, seeded with the offer passed to
 * the constructor and extended whenever a BuyerResultsPage sends an "Add Offer" message. Tapping
 * an offer opens it in a BuyerResultsPage, the new-offer button starts a BuyerInfoPage from the
 * last offer's property info, and the back button pops only after confirmation. One _isTapped flag
 * is shared by all three handlers, so a second tap is ignored while any navigation or alert is
 * still awaited.
 */
using System;
using System.Linq;
using FenriRo.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyerMultipleOffersPage : ContentPage
    {
        bool _isTapped;
        MultipleOffersPageModel _multipleOffersPageModel = new MultipleOffersPageModel();


        public BuyerMultipleOffersPage(ResultsPageModel resultsPageModel)
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);
            BindingContext = _multipleOffersPageModel;

            if (resultsPageModel != null)
            {
                _multipleOffersPageModel.ResultsPageModels.Add(resultsPageModel);
            }    

            // Only messages sent with "Add Offer" from a BuyerResultsPage sender reach
            // HandleAddingOffer.
            MessagingCenter.Subscribe<BuyerResultsPage, ResultsPageModel>(this, "Add Offer", HandleAddingOffer);
        }

        /// <summary>
        /// Override the android back button
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true consumes the hardware back press, so the page is left through
            // Back_Clicked and its confirmation.
            return true;
        }

        /// <summary>
        ///  Go to the inspecting page when an offer is tapped
        /// </summary>
        async void Offer_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            await Navigation.PushAsync(new BuyerResultsPage(e.Item as ResultsPageModel));

            _isTapped = false;
        }

        async void NewOffer_Clicked(object sender, EventArgs e)
        {
            //A new offer will be created to add to the list of offers
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            ResultsPageModel lastOffer = _multipleOffersPageModel.ResultsPageModels.LastOrDefault();
            // With no offers there is nothing to start from, so the flag is cleared to keep later
            // taps working.
            if (lastOffer == null)
            {
                _isTapped = false;
                return;
            }

            // The new offer starts from the most recent offer's property info, obtained through
            // Clone.
            PropertyInfoPageModel newPropertyInfoPageModel = lastOffer.PropertyInfoPageModel.Clone();
           

            await Navigation.PushAsync(new BuyerInfoPage(newPropertyInfoPageModel));


            _isTapped = false;
        }

        async void Back_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;
            //Confirm with the user that going backwards will delete the properties
            bool response = await DisplayAlert("Message", "You will lose your offers if you go back. Are you sure you want to go back?", "Discard Offers", "Cancel");
                
            if (response)
            {
                await Navigation.PopAsync();
            }

            _isTapped = false;
        }

        void HandleAddingOffer(BuyerResultsPage sender, ResultsPageModel offer)
        {
            // Null offers are skipped so the bound list holds only real entries.
            if(offer != null)
            {
                _multipleOffersPageModel.ResultsPageModels.Add(offer);
            }   
        }
    }
}

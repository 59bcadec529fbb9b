/*
 * Collects a buyer's purchase inputs, checks them, and turns them into a fee estimate. On a
 * background task it looks up the zip code to build App.searchModel and asks for Ernst questions.
 * It then either opens the questions page as a modal or searches for vendors, retrying once with
 * ConvARM when none come back. LoadSearchResults picks an agent, fetches fees, adds buyer
 * insurance and tax fees, pushes BuyerResultsPage, then saves the estimate and reloads it.
 * ErnstFinished runs the same vendor logic on results handed in from outside, and _isTapped blocks
 * overlapping taps.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenriRo.CustomControls;
using FenriRo.Enums;
using FenriRo.Models;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyerInfoPage : ContentPage, ISearchPageFunctions
    {
        /// <summary>
        /// Guard against repeated taps, shared by Calculate_Clicked, DownPaymentInfo_Tapped and the
        /// no-results and error exits. It is set before work starts and cleared when that work
        /// ends, so while a calculation is running the info tap is ignored too.
        /// </summary>
        private bool _isTapped;

        /// <summary>
        /// Model used by the parameterless constructor; the other constructor replaces it with the
        /// caller's instance.
        /// </summary>
        private readonly PropertyInfoPageModel _propertyInfoPageModel =
            new PropertyInfoPageModel();

        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();

        public BuyerInfoPage()
        {
            InitializeComponent();

            BindingContext = _propertyInfoPageModel;

            // Each new page overwrites SearchPageHelper.Helper, so the most recently built page is
            // the one registered as the ISearchPageFunctions target.
            SearchPageHelper.Helper = this;

            // Starts both pickers on their first entry. Calculate_Clicked casts SelectedItem to
            // PickerModel, so a selection has to exist.
            PropertyTypePicker.SelectedIndex = 0;
            OwnerOccupiedPicker.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the page from an earlier model. The picker indices come from values that
        /// Calculate_Clicked stored, and the mortgage type is replayed through its click handler so
        /// the button styles match. ConvARM and any other type take no branch, which leaves the
        /// button styles untouched.
        /// </summary>
        public BuyerInfoPage(PropertyInfoPageModel propertyInfoPageModel)
        {
            InitializeComponent();

            _propertyInfoPageModel = propertyInfoPageModel;

            BindingContext = _propertyInfoPageModel;

            SearchPageHelper.Helper = this;

            PropertyTypePicker.SelectedIndex = _propertyInfoPageModel.PropertyTypeSelectedIndex;
            OwnerOccupiedPicker.SelectedIndex = _propertyInfoPageModel.OwnerTypeSelectedIndex;
            if (_propertyInfoPageModel.MortgageType == MortgageType.FHA) FHA_Clicked(this, EventArgs.Empty);
            if (_propertyInfoPageModel.MortgageType == MortgageType.VA) VA_Clicked(this, EventArgs.Empty);
            if (_propertyInfoPageModel.MortgageType == MortgageType.USDA) USDA_Clicked(this, EventArgs.Empty);
        }

        #region UI Buttons

        /// <summary>
        /// The four mortgage handlers act as a radio group. The chosen button gets the
        /// DefaultButton style, the other three get DisabledDefaultButton, and the model's
        /// MortgageType is set. A missing resource key makes the dictionary indexer throw.
        /// </summary>
        private void ARM_Clicked(object sender, System.EventArgs e)
        {
            ArmButton.Style = (Style)Application.Current.Resources["DefaultButton"];
            FhaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            USDAButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];

            _propertyInfoPageModel.MortgageType = MortgageType.ConvARM;
        }

        private void FHA_Clicked(object sender, System.EventArgs e)
        {
            FhaButton.Style = (Style)Application.Current.Resources["DefaultButton"];
            ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            USDAButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];

            _propertyInfoPageModel.MortgageType = MortgageType.FHA;
        }

        private void VA_Clicked(object sender, System.EventArgs e)
        {
            VaButton.Style = (Style)Application.Current.Resources["DefaultButton"];
            ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            FhaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            USDAButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];

            _propertyInfoPageModel.MortgageType = MortgageType.VA;
        }

        private void USDA_Clicked(object sender, EventArgs e)
        {
            USDAButton.Style = (Style)Application.Current.Resources["DefaultButton"];
            VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            FhaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];

            _propertyInfoPageModel.MortgageType = MortgageType.USDA;
        }

        private void Calculate_Clicked(object sender, System.EventArgs e)
        {
            // A second tap while a calculation is running is ignored.
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;
            // On a validation failure the flag is cleared so the user can correct the input and
            // tap again.
            if (!IsValidInput())
            {
                _isTapped = false;
                return;
            }
            // The handler returns at once. The work below runs on a thread-pool task, and its UI
            // changes are sent back through Device.BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                await _baseLoadingPage.StartLoadingPage();
                await Task.Delay(100);
                var result = await SearchControl.PopulateSearchModelByZip(_propertyInfoPageModel.ZipCode);
                var searchModel = new SearchModel();
                // An errored zip lookup or a null payload counts as an invalid zip. The zip label
                // is shown, the loading page is stopped and the flag is cleared.
                if (!result.Errored && result.Payload != null)
                {
                    searchModel = result.Payload;
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        ZipCodeValidLabel.IsVisible = true;
                        await _baseLoadingPage.StopLoadingPage();
                    });
                    _isTapped = false;
                    return;
                }

                // The looked-up model replaces App.searchModel, and the page's inputs are then
                // written over it.
                App.searchModel = searchModel;
                App.searchModel.SalesAmount = _propertyInfoPageModel.SalePriceAmount;
                // For example, a sale price of 300000 with 60000 down gives a loan amount of
                // 240000.
                App.searchModel.LoanAmount = _propertyInfoPageModel.SalePriceAmount - _propertyInfoPageModel.DownPaymentAmount;
                // A down payment of zero is treated as a cash purchase, matching the down payment
                // help text; any positive amount means purchase with a loan.
                App.searchModel.SearchNeeds = _propertyInfoPageModel.DownPaymentAmount > 0 ? (int)SearchNeeds.PurchaseWithLoan : (int)SearchNeeds.PurchaseWithoutLoan;
                App.searchModel.OwnersTitleInsurance = true;
                App.searchModel.ResidenceType = ((PickerModel)PropertyTypePicker.SelectedItem).Value;
                App.searchModel.OwnerOccupiedType = ((PickerModel)OwnerOccupiedPicker.SelectedItem).Value;
                // Picker indices are stored back on the model so the restoring constructor can
                // reselect them.
                _propertyInfoPageModel.PropertyTypeSelectedIndex = PropertyTypePicker.SelectedIndex;
                _propertyInfoPageModel.OwnerTypeSelectedIndex = OwnerOccupiedPicker.SelectedIndex;
                // With ConsiderationAmount at 0, the Ernst request below sends SalesAmount as its
                // sales amount.
                App.searchModel.OriginalAmount = 0;
                App.searchModel.UnpaidBalance = 0;
                App.searchModel.IsDeedRequired = false;
                App.searchModel.ConsiderationAmount = 0;
                App.searchModel.ClosingDate = _propertyInfoPageModel.ClosingDate;
                App.searchModel.ConsumerStreetAddress = _propertyInfoPageModel.PropertyAddress;
                App.searchModel.LoanType = (int)_propertyInfoPageModel.MortgageType;

                // LoadErnstQuestions catches its own exceptions, so the flag is cleared here after
                // every path inside it, including the modal one.
                await LoadErnstQuestions();
                _isTapped = false;
            });
        }

        private bool IsValidInput()
        {
            // Every rule is checked without returning early, so both labels are updated in one
            // pass. Each label is hidden first and shown again only if its rule fails.
            var isValid = true;

            ZipCodeValidLabel.IsVisible = false;
            if (string.IsNullOrEmpty(_propertyInfoPageModel.ZipCode))
            {
                ZipCodeValidLabel.IsVisible = true;
                isValid = false;
            }

            SalesAmountValidLabel.IsVisible = false;
            if (_propertyInfoPageModel.SalePriceAmount <= 0)
            {
                SalesAmountValidLabel.IsVisible = true;
                isValid = false;
            }

            return isValid;
        }


        #endregion

        #region Helpers
        private async Task LoadErnstQuestions()
        {

            ErnstViewModel ernstModel = null;
            try
            {

                // SalesAmount uses ConsiderationAmount when it is nonzero and SalesAmount.Value
                // otherwise. A null SalesAmount throws here and ends in the catch below.
                JsonPayload<ErnstViewModel> ernstResult = await SearchControl.GetErnstQuestions(new ErnstRequestViewModel
                {
                    ZipCode = App.searchModel.ZipCode,
                    StateAbbrev = App.searchModel.StateAbbrev,
                    ResidenceType = App.searchModel.ResidenceType,
                    OwnerOccupiedType = App.searchModel.OwnerOccupiedType,
                    SearchNeeds = App.searchModel.SearchNeeds,
                    SalesAmount = App.searchModel.ConsiderationAmount == 0 ? App.searchModel.SalesAmount.Value : App.searchModel.ConsiderationAmount,
                    IsDeedRequired = App.searchModel.IsDeedRequired,
                    ConsiderationAmount = App.searchModel.ConsiderationAmount,
                    LoanAmount = Convert.ToDecimal(App.searchModel.LoanAmount)
                });
                // A null payload becomes an empty ErnstViewModel, so the checks below read its
                // defaults.
                ernstModel = ernstResult.Payload ?? new ErnstViewModel();

                // If there are any questions, or more than one additional location, the modal
                // questions page takes over and the search does not continue in this method.
                if (ernstModel.ErnstQuestions.Count > 0 ||
                    ernstModel.ErnstAdditionalLocations.Count > 1)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _ = Navigation.PushModalAsync(new ErnstQuestionsPage2(ernstModel, false, false));
                    });
                    await _baseLoadingPage.StopLoadingPage();
                    return;
                }

                // The tenant identifier is copied only when App.User is set.
                if (App.User != null)
                {
                    App.searchModel.TenantIdentifier = App.User.TenantIdentifier;
                }
                App.searchModel.ErnstPageRec = ernstModel.ErnstPageRec;
                App.searchModel.ErnstLocation = ernstModel.ErnstLocation;

                // An errored search leaves an empty SearchResultBase, which the next check treats
                // as having no vendors.
                var searchResult = await SearchControl.GetSearchResults(App.searchModel);
                var searchResults = new SearchResultBase();
                if (!searchResult.Errored)
                {
                    searchResults = searchResult.Payload;
                }
                // When no vendors come back, the search is retried once with loan type 1. If loan
                // type is already 1, or the retry finds none too, the no-results message is shown.
                if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
                {
                    // change loan type to 1 and try again
                    if (App.searchModel.LoanType != (int)MortgageType.ConvARM)
                    {
                        // The switch to ConvARM stays on App.searchModel, so the saved estimate
                        // and any later searches carry it.
                        App.searchModel.LoanType = (int)MortgageType.ConvARM;
                        searchResult = await SearchControl.GetSearchResults(App.searchModel);
                        searchResults = new SearchResultBase();
                        if (!searchResult.Errored)
                        {
                            searchResults = searchResult.Payload;
                        }
                    }
                    if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
                    {
                        await _baseLoadingPage.StopLoadingPage();
                        ShowNoResultsLabel();
                        _isTapped = false;
                        return;
                    }
                }

                await LoadSearchResults(searchResults);
            }
            catch (Exception)
            {
                // Any exception only stops the loading page; no message is shown.
                await _baseLoadingPage.StopLoadingPage();
            }

        }

        /// <summary>
        /// Entry point for results produced after the Ernst questions. It restarts the loading
        /// page, which was stopped when the modal opened. If the ConvARM retry errors, the original
        /// results, which have no vendors, are kept and lead to the no-results message.
        /// </summary>
        public async Task ErnstFinished(SearchResultBase searchResults)
        {

            await _baseLoadingPage.StartLoadingPage();
            if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
            {
                // change loan type to 1 and try again
                if (App.searchModel.LoanType != (int)MortgageType.ConvARM)
                {
                    App.searchModel.LoanType = (int)MortgageType.ConvARM;
                    var retryResult = await SearchControl.GetSearchResults(App.searchModel);
                    if (!retryResult.Errored)
                    {
                        searchResults = retryResult.Payload;
                    }
                }
                if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
                {
                    await _baseLoadingPage.StopLoadingPage();
                    ShowNoResultsLabel();
                    _isTapped = false;
                    return;
                }
            }
            await LoadSearchResults(searchResults);
        }

        private async Task LoadSearchResults(SearchResultBase agentList)
        {
            // HasMultipleLocations is true only for title agents with more than one vendor.
            _propertyInfoPageModel.HasMultipleLocations = App.IsTitleAgent && agentList.Vendors.Count > 1;

            // A positive MultipleOfferSelectedAgentId picks that company. If the id is not in the
            // list, that company gives no quote here and the no-results message is shown.
            if (_propertyInfoPageModel.MultipleOfferSelectedAgentId > 0)
            {
                // FirstOrDefault returns null when no vendor has the selected company ID, which
                // falls through to the null check below.
                _propertyInfoPageModel.SelectedAgent =
                    agentList.Vendors.FirstOrDefault(v =>
                        v.CompanyID == _propertyInfoPageModel.MultipleOfferSelectedAgentId);
            }
            else
            {
                _propertyInfoPageModel.SelectedAgent = agentList.Vendors.FirstOrDefault();
            }
            if (_propertyInfoPageModel.SelectedAgent == null)
            {
                await _baseLoadingPage.StopLoadingPage();
                ShowNoResultsLabel();
                _isTapped = false;
                return;
            }

            App.SelectedAgent = _propertyInfoPageModel.SelectedAgent;

            // Fee details are fetched by the agent's token. If that call errors, the loading page
            // is stopped without any message.
            var response = await CompanyControl.GetFeeDetailsV1(
                _propertyInfoPageModel.SelectedAgent
                    .Token);
            if (response.Errored)
            {
                await _baseLoadingPage.StopLoadingPage();
                _isTapped = false;
                return;
            }
            var vendorFeeDetail = response.Payload;

            vendorFeeDetail.SearchModel = App.searchModel;
            _propertyInfoPageModel.FenriRoVendorFeeDetail = vendorFeeDetail;
            App.vendor = vendorFeeDetail;
            App.ReturnedErnstQuestions = vendorFeeDetail.ErnstQuestions;

            // The fees added below go into the Misc fee group's Details list, so they become part
            // of vendorFeeDetail itself.
            var vendorFeeDetails = vendorFeeDetail.Fees.Where(f => f.FeeTypeId == FeeType.Misc).FirstOrDefault().Details;

            // The list is cleared first so repeated calculations don't pile up insurance and tax
            // entries.
            App.UserInputFees.Clear();

            if (_propertyInfoPageModel.HomeInsuranceRate > 0)
            {
                // The rate is an annual percent of the sale price, spread over 14 months. For
                // example, 0.5 on 300000 gives 1500 a year, 125 a month and 1750 in total.
                var amount = _propertyInfoPageModel.HomeInsuranceRate / 100 *
                                       _propertyInfoPageModel.SalePriceAmount / 12 * 14;

                var detailItem = new FeeDetail
                {
                    FeeType = FeeType.Misc,
                    LookupCode = LookupCode.NewOtherCharges,
                    FeeMode = HUDMode.Buyer,
                    Name = PropertyInfoPageModel.HomeOwnersInsuranceFeeName,
                    HelpText = "Homeowner's Insurance (14 mo. total)",
                    BuyerPercent = 100,
                    BuyerAmount = amount
                };

                vendorFeeDetails.Add(detailItem);

                var newUserFee = new UserInputFee
                {
                    LookupCode = LookupCode.NewOtherCharges,
                    Name = detailItem.Name,
                    Amount = amount,
                    IsSellerFee = false,
                    MiscFeeDetail = detailItem
                };
                // The same fee is kept in App.UserInputFees and linked to its FeeDetail through
                // MiscFeeDetail.
                App.UserInputFees.Add(newUserFee);
            }


            if (_propertyInfoPageModel.AnnualTaxAmount > 0)
            {
                // This covers two months of tax. An annual amount of 3600 gives 300 a month and
                // 600 in total.
                var amount = _propertyInfoPageModel.AnnualTaxAmount / 12 * 2;

                var detailItem = new FeeDetail
                {
                    FeeType = FeeType.Misc,
                    LookupCode = LookupCode.NewOtherCharges,
                    FeeMode = HUDMode.Buyer,
                    Name = PropertyInfoPageModel.PropertyTaxesFeeName,
                    HelpText = "Property Taxes (2 mo. total)",
                    BuyerPercent = 100,
                    BuyerAmount = amount
                };

                vendorFeeDetails.Add(detailItem);

                var newUserFee = new UserInputFee
                {
                    LookupCode = LookupCode.NewOtherCharges,
                    Name = detailItem.Name,
                    Amount = amount,
                    IsSellerFee = false,
                    MiscFeeDetail = detailItem
                };
                App.UserInputFees.Add(newUserFee);
            }

            vendorFeeDetail.SearchModel = App.searchModel;
            _propertyInfoPageModel.FenriRoVendorFeeDetail = vendorFeeDetail;
            App.vendor = vendorFeeDetail;

            PCL.Helper.CalcTotals(App.vendor, out var buyerTotal, out var sellerTotal, out var borrowerTotal);

            // The results page is pushed before the estimate is saved. It gets the same model
            // instance, which the reload below updates.
            Device.BeginInvokeOnMainThread(() =>
            {
                _ = Navigation.PushAsync(new BuyerResultsPage(agentList, _propertyInfoPageModel));
            });

            await _baseLoadingPage.StopLoadingPage();

            // The estimate is saved under the vendor's token, together with the added user fees.
            var saveResult = await OrderControl.SaveFeeEstimateV2(App.vendor.Vendor.Token, App.vendor);

            // After the save the fee details are fetched again. On success they replace the
            // model's detail and App.vendor; on error the unsaved copy stays in place.
            var savedFeeDetailResponse = await CompanyControl.GetFeeDetailsV1(App.vendor.Vendor.Token);
            if (!savedFeeDetailResponse.Errored)
            {
                var savedVendorFeeDetail = savedFeeDetailResponse.Payload;
                savedVendorFeeDetail.SearchModel = App.searchModel;
                _propertyInfoPageModel.FenriRoVendorFeeDetail = savedVendorFeeDetail;
                App.vendor = savedVendorFeeDetail;
            }
        }

        private void ShowNoResultsLabel()
        {
            var noResults =
                "We do not currently service this geographic area or quote is not available based upon parameters searched.";
            if (App.IsTitleAgent)
            {
                // Only title agents see the order email appended to the message.
                noResults += " Please contact " + App.Settings.OrderEmail;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage.DisplayAlert("Message", noResults, "OK");
            });
        }

        private void DownPaymentInfo_Tapped(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            var message =
                "If you are getting a loan, enter your entire down payment amount, including earnest money.  If you are paying cash, enter zero.";

            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage.DisplayAlert("Message", message, "OK");
            });
            // The alert isn't awaited, so the flag is cleared right after the alert is queued.
            _isTapped = false;
        }
        #endregion

        protected override bool OnBackButtonPressed()
        {
            // The base result is passed to the loading page, which returns the final answer while
            // it may be showing.
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

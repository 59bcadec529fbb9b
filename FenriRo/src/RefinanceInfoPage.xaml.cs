/*
 * Collects the inputs for a refinance quote, validates them, and runs a vendor search whose first
 * vendor's fee details open on a results page. A five-digit zip lookup fills _searchModelFromZip
 * and decides which state-specific fields and discount sections are shown. Calculate_Clicked
 * copies that lookup result and the page model's inputs into the shared App.searchModel, then
 * LoadErnstQuestions either opens a modal questions page or runs the search itself. ErnstFinished
 * repeats the same search steps, after which LoadSearchResults picks a vendor, loads and saves its
 * fees, and pushes RefinanceResultsPage. App.searchModel, App.vendor and the _isTapped flag are
 * shared across these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenriRo.Enums;
using FenriRo.Models;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using FenriRo.PCL;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefinanceInfoPage : ContentPage, ISearchPageFunctions
    {
        /// <summary>
        /// Blocks repeated Calculate taps. It is set before work starts and cleared on failed
        /// validation, when the background task ends, and on the no-result and fee-error paths.
        /// </summary>
        private bool _isTapped;
        /// <summary>
        /// Serves as the binding context and holds every user input read when the search is built.
        /// The same instance is handed to RefinanceResultsPage.
        /// </summary>
        private readonly PropertyInfoPageModel _propertyInfoPageModel = new PropertyInfoPageModel();
        /// <summary>
        /// Replaced by the payload of each successful five-digit zip lookup; a failed lookup keeps
        /// the previous value. Calculate assigns it to App.searchModel.
        /// </summary>
        private SearchModel _searchModelFromZip = new SearchModel();
        /// <summary>
        /// State abbreviations that make SetStateTaxFields show the original loan and unpaid
        /// balance fields. Matching uses exact, case-sensitive Contains.
        /// </summary>
        private readonly string[] _taxStates = { "AL", "DC", "FL", "GA", "KS", "NY", "MD", "MN", "OK", "TN", "VA" };
        /// <summary>
        /// StateID that IsValidInput compares against to demand the original loan amount and the
        /// unpaid balance amount.
        /// </summary>
        private const int VirginiaStateID = 47;

        /// <summary>
        /// Single overlay that is started and stopped around the zip lookup, the search and the fee
        /// loading, and that also decides back-button handling.
        /// </summary>
        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();

        public RefinanceInfoPage()
        {

            InitializeComponent();

            // Assigned after InitializeComponent, so the XAML bindings resolve against
            // _propertyInfoPageModel.
            BindingContext = _propertyInfoPageModel;

            // Registers this instance as the shared ISearchPageFunctions helper, which exposes
            // ErnstFinished to code that holds the helper.
            SearchPageHelper.Helper = this;

            // Starts both pickers on their first item, so Calculate has a selected PickerModel to
            // cast and read.
            PropertyTypePicker.SelectedIndex = 0;
            OwnerOccupiedPicker.SelectedIndex = 0;

        }

        /// <summary>
        /// The four mortgage buttons act as one single-choice group. The tapped button gets
        /// DefaultButton, the other three get DisabledDefaultButton, and the choice is recorded in
        /// the page model.
        /// </summary>
        private void ARM_Clicked(object sender, EventArgs e)
        {
            ArmButton.Style = (Style) Application.Current.Resources["DefaultButton"];
            FhaButton.Style = (Style) Application.Current.Resources["DisabledDefaultButton"];
            VaButton.Style = (Style) Application.Current.Resources["DisabledDefaultButton"];
            USDAButton.Style = (Style) Application.Current.Resources["DisabledDefaultButton"];

            // ConvARM is also the type the search falls back to when a non-conventional search
            // returns no vendors.
            _propertyInfoPageModel.MortgageType = MortgageType.ConvARM;
        }

        /// <summary>
        /// Follows the same pattern as ARM_Clicked, but highlights FHA.
        /// </summary>
        private void FHA_Clicked(object sender, EventArgs e)
        {

            FhaButton.Style = (Style)Application.Current.Resources["DefaultButton"];
            ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            USDAButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];

            _propertyInfoPageModel.MortgageType = MortgageType.FHA;
        }

        private void VA_Clicked(object sender, EventArgs e)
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
            ArmButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            FhaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];
            VaButton.Style = (Style)Application.Current.Resources["DisabledDefaultButton"];

            _propertyInfoPageModel.MortgageType = MortgageType.USDA;
        }

        private void Calculate_Clicked(object sender, EventArgs e)
        {
            // A second tap while a calculation is still in progress returns without doing
            // anything.
            if (_isTapped)
            {
                return;
            }

            _isTapped = true;

            // Runs on the UI thread before the background task because it changes label
            // visibility.
            bool isValid = IsValidInput();

            if (!isValid)
            {
                _isTapped = false;
                return;
            }

            // The handler does not await this task. Navigation and alerts inside it are posted
            // back through Device.BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                await _baseLoadingPage.StartLoadingPage();

                await Task.Delay(100);

                // The zip lookup result becomes the base of the search, and the assignments below
                // overwrite its amounts, types and address with the page model's values.
                App.searchModel = _searchModelFromZip;
                App.searchModel.SalesAmount = _propertyInfoPageModel.SalePriceAmount;
                App.searchModel.LoanAmount = _propertyInfoPageModel.LoanAmount;
                App.searchModel.SearchNeeds = 5; //5 is Lenders only in Online Sale / Online Loan
                App.searchModel.OwnersTitleInsurance = true; //Always Owner's Title Insurance in Online Sale / Online Loan
                // Picker items are PickerModel instances, and their int Value is the code stored
                // in the search model.
                App.searchModel.ResidenceType = ((PickerModel) PropertyTypePicker.SelectedItem).Value;
                App.searchModel.OwnerOccupiedType = ((PickerModel)OwnerOccupiedPicker.SelectedItem).Value;
                App.searchModel.OriginalAmount = _propertyInfoPageModel.OriginalLoanAmount;
                App.searchModel.UnpaidBalance = _propertyInfoPageModel.UnpaidBalanceAmount;
                // The deed switch stores its state only in IsConsiderationAmountVisible, so that
                // flag doubles as the deed-required value.
                App.searchModel.IsDeedRequired = _propertyInfoPageModel.IsConsiderationAmountVisible;
                App.searchModel.ConsiderationAmount = _propertyInfoPageModel.ConsiderationAmount;
                App.searchModel.ClosingDate = _propertyInfoPageModel.ClosingDate;
                App.searchModel.ConsumerStreetAddress = _propertyInfoPageModel.PropertyAddress;
                App.searchModel.LoanType = (int)_propertyInfoPageModel.MortgageType;
                await LoadErnstQuestions();

                // Reached after LoadErnstQuestions returns, including after its catch, and
                // re-enables Calculate.
                _isTapped = false;
            });

            
        }

        /// <summary>
        /// Runs every check with no early return, so all failing labels show together. Each label
        /// is hidden first, so a corrected field loses its error on the next tap. Example: an empty
        /// zip and a loan amount of 0 show two labels and return false.
        /// </summary>
        private bool IsValidInput()
        {
            bool isValid = true;

            ZipCodeValidLabel.IsVisible = false;
            // Only checks that the text is not empty; a zip whose lookup failed still passes this
            // check.
            if (String.IsNullOrEmpty(_propertyInfoPageModel.ZipCode))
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

            LoanAmountValidLabel.IsVisible = false;
            if (_propertyInfoPageModel.LoanAmount <= 0)
            {
                LoanAmountValidLabel.IsVisible = true;
                isValid = false;
            }

            NeedToSelectHomeEquityValidLabel.IsVisible = false;
            // In the VirginiaStateID state, both amounts must not be zero or less. With original 0
            // and unpaid 0 this label shows.
            if (_searchModelFromZip.StateID == VirginiaStateID 
                && _propertyInfoPageModel.OriginalLoanAmount <= 0 
                && _propertyInfoPageModel.UnpaidBalanceAmount <= 0)
            {
                NeedToSelectHomeEquityValidLabel.IsVisible = true;
                isValid = false;
            }

            OriginalLoanAmountValidLabel.IsVisible = false;
            // Checks only the original amount. Original 0 and unpaid 0 shows both labels, original
            // 0 and unpaid 100 shows only this one, and original 100 and unpaid 0 shows neither.
            if (_searchModelFromZip.StateID == VirginiaStateID
                && _propertyInfoPageModel.OriginalLoanAmount <= 0)

            {
                OriginalLoanAmountValidLabel.IsVisible = true;
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Sends the zip, state, types, amounts and deed flag from App.searchModel to
        /// GetErnstQuestions. If questions come back, or more than one additional location, it
        /// hands off to the modal page. Otherwise it runs the search itself, with the same steps as
        /// ErnstFinished.
        /// </summary>
        private async Task LoadErnstQuestions()
        {
            try
            {
                string zipCode = App.searchModel.ZipCode;
                string stateAbbrev = App.searchModel.StateAbbrev;
                int residenceType = App.searchModel.ResidenceType;
                int ownerOccupiedType = App.searchModel.OwnerOccupiedType;
                int searchNeeds = App.searchModel.SearchNeeds;

                // A nonzero consideration amount replaces the sale price. A sale of 300000 with
                // consideration 0 sends 300000; consideration 250000 sends 250000.
                decimal? salesAmount = App.searchModel.ConsiderationAmount == 0 ? App.searchModel.SalesAmount : App.searchModel.ConsiderationAmount;
                var jsonPayload = await SearchControl.GetErnstQuestions(
                    new ErnstRequestViewModel
                    {
                        ZipCode = zipCode,
                        StateAbbrev = stateAbbrev,
                        ResidenceType = residenceType,
                        OwnerOccupiedType = ownerOccupiedType,
                        SearchNeeds = searchNeeds,
                        SalesAmount = salesAmount.Value,
                        IsDeedRequired = App.searchModel.IsDeedRequired,
                        ConsiderationAmount = App.searchModel.ConsiderationAmount,
                        LoanAmount = Convert.ToDecimal(App.searchModel.LoanAmount)
                    });

                // A null payload falls back to a new ErnstViewModel, so the checks below read that
                // empty model instead.
                var ernstModel = jsonPayload.Payload ?? new ErnstViewModel();
                // A single additional location does not open the modal page; two or more do, even
                // when there are no questions.
                if (ernstModel.ErnstQuestions.Count != 0 || ernstModel.ErnstAdditionalLocations.Count > 1)
                {
                    await _baseLoadingPage.StopLoadingPage();
                    // The overlay is stopped before navigating. PushModalAsync is posted to the
                    // main thread because this code runs on the Task.Run thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushModalAsync(new ErnstQuestionsPage2(ernstModel, true, false));
                    });
                }
                else
                {
                    if (App.User != null)
                    {
                        App.searchModel.TenantIdentifier = App.User.TenantIdentifier;
                    }

                    // The page rec and location from the questions response are copied into the
                    // search even when no questions were asked.
                    App.searchModel.ErnstPageRec = ernstModel.ErnstPageRec;
                    App.searchModel.ErnstLocation = ernstModel.ErnstLocation;

                    SetRefinanceDiscountProperties();

                    // An errored payload leaves an empty SearchResultBase, which is handled the
                    // same way as a response with no vendors.
                    JsonPayload<SearchResultBase> searchResultsPayload = await SearchControl.GetSearchResultsV3(App.searchModel);

                    SearchResultBase searchResults = new SearchResultBase();

                    if (!searchResultsPayload.Errored)
                    {
                        searchResults = searchResultsPayload.Payload;
                    }

                    if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
                    {
                        // With no vendors for a non-conventional loan, the search is retried once
                        // as Conventional through GetSearchResults.
                        if (App.searchModel.LoanType != (int)MortgageType.ConvARM)
                        {
                            App.searchModel.LoanType = (int)MortgageType.ConvARM;
                            searchResultsPayload = await SearchControl.GetSearchResults(App.searchModel);

                            searchResults = new SearchResultBase();

                            if (!searchResultsPayload.Errored)
                            {
                                searchResults = searchResultsPayload.Payload;
                            }
                        }
                        if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
                        {
                            // Still no vendors, as Conventional from the start or after the retry:
                            // the user gets the no-service alert and the button is re-enabled.
                            await _baseLoadingPage.StopLoadingPage();
                            ShowNoResultsLabel();
                            _isTapped = false;
                            return;
                        }

                    }

                    // Reached only when at least one vendor exists, either from the first search
                    // or from the retry.
                    await LoadSearchResults(searchResults);
                }
            }
            catch (Exception e)
            {
                // The exception is swallowed and the method returns normally, so Calculate still
                // clears _isTapped afterwards.
                await _baseLoadingPage.StopLoadingPage();
            }
        }

        /// <summary>
        /// Public entry point on the registered helper. It restarts the overlay and repeats the
        /// search, fallback and results steps of LoadErnstQuestions against the current
        /// App.searchModel.
        /// </summary>
        public async Task ErnstFinished(SearchResultBase searchResults)
        {
            try {
                await _baseLoadingPage.StartLoadingPage();

                if (App.User != null)
                {
                    App.searchModel.TenantIdentifier = App.User.TenantIdentifier;
                }

                // Must run before the search so that the FL or TX discount fields are part of
                // App.searchModel.
                SetRefinanceDiscountProperties();

                JsonPayload<SearchResultBase> jsonPayload = await SearchControl.GetSearchResultsV3(App.searchModel);

                SearchResultBase results = new SearchResultBase();

                if (!jsonPayload.Errored)
                {
                    results = jsonPayload.Payload;
                }

                // A failed or empty search triggers the ConvARM retry unless the loan is already
                // ConvARM. An errored retry keeps the earlier empty results.
                if (results.Vendors == null || results.Vendors.Count == 0)
                {
                    if (App.searchModel.LoanType != (int)MortgageType.ConvARM)
                    {
                        App.searchModel.LoanType = (int)MortgageType.ConvARM;
                        jsonPayload = await SearchControl.GetSearchResults(App.searchModel);

                        if (!jsonPayload.Errored)
                        {
                            results = jsonPayload.Payload;
                        }
                    }
                    if (results.Vendors == null || results.Vendors.Count == 0)
                    {
                        await _baseLoadingPage.StopLoadingPage();
                        ShowNoResultsLabel();
                        _isTapped = false;
                        return;
                    }

                }

                await LoadSearchResults(results);
            }
            catch (Exception e)
            {
                // As in LoadErnstQuestions, a failure only stops the loading page.
                await _baseLoadingPage.StopLoadingPage();
            }

        }

        /// <summary>
        /// Copies discount inputs into App.searchModel. The FL branch is checked first. When
        /// neither flag is set, the search model's discount fields are left unchanged.
        /// </summary>
        private void SetRefinanceDiscountProperties()
        {

            if (_propertyInfoPageModel.RefinanceDiscountPageModel.IsEligibleForFLDiscountVisible)
            {
                var discountModel = _propertyInfoPageModel.RefinanceDiscountPageModel;
                // The reissue flag is sent as the int 1 or 0.
                App.searchModel.IsEligibleForReissue = discountModel.IsEligibleForReissue ? 1 : 0;
                
                // A lifted comparison with null is false, so a null or non-positive age becomes 0.
                // A null prior amount becomes an empty string.
                App.searchModel.AgeOfPriorPolicy = (discountModel.AgeOfPriorPolicy > 0) ? discountModel.AgeOfPriorPolicy.Value : 0;
                App.searchModel.PriorPolicyAmount = (discountModel.PriorPolicyAmount == null) ? "" : discountModel.PriorPolicyAmount.ToString();
            }
            else if (_propertyInfoPageModel.RefinanceDiscountPageModel.IsEligibleForTXDiscountVisible)
            {
                var discountModel = _propertyInfoPageModel.RefinanceDiscountPageModel;

                var priorLoans = new List<RefinanceModel>();
                // Builds one entry per prior loan, up to three, from the numbered fields.
                // NumOfLoans 2 yields loans 1 and 2. Values above 3 add nothing more, and 0 or
                // less gives an empty list.
                for (var i = 0; i < discountModel.NumOfLoans; i++)
                {
                    if (i == 0)
                    {
                        priorLoans.Add(new RefinanceModel
                        {
                            LoanNumber = 1,
                            AgeOfPreviousLoan = discountModel.AgeOfPriorPolicy,
                            OriginalLoanAmount = (discountModel.PriorPolicyAmount == null) ? "" : discountModel.PriorPolicyAmount.ToString(),
                            UnpaidBalance = (discountModel.UnpaidBalanceAmount == null) ? "" : discountModel.UnpaidBalanceAmount.ToString()
                        });
                        
                    }
                    else if (i == 1)
                    {
                        priorLoans.Add(new RefinanceModel
                        {
                            LoanNumber = 2,
                            AgeOfPreviousLoan = discountModel.AgeOfPriorPolicy2,
                            OriginalLoanAmount = (discountModel.PriorPolicyAmount2 == null) ? "" : discountModel.PriorPolicyAmount2.ToString(),
                            UnpaidBalance = (discountModel.UnpaidBalanceAmount2 == null) ? "" : discountModel.UnpaidBalanceAmount2.ToString()
                        });
                    }
                    else if (i == 2)
                    {
                        priorLoans.Add(new RefinanceModel
                        {
                            LoanNumber = 3,
                            AgeOfPreviousLoan = discountModel.AgeOfPriorPolicy3,
                            OriginalLoanAmount = (discountModel.PriorPolicyAmount3 == null) ? "" : discountModel.PriorPolicyAmount3.ToString(),
                            UnpaidBalance = (discountModel.UnpaidBalanceAmount3 == null) ? "" : discountModel.UnpaidBalanceAmount3.ToString()
                        });
                    }
                }
                // Replaces any earlier Refinance list on the search model.
                App.searchModel.Refinance = priorLoans;
            }
        }

        private async Task LoadSearchResults(SearchResultBase agentList)
        {

            // Multiple locations are flagged only for title agents who get more than one vendor.
            _propertyInfoPageModel.HasMultipleLocations = App.IsTitleAgent && agentList.Vendors.Count > 1;
            // With no agent id chosen from multiple offers (0 or less), the first vendor is used.
            // Otherwise it is the vendor with that CompanyID; if none matches, the no-results message is shown.
            _propertyInfoPageModel.SelectedAgent = (_propertyInfoPageModel.MultipleOfferSelectedAgentId <= 0)
                ? agentList.Vendors.FirstOrDefault()
                : agentList.Vendors.FirstOrDefault(v => v.CompanyID == _propertyInfoPageModel.MultipleOfferSelectedAgentId);
            if (_propertyInfoPageModel.SelectedAgent == null)
            {
                await _baseLoadingPage.StopLoadingPage();
                ShowNoResultsLabel();
                _isTapped = false;
                return;
            }

            App.SelectedAgent = _propertyInfoPageModel.SelectedAgent;



            // Fees are fetched by the chosen vendor's Token. An error stops the overlay and
            // re-enables Calculate without showing any message.
            var jsonPayload = await CompanyControl.GetFeeDetailsV1(_propertyInfoPageModel.SelectedAgent.Token);

            if (jsonPayload.Errored)
            {
                await _baseLoadingPage.StopLoadingPage();
                _isTapped = false;
                return;
            }

            // The search model is attached to the fees, which are stored both in the page model
            // and in App.vendor for later pages.
            FenriRoVendorFeeDetail fees = jsonPayload.Payload;
            fees.SearchModel = App.searchModel;
            _propertyInfoPageModel.FenriRoVendorFeeDetail = fees;
            App.vendor = fees;
            App.ReturnedErnstQuestions = fees.ErnstQuestions;

            //set Title insurance settings
            var titleInsurance = _propertyInfoPageModel.FenriRoVendorFeeDetail.Fees
                .Where(f => f.FeeTypeId == 3)
                .FirstOrDefault().Details;

            // Clears App.UserInputFees before the totals are calculated for the new vendor.
            App.UserInputFees.Clear();
            fees.SearchModel = App.searchModel;

            _propertyInfoPageModel.FenriRoVendorFeeDetail = fees;
            App.vendor = fees;

            // CalcTotals reads App.vendor and returns the buyer, seller and borrower totals
            // through out parameters.
            PCL.Helper.CalcTotals(App.vendor, out decimal buyerTotal, out decimal sellerTotal, out decimal borrowerTotal);

            // Navigation is posted to the main thread. The save and the reload below continue
            // after the results page has been queued.
            Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(new RefinanceResultsPage(agentList, _propertyInfoPageModel)); });

            await _baseLoadingPage.StopLoadingPage();

            // Saves the current fee estimate under the vendor's token before the fees are fetched
            // again.
            var feeEstimateResult = await OrderControl.SaveFeeEstimateV2(App.vendor.Vendor.Token, App.vendor);

            // A successful reload replaces the fees in both the page model and App.vendor. On an
            // error the earlier fees stay in place.
            JsonPayload<FenriRoVendorFeeDetail> reloadedPayload = await CompanyControl.GetFeeDetailsV1(App.vendor.Vendor.Token);

            if (!reloadedPayload.Errored)
            {
                FenriRoVendorFeeDetail reloadedFees = reloadedPayload.Payload;
                reloadedFees.SearchModel = App.searchModel;

                _propertyInfoPageModel.FenriRoVendorFeeDetail = reloadedFees;
                App.vendor = reloadedFees;
            }
        }

        /// <summary>
        /// Shows an alert dialog rather than a label, and posts it to the main thread because
        /// callers run off it.
        /// </summary>
        private void ShowNoResultsLabel()
        {
            string noResults = "We do not currently service this geographic area or quote is not available based upon parameters searched.";

            if (App.IsTitleAgent)
            {
                // Only title agents get the order email appended to the message.
                noResults += " Please contact " + App.Settings.OrderEmail;
            }

            Device.BeginInvokeOnMainThread(() => DisplayAlert("Message", noResults, "OK"));
        }

        /// <summary>
        /// Shows or hides the original loan and unpaid balance fields together. A null, blank or
        /// unlisted abbreviation hides both.
        /// </summary>
        private void SetStateTaxFields(string stateAbbreviation) 
        { 
            if  (!string.IsNullOrWhiteSpace(stateAbbreviation) && _taxStates.Contains(stateAbbreviation)) 
            {
                _propertyInfoPageModel.IsOriginalLoanAmountVisible = true;
                _propertyInfoPageModel.IsUnpaidBalanceAmountVisible = true;
            }
            else
            {
                _propertyInfoPageModel.IsOriginalLoanAmountVisible = false;
                _propertyInfoPageModel.IsUnpaidBalanceAmountVisible = false;
            }
        }

        /// <summary>
        /// Shows or hides the consideration amount field, and the same flag is later sent as
        /// IsDeedRequired.
        /// </summary>
        private void IsDeedRequiredSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            _propertyInfoPageModel.IsConsiderationAmountVisible = e.Value;
        }

        /// <summary>
        /// Runs on every text change but only does work at exactly five characters. Each
        /// five-character value triggers a fresh lookup.
        /// </summary>
        private async void ZipCodeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {

            string zipCode = e.NewTextValue;

            if (zipCode.Length == 5)
            {
                await _baseLoadingPage.StartLoadingPage();
                var jsonPayload = await SearchControl.PopulateSearchModelByZip(zipCode);

                // An errored or null payload shows the zip error and stops the overlay on the main
                // thread, and exits before any fields are updated.
                if (!jsonPayload.Errored && jsonPayload.Payload != null)
                {
                    _searchModelFromZip = jsonPayload.Payload;
                }
                else {
                    Device.BeginInvokeOnMainThread(async () => {
                        ZipCodeValidLabel.IsVisible = true;
                        await _baseLoadingPage.StopLoadingPage();
                    });
                    _isTapped = false;
                    return;
                }

                SetStateTaxFields(_searchModelFromZip.StateAbbrev);

                // Both discount sections are cleared first, so changing the zip from FL to another
                // state hides the FL section.
                _propertyInfoPageModel.RefinanceDiscountPageModel.IsEligibleForFLDiscountVisible = false;
                _propertyInfoPageModel.RefinanceDiscountPageModel.IsEligibleForTXDiscountVisible = false;
                if (_searchModelFromZip.StateAbbrev == "FL")
                {
                    _propertyInfoPageModel.RefinanceDiscountPageModel.StateAbbreviation = _searchModelFromZip.StateAbbrev;
                    _propertyInfoPageModel.RefinanceDiscountPageModel.IsEligibleForFLDiscountVisible = true;
                }
                else if (_searchModelFromZip.StateAbbrev == "TX")
                {
                    _propertyInfoPageModel.RefinanceDiscountPageModel.StateAbbreviation = _searchModelFromZip.StateAbbrev;
                    _propertyInfoPageModel.RefinanceDiscountPageModel.IsEligibleForTXDiscountVisible = true;
                }

                // The overlay is stopped only on the success path here; the failure branch stops
                // it separately.
                await _baseLoadingPage.StopLoadingPage();
            }
        }

        /// <summary>
        /// Passes the base result to the loading page, which decides the final back-button outcome.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

/*
 * Collects a seller's sale details, checks them and turns them into a seller fee estimate for one
 * vendor. Calculate_Clicked validates the inputs, then on a background task resolves the zip code
 * into App.searchModel, fills that model from the pickers and the page model, and calls
 * LoadErnstQuestions. That call either opens a questions page modally, with ErnstFinished taking
 * the results produced later, or fetches search results itself. Both routes end in
 * LoadSearchResults, which picks a vendor, loads its fees, records the seller's own fees in
 * App.UserInputFees, opens the results page, then saves the estimate and reloads it. The _isTapped
 * flag and one shared loading overlay span this whole chain.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenriRo.CustomControls;
using FenriRo.Models;
using FenriRo.PCL;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellerInfoPage : ContentPage, ISearchPageFunctions
    {
        /// <summary>
        /// Holds the form values through data binding. The second constructor replaces it, so a
        /// page can be reopened with earlier input.
        /// </summary>
        private readonly PropertyInfoPageModel _propertyInfoPageModel = new PropertyInfoPageModel();
        /// <summary>
        /// One overlay is shared by every step. Each exit path, including errors, stops it so the
        /// page is not left blocked.
        /// </summary>
        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();
        /// <summary>
        /// Set at the start of a calculation and cleared on every path that ends it. While it is
        /// true, further taps on Calculate are ignored.
        /// </summary>
        private bool _isTapped;


        public SellerInfoPage()
        {
            InitializeComponent();
            BindingContext = _propertyInfoPageModel;
            // Stores this page in the static SearchPageHelper.Helper, so the page constructed most
            // recently is the one held there.
            SearchPageHelper.Helper = this;
            // A fresh model starts every picker at its first item.
            PropertyTypePicker.SelectedIndex = 0;
            OwnerOccupiedPicker.SelectedIndex = 0;
            GettingLoanPicker.SelectedIndex = 0;
        }

        public SellerInfoPage(PropertyInfoPageModel propertyInfoPageModel)
        {
            InitializeComponent();
            _propertyInfoPageModel = propertyInfoPageModel;
            BindingContext = _propertyInfoPageModel;
            SearchPageHelper.Helper = this;
            // Restores the picker choices from the indexes that Calculate_Clicked saved into the
            // model.
            PropertyTypePicker.SelectedIndex = _propertyInfoPageModel.PropertyTypeSelectedIndex;
            OwnerOccupiedPicker.SelectedIndex = _propertyInfoPageModel.OwnerTypeSelectedIndex;
            GettingLoanPicker.SelectedIndex = _propertyInfoPageModel.OptionLoanSelectedIndex;
            // Only flat mode is reapplied here, so that the button styles and the visible
            // commission entry match the saved flag.
            if (!_propertyInfoPageModel.IsCommissionPercent)
                Fixed_Clicked(this, EventArgs.Empty);

        }


        /// <summary>
        /// Button styles, IsCommissionPercent and entry visibility change together.
        /// LoadSearchResults reads the flag to decide which commission fee to fill.
        /// </summary>
        private void Fixed_Clicked(object sender, EventArgs e)
        {
            FixedButton.Style =
                (Style)Xamarin.Forms.Application.Current.Resources["DefaultButton"];
            PercentButton.Style =
                (Style)Xamarin.Forms.Application.Current.Resources["DisabledDefaultButton"];
            _propertyInfoPageModel.IsCommissionPercent = false;
            CommissionFlatEntry.IsVisible = true;
            CommissionPercentEntry.IsVisible = false;

        }

        /// <summary>
        /// Mirror of Fixed_Clicked. It keeps only the percent entry visible and sets the flag to
        /// true.
        /// </summary>
        private void Percent_Clicked(object sender, EventArgs e)
        {
            PercentButton.Style =
                (Style)Xamarin.Forms.Application.Current.Resources["DefaultButton"];
            FixedButton.Style =
                (Style)Xamarin.Forms.Application.Current.Resources["DisabledDefaultButton"];
            _propertyInfoPageModel.IsCommissionPercent = true;
            CommissionPercentEntry.IsVisible = true;
            CommissionFlatEntry.IsVisible = false;
        }

        private void Calculate_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;
            // Invalid input clears the flag at once, so the user can correct the form and tap
            // again.
            if (!IsValidInput())
            {
                _isTapped = false;
                return;
            }

            // The network work runs off the UI thread. Label and navigation changes are marshalled
            // back with BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                await _baseLoadingPage.StartLoadingPage();
                await Task.Delay(100);
                var searchModel = new SearchModel();
                var validateSearchJson = await SearchControl.PopulateSearchModelByZip(_propertyInfoPageModel.ZipCode);
                // If the zip lookup fails or returns no payload, the zip error label is shown, the
                // overlay is stopped and the flag is cleared.
                if (!validateSearchJson.Errored && validateSearchJson.Payload != null)
                {
                    searchModel = validateSearchJson.Payload;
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

                // The model returned by the zip lookup becomes the app-wide search model. The
                // fields below then overwrite its values.
                App.searchModel = searchModel;
                App.searchModel.SalesAmount = _propertyInfoPageModel.SalePriceAmount;
                // A loan picker value of 1 gives SearchNeeds 3. Any other value gives 4.
                App.searchModel.SearchNeeds = ((PickerModel)GettingLoanPicker.SelectedItem).Value == 1 ? 3 : 4;
                // The selected indexes are written back into the page model so the second
                // constructor can restore them.
                _propertyInfoPageModel.OptionLoanSelectedIndex = GettingLoanPicker.SelectedIndex;
                App.searchModel.OwnersTitleInsurance = true;
                App.searchModel.ResidenceType = ((PickerModel)PropertyTypePicker.SelectedItem).Value;
                _propertyInfoPageModel.PropertyTypeSelectedIndex = PropertyTypePicker.SelectedIndex;
                App.searchModel.OwnerOccupiedType = ((PickerModel)OwnerOccupiedPicker.SelectedItem).Value;
                _propertyInfoPageModel.OwnerTypeSelectedIndex = OwnerOccupiedPicker.SelectedIndex;
                // ConsiderationAmount is set to 0, which makes LoadErnstQuestions send SalesAmount
                // as the sale amount.
                App.searchModel.OriginalAmount = 0;
                App.searchModel.UnpaidBalance = 0;
                App.searchModel.IsDeedRequired = false;
                App.searchModel.ConsiderationAmount = 0;
                App.searchModel.ClosingDate = _propertyInfoPageModel.ClosingDate;
                App.searchModel.ConsumerStreetAddress = _propertyInfoPageModel.PropertyAddress;
                // The flag is cleared only after the whole questions, results and fee chain has
                // returned.
                await LoadErnstQuestions();
                _isTapped = false;
            });
        }

        /// <summary>
        /// Both checks always run, so both error labels can show at once. Each label is hidden
        /// first to clear a previous error.
        /// </summary>
        private bool IsValidInput()
        {
            bool isValid = true;

            ZipCodeValidLabel.IsVisible = false;
            if (string.IsNullOrEmpty(_propertyInfoPageModel.ZipCode))
            {
                ZipCodeValidLabel.IsVisible = true;
                isValid = false;
            }

            SalesAmountValidLabel.IsVisible = false;
            if (_propertyInfoPageModel.SalePriceAmount <= decimal.Zero)
            {
                SalesAmountValidLabel.IsVisible = true;
                isValid = false;
            }

            return isValid;
        }

        private async Task LoadErnstQuestions()
        {
            try
            {
                // Uses the consideration amount when it is non-zero. For example, a consideration
                // of 0 and a sales amount of 250000 send 250000.
                var salesAmount = App.searchModel.ConsiderationAmount == decimal.Zero
                    ? App.searchModel.SalesAmount
                    : App.searchModel.ConsiderationAmount;

                var ernstJson = await SearchControl.GetErnstQuestions(new ErnstRequestViewModel
                {
                    ZipCode = App.searchModel.ZipCode,
                    StateAbbrev = App.searchModel.StateAbbrev,
                    ResidenceType = App.searchModel.ResidenceType,
                    OwnerOccupiedType = App.searchModel.OwnerOccupiedType,
                    SearchNeeds = App.searchModel.SearchNeeds,
                    SalesAmount = salesAmount.Value,
                    IsDeedRequired = App.searchModel.IsDeedRequired,
                    ConsiderationAmount = App.searchModel.ConsiderationAmount,
                    LoanAmount = Convert.ToDecimal(App.searchModel.LoanAmount)
                });
                // A null payload becomes an empty model, so the checks below see no questions.
                var ernstModel = ernstJson.Payload == null ? new ErnstViewModel() : ernstJson.Payload;

                // If there are questions or more than one additional location, the questions page
                // opens modally and this path stops here. The search then continues through
                // ErnstFinished.
                if (ernstModel.ErnstQuestions.Count > 0 || ernstModel.ErnstAdditionalLocations.Count > 1)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushModalAsync(new ErnstQuestionsPage2(ernstModel, false, false));
                    });
                    await _baseLoadingPage.StopLoadingPage();
                    return;
                }

                // A tenant identifier is attached only when a user is signed in.
                if (App.User != null)
                {
                    App.searchModel.TenantIdentifier = App.User.TenantIdentifier;
                }

                // The Ernst page record and location from the answer are carried into the search
                // request.
                App.searchModel.ErnstPageRec = ernstModel.ErnstPageRec;
                App.searchModel.ErnstLocation = ernstModel.ErnstLocation;
                var searchResultsJson = await SearchControl.GetSearchResults(App.searchModel);

                var searchResults = new SearchResultBase();
                // On error, the empty SearchResultBase created above is kept, and the vendor check
                // below treats it as no results.
                if (!searchResultsJson.Errored)
                {
                    searchResults = searchResultsJson.Payload;
                }

                if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
                {
                    await _baseLoadingPage.StopLoadingPage();
                    ShowNoResultsLabel();
                    _isTapped = false;
                    return;
                }

                await LoadSearchResults(searchResults);

            }
            catch (Exception)
            {
                // Any failure in the chain only stops the overlay, with no message to the user.
                await _baseLoadingPage.StopLoadingPage();
            }
        }

        public async Task ErnstFinished(SearchResultBase searchResults)
        {
            // The overlay is restarted because LoadErnstQuestions stopped it before the questions
            // page opened.
            await _baseLoadingPage.StartLoadingPage();
            if (searchResults.Vendors == null || searchResults.Vendors.Count == 0)
            {
                await _baseLoadingPage.StopLoadingPage();
                ShowNoResultsLabel();
                _isTapped = false;
                return;
            }

            await LoadSearchResults(searchResults);
        }

        private async Task LoadSearchResults(SearchResultBase agentList)
        {
            // When an earlier selection has a positive MultipleOfferSelectedAgentId, that vendor
            // is picked by CompanyID; if it is not in the list, the no-results message is shown.
            // Otherwise the first vendor is picked.
            _propertyInfoPageModel.HasMultipleLocations = App.IsTitleAgent && agentList.Vendors.Count > 1;
            _propertyInfoPageModel.SelectedAgent = _propertyInfoPageModel.MultipleOfferSelectedAgentId > 0
                ? agentList.Vendors.FirstOrDefault(v => v.CompanyID == _propertyInfoPageModel.MultipleOfferSelectedAgentId)
                : agentList.Vendors.FirstOrDefault();
            if (_propertyInfoPageModel.SelectedAgent == null)
            {
                await _baseLoadingPage.StopLoadingPage();
                ShowNoResultsLabel();
                _isTapped = false;
                return;
            }
            // Also published app-wide for other pages.
            App.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            // Fees are fetched by the vendor's token. On error the overlay stops and the method
            // returns without a message.
            var feeDetailJson = await CompanyControl.GetFeeDetailsV1(_propertyInfoPageModel.SelectedAgent.Token);
            if (feeDetailJson.Errored)
            {
                await _baseLoadingPage.StopLoadingPage();
                _isTapped = false;
                return;
            }

            var fenriRoVendorFeeDetail = feeDetailJson.Payload;
            fenriRoVendorFeeDetail.SearchModel = App.searchModel;
            _propertyInfoPageModel.FenriRoVendorFeeDetail = fenriRoVendorFeeDetail;
            App.vendor = fenriRoVendorFeeDetail;
            App.ReturnedErnstQuestions = fenriRoVendorFeeDetail.ErnstQuestions;

            //Calc seller fees
            var additionalFees =
                fenriRoVendorFeeDetail.Fees.Where(f => f.FeeTypeId == FeeType.Misc).FirstOrDefault().Details;

            // Fees from an earlier calculation are removed so that repeated taps do not add them
            // again.
            App.UserInputFees.Clear();

            // A payoff is recorded only when it is positive. It sets SellerAmount on the existing
            // misc detail and adds a matching user-input fee.
            if (_propertyInfoPageModel.MortgagePayoffAmount > decimal.Zero)
            {
                var mortgagePayoffFee = additionalFees.FirstOrDefault(f => f.LookupCode == LookupCode.MortgagePayoff);
                mortgagePayoffFee.SellerAmount = _propertyInfoPageModel.MortgagePayoffAmount;

                var userInputFee = new UserInputFee
                {
                    LookupCode = LookupCode.MortgagePayoff,
                    Name = mortgagePayoffFee.Name,
                    Amount = _propertyInfoPageModel.MortgagePayoffAmount,
                    IsSellerFee = true
                };
                App.UserInputFees.Add(userInputFee);
            }

            if (_propertyInfoPageModel.IsCommissionPercent)
            {
                // The percent is divided by 100 before it is applied. For example, 6 percent of
                // 300000 gives 6 / 100 * 300000 = 18000.
                var commission = _propertyInfoPageModel.CommissionPercent / 100 *
                                 _propertyInfoPageModel.SalePriceAmount;
                var commissionFee = additionalFees.FirstOrDefault(f =>
                    f.LookupCode == LookupCode.CommissionPercent);
                commissionFee.SellerAmount = commission;
                var userInputFee = new UserInputFee
                {
                    LookupCode = LookupCode.CommissionPercent,
                    Name = commissionFee.Name,
                    Amount = commission,
                    IsSellerFee = true
                };
                App.UserInputFees.Add(userInputFee);
            }
            else
            {
                // In flat mode the entered amount is recorded as it stands, even when it is zero.
                var commissionFeeFlat =
                    additionalFees.FirstOrDefault(f => f.LookupCode == LookupCode.CommissionFlatFee);
                commissionFeeFlat.SellerAmount = _propertyInfoPageModel.CommissionFlatAmount;
                var userInputFee = new UserInputFee
                {
                    LookupCode = LookupCode.CommissionFlatFee,
                    Name = commissionFeeFlat.Name,
                    Amount = _propertyInfoPageModel.CommissionFlatAmount,
                    IsSellerFee = true
                };
                App.UserInputFees.Add(userInputFee);
            }

            if (_propertyInfoPageModel.AnnualTaxAmount > decimal.Zero)
            {
                // Both dates are reduced to day-of-year numbers. The adjustment below puts them on
                // a single scale.
                var closing = _propertyInfoPageModel.ClosingDate.DayOfYear;
                var paidThrough = _propertyInfoPageModel.TaxesPaidThroughDate.DayOfYear;

                // Years are counted from the closing year. Each year counts as 365 days.
                // Example: paid through Dec 31 of the year before closing (day 365) becomes
                // 365 - 365 = 0 on the closing year's scale.
                if (_propertyInfoPageModel.TaxesPaidThroughDate.Year <= _propertyInfoPageModel.ClosingDate.Year)
                {
                    var yearsBefore = _propertyInfoPageModel.ClosingDate.Year - _propertyInfoPageModel.TaxesPaidThroughDate.Year;
                    paidThrough -= 365 * yearsBefore;
                }
                else
                {
                    // Example: paid through day 100 of the year after closing becomes 100 + 365 =
                    // 465.
                    var yearsAfter = _propertyInfoPageModel.TaxesPaidThroughDate.Year - _propertyInfoPageModel.ClosingDate.Year;
                    paidThrough += 365 * yearsAfter;
                }


                // Daily tax rate. For example, 3650 a year gives 10 a day.
                var perDiem = _propertyInfoPageModel.AnnualTaxAmount / 365;
                // Taxes paid only up to a date before closing are owed by the seller. For example,
                // closing on day 200 and paid through day 150 gives 50 * 10 = 500 as a new
                // seller-only misc fee.
                if (_propertyInfoPageModel.ClosingDate.Date > _propertyInfoPageModel.TaxesPaidThroughDate.Date)
                {
                    var amount = (closing - paidThrough) * perDiem;
                    var miscFee = new FeeDetail
                    {
                        FeeType = FeeType.Misc,
                        LookupCode = LookupCode.NewOtherCharges,
                        FeeMode = HUDMode.Seller,
                        Name = PropertyInfoPageModel.TaxAuthorityFeeName,
                        SellerPercent = 100,
                        SellerAmount = amount,
                        HelpText = "Property Taxes Due to Taxing Authority",
                    };
                    // The new fee is appended to the misc details. The user-input fee also keeps a
                    // reference to it through MiscFeeDetail.
                    additionalFees.Add(miscFee);
                    var userInputFee = new UserInputFee
                    {
                        LookupCode = LookupCode.NewOtherCharges,
                        Name = miscFee.Name,
                        Amount = amount,
                        IsSellerFee = true,
                        MiscFeeDetail = miscFee
                    };
                    App.UserInputFees.Add(userInputFee);
                }
                else
                {
                    // Taxes paid past closing are credited to the seller. For example, paid
                    // through day 250 and closing on day 200 gives 50 * 10 = 500: the buyer amount
                    // is 500 and the seller amount is -500.
                    _propertyInfoPageModel.CreditToSeller = (paidThrough - closing) * perDiem;
                    var taxCreditFee =
                        additionalFees.FirstOrDefault(f => f.LookupCode == LookupCode.CreditsBuyerToSeller);
                    taxCreditFee.BuyerAmount = _propertyInfoPageModel.CreditToSeller;
                    taxCreditFee.SellerAmount = _propertyInfoPageModel.CreditToSeller * -1;

                    var userInputFee = new UserInputFee
                    {
                        LookupCode = LookupCode.CreditsBuyerToSeller,
                        Name = taxCreditFee.Name,
                        Amount = _propertyInfoPageModel.CreditToSeller,
                        IsSellerFee = true
                    };
                    App.UserInputFees.Add(userInputFee);
                }
            }

            // Called only after every seller amount above has been written into the fee detail.
            PCL.Helper.CalcTotals(fenriRoVendorFeeDetail, out var buyerTotal, out var sellerTotal, out var borrowerTotal);

            fenriRoVendorFeeDetail.SearchModel = App.searchModel;
            _propertyInfoPageModel.FenriRoVendorFeeDetail = fenriRoVendorFeeDetail;
            App.vendor = fenriRoVendorFeeDetail;
            // The results page opens before the estimate is saved, using the full vendor list and
            // this page model.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(new SellerResultsPage(agentList, _propertyInfoPageModel));
            });
            await _baseLoadingPage.StopLoadingPage();
            // The estimate is saved, then fetched again by the same token. Only a successful fetch
            // replaces App.vendor and the model's fee detail.
            await OrderControl.SaveFeeEstimateV2(App.vendor.Vendor.Token, App.vendor);

            //Get new fee detail to use
            var savedFeeDetailJson = await CompanyControl.GetFeeDetailsV1(App.vendor.Vendor.Token);
            if (!savedFeeDetailJson.Errored)
            {
                var savedFeeDetail = savedFeeDetailJson.Payload;
                savedFeeDetail.SearchModel = App.searchModel;
                _propertyInfoPageModel.FenriRoVendorFeeDetail = savedFeeDetail;
                App.vendor = savedFeeDetail;
            }
        }

        /// <summary>
        /// Callers run on the background task, so the alert is shown on the main thread. Title
        /// agents also see the order email.
        /// </summary>
        private void ShowNoResultsLabel()
        {
            var noResults =
                "We do not currently service this geographic area or quote is not available based upon parameters searched.";
            if (App.IsTitleAgent)
            {
                noResults += " Please contact " + App.Settings.OrderEmail;
            }

            Device.BeginInvokeOnMainThread(() => { DisplayAlert("Message", noResults, "OK"); });
        }

        /// <summary>
        /// The overlay decides the outcome of a back press, given the result of the default
        /// handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

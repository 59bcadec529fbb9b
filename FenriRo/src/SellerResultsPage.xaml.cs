/*
 * Shows a seller's closing costs for one agent: a donut chart of fee groups with a legend, the net
 * proceeds, and the agent's contact card, plus actions to share a screenshot, open fee or agent
 * detail, shop, order, call, email, add an offer or pick a location. Either constructor fills the
 * bound ResultsPageModel and then runs CalculateGraphAsync, which reads fees from App.vendor and
 * groups them through SetupAgentAndGovtOnGraph and SetupOtherChargesOnGraph. The latter takes
 * mortgage, commission and tax proration out of the misc total in that order and writes each
 * amount into App.UserInputFees. Several handlers pass CalculateGraphAsync to the pages they open,
 * and one shared _isTapped flag lets only one tap handler run at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ImageFromXamarinUI;
using FenriRo.CustomControls;
using FenriRo.Helper;
using FenriRo.Models;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Microcharts;
using Plugin.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Path = System.IO.Path;
using static FenriRo.PCL.Helper;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellerResultsPage : ContentPage
    {
        /// <summary>
        /// Bound as BindingContext; the first constructor keeps this new instance, while the second
        /// replaces it with the model passed in.
        /// </summary>
        private readonly ResultsPageModel _resultsPageModel = new ResultsPageModel();
        private readonly PropertyInfoPageModel _propertyInfoPageModel = new PropertyInfoPageModel();

        /// <summary>
        /// Set only by the second constructor; when null, CalculateGraphAsync takes the agent from
        /// App.SelectedAgent instead.
        /// </summary>
        private readonly SearchResultModelV2 _selectedAgent;
        /// <summary>
        /// Handed on to ShopPage and SearchResultsPage; it stays a new empty instance when the
        /// second constructor is used.
        /// </summary>
        private readonly SearchResultBase _agentList = new SearchResultBase();
        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();

        /// <summary>
        /// Set before a handler awaits navigation and cleared after, so a repeated tap while a page
        /// is being pushed is ignored.
        /// </summary>
        private bool _isTapped;
        /// <summary>
        /// Path of the last screenshot written for sharing; null until the first share.
        /// </summary>
        private string _sharedFileName;

        /// <summary>
        /// Keeps the agent list for the shop and location pages, and shows the location selector
        /// only when the property has several locations.
        /// </summary>
        public SellerResultsPage(SearchResultBase agentList, PropertyInfoPageModel propertyInfoPageModel)
        {
            InitializeComponent();

            _propertyInfoPageModel = propertyInfoPageModel;
            _resultsPageModel.PropertyInfoPageModel = propertyInfoPageModel;
            BindingContext = _resultsPageModel;

            _agentList = agentList;
            _resultsPageModel.IsSelectLocationVisible = _propertyInfoPageModel.HasMultipleLocations;

            // CalculateGraphAsync is async void, so the constructor does not wait for the chart;
            // the toolbar is added while loading runs.
            CalculateGraphAsync();
            ConfigureToolbar();
        }

        /// <summary>
        /// Hides the shop, add-offer and location actions and takes the agent, search model and
        /// vendor from the given model.
        /// </summary>
        public SellerResultsPage(ResultsPageModel resultsPageModel)
        {
            InitializeComponent();

            _resultsPageModel = resultsPageModel;
            _propertyInfoPageModel = resultsPageModel.PropertyInfoPageModel;
            BindingContext = _resultsPageModel;

            resultsPageModel.IsShopVisible = false;
            resultsPageModel.IsAddOfferVisible = false;
            _resultsPageModel.IsSelectLocationVisible = false;

            _selectedAgent = _propertyInfoPageModel.SelectedAgent;

            // These statics must be set before CalculateGraphAsync runs, since it reads
            // App.vendor, and OnAppearing reads App.SelectedAgent.
            App.SelectedAgent = _selectedAgent;
            App.searchModel = _propertyInfoPageModel.FenriRoVendorFeeDetail.SearchModel;
            App.vendor = _propertyInfoPageModel.FenriRoVendorFeeDetail;

            CalculateGraphAsync();
            ConfigureToolbar();
        }

        private void ConfigureToolbar()
        {
            ToolbarItems.Add(new ToolbarItem("Share", "share.png", async () =>
            {
                // The buttons are hidden so the capture holds only the results; the finally block
                // shows them again whether sharing succeeds or throws.
                ClosingFeeDetailButton.IsVisible = false;
                AgentDetailButton.IsVisible = false;
                ActionStackLayout.IsVisible = false;

                // A new GUID name keeps each capture from overwriting an earlier one. The share
                // request returns once the target app is started, which may read the file later, so
                // the file is kept until the next share, and removed at once only if this share fails.
                if (_sharedFileName != null)
                    File.Delete(_sharedFileName);
                // The capture is written to the app's local data folder.
                var fileName = _sharedFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), $"{Guid.NewGuid()}.jpg");
                try
                {
                    // The layout is rendered to an image stream and copied into the file first,
                    // because the share request takes a file path.
                    using (var stream = await SellerResultsPageStackLayout.CaptureImageAsync())
                    using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write)) stream.CopyTo(fileStream);

                    await Share.RequestAsync(new ShareFileRequest
                    {
                        Title = Title,
                        File = new ShareFile(fileName)
                    });
                }
                catch (Exception)
                {
                    File.Delete(fileName);
                    throw;
                }
                finally
                {
                    ClosingFeeDetailButton.IsVisible = true;
                    AgentDetailButton.IsVisible = true;
                    ActionStackLayout.IsVisible = true;
                }
            }));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so a change to App.SelectedAgent made while another page
            // was on top shows when this page returns.
            SetupAgentDetails(App.SelectedAgent);
        }

        private async void FeeDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;
            // FeeDetailPage gets the agent token and CalculateGraphAsync as a callback.
            await Navigation.PushAsync(new FeeDetailPage(_propertyInfoPageModel.SelectedAgent.Token, true, false, CalculateGraphAsync));
            _isTapped = false;
        }

        private async void AgentDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;
            // Pushed modally, unlike the other pages opened from here.
            await Navigation.PushModalAsync(new GetMoreDetailsPage(_propertyInfoPageModel.SelectedAgent.Token, true));
            _isTapped = false;
        }

        private async void Shop_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;
            // App.SelectedAgent is set to this page's agent before ShopPage opens.
            App.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            await Navigation.PushAsync(new ShopPage(_agentList, CalculateGraphAsync));
            _isTapped = false;
        }

        private async void Order_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;
            await Navigation.PushAsync(new TimeToOrderPage());
            _isTapped = false;
        }

        /// <summary>
        /// Shows the loading page, formats the sale price as US dollars, builds chart entries from
        /// App.vendor's fees, sets the legend and net proceeds, and stops loading. The agent comes
        /// from _selectedAgent or, when that is null, from App.SelectedAgent, which is then also
        /// copied into the property model.
        /// </summary>
        private async void CalculateGraphAsync()
        {
            await _baseLoadingPage.StartLoadingPage();
            _resultsPageModel.SalesPriceAmount = _resultsPageModel.PropertyInfoPageModel.SalePriceAmount.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));

            var selectedAgent = new SearchResultModelV2();
            if (_selectedAgent == null)
            {
                selectedAgent = App.SelectedAgent;
                _propertyInfoPageModel.SelectedAgent = App.SelectedAgent;
            }
            else
            {
                selectedAgent = _selectedAgent;
            }

            // Fees come from App.vendor, not the property model, so App.vendor must be set before
            // this call.
            var vendor = App.vendor;
            var vendorFees = vendor.Fees;
            var salePrice = _propertyInfoPageModel.SalePriceAmount;

            var feesInChart = new List<ChartEntry>();

            SetupAgentAndGovtOnGraph(vendorFees, feesInChart);
            SetupOtherChargesOnGraph(vendorFees, feesInChart);

            // Largest slice first; the legend and the chart both enumerate this same ordered
            // sequence.
            var orderedFeesInChart = feesInChart.OrderByDescending(f => f.Value);
            CustomLegend = SetupCustomLegendHelper.SetupCustomLegend(orderedFeesInChart, CustomLegend, "Closing Costs");

            CalcTotals(vendor, out _, out var totalFees, out _);
            // Only the second value from CalcTotals is used: a sale price of 300000 and total fees
            // of 18500 give "$281,500.00".
            _resultsPageModel.SellerNetProceeds = (salePrice - totalFees).ToString("c", CultureInfo.CreateSpecificCulture("en-US"));

            // A hole radius of .5 draws a ring rather than a full pie.
            var chart = new DonutChart
            {
                Entries = orderedFeesInChart,
                HoleRadius = .5f,
                Margin = 10
            };

            chartView.Chart = chart;

            await _baseLoadingPage.StopLoadingPage();
        }

        /// <summary>
        /// Copies the agent's name, contact data and logo stream into the model; a null address
        /// hides the address lines. City "Austin", State "TX", ZipCode "78701" become "Austin, TX
        /// 78701".
        /// </summary>
        private void SetupAgentDetails(SearchResultModelV2 selectedAgent)
        {
            _resultsPageModel.AgentName = selectedAgent.Name;

            var address = selectedAgent.Address;
            _resultsPageModel.IsAgentAddressVisible = address != null;
            if (_resultsPageModel.IsAgentAddressVisible)
            {
                _resultsPageModel.AgentAddressLine1 = address.Street;
                _resultsPageModel.AgentAddressLine2 = $"{address.City}, {address.State} {address.ZipCode}";
            }

            _resultsPageModel.AgentPhone = selectedAgent.Phone;
            _resultsPageModel.AgentEmail = selectedAgent.Email;
            _resultsPageModel.AgentImage = selectedAgent.CompanyLogoStream;

            _resultsPageModel.PropertyAddress = _propertyInfoPageModel.PropertyAddress;
        }

        /// <summary>
        /// Sums seller amounts for fee types 2, 1 and 5 into one slice, counting type 5 details
        /// only when IncludeInFeeEstimate is set. For example, 1200, 450 and 300 give one entry of
        /// 1950; no entry is added when none is positive.
        /// </summary>
        private void SetupAgentAndGovtOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            var titleInsurance = vendorFees.Where(f => f.FeeTypeId == 2).Sum(f => f.Details.Sum(g => g.SellerAmount));
            var closingFee = vendorFees.Where(f => f.FeeTypeId == 1).Sum(f => f.Details.Sum(g => g.SellerAmount));
            var govtFees = vendorFees.Where(f => f.FeeTypeId == 5).Sum(f => f.Details.Where(g => g.IncludeInFeeEstimate).Sum(g => g.SellerAmount));

            if (titleInsurance > 0 || closingFee > 0 || govtFees > 0)
                feesInChart.Add(new ChartEntry((float)titleInsurance + (float)closingFee + (float)govtFees)
                { Label = "Title, Closing, Govt Recording, and Transfer Taxes" });
        }

        /// <summary>
        /// Starts from all misc seller amounts; each Setup call subtracts what it charts on its
        /// own, and the remainder plus type 4 fees forms "Other Charges". Misc 25000 with mortgage
        /// 20000 and commission 4000 leaves 1000; with lender fees 500 the slice is 1500.
        /// </summary>
        private void SetupOtherChargesOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            var otherFeeAmountTotal = vendorFees.Where(f => f.FeeTypeId == FeeType.Misc).Sum(f => f.Details.Sum(g => g.SellerAmount));
            // Named items are looked up only in the first misc fee's details, while the total
            // above covers every misc fee.
            var otherFees = vendorFees.Where(f => f.FeeTypeId == FeeType.Misc).FirstOrDefault()?.Details ?? new List<FeeDetail>();
            var lenderFees = vendorFees.Where(f => f.FeeTypeId == 4).Sum(f => f.Details.Sum(g => g.SellerAmount));

            otherFeeAmountTotal = SetupMortgageOnGraph(otherFees, feesInChart, otherFeeAmountTotal);
            otherFeeAmountTotal = SetupCommissionOnGraph(otherFees, feesInChart, otherFeeAmountTotal);
            otherFeeAmountTotal = SetupSellerBuyerCreditsOnGraph(otherFees, feesInChart, otherFeeAmountTotal);

            // Rounding to cents keeps a leftover such as 0.004 from producing a slice.
            if (Math.Round(otherFeeAmountTotal, 2) > 0 || Math.Round(lenderFees, 2) > 0)
                feesInChart.Add(new ChartEntry((float)otherFeeAmountTotal + (float)lenderFees) { Label = "Other Charges" });
        }

        private decimal SetupMortgageOnGraph(List<FeeDetail> otherFees, List<ChartEntry> feesInChart, decimal otherFeeAmountTotal)
        {
            // A missing payoff counts as 0, and the user input entry is then set to 0 as well.
            var mortgage = otherFees.FirstOrDefault(f => f.LookupCode == LookupCode.MortgagePayoff)?.SellerAmount ?? 0;

            var userMortgage = App.UserInputFees.FirstOrDefault(f => f.LookupCode.Equals(LookupCode.MortgagePayoff));
            if (userMortgage != null) userMortgage.Amount = mortgage;

            if (mortgage > 0)
            {
                feesInChart.Add(new ChartEntry((float)mortgage) { Label = "Mortgage Payoff" });
                otherFeeAmountTotal -= mortgage;
            }

            return otherFeeAmountTotal;
        }

        private decimal SetupCommissionOnGraph(List<FeeDetail> otherFees, List<ChartEntry> feesInChart, decimal otherFeeAmountTotal)
        {
            var commissionFlatFee = otherFees
                .FirstOrDefault(f => f.LookupCode == LookupCode.CommissionFlatFee)?.SellerAmount ?? 0;

            var commissionPercentFee = otherFees
                .FirstOrDefault(f => f.LookupCode == LookupCode.CommissionPercent)?.SellerAmount ?? 0;

            var userCommissionFlatFee = App.UserInputFees
                .FirstOrDefault(f => f.LookupCode.Equals(LookupCode.CommissionFlatFee));
            // Each user input entry receives the amount of its own line: the flat fee OTH-RFO-P,
            // the percent OTH-RF-P.
            if (userCommissionFlatFee != null) userCommissionFlatFee.Amount = commissionFlatFee;

            var userCommissionPercentFee = App.UserInputFees
                .FirstOrDefault(f => f.LookupCode.Equals(LookupCode.CommissionPercent));
            if (userCommissionPercentFee != null) userCommissionPercentFee.Amount = commissionPercentFee;

            // Both lines are synced above, but only one is charted and subtracted: the percent
            // amount when IsCommissionPercent is set, else the flat fee. Flat 5000 and percent
            // 9000 with IsCommissionPercent chart 9000.
            if (commissionFlatFee > 0 || commissionPercentFee > 0)
            {
                var commission = commissionFlatFee;
                if (_propertyInfoPageModel.IsCommissionPercent)
                    commission = commissionPercentFee;

                feesInChart.Add(new ChartEntry((float)commission) { Label = "Commission" });
                otherFeeAmountTotal -= commission;
            }

            return otherFeeAmountTotal;
        }

        private decimal SetupSellerBuyerCreditsOnGraph(List<FeeDetail> otherFees, List<ChartEntry> feesInChart, decimal otherFeeAmountTotal)
        {
            // Matches the tax authority fee by name with a NewOtherCharges or empty LookupCode,
            // while the user input entry below must carry NewOtherCharges.
            var taxProration = otherFees
                .FirstOrDefault(f => f.LookupCode == LookupCode.NewOtherCharges && f.Name.Equals(PropertyInfoPageModel.TaxAuthorityFeeName)
                || string.IsNullOrEmpty(f.LookupCode) && f.Name.Equals(PropertyInfoPageModel.TaxAuthorityFeeName))?.SellerAmount ?? 0;
            var userTaxProration = App.UserInputFees
                .FirstOrDefault(f => f.LookupCode.Equals(LookupCode.NewOtherCharges) && f.Name.Equals(PropertyInfoPageModel.TaxAuthorityFeeName));
            if (userTaxProration != null) userTaxProration.Amount = taxProration;

            // Buyer-to-seller credits are read only when there is no proration, and then only
            // synced into the user input entry, neither charted nor subtracted.
            if (taxProration > 0)
            {
                feesInChart.Add(new ChartEntry((float)taxProration) { Label = "Property Tax Proration" });
                otherFeeAmountTotal -= taxProration;
            }
            else
            {
                var otherCredits = otherFees
                    .FirstOrDefault(f => f.LookupCode == LookupCode.CreditsBuyerToSeller)?.SellerAmount ?? 0;
                var userOtherCredits = App.UserInputFees
                    .FirstOrDefault(f => f.LookupCode.Equals(LookupCode.CreditsBuyerToSeller));
                if (userOtherCredits != null) userOtherCredits.Amount = otherCredits;
            }
            return otherFeeAmountTotal;
        }

        private void PhoneNumber_Tapped(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            // Dashes are stripped and "+1" prepended: "512-555-0100" dials "+15125550100", and
            // only when the device can place calls.
            var phoneNumber = _resultsPageModel.AgentPhone.Replace("-", string.Empty);
            if (phoneDialer.CanMakePhoneCall)
                phoneDialer.MakePhoneCall("+1" + phoneNumber);
            _isTapped = false;
        }

        private async void Email_Tapped(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;

            // Any failure, whether unsupported or otherwise, shows the same alert, and the flag is
            // cleared afterwards.
            try
            {
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = "Closing Information",
                    Body = string.Empty,
                    To = new List<string> { _resultsPageModel.AgentEmail },
                });
            }
            catch (FeatureNotSupportedException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Email not supported on this devices", "OK");
            }
            catch (Exception)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Email not supported on this devices", "OK");
            }

            _isTapped = false;
        }

        private async void AddOffer_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;

            // Records the agent and its CompanyID on the property model for the offers page.
            _resultsPageModel.PropertyInfoPageModel.MultipleOfferSelectedAgentId = App.SelectedAgent.CompanyID;
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = App.SelectedAgent;

            // Reads the page two below this one, so the stack must hold at least three pages; when
            // that page is the offers page, the model is sent to it and the page in between is
            // removed before popping back.
            if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 3].GetType() ==
                typeof(SellerMultipleOffersPage))
            {
                MessagingCenter.Send(this, "Add Offer", _resultsPageModel);
                Navigation.RemovePage(Navigation.NavigationStack[(Navigation.NavigationStack.Count - 2)]);
                await Navigation.PopAsync();
            }
            else
            {
                // Stack [A,B,C,This] becomes [A,B,C,This,Offers]; removing index 2 drops C, then
                // removing index 2 again drops This, leaving [A,B,Offers].
                await Navigation.PushAsync(new SellerMultipleOffersPage(_resultsPageModel));
                Navigation.RemovePage(Navigation.NavigationStack[(Navigation.NavigationStack.Count - 3)]);
                Navigation.RemovePage(Navigation.NavigationStack[(Navigation.NavigationStack.Count - 2)]);
            }

            _isTapped = false;
        }

        private async void SelectLocation_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;
            _isTapped = true;
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            // SearchResultsPage gets the agent list and CalculateGraphAsync as a callback.
            await Navigation.PushAsync(new SearchResultsPage(_agentList, false, true, CalculateGraphAsync));
            _isTapped = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is passed to the loading page, whose return value decides whether
            // the back press is handled.
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

/*
 * Shows a buyer's estimated cash needed to close and monthly mortgage payment as two donut charts
 * with legends, plus the chosen agent's contact details. Both constructors fill the bound
 * ResultsPageModel and the App-wide agent and vendor values, then call CalculateGraphAsync, which
 * formats the sale price and rebuilds both charts. The closing-fee chart reads App.vendor and,
 * when no agent was passed in, App.SelectedAgent, so those globals must be set before it runs.
 * Child pages get CalculateGraphAsync as a delegate that redraws the charts when invoked. Every
 * tap handler shares one _isTapped flag, so while one action runs the others are ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microcharts;
using Plugin.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageFromXamarinUI;
using System.IO;
using FenriRo.CustomControls;
using FenriRo.Helper;
using FenriRo.Models;
using FenriRo.Pages;
using FenriRo.Pages.Base;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyerResultsPage : ContentPage
    {
        /// <summary>
        /// Used as-is by the search-results constructor; the other constructor replaces it with the
        /// model it is given.
        /// </summary>
        private readonly ResultsPageModel _resultsPageModel = new ResultsPageModel();
        private readonly PropertyInfoPageModel _propertyInfoPageModel = new PropertyInfoPageModel();
        /// <summary>
        /// Only the first constructor replaces this; pages built from a ResultsPageModel keep this
        /// empty instance, which Shop and Select Location then pass on.
        /// </summary>
        private readonly SearchResultBase _agentList = new SearchResultBase();
        /// <summary>
        /// Set only by the ResultsPageModel constructor; while null, the closing-fee chart takes
        /// its agent from App.SelectedAgent instead.
        /// </summary>
        private SearchResultModelV2 _selectedAgent;
        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();
        /// <summary>
        /// Shared guard for all tap handlers: set before an action starts and cleared after it, so
        /// a second tap during navigation or dialing is ignored.
        /// </summary>
        private bool _isTapped;
        /// <summary>
        /// Full path of the image written by the last share, kept so the next share can delete it
        /// first.
        /// </summary>
        private string _sharedFileName;

        public BuyerResultsPage(SearchResultBase agentList, PropertyInfoPageModel propertyInfoPageModel)
        {
            InitializeComponent();
            // The property model is stored on the results model so bindings and
            // CalculateGraphAsync read the same inputs.
            _resultsPageModel.PropertyInfoPageModel = propertyInfoPageModel;
            BindingContext = _resultsPageModel;
            _propertyInfoPageModel = propertyInfoPageModel;
            _agentList = agentList;

            // Location choice is offered only when the property has several locations.
            _resultsPageModel.IsSelectLocationVisible = _propertyInfoPageModel.HasMultipleLocations;

            // Runs before the toolbar is set up and without being awaited, so the charts may still
            // be loading when the constructor returns.
            CalculateGraphAsync();
            ConfigureToolbar();
        }

        private void ConfigureToolbar()
        {
            // share icon
            ToolbarItems.Add(new ToolbarItem("Share", "share.png", async () =>
            {
                // Hiding these three sections before capture keeps the fee details, agent details
                // and buttons out of the shared image; ForceLayout makes the layout reflow without
                // them.
                ClosingFeeDetailStackLayout.IsVisible = false;
                AgentDetailStackLayout.IsVisible = false;
                ActionStackLayout.IsVisible = false;

                ClosingFeeDetailStackLayout.ForceLayout();
                AgentDetailStackLayout.ForceLayout();
                ActionStackLayout.ForceLayout();

                // A unique file name in app-local storage means repeated shares never overwrite
                // each other. The share sheet returns once the target app is started, which may
                // read the file later, so the file is kept until the next share, and deleted at
                // once only if this share fails.
                if (_sharedFileName != null)
                    File.Delete(_sharedFileName);
                // Example: a fresh GUID gives a path like LocalApplicationData/<guid>.jpg; the
                // path is saved in _sharedFileName before writing so the next share can delete it.
                var fileName = _sharedFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), $"{Guid.NewGuid()}.jpg");
                try
                {
                    // Renders the whole page layout to an image stream, which is copied into the
                    // new file before sharing.
                    using (var imageStream = await BuyerResultsPageStackLayout.CaptureImageAsync())
                    using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        imageStream.CopyTo(fileStream);
                    }

                    // Share!
                    var shareRequest = new ShareFileRequest
                    {
                        Title = Title,
                        File = new ShareFile(fileName)
                    };

                    await Share.RequestAsync(shareRequest);
                }
                catch (Exception)
                {
                    File.Delete(fileName); // delete image
                    // The exception is rethrown after cleanup, and the finally block still makes
                    // the hidden sections visible again.
                    throw;
                }
                finally
                {
                    ClosingFeeDetailStackLayout.IsVisible = true;
                    AgentDetailStackLayout.IsVisible = true;
                    ActionStackLayout.IsVisible = true;
                }
            }));
        }

        /// <summary>
        /// Used when reopening saved results: the shop, add-offer and location buttons are hidden,
        /// and the model's selected agent is pinned.
        /// </summary>
        public BuyerResultsPage(ResultsPageModel resultsPageModel)
        {
            InitializeComponent();
            _resultsPageModel = resultsPageModel;
            _propertyInfoPageModel = resultsPageModel.PropertyInfoPageModel;
            BindingContext = _resultsPageModel;
            resultsPageModel.IsShopVisible = false;
            resultsPageModel.IsAddOfferVisible = false;
            resultsPageModel.IsSelectLocationVisible = false;

            _selectedAgent = _propertyInfoPageModel.SelectedAgent;

            // These App values must be set before CalculateGraphAsync, because the closing-fee
            // chart reads App.vendor and OnAppearing reads App.SelectedAgent.
            App.SelectedAgent = _selectedAgent;
            App.searchModel = _propertyInfoPageModel.FenriRoVendorFeeDetail.SearchModel;
            App.vendor = _propertyInfoPageModel.FenriRoVendorFeeDetail;

            CalculateGraphAsync();
            ConfigureToolbar();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Agent details are refreshed each time the page appears, so a different agent chosen
            // on a child page shows up on return.
            SetupAgentDetails(App.SelectedAgent);
        }

        private async void FeeDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            // The pushed page gets CalculateGraphAsync as a delegate, which redraws both charts
            // and totals when invoked.
            await Navigation.PushAsync(new FeeDetailPage(_propertyInfoPageModel.SelectedAgent.Token, false, true, CalculateGraphAsync));
            _isTapped = false;
        }

        private async void AgentDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            await Navigation.PushModalAsync(new GetMoreDetailsPage(_propertyInfoPageModel.SelectedAgent.Token, true));
            _isTapped = false;
        }

        private async void Shop_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            // Copies the current agent into the global before the shop page opens, so that page
            // starts from it.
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
        /// Example: a sale price of 300000 is shown as "$300,000.00"; the en-US culture keeps the
        /// dollar format whatever the device culture is.
        /// </summary>
        private async void CalculateGraphAsync()
        {
            // The loading overlay covers both chart calculations and is removed once they finish.
            await _baseLoadingPage.StartLoadingPage();

            _resultsPageModel.SalesPriceAmount = _resultsPageModel.PropertyInfoPageModel.SalePriceAmount.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            CalculateClosingFeesChart();
            CalculateMortgageGraph();

            await _baseLoadingPage.StopLoadingPage();
        }

        private void CalculateClosingFeesChart()
        {
            var agent = new SearchResultModelV2();
            if (_selectedAgent == null)
            {
                agent = App.SelectedAgent;
                // Copies the global agent into the property model, which the fee-detail,
                // agent-detail and select-location handlers later read.
                _propertyInfoPageModel.SelectedAgent = App.SelectedAgent;
            }
            else
            {
                agent = _selectedAgent;
            }

            var vendor = App.vendor;
            var vendorFees = vendor.Fees;
            var salePrice = _propertyInfoPageModel.SalePriceAmount;

            // Loan is sale price minus down payment, e.g. 300000 - 60000 = 240000.
            var loanAmount = salePrice - _propertyInfoPageModel.DownPaymentAmount;
            var feesInChart = new List<ChartEntry>();

            // A zero down payment adds no slice, so the chart holds only fee slices.
            if (_propertyInfoPageModel.DownPaymentAmount > 0)
            {
                feesInChart.Add(new ChartEntry((float)_propertyInfoPageModel.DownPaymentAmount) { Label = "Down Payment" });
            }
            SetupAgentAndGovtOnGraph(vendorFees, feesInChart);
            SetupOtherChargesOnGraph(vendorFees, feesInChart);

            // This puts the larger section of the chart first in the legend
            // This is more for aesthetics
            var orderedClosingFees = feesInChart.OrderByDescending(f => f.Value);
            // The chart below gets the same ordered sequence, so slices and legend rows appear in
            // the same order.
            CustomLegend = SetupCustomLegendHelper.SetupCustomLegend(orderedClosingFees, CustomLegend);

            // Example: sale 300000, loan 240000 and buyerTotal 8000 give a cash to close of 60000
            // + 8000 = 68000.
            PCL.Helper.CalcTotals(vendor, out var buyerTotal, out var sellerTotal, out var borrowerTotal);
            // Sale price minus loan amount equals the down payment. Cash to close is the down
            // payment plus the buyer total returned by CalcTotals.
            _resultsPageModel.BuyerCashNeededToClose = ((salePrice - loanAmount) + buyerTotal).ToString("c", CultureInfo.CreateSpecificCulture("en-US"));

            var donutChart = new DonutChart
            {
                Entries = orderedClosingFees,
                HoleRadius = .5f,
                Margin = 10
            };

            closingFeesChartView.Chart = donutChart;
        }

        private void CalculateMortgageGraph()
        {
            var entries = new List<ChartEntry>(); 
            
            // Example: a 30-year term gives 360 monthly payments.
            var totalMonths = _propertyInfoPageModel.Years * 12;
            var loanAmount = _propertyInfoPageModel.SalePriceAmount - _propertyInfoPageModel.DownPaymentAmount;

            // InterestRate is passed as a yearly percentage; PMT divides it by 100 and by 12
            // itself.
            var monthlyPaymentOfPrincipalAndInterest = PMT((double)_propertyInfoPageModel.InterestRate, totalMonths, (double)loanAmount);
            if (monthlyPaymentOfPrincipalAndInterest > 0)
            {
                entries.Add(new ChartEntry(Convert.ToSingle(monthlyPaymentOfPrincipalAndInterest)) { Label = "Principal and Interest" });
            }

            // Example: annual taxes of 3000 give a monthly tax payment of 250.
            var monthlyPaymentForAnnualTaxes = _propertyInfoPageModel.AnnualTaxAmount / 12;
            if (monthlyPaymentForAnnualTaxes > 0)
            {
                entries.Add(new ChartEntry(Convert.ToSingle(monthlyPaymentForAnnualTaxes)) { Label = "Property Taxes" }); // convert annual to monthly and display
            }

            // Example: 30000 down on 300000 is 0.1, below 0.2, so PMI applies; 60000 down is
            // exactly 0.2, so it does not.
            var hasLowDownPayment = (_propertyInfoPageModel.DownPaymentAmount / _propertyInfoPageModel.SalePriceAmount) < 0.2m;
            decimal monthlyPmiPayment = 0;
            if (_propertyInfoPageModel.PrivateMortgageInsuranceRate > 0 && hasLowDownPayment)
            {
                // The PMI rate is a yearly percentage of the loan, e.g. 0.5% of 270000 is 1350 a
                // year, or 112.50 a month.
                monthlyPmiPayment = (_propertyInfoPageModel.PrivateMortgageInsuranceRate / 100) * loanAmount / 12;
                if (monthlyPmiPayment > 0)
                {
                    entries.Add(new ChartEntry(Convert.ToSingle(monthlyPmiPayment)){Label = "PMI"}); 
                }
            }

            decimal monthlyHomeOwnersPayment = 0;
            if (_propertyInfoPageModel.HomeInsuranceRate > 0)
            {
                // Home insurance is based on the sale price rather than the loan, e.g. 0.35% of
                // 300000 is 87.50 a month.
                monthlyHomeOwnersPayment = (_propertyInfoPageModel.HomeInsuranceRate / 100) * _propertyInfoPageModel.SalePriceAmount / 12;
                if (monthlyHomeOwnersPayment > 0)
                {
                    entries.Add(new ChartEntry(Convert.ToSingle(monthlyHomeOwnersPayment)){Label = "Home Owner's Insurance"}); 
                }
            }

            // This puts the larger section of the chart first in the legend
            // This is more for aesthetics
            var orderedEntries = entries.OrderByDescending(f => f.Value);
            MortgageCustomLegend = SetupCustomLegendHelper.SetupCustomLegend(orderedEntries, MortgageCustomLegend);

            // Parts that were skipped stay 0, e.g. 599.55 + 250 + 0 + 87.50 = 937.05.
            var total = (decimal)monthlyPaymentOfPrincipalAndInterest + monthlyPaymentForAnnualTaxes + monthlyPmiPayment + monthlyHomeOwnersPayment;
            _resultsPageModel.BuyerMonthlyMortgagePayments = total.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            var donutChart = new DonutChart
            {
                Entries = orderedEntries,
                HoleRadius = .5f,
                Margin = 10
            };

            monthlyPaymentChartView.Chart = donutChart;
        }

        /// <summary>
        /// Uses the standard amortization formula: payment = (r + r / ((1 + r)^n - 1)) * loan, with
        /// r as the monthly rate.
        /// </summary>
        private double PMT(double yearlyInterestRate, int totalNumberOfMonths, double loanAmount)
        {
            var monthlyInterestRate = yearlyInterestRate / 100 / 12;
            // With no interest the loan is repaid in equal parts.
            if (monthlyInterestRate == 0)
                return loanAmount / totalNumberOfMonths;
            // Example: 6% a year gives r = 0.005; 1.005^360 is about 6.0226, so factor is about
            // 5.0226 and a 100000 loan gives about 599.55 a month.
            var factor = Math.Pow(1 + monthlyInterestRate, totalNumberOfMonths) - 1;
            return (monthlyInterestRate + (monthlyInterestRate / factor)) * loanAmount;
        }

        /// <summary>
        /// The address lines are filled only when an address exists; otherwise they keep their
        /// earlier values but are hidden.
        /// </summary>
        private void SetupAgentDetails(SearchResultModelV2 selectedAgent)
        {
            _resultsPageModel.AgentName = selectedAgent.Name;
            _resultsPageModel.IsAgentAddressVisible = selectedAgent.Address != null;
            if (_resultsPageModel.IsAgentAddressVisible)
            {
                _resultsPageModel.AgentAddressLine1 = selectedAgent.Address.Street;
                // Example: city, state and zip give a line like "Austin, TX 78701".
                _resultsPageModel.AgentAddressLine2 = selectedAgent.Address.City + ", " + selectedAgent.Address.State + " " + selectedAgent.Address.ZipCode;
            }

            _resultsPageModel.AgentPhone = selectedAgent.Phone;
            _resultsPageModel.AgentEmail = selectedAgent.Email;
            _resultsPageModel.AgentImage = selectedAgent.CompanyLogoStream;
            _resultsPageModel.PropertyAddress = _propertyInfoPageModel.PropertyAddress;
        }

        private void SetupAgentAndGovtOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            // Sums buyer amounts over every detail of every fee with type id 2, 1 or 5; only type
            // 5 leaves out details not marked IncludeInFeeEstimate.
            var title = vendorFees.Where(f => f.FeeTypeId == 2).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var closing = vendorFees.Where(f => f.FeeTypeId == 1).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var govtRecording = vendorFees.Where(f => f.FeeTypeId == 5).Sum(f => f.Details.Where(g => g.IncludeInFeeEstimate).Sum(g => g.BuyerAmount));

            // The three sums form one combined slice, added only when at least one of them is
            // positive.
            if (title > 0 || closing > 0 || govtRecording > 0)
            {
                feesInChart.Add(new ChartEntry((float)title + (float)closing + (float)govtRecording) { Label = "Title, Closing, Govt Recording, and Transfer Taxes" });
            }
        }

        private void SetupOtherChargesOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            // The total covers every Misc fee, while otherFees holds the details of the first Misc
            // fee only, or an empty list when there is none.
            var otherFeeAmountTotal = vendorFees.Where(f => f.FeeTypeId == FeeType.Misc).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var otherFees = vendorFees.FirstOrDefault(f => f.FeeTypeId == FeeType.Misc)?.Details ?? new List<FeeDetail>();
            var prepaidAmount = vendorFees.Where(f => f.FeeTypeId == 4).Sum(f => f.Details.Sum(g => g.BuyerAmount));

            // The insurance and tax proration amounts get their own slices and are taken out of
            // the Misc total, so they are not counted twice.
            otherFeeAmountTotal = SetupHomeOwnersInsuranceOnGraph(otherFees, feesInChart, otherFeeAmountTotal);
            otherFeeAmountTotal = SetupTaxProrationOnGraph(otherFees, feesInChart, otherFeeAmountTotal);

            // Rounding to cents keeps a leftover of fractions of a cent from making an "Other
            // Charges" slice.
            if (Math.Round(otherFeeAmountTotal, 2) > 0 || Math.Round(prepaidAmount, 2) > 0)
            {
                feesInChart.Add(new ChartEntry((float)otherFeeAmountTotal + (float)prepaidAmount) { Label = "Other Charges" });
            }
        }

        private decimal SetupHomeOwnersInsuranceOnGraph(List<FeeDetail> otherFees, List<ChartEntry> feesInChart, decimal otherFeeAmountTotal)
        {
            // Looks for a detail with the new-other-charges lookup code and the homeowner's
            // insurance name; with no match the amount is 0.
            var homeOwnersInsuranceBuyerAmount = otherFees.FirstOrDefault(f => f.LookupCode == LookupCode.NewOtherCharges &&
                        f.Name.Equals(PropertyInfoPageModel.HomeOwnersInsuranceFeeName))?.BuyerAmount ?? 0;

            var userInputFee = App.UserInputFees.FirstOrDefault(f => f.LookupCode
                        .Equals(LookupCode.NewOtherCharges) && f.Name
                        .Equals(PropertyInfoPageModel.HomeOwnersInsuranceFeeName));

            if (userInputFee != null)
            {
                // Writes the estimate's amount back into the user's matching fee entry in the
                // global list, which sets it to 0 when the estimate has no such detail.
                userInputFee.Amount = homeOwnersInsuranceBuyerAmount;
            }

            // Seller will not have this value
            if (homeOwnersInsuranceBuyerAmount > 0)
            {
                feesInChart.Add(new ChartEntry((float)(homeOwnersInsuranceBuyerAmount))
                    { Label = "Homeowner's Insurance (14 mo. total)" }); //other fees is 12 month 2 month etc
                otherFeeAmountTotal -= homeOwnersInsuranceBuyerAmount; // this prevents us from double counting Prepaid Home Owner insurance
                return otherFeeAmountTotal;
            }

            return otherFeeAmountTotal;
        }

        private decimal SetupTaxProrationOnGraph(List<FeeDetail> otherFees, List<ChartEntry> feesInChart, decimal otherFeeAmountTotal)
        {
            // Because && binds tighter than ||, a detail matches when it has the property-taxes
            // name and either the new-other-charges code or an empty lookup code.
            var taxProrationBuyerAmount = otherFees.FirstOrDefault(f =>
                    f.LookupCode == LookupCode.NewOtherCharges && f.Name.Equals(PropertyInfoPageModel.PropertyTaxesFeeName) ||
                    string.IsNullOrEmpty(f.LookupCode) && f.Name.Equals(PropertyInfoPageModel.PropertyTaxesFeeName))
                ?.BuyerAmount ?? 0;

            var userInputFee = App.UserInputFees.FirstOrDefault(f => f.LookupCode
                        .Equals(LookupCode.NewOtherCharges) && f.Name
                        .Equals(PropertyInfoPageModel.PropertyTaxesFeeName));

            // Only user fees with the new-other-charges code are updated; the stored amount
            // becomes 0 when no matching detail was found.
            if (userInputFee != null)
            {
                userInputFee.Amount = taxProrationBuyerAmount;
            }

            // Seller will not have this value
            if (taxProrationBuyerAmount > 0)
            {
                feesInChart.Add(new ChartEntry((float)(taxProrationBuyerAmount))
                    { Label = "Property Tax Proration (2 mo. total)" }); //other fees is 12 month 2 month etc
                otherFeeAmountTotal -= taxProrationBuyerAmount; // this prevents us from double counting Prepaid Property Taxes
                return otherFeeAmountTotal;
            }

            return otherFeeAmountTotal;
        }

        private void PhoneNumber_Tapped(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            var dialer = CrossMessaging.Current.PhoneDialer;
            // Dashes are removed and "+1" is added in front, so "555-010-0199" is dialed as
            // "+15550100199"; the call is made only when the device can dial.
            var phoneText = _resultsPageModel.AgentPhone.Replace("-", string.Empty);
            if (dialer.CanMakePhoneCall)
            {
                dialer.MakePhoneCall("+1" + phoneText);
            }
            _isTapped = false;
        }

        private async void Email_Tapped(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            try
            {
                var message = new EmailMessage
                {
                    Subject = "Closing Information",
                    Body = string.Empty,
                    To = new List<string> { _resultsPageModel.AgentEmail },
                };

                // Opens the device mail composer addressed to the agent; both failure cases below
                // show the same alert.
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Email not supported on this devices", "OK");
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Email not supported on this devices", "OK");
            }
            _isTapped = false;
        }

        private async void AddOffer_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            _resultsPageModel.PropertyInfoPageModel.MultipleOfferSelectedAgentId = App.SelectedAgent.CompanyID;
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = App.SelectedAgent;

            // Count-1 is this page; when the page two below it is the offers page, the new offer
            // is sent to it by message and the page between is removed before popping back to it.
            if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 3].GetType() == typeof(BuyerMultipleOffersPage))
            {
                MessagingCenter.Send(this, "Add Offer", _resultsPageModel);
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                await Navigation.PopAsync();
            }
            else
            {
                // After the push the new offers page is on top; removing Count-3 drops the page
                // under this one, and then Count-2 is this page, so both are gone and back goes
                // straight past them.
                await Navigation.PushAsync(new BuyerMultipleOffersPage(_resultsPageModel));
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 3]);
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            }

            _isTapped = false;
        }

        private async void SelectLocation_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            // The search results page gets the agent list and CalculateGraphAsync, so the charts
            // can be redrawn once another location is chosen.
            await Navigation.PushAsync(new SearchResultsPage(_agentList, false, true, CalculateGraphAsync));
            _isTapped = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The loading page's handler gets the base result and decides the returned value, so
            // it can affect back navigation while the loading overlay is shown.
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

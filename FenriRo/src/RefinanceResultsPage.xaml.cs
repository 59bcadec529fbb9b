/*
 * Shows refinance results as two donut charts, one of closing costs with an estimated cash out or
 * cash to bring to closing, and one of the monthly payment, plus contact details for the selected
 * agent. The constructor binds a ResultsPageModel, stores the property data and agent list, then
 * runs CalculateGraphAsync, which fills both charts. That same method is handed as a callback to
 * the fee detail, shop and location pages. Agent details are reloaded from App.SelectedAgent
 * whenever the page appears, and a shared _isTapped flag keeps tap handlers from running while
 * another one is in progress.
 */
using Microcharts;
using Rg.Plugins.Popup.Extensions;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ImageFromXamarinUI;
using FenriRo.Helper;
using FenriRo.Models;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefinanceResultsPage : ContentPage
    {
        /// <summary>
        /// Read by CalculateClosingFeesChart; while it is null that method uses App.SelectedAgent
        /// instead.
        /// </summary>
        SearchResultModelV2 _selectedAgent;
        PropertyInfoPageModel _propertyInfoPageModel = new PropertyInfoPageModel();
        readonly ResultsPageModel _resultsPageModel = new ResultsPageModel();
        readonly SearchResultBase _agentList = new SearchResultBase();
        readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();
        /// <summary>
        /// One guard shared by every tap handler: it is set before the awaited work and cleared
        /// after, so a second tap during the await returns at once.
        /// </summary>
        bool _isTapped;
        /// <summary>
        /// Path of the last shared screenshot, kept after a successful share and deleted when the
        /// next share starts.
        /// </summary>
        string _sharedFileName;

        public RefinanceResultsPage(SearchResultBase agentList, PropertyInfoPageModel propertyInfoPageModel)
        {
            InitializeComponent();

            // The bound results model and the _propertyInfoPageModel field are given the same
            // property model, and the chart calculations read from both.
            _resultsPageModel.PropertyInfoPageModel = propertyInfoPageModel;
            BindingContext = _resultsPageModel;
            _propertyInfoPageModel = propertyInfoPageModel;
            _agentList = agentList;
            _resultsPageModel.IsSelectLocationVisible = _propertyInfoPageModel.HasMultipleLocations;
            // CalculateGraphAsync is async void, so the constructor does not wait for the loading
            // page or the charts to finish.
            CalculateGraphAsync();
            ConfigureToolbar();
        }

        private void ConfigureToolbar()
        {
            ToolbarItems.Add(new ToolbarItem("Share", "share.png", async () =>
            {
                // The detail buttons and action row are hidden so they are left out of the
                // screenshot; the finally block shows them again whether sharing succeeds or
                // fails.
                ClosingFeeDetailButton.IsVisible = false;
                AgentDetailButton.IsVisible = false;
                ActionStackLayout.IsVisible = false;
                // A unique file name in app-local storage keeps repeated shares from colliding.
                // The share sheet returns once the target app is started, which may read the file
                // later, so the file is kept until the next share, and deleted at once only if
                // this share fails.
                if (_sharedFileName != null)
                {
                    File.Delete(_sharedFileName);
                }
                var fileName = _sharedFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ($"{Guid.NewGuid()}.jpg"));
                try
                {
                    // The layout is rendered to an image stream and copied to the file, and both
                    // streams are closed before the share sheet opens so the file is complete when
                    // another app reads it.
                    using (var screenshotStream = await RefinanceResultsPageStackLayout.CaptureImageAsync())
                    using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        screenshotStream.CopyTo(fileStream);
                    }

                    await Share.RequestAsync(new ShareFileRequest
                    {
                        Title = Title,
                        File = new ShareFile(fileName)
                    });
                }
                catch (Exception)
                {
                    // The partly written or unshared file is removed and the exception rethrown;
                    // _sharedFileName still names it, and File.Delete on the next share does not
                    // fail for a missing file.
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
            // was on top is shown when this page returns.
            SetupAgentDetails(App.SelectedAgent);
        }

        async void FeeDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
            // Passes the agent token and CalculateGraphAsync to the fee detail page; PushAsync
            // finishes once the page is pushed, so the flag is cleared while that page is still
            // open.
            await Navigation.PushAsync(new FeeDetailPage(_propertyInfoPageModel.SelectedAgent.Token, false, true, CalculateGraphAsync));
            _isTapped = false;
        }

        async void AgentDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
            // Opens the agent detail page modally with the selected agent's token.
            await Navigation.PushModalAsync(new GetMoreDetailsPage(_propertyInfoPageModel.SelectedAgent.Token, true));
            _isTapped = false;
        }

        async void Shop_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
            // App.SelectedAgent is set from the property model before ShopPage opens, and ShopPage
            // also gets the agent list and the recalculation callback.
            App.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            await Navigation.PushAsync(new ShopPage(_agentList, CalculateGraphAsync));
            _isTapped = false;
        }

        async void Order_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
            await Navigation.PushAsync(new TimeToOrderPage());
            _isTapped = false;
        }

        private async void CalculateGraphAsync()
        {
            await _baseLoadingPage.StartLoadingPage();
            // Sale price as US currency, e.g. 250000 becomes "$250,000.00".
            _resultsPageModel.SalesPriceAmount = _resultsPageModel.PropertyInfoPageModel.SalePriceAmount.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            CalculateClosingFeesChart();
            CalculateMortgageGraph();
            await _baseLoadingPage.StopLoadingPage();
        }

        /// <summary>
        /// Calculates the closing fees chart.
        /// </summary>
        private void CalculateClosingFeesChart()
        {
            SearchResultModelV2 selectedAgent = new SearchResultModelV2();
            // With no page-level agent, App.SelectedAgent is also copied into the property model,
            // whose SelectedAgent token the detail handlers use.
            if (_selectedAgent == null)
            {
                selectedAgent = App.SelectedAgent;
                _propertyInfoPageModel.SelectedAgent = App.SelectedAgent;
            }
            else
            {
                selectedAgent = _selectedAgent;
            }

            // Fee data comes from App.vendor, not from the selected agent.
            FenriRoVendorFeeDetail vendor = App.vendor;
            List<Fee> vendorFees = vendor.Fees;
            var sales = _propertyInfoPageModel.SalePriceAmount;
            decimal loanAmount = _propertyInfoPageModel.LoanAmount;
            
            var feesInChart = new List<ChartEntry>();
            // single mortgage payoff
            if(_propertyInfoPageModel.MortgagePayoffAmount > 0)
            {
                // The payoff slice is added first, so it sits at index 0, which the removal below
                // depends on.
                feesInChart.Add(new ChartEntry((float)_propertyInfoPageModel.MortgagePayoffAmount) { Label = "Mortgage(s)" });
            }

            // Agent and Government Fees
            SetupAgentAndGovtOnGraph(vendorFees, feesInChart);
            // Other Charges
            SetupOtherChargesOnGraph(vendorFees, feesInChart);

            // Of the three totals only subTotal is used here.
            PCL.Helper.CalcTotals(vendor, out var buyerTotal, out var sellerTotal, out var subTotal);
            // subtotal already has the fees factored into the amount
            var cashOutOrCashToBringToClosing = loanAmount - _propertyInfoPageModel.MortgagePayoffAmount - subTotal;

            // Example: loan 300000, payoff 250000, subtotal 8000 gives 42000, shown as Estimated
            // Cash Out $42,000.00; loan 250000, payoff 245000, subtotal 8000 gives -3000, shown as
            // Cash To Bring To Closing $3,000.00. Exactly zero falls to the second branch and
            // shows $0.00.
            if (cashOutOrCashToBringToClosing > 0)
            {
                _resultsPageModel.CashOutOrCashToBringToCloseLabel = "Estimated Cash Out";
                _resultsPageModel.CashOutOrCashToBringAmount = cashOutOrCashToBringToClosing.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            }
            else
            {
                _resultsPageModel.CashOutOrCashToBringToCloseLabel = "Cash To Bring To Closing";
                _resultsPageModel.CashOutOrCashToBringAmount = ((cashOutOrCashToBringToClosing * -1)).ToString("c", CultureInfo.CreateSpecificCulture("en-US"));

                if (_propertyInfoPageModel.MortgagePayoffAmount > 0)
                {
                    // When money must be brought to closing, the payoff slice at index 0 is
                    // dropped so the chart shows only fees.
                    feesInChart.RemoveAt(0);
                }
            }

            // OrderByDescending is lazy, so the sorted order is produced again each time the
            // legend helper and the chart enumerate it.
            var sortedFeesInChart = feesInChart.OrderByDescending(f => f.Value);
            // The helper receives the current legend and its result replaces it.
            CustomLegend = SetupCustomLegendHelper.SetupCustomLegend(sortedFeesInChart, CustomLegend, null);

            closingFeesChartView.Chart = new DonutChart() { Entries = sortedFeesInChart, HoleRadius = 0.5f, Margin = 10 };
        }

        /// <summary>
        /// Calculates the mortgage graph.
        /// </summary>
        private void CalculateMortgageGraph()
        {
            var monthlyPaymentEntries = new List<ChartEntry>();

            // Term in months, e.g. 30 years gives 360.
            var totalNumberOfMonths = _propertyInfoPageModel.Years * 12;
            var loanAmount = _propertyInfoPageModel.LoanAmount;

            // Add the Principal and Interest payment first.
            var principalAndInterest = PMT((double)_propertyInfoPageModel.InterestRate, totalNumberOfMonths, (double)loanAmount);
            // A zero loan amount gives a zero payment and no principal and interest slice.
            if (principalAndInterest > 0)
            {
                monthlyPaymentEntries.Add(new ChartEntry((float)principalAndInterest) { Label = "Principal and Interest" });
            }
            
            // Tax is already a YEARLY amount, so we will divide it by 12.
            var propertyTaxes = _propertyInfoPageModel.AnnualTaxAmount / 12m;
            // Example: an annual tax of 6000 gives 500 a month.
            if (propertyTaxes > 0)
            {
                monthlyPaymentEntries.Add(new ChartEntry((float)propertyTaxes) { Label = "Property Taxes" });
            }

            // Check the homeowner's equity: true while it is below 20% of the home value.
            bool isEquityBelow20Percent = false;
            // Example: sale 300000, loan 250000 gives 50000 / 300000, about 0.167, which is below
            // 0.20, so PMI can apply. A sale price of zero makes this decimal division throw
            // DivideByZeroException.
            isEquityBelow20Percent = ((_propertyInfoPageModel.SalePriceAmount - loanAmount) / _propertyInfoPageModel.SalePriceAmount) < .20m;

            // PMI only applies while the equity is below 20%.
            decimal monthlyPmi = default(decimal);

            if (_propertyInfoPageModel.PrivateMortgageInsuranceRate > 0 && isEquityBelow20Percent)
            {
                // The rate is a yearly percent of the loan, e.g. 0.5 on 250000 gives 0.005 ×
                // 250000 / 12, about 104.17 a month.
                monthlyPmi = (_propertyInfoPageModel.PrivateMortgageInsuranceRate / 100m) * loanAmount / 12;
                
                if (monthlyPmi > 0)
                {
                    monthlyPaymentEntries.Add(new ChartEntry((float)monthlyPmi) { Label = "PMI" });
                }                    
            }

            decimal monthlyInsurancePayment = default(decimal);
            
            if (_propertyInfoPageModel.HomeInsuranceRate > 0)
            {
                // Home insurance rate is a yearly percentage of the home value.
                monthlyInsurancePayment = (_propertyInfoPageModel.HomeInsuranceRate / 100m) * _propertyInfoPageModel.SalePriceAmount / 12;
                // Example: a rate of 0.35 on a 300000 home gives 0.0035 × 300000 / 12 = 87.50 a
                // month.
                if (monthlyInsurancePayment > 0)
                {
                    monthlyPaymentEntries.Add(new ChartEntry((float)monthlyInsurancePayment) { Label = "Home Owner's Insurance" });
                }
            }

            var monthlyPaymentEntriesOrdered = monthlyPaymentEntries.OrderByDescending(f => f.Value);
            MortgageCustomLegend = SetupCustomLegendHelper.SetupCustomLegend(monthlyPaymentEntriesOrdered, MortgageCustomLegend, null);

            // Parts skipped above stay zero; e.g. 1199.10 + 500 + 104.17 + 87.50 = 1890.77, shown
            // as $1,890.77.
            var monthlyPayment = (decimal)principalAndInterest + propertyTaxes + monthlyPmi + monthlyInsurancePayment;
            _resultsPageModel.BuyerMonthlyMortgagePayments = monthlyPayment.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));

            monthlyPaymentChartView.Chart = new DonutChart() { Entries = monthlyPaymentEntriesOrdered, HoleRadius = 0.5f, Margin = 10 };
        }

        /// <summary>
        /// Pmts the with interest.
        /// Converts And VBA PMT() Function to C#
        /// </summary>
        /// <returns>The with interest.</returns>
        /// <param name="yearlyInterestRate">Yearly interest rate.</param>
        /// <param name="totalNumberOfMonths">Total number of months.</param>
        /// <param name="loanAmount">Loan amount.</param>
        private double PMT(double yearlyInterestRate, int totalNumberOfMonths, double loanAmount)
        {
            // The rate is a yearly percent, so 6 becomes 0.06 / 12 = 0.005 per month.
            var monthlyInterestRate = yearlyInterestRate / 100 / 12;
            // With no interest the loan is repaid in equal parts; r below would be zero.
            if (monthlyInterestRate == 0)
                return loanAmount / totalNumberOfMonths;
            // r is the growth of one unit over the whole term, less one.
            var r = Math.Pow(1 + monthlyInterestRate, totalNumberOfMonths) - 1;

            // Equal to the annuity payment i / (1 − (1 + i)^−n) × loan. Example: i 0.005, n 360,
            // loan 200000 gives r about 5.0226, 0.005 + 0.005 / 5.0226 about 0.0059955, and a
            // payment of about 1199.10.
            return (monthlyInterestRate + monthlyInterestRate / r) * loanAmount;
        }

        /// <summary>
        /// Setups the agent details.
        /// </summary>
        /// <param name="selectedAgent">Selected agent.</param>
        private void SetupAgentDetails(SearchResultModelV2 selectedAgent)
        {
            _resultsPageModel.AgentName = selectedAgent.Name;
            // With no address the flag hides the address lines and the two lines below are not
            // set, so they keep any earlier values.
            _resultsPageModel.IsAgentAddressVisible = selectedAgent.Address != null;

            if (_resultsPageModel.IsAgentAddressVisible)
            {
                _resultsPageModel.AgentAddressLine1 = selectedAgent.Address.Street;
                // Second line is formatted as "City, State ZipCode".
                _resultsPageModel.AgentAddressLine2 = $"{selectedAgent.Address.City}, {selectedAgent.Address.State} {selectedAgent.Address.ZipCode}";
            }

            _resultsPageModel.AgentPhone = selectedAgent.Phone;
            _resultsPageModel.AgentEmail = selectedAgent.Email;
            _resultsPageModel.AgentImage = selectedAgent.CompanyLogoStream;
            _resultsPageModel.PropertyAddress = _propertyInfoPageModel.PropertyAddress;
        }

        private void SetupAgentAndGovtOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            // Fees of type ids 2, 1 and 5 are summed over each detail's BuyerAmount; for type 5
            // only details with IncludeInFeeEstimate true count.
            var transferTaxTotal = vendorFees.Where(f => f.FeeTypeId == 2).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var titleClosingFeeTotal = vendorFees.Where(f => f.FeeTypeId == 1).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var governmentRecordingFeeTotal = vendorFees.Where(f => f.FeeTypeId == 5).Sum(f => f.Details.Where(g => g.IncludeInFeeEstimate == true).Sum(g => g.BuyerAmount));

            if (transferTaxTotal > 0 || titleClosingFeeTotal > 0 || governmentRecordingFeeTotal > 0)
            {
                // The three totals form one slice, added only if at least one is positive.
                feesInChart.Add(new ChartEntry((float)transferTaxTotal + (float)titleClosingFeeTotal + (float)governmentRecordingFeeTotal) { Label = "Title, Closing, Govt Recording, and Transfer Taxes" });
            }
        }

        private void SetupOtherChargesOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            // Type ids 3 and 4 are summed over BuyerAmount into one Other Charges slice, added
            // only if either total is positive.
            var insurancePremiumTotal = vendorFees.Where(f => f.FeeTypeId == 3).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var insuranceFee = vendorFees.Where(f => f.FeeTypeId == 3).FirstOrDefault();
            var insuranceFeeDetails = insuranceFee?.Details;

            var titleServiceFeeTotal = vendorFees.Where(f => f.FeeTypeId == 4).Sum(f => f.Details.Sum(g => g.BuyerAmount));

            if (insurancePremiumTotal > 0 || titleServiceFeeTotal > 0)
            {
                feesInChart.Add(new ChartEntry((float)insurancePremiumTotal + (float)titleServiceFeeTotal) { Label = "Other Charges" });
            }
        }

        private void PhoneNumber_Tapped(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            // Dashes are stripped and +1 is prefixed, e.g. "555-123-4567" becomes "+15551234567".
            var phoneNumber = _resultsPageModel.AgentPhone.Replace("-", string.Empty);

            if (phoneDialer.CanMakePhoneCall)
                phoneDialer.MakePhoneCall($"+1{phoneNumber}");
            // This handler does no awaiting, so the flag is set and cleared within the same call.
            _isTapped = false;
        }

        async void Email_Tapped(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
           
            try
            {
                // The message goes to the agent's email as its only recipient, with an empty body.
                EmailMessage message = new EmailMessage
                {
                    Subject = "Closing Information",
                    Body = string.Empty,
                    To = new List<string> { _resultsPageModel.AgentEmail }
                };

                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Both catch blocks show the same alert, and because the exception is caught the
                // flag below is still reset.
                await Application.Current.MainPage.DisplayAlert("Error", "Email not supported on this devices", "OK");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Email not supported on this devices", "OK");
            }
            _isTapped = false;
        }

        async void AddOffer_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
            _resultsPageModel.PropertyInfoPageModel.MultipleOfferSelectedAgentId = App.SelectedAgent.CompanyID;
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = App.SelectedAgent;
            // Needs at least three pages on the stack. If the page two below this one is a
            // BuyerMultipleOffersPage, the results model is sent to it with the "Add Offer"
            // message, the page between is removed and this page popped, returning to the existing
            // offers page.
            if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 3].GetType() == typeof(BuyerMultipleOffersPage))
            {
                MessagingCenter.Send(this, "Add Offer", _resultsPageModel);
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                await Navigation.PopAsync();
            }
            else
            {
                await Navigation.PushAsync(new BuyerMultipleOffersPage(_resultsPageModel));
                // After the push the stack ends [..., A, B, this, offers]; removing index Count−3
                // drops B, then Count−2 is this page, so both pages under the new offers page are
                // removed.
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 3]);
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            }
            _isTapped = false;
        }

        async void SelectLocation_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
            {
                return;
            }
            _isTapped = true;
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            // Opens the location list with the agent list and CalculateGraphAsync so the charts
            // can be recomputed after a new location is chosen.
            await Navigation.PushAsync(new SearchResultsPage(_agentList, false, true, CalculateGraphAsync));
            _isTapped = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The loading page decides the back button result, given the base page's result.
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

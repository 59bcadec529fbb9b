/*
 * Shows the results of a home equity loan estimate: a donut chart of buyer-side closing fees, the
 * estimated cash out, a monthly principal and interest chart, and the selected agent's contact
 * details. The fee, agent and location pages it opens are handed CalculateGraphAsync, which
 * rebuilds both charts from App.vendor and the shared PropertyInfoPageModel. Agent details refresh
 * on each appearance from App.SelectedAgent. One _isTapped flag guards every handler, so a second
 * tap is ignored while a navigation or action is still pending.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microcharts;
using Plugin.Messaging;
using FenriRo.Helper;
using FenriRo.Models;
using FenriRo.PCL;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeEquityResultsPage : ContentPage
    {
        /// <summary>
        /// Only compared with null in CalculateClosingFeesChart.
        /// </summary>
        private SearchResultModelV2 _selectedAgent;
        private readonly ResultsPageModel _resultsPageModel = new ResultsPageModel();
        private readonly PropertyInfoPageModel _propertyInfoPageModel = new PropertyInfoPageModel();
        private readonly SearchResultBase _agentList = new SearchResultBase();
        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();
        /// <summary>
        /// Shared by all tap handlers; it is set before an awaited step and cleared afterwards, so
        /// repeated taps during that step do nothing.
        /// </summary>
        private bool _isTapped;
        /// <summary>
        /// Path of the last shared snapshot, kept so the next share can delete it.
        /// </summary>
        private string _sharedFileName;
        /// <summary>
        /// The constructor replaces the default field instances with the caller's models, binds the
        /// page to _resultsPageModel, and draws the charts once before the toolbar is added.
        /// </summary>
        public HomeEquityResultsPage(SearchResultBase agentList, PropertyInfoPageModel propertyInfoPageModel)
        {
            InitializeComponent();
            _resultsPageModel.PropertyInfoPageModel = propertyInfoPageModel;
            BindingContext = _resultsPageModel;
            _propertyInfoPageModel = propertyInfoPageModel;
            _agentList = agentList;
            _resultsPageModel.IsSelectLocationVisible = _propertyInfoPageModel.HasMultipleLocations;
            CalculateGraphAsync();
            ConfigureToolbar();

        }

        private void ConfigureToolbar()
        {
            // The buttons and the action row are hidden before the capture, so the image holds
            // only the results; the finally block shows them again even if capturing or sharing
            // fails.
            ToolbarItems.Add(new ToolbarItem("Share", "share.png", async () =>
            {
                ClosingFeeDetailButton.IsVisible = false;
                AgentDetailButton.IsVisible = false;
                ActionStackLayout.IsVisible = false;
                // A GUID file name keeps each snapshot apart from others. The share sheet returns
                // once the target app is started, which may read the file later, so the file is
                // kept until the next share, and deleted at once only if this share fails.
                if (_sharedFileName != null)
                    File.Delete(_sharedFileName);
                string filename = _sharedFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), string.Format("{0}.jpg", Guid.NewGuid()));
                try
                {
                    using (Stream renderedImageStream = await ImageFromXamarinUI.VisualElementExtension.CaptureImageAsync(HomeEquityResultsPageStackLayout))
                    using (FileStream fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write))
                        renderedImageStream.CopyTo(fileStream);

                    await Share.RequestAsync(new ShareFileRequest
                    {
                        Title = Title,
                        File = new ShareFile(filename)
                    });
                }
                catch (Exception)
                {
                    File.Delete(filename);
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

        /// <summary>
        /// Rebinds the agent block each time the page shows, so an agent chosen on a pushed page
        /// appears after returning.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetupAgentDetails(App.SelectedAgent);
        }
        private async void FeeDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;

            // CalculateGraphAsync is passed as a delegate; each run reads the current fees and
            // model, so running it again redraws with current data.
            await Navigation.PushAsync(new FeeDetailPage(_propertyInfoPageModel.SelectedAgent.Token, false, true, CalculateGraphAsync));
            _isTapped = false;
        }

        private async void AgentDetail_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;

            await Navigation.PushModalAsync(new GetMoreDetailsPage(_propertyInfoPageModel.SelectedAgent.Token, true));
            _isTapped = false;
        }

        private async void Shop_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;

            App.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            // The current agent is stored in App.SelectedAgent before the shop page opens, which
            // is the value OnAppearing and the fee chart read afterwards.
            await Navigation.PushAsync(new ShopPage(_agentList, CalculateGraphAsync));
            _isTapped = false;
        }

        private async void Order_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;

            await Navigation.PushAsync(new TimeToOrderPage());
            _isTapped = false;
        }

        /// <summary>
        /// Formats the sale price as en-US currency, for example 350000 becomes "$350,000.00", and
        /// then redraws both charts between the loading overlay's start and stop.
        /// </summary>
        private async void CalculateGraphAsync()
        {
            await _baseLoadingPage.StartLoadingPage();
            _resultsPageModel.SalesPriceAmount = _resultsPageModel.PropertyInfoPageModel.SalePriceAmount.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            CalculateClosingFeesChart();
            CalculateMortgageGraph();
            await _baseLoadingPage.StopLoadingPage();
        }


        private void CalculateClosingFeesChart()
        {
            // When no agent is held here, the model takes the app-wide selected agent.
            if (_selectedAgent == null)
            {
                _propertyInfoPageModel.SelectedAgent = App.SelectedAgent;
            }
           

            var vendorFees = App.vendor;
            var feeDetails = vendorFees.Fees;
            var loanAmount = _propertyInfoPageModel.HomeEquityLoanAmount;

            List<ChartEntry> feesInChart = new List<ChartEntry>();
            SetupAgentAndGovtOnGraph(feeDetails, feesInChart);

            SetupOtherChargesOnGraph(feeDetails, feesInChart);

            // The slices are sorted largest first before both the legend and the chart are built,
            // so the legend order matches the slice order.
            var orderedChart = feesInChart.OrderByDescending(f => f.Value);
            CustomLegend = SetupCustomLegendHelper.SetupCustomLegend(orderedChart, CustomLegend);

            // Only estimatedTotal is used. Cash out is the loan amount minus that total, for
            // example 50,000 − 3,200 = 46,800.
            PCL.Helper.CalcTotals(vendorFees,
                                                  out decimal totalBuyerPays,
                                                  out decimal totalSellerPays,
                                                   out decimal estimatedTotal
                                                          );

            var estimatedCashOut = loanAmount - estimatedTotal;

            _resultsPageModel.CashOutOrCashToBringToCloseLabel = "Estimated Cash Out";
            _resultsPageModel.CashOutOrCashToBringAmount = estimatedCashOut.ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            DonutChart chart = new DonutChart { Entries = orderedChart, HoleRadius = .5f, Margin = 10};
            closingFeesChartView.Chart = chart;

        }

        /// <summary>
        /// Builds a chart with at most one slice for the monthly principal and interest. The term
        /// is Years × 12 months, so a 15-year loan gives 180 payments.
        /// </summary>
        private void CalculateMortgageGraph()
        {
            List<ChartEntry> feesInChart = new List<ChartEntry>();
            var years = _propertyInfoPageModel.Years;
            var totalMonths = years * 12;
            var amountfinanced = _propertyInfoPageModel.HomeEquityLoanAmount;
            var mortgageAmountToPay = PMT((double)_propertyInfoPageModel.InterestRate, totalMonths, (double)amountfinanced);

            // A zero payment, from a zero loan or a non-positive term, leaves the chart and its
            // legend empty, while the label still shows "$0.00".
            if(mortgageAmountToPay > 0)
            {
                feesInChart.Add(new ChartEntry((float)mortgageAmountToPay) { Label = "Principal and Interest" });
            }

            var orderedMortgageChart = feesInChart.OrderByDescending(f => f.Value);
            MortgageCustomLegend = SetupCustomLegendHelper.SetupCustomLegend(orderedMortgageChart, MortgageCustomLegend);


            _resultsPageModel.BuyerMonthlyMortgagePayments = ((decimal)mortgageAmountToPay).ToString("c", CultureInfo.CreateSpecificCulture("en-US"));
            DonutChart mortgagechart = new DonutChart { Entries = orderedMortgageChart, HoleRadius = .5f, Margin = 10 };
            monthlyPaymentChartView.Chart = mortgagechart;
        }

        /// <summary>
        /// Uses the amortized payment formula P·(r + r/((1+r)^n − 1)), with r as the monthly rate
        /// taken from a percentage. For example, 6 and 360 months on 100,000 give r = 0.005 and
        /// about 599.55 per month.
        /// </summary>
        private double PMT(double yearlyInterestRate, int totalNumberOfMonths, double loanAmount)
        {
            // A non-positive term returns 0 instead of dividing by a zero or negative count.
            if (totalNumberOfMonths <= 0)
                return 0;
            double r = (yearlyInterestRate / 100) / 12;
            // At zero interest the formula would divide by zero, so the loan is split evenly, for
            // example 120,000 / 360 = 333.33.
            if (r == 0)
                return loanAmount / totalNumberOfMonths;
            double x = Math.Pow(1 + r, totalNumberOfMonths) - 1;
            return (r + (r / x)) * loanAmount;
        }

        #region Ui Stuff

        /// <summary>
        /// Fills the bound agent fields. The second address line is built as "City, ST Zip", and
        /// both address lines are set only when the agent has an address.
        /// </summary>
        private void SetupAgentDetails(SearchResultModelV2 selectedAgent)
        {
            _resultsPageModel.AgentName = selectedAgent.Name;
            _resultsPageModel.IsAgentAddressVisible = selectedAgent.Address != null;
            if (_resultsPageModel.IsAgentAddressVisible)
            {
                _resultsPageModel.AgentAddressLine1 = selectedAgent.Address.Street;
                _resultsPageModel.AgentAddressLine2 = selectedAgent.Address.City + ", " + selectedAgent.Address.State + " " + selectedAgent.Address.ZipCode;
            }
            _resultsPageModel.AgentPhone = selectedAgent.Phone;
            _resultsPageModel.AgentEmail = selectedAgent.Email;
            _resultsPageModel.AgentImage = selectedAgent.CompanyLogoStream;

            _resultsPageModel.PropertyAddress = _propertyInfoPageModel.PropertyAddress;

        }


        /// <summary>
        /// Combines title, closing and transfer fees into one slice, counting buyer amounts only.
        /// Transfer details count only when IncludeInFeeEstimate is true, while title and closing
        /// count every detail. For example, 800 + 500 + 300 gives a single slice of 1,600.
        /// </summary>
        private void SetupAgentAndGovtOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            var titleFees = vendorFees.Where(f => f.FeeTypeId == FeeType.Title).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var closingFees = vendorFees.Where(f => f.FeeTypeId == FeeType.Closing).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var transferFees = vendorFees.Where(f => f.FeeTypeId == FeeType.Transfer).Sum(f => f.Details.Where(g => g.IncludeInFeeEstimate == true).Sum(g => g.BuyerAmount));

            // The slice is added only if at least one part is positive, so a vendor with no such
            // fees adds no zero-sized entry.
            if (titleFees > 0 || closingFees > 0 || transferFees > 0)
            {
                feesInChart.Add(new ChartEntry((float)titleFees + (float)closingFees + (float)transferFees) { Label = "Title, Closing, Govt Recording, and Transfer Taxes" });
            }
        }

        /// <summary>
        /// Preparatory and miscellaneous buyer amounts are merged into one "Other Charges" slice,
        /// which is added only when either is positive.
        /// </summary>
        private void SetupOtherChargesOnGraph(List<Fee> vendorFees, List<ChartEntry> feesInChart)
        {
            var preparatoryFees = vendorFees.Where(f => f.FeeTypeId == FeeType.Preparatory).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            var miscFees = vendorFees.Where(f => f.FeeTypeId == FeeType.Misc).Sum(f => f.Details.Sum(g => g.BuyerAmount));
            if (preparatoryFees > 0 || miscFees > 0)
            {
                feesInChart.Add(new ChartEntry((float)preparatoryFees + (float)miscFees) { Label = "Other Charges" });
            }
        }

        private void PhoneNumber_Tapped(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;

            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            // Dashes are stripped and "+1" is put in front, so "555-123-4567" is dialed as
            // "+15551234567"; nothing happens if the device cannot place calls.
            var thePhone = _resultsPageModel.AgentPhone.Replace("-", string.Empty);
            if (phoneDialer.CanMakePhoneCall)
                phoneDialer.MakePhoneCall("+1" + thePhone);
            _isTapped = false;
        }

        /// <summary>
        /// Opens a compose window addressed to the agent with a fixed subject. Any failure, whether
        /// the feature is unsupported or another error, shows the same alert, and the tap guard is
        /// cleared afterwards.
        /// </summary>
        private async void Email_Tapped(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;

            try
            {
                var message = new EmailMessage
                {
                    Subject = "Closing Information",
                    Body = string.Empty,
                    To = new List<string>() { _resultsPageModel.AgentEmail },
                };

                await Xamarin.Essentials.Email.ComposeAsync(message);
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
            if (_isTapped)
                return;
            _isTapped = true;

            // The offer records the agent's company ID and the agent itself before navigating, so
            // the offers page receives both through _resultsPageModel.
            _resultsPageModel.PropertyInfoPageModel.MultipleOfferSelectedAgentId = App.SelectedAgent.CompanyID;
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = App.SelectedAgent;

            var navigationStack = Navigation.NavigationStack;

            // Checks the page two levels below this one. If it is an offers page, that page is
            // sent the model, the page in between is removed, and popping this page returns to it.
            var page = navigationStack[navigationStack.Count - 3];
            if (page.GetType() == typeof(BuyerMultipleOffersPage))
            {
                MessagingCenter.Send(this, "Add Offer", _resultsPageModel);
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                await Navigation.PopAsync();
            }
            else
            {
                // Otherwise a new offers page is pushed, and the two pages below it are removed.
                // For example, the stack [A, B, this, offers] first drops B at Count−3 and then
                // this page at the new Count−2, leaving [A, offers].
                await Navigation.PushAsync(new BuyerMultipleOffersPage(_resultsPageModel));
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 3]);
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            }
            _isTapped = false;
        }

        private async void SelectLocation_Clicked(object sender, EventArgs e)
        {
            if (_isTapped)
                return;
            _isTapped = true;

            // The selected agent is copied into the bound model before the location search opens
            // with the agent list and the redraw delegate.
            _resultsPageModel.PropertyInfoPageModel.SelectedAgent = _propertyInfoPageModel.SelectedAgent;
            await Navigation.PushAsync(new SearchResultsPage(_agentList, false, true, CalculateGraphAsync));
            _isTapped = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // The loading page's handler receives the base result and returns the final answer,
            // which may differ while loading is in progress.
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
        #endregion
    }
}

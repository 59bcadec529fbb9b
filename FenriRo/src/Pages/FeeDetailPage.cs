using System;
using System.Threading.Tasks;
using FenriRo.CustomControls;
using FenriRo.Models;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    /// <summary>
    /// The fee sheet of one vendor: a results page's estimate, or one fetched by its token. It is
    /// App.vendor, which the edit page saves and the order pages read. Ordering in a consumer app
    /// first asks the user to sign in or go on as a guest; the login page answers through
    /// FeeDetailPageHelper.
    /// </summary>
    public class FeeDetailPage : Pages.Base.BaseContentPage, IFeeDetailPage
    {
        private readonly Guid _token;
        private readonly bool _isSellerMode;
        private readonly bool _isBuyerMode;
        private readonly Action _refresh;
        private bool _isTapped;

        private HUDContainer _hudContainer;
        private readonly StackLayout _hudHolder = new StackLayout { Spacing = 0 };
        private readonly StackLayout _totalsHolder = new StackLayout { Spacing = 0, BackgroundColor = UIConstants.HUDRowPurple, Padding = 10 };
        private readonly Label _vendorNameLabel = new Label { FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
        private readonly TCButton _editButton = new TCButton("Edit Fees", UIConstants.PrimaryColor, false) { IsEnabled = false };
        private readonly TCButton _orderButton = new TCButton("Order", UIConstants.PrimaryColor, false) { IsEnabled = false, HorizontalOptions = LayoutOptions.EndAndExpand };

        /// <summary>
        /// From a search result list; the side shown follows the search.
        /// </summary>
        public FeeDetailPage(Guid token) : this(token, false, false, null)
        {
        }

        /// <summary>
        /// From a results page: the flags say whether that page shows the seller's or the buyer's
        /// side, and refresh redraws it after the fees are edited. Refinance and home equity
        /// searches always show the borrower's side.
        /// </summary>
        public FeeDetailPage(Guid token, bool isSellerMode, bool isBuyerMode, Action refresh) : base(false, true, false)
        {
            _token = token;
            _isSellerMode = isSellerMode;
            _isBuyerMode = isBuyerMode;
            _refresh = refresh;

            NavigationBarView.Title = "fee detail";
            FeeDetailPageHelper.FeeDetailPageFunctions = this;

            _editButton.Clicked += EditButton_Clicked;
            _orderButton.Clicked += OrderButton_Clicked;

            var buttonLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = UIConstants.LightPurple,
                Padding = 10,
                Children = { _editButton, _orderButton }
            };

            var layout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    new StackLayout { Padding = 10, Children = { _vendorNameLabel } },
                    new ScrollView { Content = _hudHolder, VerticalOptions = LayoutOptions.FillAndExpand },
                    _totalsHolder,
                    buttonLayout
                }
            };

            MainLayout.Children.Add(layout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            Content = MasterLayout;

            LoadData();
        }

        /// <summary>
        /// async void so the constructor can start it; the buttons stay disabled until the fees
        /// are shown. From a results page the sheet is the estimate that page shows, App.vendor,
        /// with the user's own lines; from a search result list it is fetched by its token.
        /// </summary>
        private async void LoadData()
        {
            await StartLoadingPage();

            var json = _refresh == null ? await CompanyControl.GetFeeDetailsV1(_token) : null;
            if (json == null || !json.Errored)
            {
                var vendor = json == null ? App.vendor : json.Payload;
                // The search stays with the estimate, as on the other pages that fetch fee details.
                vendor.SearchModel = App.searchModel;
                App.vendor = vendor;
                RefreshHUD(vendor);
                _editButton.IsEnabled = true;
                _orderButton.IsEnabled = true;
            }

            await StopLoadingPage();
        }

        /// <summary>
        /// A HUDContainer adds rows on every PopulateFees, so a new one replaces the old. The
        /// totals are worked out first, as the results pages do, and shown below the fees: the
        /// borrower's for refinance and home equity, otherwise the buyer's and the seller's.
        /// </summary>
        public void RefreshHUD(FenriRoVendorFeeDetail feeSheet)
        {
            _vendorNameLabel.Text = feeSheet.Vendor?.Name;

            PCL.Helper.CalcTotals(feeSheet, out var buyerTotal, out var sellerTotal, out var borrowerTotal);
            _totalsHolder.Children.Clear();
            if (App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6)
            {
                _totalsHolder.Children.Add(CreateTotalRow("Total", borrowerTotal));
            }
            else
            {
                _totalsHolder.Children.Add(CreateTotalRow("Buyer Total", buyerTotal));
                _totalsHolder.Children.Add(CreateTotalRow("Seller Total", sellerTotal));
            }

            _hudContainer = new HUDContainer { ShowToggles = true };
            _hudContainer.PopulateFees(feeSheet);

            // As on the other fee sheets, a search need outside 1-6 leaves the container's own
            // mode.
            var searchNeeds = App.searchModel.SearchNeeds;
            if (searchNeeds >= 1 && searchNeeds <= 6)
            {
                _hudContainer.SwitchMode(GetMode(searchNeeds));
            }

            _hudHolder.Children.Clear();
            _hudHolder.Children.Add(_hudContainer);
        }

        private static StackLayout CreateTotalRow(string text, decimal total)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label { Text = text, TextColor = Color.Black, FontAttributes = FontAttributes.Bold },
                    new Label { Text = total.ToString("C2"), TextColor = Color.Black, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.EndAndExpand }
                }
            };
        }

        private HUDMode GetMode(int searchNeeds)
        {
            if (searchNeeds == 5 || searchNeeds == 6)
                return HUDMode.Borrower;
            if (_isSellerMode)
                return HUDMode.Seller;
            if (_isBuyerMode)
                return HUDMode.Buyer;

            return (searchNeeds == 3 || searchNeeds == 4) ? HUDMode.Seller : HUDMode.Buyer;
        }

        private async void EditButton_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            await Navigation.PushAsync(new FeeDetailEditPage(App.vendor, _hudContainer.Mode, FeesEdited));
            _isTapped = false;
        }

        /// <summary>
        /// Runs after the edit page has saved App.vendor. As the estimate pages do after a save,
        /// the saved estimate is fetched again by its vendor's token, so the lines the server
        /// deleted are gone from App.vendor before this page and the results page total it.
        /// </summary>
        private async void FeesEdited()
        {
            var json = await CompanyControl.GetFeeDetailsV1(App.vendor.Vendor.Token);
            if (!json.Errored)
            {
                json.Payload.SearchModel = App.searchModel;
                App.vendor = json.Payload;
            }
            RefreshHUD(App.vendor);
            _refresh?.Invoke();
        }

        /// <summary>
        /// A signed-in user, or any user of a title agent's app, goes straight on. Otherwise the
        /// user chooses between signing in and going on as a guest; without the guest choice the
        /// login page opens at once.
        /// </summary>
        private async void OrderButton_Clicked(object sender, EventArgs e)
        {
            if (_isTapped) return;

            _isTapped = true;
            if (App.User != null || App.IsTitleAgent)
            {
                await GoToOrder();
            }
            else
            {
                bool signIn = App.IsManualHideGuestLogin
                    || await DisplayAlert("Place Order", "Sign in to place your order, or continue as a guest.", "Sign In", "Continue as Guest");
                if (signIn)
                {
                    // In its own navigation page, so the login page can push the reset password
                    // page.
                    await Navigation.PushModalAsync(new NavigationPage(new LoginPage()));
                }
                else
                {
                    await ProceedAsGuest();
                }
            }
            _isTapped = false;
        }

        public async Task ProceedAsGuest()
        {
            await GoToOrder();
        }

        /// <summary>
        /// Called by the login page once the user has signed in or registered.
        /// </summary>
        public async Task Proceed(UserModel user)
        {
            App.SetUserInfo(user, false);
            await Navigation.PopModalAsync();
            await GoToOrder();
        }

        private async Task GoToOrder()
        {
            await Navigation.PushAsync(new TimeToOrderPage());
        }
    }
}

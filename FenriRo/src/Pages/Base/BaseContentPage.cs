/*
 * Base page that hides the platform navigation bar and builds its own layout: a custom title bar
 * at the top and a MainLayout filling the rest, both inside MasterLayout, which subclasses assign
 * to Content. Each page owns one loading popup, shown and dismissed through the popup navigation
 * service. The back button is swallowed while that popup is visible.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace FenriRo.Pages.Base
{
    public class BaseContentPage : ContentPage
    {
        public RelativeLayout MasterLayout { get; protected set; }
        public RelativeLayout MainLayout { get; protected set; }

        public TitleLayout2 NavigationBarView;

        protected bool IsModal { get; set; }
        protected bool HasBackButton { get; set; }
        protected bool ShowLogo { get; set; }
        private readonly CustomLoadingPage _customLoadingPage;

        public BaseContentPage(bool isModal = false, bool hasBackButton = true, bool showLogo = false)
        {
            // TitleLayout2 replaces the hidden built-in bar and is built from the title and the
            // three flags.
            NavigationPage.SetHasNavigationBar(this, false);

            IsModal = isModal;
            HasBackButton = hasBackButton;
            ShowLogo = showLogo;
            _customLoadingPage = new CustomLoadingPage();

            // The flags are stored first because InitializeComponents passes them to the title
            // bar, and LayoutComponents needs both views to exist.
            InitializeComponents();
            LayoutComponents();
        }

        #region Initialize Component

        private void InitializeComponents()
        {
            MasterLayout = new RelativeLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            MainLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                IsClippedToBounds = true
            };

            NavigationBarView = new TitleLayout2("", HasBackButton, IsModal, ShowLogo);
        }

        protected void LayoutComponents()
        {
            // A null height constraint lets the title bar keep its own requested height.
            MasterLayout.Children.Add(NavigationBarView,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((p) => { return p.Width; }),
                null);

            // MainLayout starts at the title bar's bottom edge and takes the remaining height. For
            // example, on an 800-high page with a 60-high bar at Y 0, it sits at Y 60 with height
            // 740.
            MasterLayout.Children.Add(MainLayout,
                Constraint.Constant(0),
                Constraint.RelativeToView(NavigationBarView, (p, s) => {
                    return s.Y + s.Height;
                } ),
                Constraint.RelativeToParent((p) => { return p.Width; }),
                Constraint.RelativeToView(NavigationBarView, (p, s) => {
                    return p.Height - (s.Y + s.Height);
                }));
        }
        #endregion

        #region static Entry, Editor, Label Background Color and FontSize

        /// <summary>
        /// iOS gets a white editor background and Android a transparent one; other platforms fall
        /// back to the default color.
        /// </summary>
        public static Color EditorBackgroundColor
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return Color.White;
                    case Device.Android:
                        return Color.Transparent;
                }
                return Color.Default;
            }
        }

        /// <summary>
        /// Picks the size for the running platform; platforms other than Android receive the iOS
        /// value.
        /// </summary>
        public static int FontSize(int android, int ios, int window)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return ios;
                case Device.Android:
                    return android;
                default:
                    return ios;
            }
        }

        #endregion

        /// <summary>
        /// This method start the overlayed loading page. As long as it's called,
        /// UI interaction for current page and underlying pages are disabled.
        /// </summary>
        public virtual async Task StartLoadingPage()
        {
            _customLoadingPage.StartLoading();
            await PopupNavigation.Instance.PushAsync(_customLoadingPage);
        }

        /// <summary>
        /// This method will stop the loading popup page and UI Interaction would be enabled.
        /// </summary>
        public virtual async Task StopLoadingPage()
        {
            _customLoadingPage.StopLoading();
            // PopAllAsync clears every popup on the stack, not only this page's loading overlay.
            await PopupNavigation.Instance.PopAllAsync();

        }

        protected override bool OnBackButtonPressed()
        {
            // While the loading popup is visible, returning true consumes the back press so the
            // user stays on the page.
            if (_customLoadingPage.IsVisible)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}

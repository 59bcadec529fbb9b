/*
 * Provides a page base that hides the native navigation bar and stacks a custom title bar above a
 * white, clipped content area inside one relative layout. The constructor stores the modal,
 * back-button and logo flags first, then builds the layouts, then positions them. The order
 * matters because the title bar is created from those flags. Static helpers pick a colour or a
 * size by runtime platform.
 */
using Xamarin.Forms;

namespace FenriRo
{
    public class BaseContentPage : ContentPage
    {
        public TitleLayout2 NavigationBarView;
        public static Color EditorBackgroundColor
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        return Color.Transparent;
                    case Device.iOS:
                        return Color.White;
                    default:
                        return Color.Default;
                }
            }
        }

        /// <summary>
        /// Returns the argument for the running platform; for example, FontSize(14, 16, 18) on
        /// Android yields 14.
        /// </summary>
        public static int FontSize(int android, int ios, int window)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return ios;
                default:
                    return ios;
            }
        }

        public RelativeLayout MasterLayout { get; protected set; }
        public RelativeLayout MainLayout { get; protected set; }
        protected bool IsModal { get; set; }
        protected bool HasBackButton { get; set; }
        protected bool ShowLogo { get; set; }

        public BaseContentPage(bool isModal = false, bool hasBackButton = true, bool showLogo = false)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // The flags are set before InitializeComponents because it passes them to the title
            // bar; setting them later would build the bar from unset (false) values.
            IsModal = isModal;
            HasBackButton = hasBackButton;
            ShowLogo = showLogo;
            InitializeComponents();
            LayoutComponents();
        }

        void InitializeComponents()
        {
            MasterLayout = new RelativeLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            MainLayout = new RelativeLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
            };
            NavigationBarView = new TitleLayout2("", HasBackButton, IsModal, ShowLogo);
        }

        void LayoutComponents()
        {
            MasterLayout.Children.Add(NavigationBarView, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width));
            // Places the content directly below the title bar and gives it the rest of the
            // parent's height: with a parent 800 high and a bar at Y 0 that is 60 high, MainLayout
            // starts at 60 and is 740 high.
            MasterLayout.Children.Add(MainLayout, Constraint.Constant(0),
                                      Constraint.RelativeToView(NavigationBarView, (p, s) => s.Y + s.Height) ,
                                      Constraint.RelativeToParent(p => p.Width),
                                      Constraint.RelativeToView(NavigationBarView, (p, s) => p.Height - (s.Y + s.Height)));
        }
    }
}

/*
 * Hosts the app's flyout menu and its detail area, and turns menu taps into navigation, external
 * links or logout. The constructor publishes the instance through RootPageHelper so that other
 * code can call Present, NavigateTo or ResetPage. It also watches the flyout's open state and,
 * while the flyout is shown, swaps the current page's back button for a menu button. The
 * hasBackButton field carries the back button's visibility from the moment the flyout opens to the
 * moment it closes.
 */
using System;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using static FenriRo.Interfaces.AppLinkService;

namespace FenriRo
{
    public class RootPage : Xamarin.Forms.MasterDetailPage, IRootPage
    {
        readonly MenuPage menuPage = new MenuPage();
        /// <summary>
        /// Back button visibility is saved here when the flyout opens and restored when it closes.
        /// </summary>
        bool hasBackButton = false;

        public RootPage()
        {
            RootPageHelper.RootPage = this;

            menuPage.Menu.ItemTapped += (sender, e) => NavigateTo(e.Item as MenuItem); //menu nav

            Master = menuPage;
            Detail = new NavigationPage(new MainPage());

            IsPresentedChanged += (sender, e) =>
            {
                // This is null when the shown page is not a BaseContentPage, and then the buttons
                // are left alone.
                var page = (((FlyoutPage)sender).Detail as NavigationPage).CurrentPage as Pages.Base.BaseContentPage; //current page, not root

                if (!IsPresented && page != null)
                {
                    page.NavigationBarView.MenuButtonLeft.IsVisible = false;
                    if (hasBackButton)
                        page.NavigationBarView.BackButton.IsVisible = true;
                    else
                        page.NavigationBarView.BackButton.IsVisible = false;
                }
                else
                {
                    if (page != null)
                    {
                        // The visibility is saved before hiding so that closing the flyout can put
                        // the back button back as it was.
                        hasBackButton = page.NavigationBarView.BackButton.IsVisible;
                        page.NavigationBarView.BackButton.IsVisible = false;
                        page.NavigationBarView.MenuButtonLeft.IsVisible = true;
                    }
                }
            };
        }

        public void Present()
        {
            // Clearing the selection lets the same item be tapped again later.
            menuPage.Menu.SelectedItem = null;
            IsPresented = !IsPresented;
        }

        public void NavigateTo(MenuItem item)
        {
            menuPage.Menu.SelectedItem = null;

            if (item.TargetType != null)
            {
                // Search replaces the whole detail stack with a fresh purple-barred
                // NavigationPage, closes the flyout itself and returns early.
                if (item.TargetType == typeof(Pages.SearchPage2))
                {
                    IsPresented = false;
                    Detail = new NavigationPage(new Pages.SearchPage2())
                    {
                        BarTextColor = Color.FromHex("FFFFFF"),
                        BarBackgroundColor = Color.FromHex("72279b")
                    };
                    return;
                }
                // The target type needs a public parameterless constructor, and only the
                // learn-more and contact pages are pushed modally.
                var displayPage = (Page)Activator.CreateInstance(item.TargetType);

                if (item.TargetType == typeof(Pages.LearnMorePage) || item.TargetType == typeof(ContactUsPage))
                {
                    Navigation.PushModalAsync(displayPage);
                }
            }
            else if (item.Title == "Rate Us")
            {
                // Items without a target type are matched by their exact title text.
                var apple_appLinkUri = App.Configuration.GetValue("AppleAppLinkUri");
                var apple_httpLinkUri = App.Configuration.GetValue("AppleHttpLinkUri");
                var apple_id = App.Configuration.GetValue("AppleId");
                var google_appLinkUri = App.Configuration.GetValue("GoogleAppLinkUri");
                var google_httpLinkUri = App.Configuration.GetValue("GoogleHttpLinkUri");

                // iOS uses the Apple link values and id, and every other platform uses the Google
                // values with no id.
                if (Device.RuntimePlatform == Device.iOS)
                    AppLink.OpenStoreLink(apple_appLinkUri, apple_httpLinkUri, apple_id);
                else
                    AppLink.OpenStoreLink(google_appLinkUri, google_httpLinkUri, null);
                // This rebuilds the menu and selects its first entry.
                ResetSelectedMenuItem(0);
            }
            else if (item.Title == "Help")
            {
                Device.OpenUri(new Uri("https://help.example"));
            }
            else if (item.Title == "Call us")
            {
                // The stored phone number is passed through FixPhone before the tel: URI is
                // formed.
                var phone = PCL.Helper.FixPhone(App.Settings.Phone);
                Device.OpenUri(new Uri("tel:" + phone));
            }
            else if (item.Title == "Facebook")
            {
                Device.OpenUri(new Uri("https://facebook.example/company"));
            }
            else if (item.Title == "Twitter")
            {
                Device.OpenUri(new Uri("https://twitter.example/company"));
            }
            else if (item.Title == "LinkedIn")
            {
                Device.OpenUri(new Uri("https://linkedin.example/company"));
            }
            else if (item.Title == "Logout")
            {
                AppHelper.App.Logout();
            }
            // Every path except search ends by closing the flyout.
            IsPresented = false;
        }

        public void ResetPage(int index)
        {
            ResetSelectedMenuItem(index);
        }

        public void ResetSelectedMenuItem(int index)
        {
            // A new list is assigned each time, and index must name an entry in it.
            MenuListData items = new MenuListData();
            menuPage.Menu.ItemsSource = items;
            menuPage.Menu.SelectedItem = items[index];
        }
    }

    public class RootPageHelper
    {
        public static IRootPage RootPage { get; set; }
    }
}

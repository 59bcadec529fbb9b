/*
 * Builds the side menu page in code. It stacks a "MENU" heading, the MenuListView list and a
 * version line from top to bottom, with no spacing between them.
 */
using System;
using Xamarin.Forms;

namespace FenriRo
{
    public class MenuPage : ContentPage
    {
        /// <summary>
        /// Holds the MenuListView created in the constructor, exposed so code outside the page can
        /// reach the list.
        /// </summary>
        public ListView Menu { get; set; }

        public MenuPage()
        {
            Title = "Menu";
            BackgroundColor = UIConstants.MenuBackgroundColor;

            Menu = new MenuListView ();

            // The top padding of 36 and left padding of 10 offset the heading from the page edges.
            var menuLabel = new ContentView
            {
                Padding = new Thickness(10, 36, 0, 20),
                Content = new Label
                {
                    FontSize = 25,
                    TextColor = UIConstants.MenuBackgroundColorText,
                    Text = "MENU"
                }
            };

            var layout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            layout.Children.Add(menuLabel);
            layout.Children.Add(Menu);

            var appVerNumber = new ContentView
            {
                Content = new Label
                {
                    FontSize = 14,
                    TextColor = UIConstants.MenuBackgroundColorText,
                    Text = "Version: " + App.AppVersion
                }
            };

            // Added after the list, so the version text sits below the menu items.
            layout.Children.Add(appVerNumber);

            Content = layout;
        }
    }
}

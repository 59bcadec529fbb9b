using System;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    /// <summary>
    /// A short account of what the app does, opened modally from the menu and closed with its
    /// Close button.
    /// </summary>
    public class LearnMorePage : BaseContentPage, ILearnMorePage
    {
        private readonly StackLayout textLayout;

        public LearnMorePage() : base(false, false, false)
        {
            NavigationBarView.Title = "learn more";

            textLayout = new StackLayout
            {
                Padding = 15,
                Spacing = 15,
                Children =
                {
                    CreateText("Get an estimate of your closing costs before you buy, sell, refinance or take out a home equity loan."),
                    CreateText("On the main screen, choose Seller, Buyer, Refinance or Home Equity, enter the amounts and the zip code of the property, and tap Calculate. The estimate comes from a closing or title company that serves the area."),
                    CreateText("From the results you can see each fee, change the fees that apply to you, look at other companies, read their reviews and place an order with the company you choose.")
                }
            };

            var closeButton = new TCButton("Close", UIConstants.PrimaryButtonColor, false)
            {
                TextColor = UIConstants.PrimaryButtonColorText,
                HorizontalOptions = LayoutOptions.End
            };
            closeButton.Clicked += closeButton_Clicked;

            var buttonLayout = new StackLayout
            {
                BackgroundColor = UIConstants.SecondaryColor,
                Padding = 15,
                Children = { closeButton }
            };

            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                BackgroundColor = Color.White
            };
            // As on the contact page, the title bar sits in this stack above the text and the
            // Close bar.
            mainLayout.Children.Add(NavigationBarView);
            mainLayout.Children.Add(new ScrollView { Content = textLayout, VerticalOptions = LayoutOptions.FillAndExpand });
            mainLayout.Children.Add(buttonLayout);

            Content = mainLayout;
        }

        private static Label CreateText(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 16,
                TextColor = UIConstants.TextColorDark
            };
        }

        /// <summary>
        /// Called by the platform when the device turns; in landscape the text gets wider margins
        /// so its lines stay short enough to read.
        /// </summary>
        public void OrientationChanged(string orientation)
        {
            textLayout.Padding = string.Equals(orientation, "Landscape", StringComparison.OrdinalIgnoreCase)
                ? new Thickness(60, 15)
                : new Thickness(15);
        }

        private void closeButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}

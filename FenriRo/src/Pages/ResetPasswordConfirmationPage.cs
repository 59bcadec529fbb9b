/*
 * Shows a fixed screen telling the user to check their email for a password-reset link, with one
 * Okay button that dismisses it. The constructor builds everything once: the navigation bar, the
 * message label and a bottom-aligned button container are stacked vertically and set as the page
 * content. Dismissal uses PopModalAsync, so the page is expected to sit on the modal navigation
 * stack.
 */
using System;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    public class ResetPasswordConfirmationPage : Pages.Base.BaseContentPage
    {
        private readonly StackLayout stack;
        private readonly Label messageLabel;
        private readonly Button continueButton;
        private readonly StackLayout continueButtonContainer;

        public ResetPasswordConfirmationPage() : base(true, false, false)
        {
            stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = UIConstants.SecondaryColor,
                Padding = new Thickness(10, 110, 10, 10)
            };

            messageLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                TextColor = Color.White,
                FontSize = 20
            };

            continueButton = new Button
            {
                BackgroundColor = Color.Transparent, 
                Text = "Okay", 
                TextColor = UIConstants.SecondaryColorText, 
                FontFamily = "AvenirNext-Regular",
                BorderColor = UIConstants.SecondaryColorText,
                BorderWidth = 1

            };


            // EndAndExpand lets this container take the leftover vertical space and place the
            // button at its bottom, so Okay sits at the foot of the screen below the message.
            continueButtonContainer = new StackLayout()
            {
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            NavigationBarView.Title = App.Title;
            messageLabel.Text = "Please check your email for the link to change your password.";
            continueButton.Clicked += ContinueButton_Clicked;


            continueButtonContainer.Children.Add(continueButton);
            stack.Children.Add(NavigationBarView);
            stack.Children.Add(messageLabel);
            stack.Children.Add(continueButtonContainer);
            // With the close button hidden, the Okay button is the page's own way out.
            NavigationBarView.CloseButton.IsVisible = false;
            Content = stack;
        }

        private void ContinueButton_Clicked(object sender, System.EventArgs e)
        {
            // The returned task is not awaited, so the handler returns at once while the modal pop
            // runs.
            Navigation.PopModalAsync();
        }

    }
}

/*
 * Shows a confirmation message after registration, below the shared navigation bar, with one
 * bordered button that closes the page by popping it from the modal stack. The constructor builds
 * and wires every control, so nothing needs to be called afterwards.
 */
using System;
using Xamarin.Forms;

namespace FenriRo
{
    public class RegistrationConfirmationPage : Pages.Base.BaseContentPage
    {
        private readonly StackLayout stack;
        private readonly Label registrationLabel;
        private readonly Button continueButton;

        public RegistrationConfirmationPage() : base(true, false, true)
        {
            stack = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
            stack.BackgroundColor = UIConstants.SecondaryColor;
            // The large top padding also pushes the navigation bar down, because the bar is the
            // first child of this stack.
            stack.Padding = new Thickness(10, 110, 10, 10);

            registrationLabel = new Label { TextColor = UIConstants.SecondaryColorText, FontSize = 20, Margin = new Thickness(0, 0, 0, 10) };

            continueButton = new Button();
            continueButton.BackgroundColor = Color.Transparent;
            continueButton.Text = "Return to login.";
            continueButton.TextColor = UIConstants.SecondaryColorText;
            continueButton.FontFamily = "AvenirNext-Regular";
            continueButton.BorderColor = UIConstants.SecondaryColorText;
            continueButton.BorderWidth = 1;

            NavigationBarView.Title = App.Title;
            registrationLabel.Text = "An email has been sent to you to complete your registration.   Please review the email and click the confirm button.";

            continueButton.Clicked += ContinueButton_Clicked;
            // With the close button hidden, the continue button is the only exit this page offers.
            NavigationBarView.CloseButton.IsVisible = false;
            stack.Children.Add(NavigationBarView);
            stack.Children.Add(registrationLabel);
            stack.Children.Add(continueButton);
            Content = stack;
        }

        private void ContinueButton_Clicked(object sender, EventArgs e)
        {
            // This pops the top modal page, so this page must have been pushed modally.
            Navigation.PopModalAsync();
        }
    }
}

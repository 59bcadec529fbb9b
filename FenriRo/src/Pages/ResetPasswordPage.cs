/*
 * Collects an email address, pre-filled from the constructor argument, and requests a password
 * reset for it. The constructor builds the form: the navigation bar, the email entry, a validation
 * label and a bottom-aligned pair of buttons. Continue checks that the entry isn't blank. It then
 * starts the reset request and pops this page together, and once both finish it asks
 * LoginPageHelper to show the confirmation page. Return to login just pops this page off the
 * navigation stack.
 */
using System;
using System.Threading.Tasks;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    public class ResetPasswordPage : Pages.Base.BaseContentPage
    {
        private readonly Entry emailEntry;
        private readonly Label emailValidationLabel;


        public ResetPasswordPage(string emailAddress) : base(false, true, false)
        {
            emailEntry = new Entry()
            {
                Text = String.Empty,
                Placeholder = "Email Address",
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };


            emailValidationLabel = new Label() { Text = String.Empty, HorizontalTextAlignment = TextAlignment.Center, FontSize = FontSize(20, 20, 20) };

            var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 110, 10, 10)
            };

            var resetPasswordButton = new Button
            {
                BackgroundColor = UIConstants.SecondaryColor,
                Text = "Continue",
                TextColor = UIConstants.SecondaryColorText,
                FontFamily = "AvenirNext-Regular",
                BorderColor = UIConstants.SecondaryColorText,
                BorderWidth = 1
            };

            var loginButton = new Button
            {
                BackgroundColor = UIConstants.SecondaryColor,
                Text = "Return to login.",
                TextColor = UIConstants.SecondaryColorText,
                FontFamily = "AvenirNext-Regular"
            };

            // EndAndExpand pushes both buttons to the bottom of the page, below the entry and the
            // validation label.
            var buttonContainerStack = new StackLayout()
            {
                VerticalOptions = LayoutOptions.EndAndExpand
            };


            buttonContainerStack.Children.Add(resetPasswordButton);
            buttonContainerStack.Children.Add(loginButton);

            resetPasswordButton.Clicked += ResetPasswordButton_Clicked;
            loginButton.Clicked += LoginButton_Clicked;

            NavigationBarView.Title = "Reset Password";
            NavigationBarView.CloseButton.IsVisible = false;
            // The passed address replaces the empty Text set above, so a null argument leaves Text
            // null, which the blank check in ResetPasswordButton_Clicked treats as missing.
            emailEntry.Text = emailAddress;

            stack.Children.Add(NavigationBarView);
            stack.Children.Add(emailEntry);
            stack.Children.Add(emailValidationLabel);
            stack.Children.Add(buttonContainerStack);

            Content = stack;
        }

        private void LoginButton_Clicked(object sender, System.EventArgs e)
        {
            // The pop is not awaited, and it returns to whatever page lies beneath this one on the
            // navigation stack.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Validation runs before anything is awaited, so a blank entry returns at once without
        /// sending a request or leaving the page.
        /// </summary>
        private async void ResetPasswordButton_Clicked(object sender, System.EventArgs e)
        {
            //validate fields
            if (String.IsNullOrWhiteSpace(emailEntry.Text))
            {
                // Whitespace-only input such as "   " counts as blank, so this message shows and
                // nothing is sent.
                emailValidationLabel.IsVisible = true;
                emailValidationLabel.Text = "Please enter an email address";
                return;
            }
            else
            {
                // Clearing both the visibility and the text removes any message left over from an
                // earlier failed attempt.
                emailValidationLabel.IsVisible = false;
                emailValidationLabel.Text = String.Empty;
            }


            // Awaits both the reset request and the pop off this page before the confirmation
            // is shown, so it opens over the previous page rather than this one.
            await Task.WhenAll(UserControl.ResetPassword(emailEntry.Text), this.Navigation.PopAsync());

            // This runs only after both tasks complete. The helper gets no arguments, so the email
            // address is not passed on to the confirmation.
            LoginPageHelper.LoginFunctions.ShowResetPasswordConfirmationPage();

        }
    }
}

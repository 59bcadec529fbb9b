/*
 * Builds a sign-in screen that switches between login and registration modes within one form, then
 * passes a successful result to the app or to a waiting fee detail page. The constructor creates
 * the controls and adds them in display order to a scrolling stack. It also wires the click
 * handlers; the extra registration fields start hidden at scale zero.
 * registerLoginPromptButton_Clicked flips the mode through AnimateRegister or AnimateLogin, and
 * the main button's caption, set by those methods, decides whether ExecuteLogin or ExecuteRegister
 * runs. Both validate input, show a loading page around the UserControl call and report failures
 * in their own label. On success they either store the user and call AppHelper.App.SetMainPage, or
 * call FeeDetailPageHelper.
 */
using System.Threading.Tasks;
using FenriRo.Pages.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    public class LoginPage : Pages.Base.BaseContentPage, ILoginFunctions
    {
        /// <summary>
        /// True while the form is in registration mode; it is flipped only after a mode animation
        /// finishes, and ExecuteRegister resets it after a lender registration.
        /// </summary>
        bool isRegistering = false;
        /// <summary>
        /// Set for the whole of a mode switch, so taps on the prompt button during the animations
        /// are ignored instead of starting a second, overlapping switch.
        /// </summary>
        bool isAnimating = false;

        readonly StackLayout registerLoginLayout;
        readonly Label registerFailed;
        readonly Label loginFailed;
        readonly TCButton resetPasswordButton;
        readonly StackLayout credentialAdministration;

        /// <summary>
        /// The same text is used for the checked, unchecked and default states, so the label stays
        /// the same when the box is toggled.
        /// </summary>
        private const string keepMeSignedInText = "Stay signed in.";
        readonly CustomControls.CheckBox checkbox;
        readonly Entry usernameEntry;
        readonly Entry passwordEntry;
        readonly Entry confirmPasswordEntry;
        readonly Entry firstNameEntry;
        readonly Entry lastNameEntry;
        readonly Button registerLoginButton;
        readonly Button registerLoginPromptButton;
        readonly Button continueAsGuestButton;
        readonly Label orContinueAsGuestLabel;

        readonly Label nationalAccountsLabel;
        readonly Label retailCustomersLabel;

        /// <summary>
        /// Computed once for the class and shared by the status labels and the heading labels
        /// below.
        /// </summary>
        private static readonly int labelFontSize = BaseContentPage.FontSize(20,20,7);
        public LoginPage() : base(true)
        { 
            registerLoginLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
            };
            registerFailed = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                FontSize = labelFontSize
            };
            loginFailed = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                FontSize = labelFontSize
            };
            resetPasswordButton = new TCButton()
            {
                Text = "Forgot Password?",
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                FontSize = App.LabelFontSize,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0,10,0,0),
                HeightRequest = 15,
                Padding = 0
            };

            credentialAdministration = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Margin = 0
            };

            checkbox = new CustomControls.CheckBox
            {
                CheckedText = keepMeSignedInText,
                UncheckedText = keepMeSignedInText,
                DefaultText = keepMeSignedInText,
                UseDarkCheckbox = true,
                IsVisible = true,
                FontSize = App.LabelFontSize,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            
            usernameEntry = new Entry
            {
                Placeholder = "Email",
                Keyboard = Keyboard.Email
            };
            passwordEntry = new Entry { Placeholder = "Password", IsPassword = true };
            // The three registration-only entries start hidden at Scale 0. AnimateRegister makes
            // them visible and grows them, and AnimateLogin hides them and shrinks them back to 0,
            // so every switch starts from the same point.
            confirmPasswordEntry = new Entry
            {
                Placeholder = "Confirm password",
                Scale = 0,
                IsPassword = true,
                IsVisible = false
            };
            firstNameEntry = new Entry { Placeholder = "First name", Scale = 0, IsVisible = false };
            lastNameEntry = new Entry { Placeholder = "Last name", Scale = 0, IsVisible = false };
            // This button's caption doubles as the mode flag: RegisterLoginButton_Clicked compares
            // it with "LOGIN" and "REGISTER", so captions set elsewhere must match those strings
            // exactly.
            registerLoginButton = new Button
            {
                Text = "LOGIN",
                BackgroundColor = UIConstants.SecondaryColor,
                TextColor = UIConstants.SecondaryColorText,
                BorderColor = UIConstants.SecondaryColorText,
                BorderWidth = 1
            };
            registerLoginPromptButton = new Button
            {
                Text = "Haven't registered yet? Click here to register.",
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                FontSize = App.LabelFontSize,
                IsVisible = true,
            };
            continueAsGuestButton = new Button
            {
                Text = "Continue as a guest",
                BackgroundColor = UIConstants.SecondaryColor,
                TextColor = UIConstants.SecondaryColorText,
                BorderColor = UIConstants.SecondaryColorText,
                BorderWidth = 1,
            };
            orContinueAsGuestLabel = new Label
            {
                Text = "OR",
                HorizontalOptions= LayoutOptions.CenterAndExpand,
                FontSize = labelFontSize
            };
            nationalAccountsLabel = new Label
            {
                Text = "National Accounts",
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                FontSize=labelFontSize,
                TextColor = Color.Black,
            };
            retailCustomersLabel = new Label
            {
                Text = "Retail Customers",
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                FontSize=labelFontSize,
                TextColor = Color.Black,
            };

            //NavigationBarView
            NavigationBarView.Title = App.Title;
            NavigationBarView.HeightRequest = 75;
            // Stores this page in LoginPageHelper.LoginFunctions so code outside the page can
            // reach its public members, such as ShowResetPasswordConfirmationPage; each new
            // LoginPage replaces the one stored there before.
            LoginPageHelper.LoginFunctions = this;
            resetPasswordButton.Clicked += ResetPasswordButton_Clicked;

            // With the close button hidden, the navigation bar offers no way to dismiss the page,
            // so the user must log in, register or continue as a guest.
            if (App.IsLenderApp || App.NeedsLogin)
            {
                NavigationBarView.CloseButton.IsVisible = false;
            }

            // Puts the stay-signed-in checkbox and the reset link on one horizontal row; both are
            // hidden together in registration mode.
            credentialAdministration.Children.Add(checkbox);
            credentialAdministration.Children.Add(resetPasswordButton);
            resetPasswordButton.UseAllCaps = false;

            //Add elements to register / login container
            var registerLoginStackLayout = new StackLayout()
            {
                VerticalOptions      = LayoutOptions.FillAndExpand,
                Padding              = new Thickness(0, 100, 0, 0),
            };
            // The navigation bar sits inside the scrolling stack, below its 100-unit top padding,
            // so it scrolls together with the fields.
            registerLoginStackLayout.Children.Add(NavigationBarView);
            
            // For company 3400 only, the entries get a black background with the secondary text
            // color for text and placeholders, and a National Accounts heading goes above them.
            if (App.CompanyId.Equals(3400))
            {
                usernameEntry.BackgroundColor = Color.Black;
                passwordEntry.BackgroundColor = Color.Black;
                confirmPasswordEntry.BackgroundColor = Color.Black;
                firstNameEntry.BackgroundColor = Color.Black;
                lastNameEntry.BackgroundColor = Color.Black;
                usernameEntry.TextColor = UIConstants.SecondaryColorText;
                passwordEntry.TextColor = UIConstants.SecondaryColorText;
                confirmPasswordEntry.TextColor = UIConstants.SecondaryColorText;
                firstNameEntry.TextColor = UIConstants.SecondaryColorText;
                lastNameEntry.TextColor = UIConstants.SecondaryColorText;
                usernameEntry.PlaceholderColor = UIConstants.SecondaryColorText;
                passwordEntry.PlaceholderColor = UIConstants.SecondaryColorText;
                confirmPasswordEntry.PlaceholderColor = UIConstants.SecondaryColorText;
                firstNameEntry.PlaceholderColor = UIConstants.SecondaryColorText;
                lastNameEntry.PlaceholderColor = UIConstants.SecondaryColorText;
                registerLoginStackLayout.Children.Add(nationalAccountsLabel);
            }

            // Children render top to bottom in the order added, so the hidden registration entries
            // sit between the password field and the status labels and appear there when shown.
            registerLoginStackLayout.Children.Add(usernameEntry);
            registerLoginStackLayout.Children.Add(passwordEntry);
            registerLoginStackLayout.Children.Add(confirmPasswordEntry);
            registerLoginStackLayout.Children.Add(firstNameEntry);
            registerLoginStackLayout.Children.Add(lastNameEntry);
            registerLoginStackLayout.Children.Add(loginFailed);
            registerLoginStackLayout.Children.Add(registerFailed);
            registerLoginStackLayout.Children.Add(registerLoginButton);
            registerLoginStackLayout.Children.Add(credentialAdministration);
            registerLoginStackLayout.Children.Add(registerLoginPromptButton);
            // The guest option is added unless manually hidden. For company 3400 the guest button
            // is relabelled "Sign In" under the Retail Customers heading; otherwise it follows an
            // "OR" separator.
            if (!App.IsManualHideGuestLogin)
            {
                if (App.CompanyId.Equals(3400))
                {
                    continueAsGuestButton.Text = "Sign In";
                    registerLoginStackLayout.Children.Add(retailCustomersLabel);
                }
                else
                {
                    registerLoginStackLayout.Children.Add(orContinueAsGuestLabel);
                }
                registerLoginStackLayout.Children.Add(continueAsGuestButton);
            }
            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = registerLoginStackLayout
            };
            //Add container into the layout
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 10,
            };
            layout.Children.Add(scrollView);
            layout.Children.Add(registerLoginLayout);

            //Setup Event Handlers
            registerLoginPromptButton.Clicked += registerLoginPromptButton_Clicked;
            registerLoginButton.Clicked += RegisterLoginButton_Clicked;
            continueAsGuestButton.Clicked += ContinueAsGuestButton_Clicked;

            Content = layout;
        }

        /// <summary>
        /// Both error labels are cleared first so a message from one mode does not remain on screen
        /// after switching.
        /// </summary>
        private async void registerLoginPromptButton_Clicked(object sender, System.EventArgs e)
        {
            loginFailed.IsVisible = false;
            loginFailed.Text = "";
            registerFailed.IsVisible = false;
            registerFailed.Text = "";
            //avoid back-to-back switching animations
            if (isAnimating == false)
            {
                isAnimating = true;
                if (isRegistering == false)
                {
                    await AnimateRegister();
                }
                else
                {
                    await AnimateLogin();
                }
                // Toggled only after the awaited animation, so isRegistering describes the mode
                // now on screen.
                isRegistering = !isRegistering;
                isAnimating = false;
            }
        }

        /// <summary>
        /// Captions change first and the login-only row is hidden. Then each registration entry is
        /// shown and animated in turn to 1.1 over 150 ms and back to 1 over 50 ms; the steps are
        /// awaited one after another, so the switch takes about 600 ms.
        /// </summary>
        private async Task AnimateRegister()
        {
            registerLoginButton.Text = "REGISTER";
            registerLoginPromptButton.Text = "Already registered? Click here to login.";
            resetPasswordButton.IsVisible = false;
            checkbox.IsVisible = false;
            confirmPasswordEntry.IsVisible = true;
            firstNameEntry.IsVisible = true;
            lastNameEntry.IsVisible = true;

            await confirmPasswordEntry.ScaleTo(1.1, 150, Easing.Linear);
            await confirmPasswordEntry.ScaleTo(1, 50, Easing.Linear);
            await firstNameEntry.ScaleTo(1.1, 150, Easing.Linear);
            await firstNameEntry.ScaleTo(1, 50, Easing.Linear);
            await lastNameEntry.ScaleTo(1.1, 150, Easing.Linear);
            await lastNameEntry.ScaleTo(1, 50, Easing.Linear);
        }

        /// <summary>
        /// Reverses AnimateRegister. The entries are hidden before they shrink, so each 150 ms
        /// shrink (about 450 ms in total) is not seen, but it leaves them at scale 0 for the next
        /// registration switch.
        /// </summary>
        private async Task AnimateLogin()
        {
            confirmPasswordEntry.IsVisible = false;
            firstNameEntry.IsVisible = false;
            lastNameEntry.IsVisible = false;
            checkbox.IsVisible = true;
            resetPasswordButton.IsVisible = true;
            registerLoginButton.Text = "LOGIN";
            registerLoginPromptButton.Text = "Haven't registered yet? Click here to register.";
            await lastNameEntry.ScaleTo(0, 150, Easing.Linear);
            await firstNameEntry.ScaleTo(0, 150, Easing.Linear);
            await confirmPasswordEntry.ScaleTo(0, 150, Easing.Linear);
        }

        /// <summary>
        /// Chooses the action from the caption set by the mode animations; a caption matching
        /// neither string does nothing.
        /// </summary>
        private void RegisterLoginButton_Clicked(object sender, System.EventArgs e)
        {
            if (registerLoginButton.Text == "LOGIN")
            {
                ExecuteLogin();
            }
            if (registerLoginButton.Text == "REGISTER")
            {
                ExecuteRegister();
            }
        }

        private void ResetPasswordButton_Clicked(object sender, System.EventArgs e)
        {
            // Passes the email typed so far, which may be null or empty, to the reset page.
            Navigation.PushAsync(new ResetPasswordPage(usernameEntry.Text));
        }

        public void ShowResetPasswordConfirmationPage()
        {
            // Shown modally on top of the current navigation stack.
            Navigation.PushModalAsync(new ResetPasswordConfirmationPage());
        }

        private void ContinueAsGuestButton_Clicked(object sender, System.EventArgs e)
        {
            // Continuing as a guest replaces the main page without storing any user.
            AppHelper.App.SetMainPage();
        }

        private async void ExecuteLogin()
        {
            var username = usernameEntry.Text;
            // Each check that passes hides and clears the label again, so a stale message from an
            // earlier attempt disappears.
            if (string.IsNullOrWhiteSpace(username))
            {
                loginFailed.IsVisible = true;
                loginFailed.Text = $"Please enter your username";
                return;
            }
            loginFailed.IsVisible = false;
            loginFailed.Text = string.Empty;
            var password = passwordEntry.Text;
            if (string.IsNullOrWhiteSpace(password))
            {
                loginFailed.IsVisible = true;
                loginFailed.Text = $"Please enter your password";
                return;
            }
            loginFailed.IsVisible = false;
            loginFailed.Text = string.Empty;

            username = username.Trim('\t').Trim();
            password = password.Trim('\t');

            // The loading page wraps only the UserControl call and is stopped before any result
            // check, so each error path below returns with it already closed.
            await StartLoadingPage();
            JsonPayload<UserModel> result;
            // The lender build uses its own UserControl call; both branches yield the same
            // JsonPayload<UserModel> type.
            if (App.IsLenderApp)
            {
                result = await UserControl.LenderLogin(username, password);
            }
            else
            {
                result = await UserControl.Login(username, password);
            }
            await StopLoadingPage();
            // Three failures are checked in order: no response object, an errored response whose
            // Exception text is shown to the user, and a response without a user.
            if (result == null)
            {
                loginFailed.IsVisible = true;
                loginFailed.Text = $"An unexpected error occurred during login";
                return;
            }
            if (result.Errored)
            {
                loginFailed.IsVisible = true;
                loginFailed.Text = result.Exception;
                return;
            }
            if (result.Payload == null)
            {
                loginFailed.IsVisible = true;
                loginFailed.Text = $"An unexpected error occurred during login";
                return;
            }

            loginFailed.IsVisible = false;
            if (App.IsLenderApp || Parent == Application.Current.MainPage)
            {
                // The lender build, and the login page the app shows at its start or after Logout,
                // store the user here with the stay-signed-in choice; the login page opened from a
                // fee detail page hands the payload back to it.
                App.SetUserInfo(result.Payload, checkbox.Checked);
                AppHelper.App.SetMainPage();
            }
            else
            {
                // Passes the user to the fee detail page reached through FeeDetailPageHelper,
                // without calling App.SetUserInfo or changing the main page.
                await FeeDetailPageHelper.FeeDetailPageFunctions.Proceed(result.Payload);
            }
        }

        private async void ExecuteRegister()
        {
            var username = usernameEntry.Text;
            var password = passwordEntry.Text;
            var confirmPassword = confirmPasswordEntry.Text;
            var firstName = firstNameEntry.Text;
            var lastName = lastNameEntry.Text;
            // A null, empty or whitespace-only value in any of the five fields fails the form;
            // unlike ExecuteLogin, the values are not trimmed and are sent as typed.
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(firstName) || string.IsNullOrWhiteSpace(lastName) || string.IsNullOrWhiteSpace(confirmPassword))
            {
                registerFailed.Text = "All fields are required.";
                registerFailed.IsVisible = true;
                return;
            }
            // Ordinal, case-sensitive comparison: "Secret1" and "secret1" count as a mismatch.
            if (password != confirmPassword)
            {
                registerFailed.Text = "Passwords do not match.";
                registerFailed.IsVisible = true;
                return;
            }

            // Same loading-page pattern as ExecuteLogin, with failures shown in registerFailed
            // instead.
            await StartLoadingPage();
            JsonPayload<UserModel> result;
            if (App.IsLenderApp)
            {
                result = await UserControl.RegisterLender(username, password, firstName, lastName);
            }
            else
            {
                result = await UserControl.Register(username, password, firstName, lastName);
            }

            await StopLoadingPage();
            if (result == null)
            {
                registerFailed.Text = "An error occurred while register your account.";
                registerFailed.IsVisible = true;
                return;
            }
            if (result.Errored)
            {
                registerFailed.Text = result.Exception;
                registerFailed.IsVisible = true;
                return;
            }
            if (result.Payload == null)
            {
                registerFailed.Text = "An error occurred while register your account.";
                registerFailed.IsVisible = true;
                return;
            }

            registerFailed.IsVisible = false;

            // A lender registration does not sign the user in. It shows the confirmation modal,
            // returns the form to login mode and resets isRegistering, so the next prompt tap
            // switches to registration again.
            if (App.IsLenderApp)
            {
                await Navigation.PushModalAsync(new RegistrationConfirmationPage());
                await AnimateLogin();
                isRegistering = false;
            }
            else if (Parent == Application.Current.MainPage)
            {
                // checkbox.Checked is read even though the checkbox is hidden in registration
                // mode, so it carries whatever state it had when the user switched modes.
                App.SetUserInfo(result.Payload, checkbox.Checked);
                AppHelper.App.SetMainPage();
            }
            else
            {
                await FeeDetailPageHelper.FeeDetailPageFunctions.Proceed(result.Payload);
            }
        }
    }
}

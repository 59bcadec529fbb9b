/*
 * Shows a review form for one company and posts it to the server. The constructor stores the token
 * and company name and builds the form. The entries, editor and star control are kept in fields so
 * the submit handler can read them. On Submit, every field is checked and each failing one shows
 * its ValidationLayout. A fully valid form is sent through CompanyControl.RateAndReview while a
 * loading overlay shows and the button is disabled. On success the page content is swapped for a
 * thank-you layout; on failure the button is re-enabled and an error message appears. Both layouts
 * close the page with PopModalAsync.
 */
using System;
using System.Linq;
using FenriRo.CustomControls;
using Xamarin.Forms;
using FenriRo.Models;
using System.Text.RegularExpressions;
using FenriRo.Pages.Base;

namespace FenriRo
{
    public class RateAndReviewPage : ContentPage
    {
        StarLayout stars;
        TCEntry FirstNameEntry, LastNameEntry;
        TCEntry EmailEntry;
        Editor ReviewEditor;
        /// <summary>
        /// Each validation layout is created once and placed under its field in CreateDetailForm,
        /// and the submit handler toggles it with Show and Hide.
        /// </summary>
        private readonly ValidationLayout firstNameValidation = new ValidationLayout("Please enter a first name");
        private readonly ValidationLayout lastNameValidation = new ValidationLayout("Please enter a last name");
        private readonly ValidationLayout emailValidation = new ValidationLayout("Please enter an email address");
        private readonly ValidationLayout starValidation = new ValidationLayout("Please give a rating");
        private readonly ValidationLayout errorLayout = new ValidationLayout("Error submitting review");
        private readonly ValidationLayout reasonValidation = new ValidationLayout("Please enter a review");
        /// <summary>
        /// Shows and hides the loading overlay during submit, and is consulted in
        /// OnBackButtonPressed.
        /// </summary>
        private readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();
        /// <summary>
        /// Token and CompanyName are both sent with the review, and CompanyName is also shown as
        /// the form's title.
        /// </summary>
        Guid Token { get; set; }
        string CompanyName { get; set; }

        public RateAndReviewPage(Guid token, string companyName)
        {
            Token = token;
            CompanyName = companyName;
            Title = "Details";
            Icon = ImageSource.FromFile("logo.png") as FileImageSource;
            BackgroundColor = UIConstants.SecondaryColor;
            // Content is built once here, and a successful submit later replaces it.
            Content = CreateDetailForm();
        }

        public StackLayout CreateDetailForm()
        {
            // iOS gets 50 units of top padding; other platforms get 20.
            StackLayout container = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(20, 50, 20, 10) : new Thickness(20, 20, 20, 10)
            };

            Label mainTitle = new Label
            {
                TextColor = UIConstants.SecondaryColorText,
                FontSize = 24,
                FontAttributes = FontAttributes.Bold,
                Text = CompanyName
            };

            FirstNameEntry = new TCEntry
            {
                Placeholder = "Enter your first name...",
                Keyboard = Keyboard.Create(KeyboardFlags.Suggestions),
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                HintColor = UIConstants.HintColor
            };

            LastNameEntry = new TCEntry
            {
                Placeholder = "Enter your last name...",
                Keyboard = Keyboard.Create(KeyboardFlags.Suggestions),
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                HintColor = UIConstants.HintColor
            };

            EmailEntry = new TCEntry
            {
                Placeholder = "Enter your email...",
                Keyboard = Keyboard.Email,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                HintColor = UIConstants.HintColor
            };

            TCLabel message = new TCLabel()
            {
                TextColor = UIConstants.SecondaryColorText,
                Text = "Write a review"
            };

            ReviewEditor = new Editor
            {
                HeightRequest = 150,
                Keyboard = Keyboard.Create(KeyboardFlags.All),
                TextColor = Color.Black,
                BackgroundColor = Color.White
            };
            ReviewEditor.TextChanged += ReviewEditor_TextChanged;

            Frame msgFrame = new Frame { BackgroundColor = Color.White, HasShadow = false, Content = ReviewEditor, Padding = 5 };

            TCLabel starsPromptLabel = new TCLabel()
            {
                TextColor = UIConstants.SecondaryColorText,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "How many stars would you give them?"
            };

            // Stars are 50 units square on iOS and 60 elsewhere.
            stars = new StarLayout()
            {
                StarHeight = Device.RuntimePlatform == Device.iOS ? 50 : 60,
                StarWidth = Device.RuntimePlatform == Device.iOS ? 50 : 60,
            };
            stars.LoadStars();

            var bottomNav = new BottomNavLayout();
            bottomNav.BackButton.Text = "Close";
            bottomNav.ContinueButton.Text = "Submit";
            // Close only dismisses the modal page, so nothing is sent.
            bottomNav.BackButton.Clicked += delegate
            {
                Navigation.PopModalAsync()
                ;
            };
            bottomNav.ContinueButton.Clicked += ContinueButton_Clicked;


            // EndAndExpand keeps the Close/Submit bar at the bottom, below the form container.
            StackLayout bottomLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { bottomNav },
            };

            // The order here is the on-screen order. Each validation layout sits directly under
            // the input it reports on, and the general error layout comes last.
            container.Children.Add(mainTitle);
            container.Children.Add(FirstNameEntry);
            container.Children.Add(firstNameValidation);
            container.Children.Add(LastNameEntry);
            container.Children.Add(lastNameValidation);
            container.Children.Add(EmailEntry);
            container.Children.Add(emailValidation);
            container.Children.Add(message);
            container.Children.Add(msgFrame);
            container.Children.Add(reasonValidation);
            container.Children.Add(starsPromptLabel);
            container.Children.Add(stars);
            container.Children.Add(starValidation);
            container.Children.Add(errorLayout);

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { container, bottomLayout }
            };
        }

        async void ContinueButton_Clicked(object sender, EventArgs e)
        {
            // Every check runs even after one fails, so all the problems show at once rather than
            // one per tap.
            bool valid = true;

            string firstName = FirstNameEntry.Text;
            string lastName = LastNameEntry.Text;
            string email = EmailEntry.Text;
            string reason = ReviewEditor.Text;
            int rating = stars.Rating; //The control actually calculates 1-5, but the server is 2-10 so that's why I'm multiplying

            if (string.IsNullOrWhiteSpace(firstName))
            {
                firstNameValidation.Show();
                valid = false;
            }
            else
            {
                firstNameValidation.Hide();
            }

            if (string.IsNullOrWhiteSpace(lastName))
            {
                lastNameValidation.Show();
                valid = false;
            }
            else
            {
                lastNameValidation.Hide();
            }

            // Matches the whole text, so an address with other text around it fails.
            Regex emailRegex = new Regex("^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", RegexOptions.IgnoreCase);
            // Blank and malformed email share one layout, so its text is reset on each submit to
            // match the current problem.
            if (string.IsNullOrWhiteSpace(email))
            {
                valid = false;
                emailValidation.Text = "Please enter an email address";
                emailValidation.Show();
            }
            else if (emailRegex.Matches(email).Count == 0)
            {
                valid = false;
                emailValidation.Text = "Invalid email address";
                emailValidation.Show();
            }
            else
            {
                emailValidation.Hide();
            }

            if (string.IsNullOrWhiteSpace(reason))
            {
                reasonValidation.Show();
                valid = false;
            }
            else
            {
                reasonValidation.Hide();
            }

            // A rating of 0 is treated as no rating given.
            if (rating == 0)
            {
                starValidation.Show();
                valid = false;
            }
            else
            {
                starValidation.Hide();
            }

            // Nothing is sent until every check passes, and the shown messages stay until the next
            // submit.
            if (!valid)
            {
                return;
            }

            var btn = sender as Button;
            // The button is disabled before the awaits, so a second tap cannot send the same
            // review again while the request is pending.
            btn.IsEnabled = false;
            await _baseLoadingPage.StartLoadingPage();

            // With 4 stars chosen, CompanyRatingValueID is 8. ReviewType is sent as the enum
            // member's name in text.
            PostRateReviewModel data = new PostRateReviewModel
            {
                CompanyName = CompanyName,
                FirstName = firstName,
                LastName = lastName,
                Reason = reason,
                Email = email,
                CompanyRatingValueID = rating * 2,
                ReviewType = ReviewType.Vendor_Review.ToString(),
                Token = Token
            };

            var rateNReviewResult = await CompanyControl.RateAndReview(data);

            // A request that got no answer has no payload and is a failure too.
            if (!rateNReviewResult.Errored && rateNReviewResult.Payload != null)
            {
                // Replacing Content discards the form, so its Submit button is gone and cannot be
                // pressed again.
                Content = CreateThankYouLayout();

            }
            else
            {
                // On failure the form stays with the entered text kept, so the user can submit
                // again.
                await _baseLoadingPage.StopLoadingPage();
                btn.IsEnabled = true;
                errorLayout.Show();
            }

            await _baseLoadingPage.StopLoadingPage();

        }

        void ReviewEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            ReviewEditor.Text = e.NewTextValue;
        }

        /// <summary>
        /// Shown in place of the form after a successful submit; its only visible button closes the
        /// modal page.
        /// </summary>
        public StackLayout CreateThankYouLayout()
        {
            StackLayout container = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            StackLayout center = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 50,
            };

            Label lblThankYou = new Label
            {
                Text = "Thank you for your review!",
                TextColor = UIConstants.SecondaryColorText,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
            };

            BottomNavLayout bottomNav = new BottomNavLayout();
            bottomNav.BackButton.Text = "Close";
            bottomNav.ContinueButton.IsVisible = false;
            bottomNav.BackButton.Clicked += delegate
            {
                Navigation.PopModalAsync();
            };

            center.Children.Add(lblThankYou);
            container.Children.Add(center);
            container.Children.Add(bottomNav);
            return container;
        }

        /// <summary>
        /// The base handler's result is handed to _baseLoadingPage, and whatever that returns
        /// decides whether the back press counts as handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

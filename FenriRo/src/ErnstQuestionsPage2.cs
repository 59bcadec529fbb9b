/*
 * Builds a page of extra questions that must be answered before a search can run, and passes the
 * answers on. The constructor creates every control and stores two flags. LoadQuestions then
 * assembles an optional closing-date and location block, one block per question from the view
 * model, and a Continue button. Answer buttons and text entries write straight into the matching
 * ErnstQuestion of the view model, which is also the page's BindingContext. Continue copies the
 * closing date, then ValidateModel checks the answers and location, fills App.searchModel, may run
 * the search, closes this modal page and hands the results to SearchPageHelper.Helper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenriRo.CustomControls;
using FenriRo.Models;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace FenriRo
{
    /// <summary>
    /// Content goes into the base page's MainLayout and is shown by setting Content to
    /// MasterLayout, both of which come from BaseContentPage.
    /// </summary>
    public class ErnstQuestionsPage2 : Pages.Base.BaseContentPage
    {
        /// <summary>
        /// When true, ValidateModel skips the search call and hands an empty SearchResultBase to
        /// the helper.
        /// </summary>
        private readonly bool _isPreviousPageRefinanceInfoPage;
        /// <summary>
        /// When true, the closing date picker is shown, and its date is copied to
        /// App.searchModel.ClosingDate when Continue is pressed.
        /// </summary>
        private readonly bool _needClosingDate;
        private readonly TCLabel closingDateLabel;
        private readonly TCLabel locationLabel;
        private readonly ContentView disclaimer;
        /// <summary>
        /// Hidden until ValidateModel finds a blank answer or an unpicked location, and hidden
        /// again at the start of each validation.
        /// </summary>
        private readonly TCLabel validLabel;
        /// <summary>
        /// Shared block for the closing date and the location picker; it is added to
        /// questionsContainer at most once.
        /// </summary>
        private readonly StackLayout questions;
        private readonly StackLayout mainContent;
        private readonly StackLayout questionsContainer;
        private readonly StackLayout layout;
        private readonly ScrollView scrollView;
        /// <summary>
        /// Its ItemsSource is the model's location list, so SelectedIndex indexes that same list in
        /// ValidateModel.
        /// </summary>
        private readonly TCPicker additionalLocations;
        private readonly TCButton continueButton;
        /// <summary>
        /// MinimumDate is fixed at the moment the page is built, so earlier dates can't be picked.
        /// </summary>
        private readonly DatePicker closingDate;
        /// <summary>
        /// The view model becomes the BindingContext, which continueButton_Clicked later reads back
        /// as the model to validate.
        /// </summary>
        public ErnstQuestionsPage2(ErnstViewModel ernstModel, bool isPreviousPageRefinanceInfoPage = false, bool needClosingDate = false) : base(true)
        {
            closingDateLabel = new TCLabel()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = UIConstants.PrimaryColorText,
                Text = "Select Closing Date"
            };
            locationLabel = new TCLabel()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = UIConstants.PrimaryColorText,
                Text = "Select County, City, or Municipality"
            };
            disclaimer = new ContentView
            {
                Padding = 10,
                Content = new TCLabel
                {
                    Text = "The state and product you have selected requires some additional information in order to accurately calculate the tax and recording information.",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 16,
                    TextColor = Color.Black
                },
                BackgroundColor = Color.FromRgb(245, 245, 245)
            };
            validLabel = new TCLabel()
            {
                Text = "Please enter an answer for each question",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = UIConstants.ThirdColor,
                IsVisible = false
            };
            questions = new StackLayout()
            {
                Padding = 10,
                BackgroundColor = UIConstants.PrimaryColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainContent = new StackLayout()
            {
                Padding = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            questionsContainer = new StackLayout();
            layout = new StackLayout()
            {
                Spacing = 0,
                Padding = 0,
                BackgroundColor = Color.FromRgb(245, 245, 245),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            scrollView = new ScrollView()
            {
                Orientation = ScrollOrientation.Vertical,
                Padding = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            additionalLocations = new TCPicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Title = "Select County",
                TextColor = Color.Black,
                HeightRequest = App.PickerHeight
            };
            continueButton = new TCButton
            {
                BackgroundColor = UIConstants.PrimaryButtonColor,
                TextColor = UIConstants.PrimaryButtonColorText,
                Text = "Continue",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,

            };
            closingDate = new DatePicker()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumDate = DateTime.Now,
            };
            // Readonly bools default to false, so assigning only when the argument is true gives
            // the same result as a plain assignment.
            if (isPreviousPageRefinanceInfoPage)
            {
                _isPreviousPageRefinanceInfoPage = isPreviousPageRefinanceInfoPage;
            }
            if (needClosingDate)
            {
                _needClosingDate = needClosingDate;
            }
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationBarView.Title = "questions";
            // The flags must be set before this point, because LoadQuestions reads
            // _needClosingDate. InitializeComponent must run first so the disclaimer sits above
            // the questions in mainContent.
            InitializeComponent();
            BindingContext = ernstModel;
            LoadQuestions(ernstModel);
        }
        /// <summary>
        /// Wires the Continue handler and puts the disclaimer first in mainContent; LoadQuestions
        /// appends the questions after it.
        /// </summary>
        public void InitializeComponent()
        {
            continueButton.Clicked += continueButton_Clicked;
            mainContent.Children.Add(disclaimer);
            scrollView.Content = mainContent;
        }
        /// <summary>
        /// Assembles content in this order: the optional date/location block, one block per
        /// question, then the validation label. The scroll area sits above the Continue button and
        /// fills the parent's width and height. Any exception during assembly replaces the page
        /// content with an error message.
        /// </summary>
        public void LoadQuestions(ErnstViewModel ernstModel)
        {
            try
            {
                if (_needClosingDate)
                {
                    questions.Children.Add(closingDateLabel);
                    questions.Children.Add(closingDate);
                    questionsContainer.Children.Add(questions);
                }
                // The picker is only offered when there are two or more locations. With one,
                // ValidateModel takes it without asking; with none, no location is set.
                if (ernstModel.ErnstAdditionalLocations.Count > 1)
                {
                    additionalLocations.ItemsSource = ernstModel.ErnstAdditionalLocations;
                    questions.Children.Add(locationLabel);
                    questions.Children.Add(additionalLocations);
                    // With a closing date the block is in the container already.
                    if (!_needClosingDate)
                        questionsContainer.Children.Add(questions);
                }

                foreach (var item in ernstModel.ErnstQuestions)
                {
                    // Blocks follow the order of ErnstQuestions and come after the date/location
                    // block.
                    questionsContainer.Children.Add(CreateErnstQuestion(item, ernstModel));
                }

                mainContent.Children.Add(questionsContainer);
                mainContent.Children.Add(validLabel);
                // Clearing first keeps the scroll view and button from being added twice if layout
                // already holds children.
                layout.Children.Clear();
                layout.Children.Add(scrollView);
                layout.Children.Add(continueButton);
                MainLayout.Children.Add(
                layout,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));
                Content = MasterLayout;

            }
            catch
            {
                NavigationBarView.Title = "questions";

                var message = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Children =
                    {
                        new Label
                        {

                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontSize = 18,
                            TextColor = Color.Black,
                            Text = "There was an error contacting the server",

                        },
                    },
                    Spacing = 20,
                    Padding = 20
                };
                // Clearing MainLayout drops any partly built content, so only the message is
                // shown.
                MainLayout.Children.Clear();
                MainLayout.Children.Add(
                message,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));
                Content = MasterLayout;
            }
        }
        /// <summary>
        /// Runs from an async void event handler, so exceptions are caught here. A failure stops
        /// the loading overlay and tells the user that the server could not be reached.
        /// </summary>
        private async void continueButton_Clicked(object sender, EventArgs e)
        {
            // Only a TCButton sender is handled. The button is disabled so a second tap can't
            // start another validation while one runs. The finally block re-enables it on every
            // path, including the early return from the catch.
            if (sender is TCButton btn)
            {
                try
                {
                    btn.IsEnabled = false;
                    if (_needClosingDate)
                    {
                        // Set before validation so that the search request built in ValidateModel
                        // carries the chosen date.
                        App.searchModel.ClosingDate = closingDate.Date;
                    }
                    await ValidateModel(this.BindingContext as ErnstViewModel);
                }
                catch (Exception)
                {
                    await StopLoadingPage();
                    await Application.Current.MainPage.DisplayAlert("Error", "There was an error contacting the server", "OK");
                    return;
                }
                finally
                {
                    btn.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Builds one question block whose control kind follows the flags: IsYesNo gives Yes/No
        /// buttons, IsYesNoIDontKnow adds Not Sure, and any other question gets a text entry.
        /// Answers are stored as strings: "1" for Yes, "0" for No, "-1" for Not Sure, or the
        /// entry's text.
        /// </summary>
        public StackLayout CreateErnstQuestion(ErnstQuestion item, ErnstViewModel ernstModel)
        {
            var container = new StackLayout()
            {
                Padding = 10,
                BackgroundColor = UIConstants.PrimaryColor
            };
            var questionLabel = new TCLabel()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = UIConstants.PrimaryColorText,
                Text = item.Question
            };
            container.Children.Add(questionLabel);
            if (item.IsYesNo)
            {
                var yesButton = new TCButton("Yes", UIConstants.PrimaryColor, true)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 1,
                    BorderColor = Color.White,
                    BorderWidth = 1
                };
                var noButton = new TCButton("No ", UIConstants.PrimaryColor, true)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 1,
                    BorderColor = Color.White,
                    BorderWidth = 1
                };
                yesButton.Clicked += (sender, e) =>
                {
                    ToggleSelected(yesButton, noButton);
                    // The answer goes to the first question in the model whose Element equals this
                    // item's, so questions sharing an Element value would share that answer.
                    ernstModel.ErnstQuestions.Where(x => x.Element == item.Element).FirstOrDefault().Answer = "1";
                };
                noButton.Clicked += (sender, e) =>
                {
                    ToggleSelected(noButton, yesButton);
                    ernstModel.ErnstQuestions.Where(x => x.Element == item.Element).FirstOrDefault().Answer = "0";
                };
                // A saved answer restores the highlight when the block is built; any other value
                // leaves both buttons unhighlighted.
                if (item.Answer == "1")
                {
                    ToggleSelected(yesButton, noButton);
                }
                else if (item.Answer == "0")
                {
                    ToggleSelected(noButton, yesButton);
                }
                var yesNoContainer = new StackLayout()
                {
                    Padding = new Thickness(0, 10, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                yesNoContainer.Children.Add(yesButton);
                yesNoContainer.Children.Add(noButton);
                container.Children.Add(yesNoContainer);
            }
            else if (item.IsYesNoIDontKnow)
            {
                var yesButton = new TCButton("Yes", UIConstants.PrimaryColor, true)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 1,
                    BorderColor = Color.White,
                    BorderWidth = 1
                };
                var noButton = new TCButton("No ", UIConstants.PrimaryColor, true)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 1,
                    BorderColor = Color.White,
                    BorderWidth = 1
                };
                var notSureButton = new TCButton("Not Sure", UIConstants.PrimaryColor, true)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 1,
                    BorderColor = Color.White,
                    BorderWidth = 1
                };
                yesButton.Clicked += (sender, e) =>
                {
                    ToggleSelected(yesButton, noButton, notSureButton);
                    ernstModel.ErnstQuestions.Where(x => x.Element == item.Element).FirstOrDefault().Answer = "1";
                };
                noButton.Clicked += (sender, e) =>
                {
                    ToggleSelected(noButton, yesButton, notSureButton);
                    ernstModel.ErnstQuestions.Where(x => x.Element == item.Element).FirstOrDefault().Answer = "0";
                };
                notSureButton.Clicked += (sender, e) =>
                {
                    ToggleSelected(notSureButton, yesButton, noButton);
                    ernstModel.ErnstQuestions.Where(x => x.Element == item.Element).FirstOrDefault().Answer = "-1";
                };
                // Same restore step as above, with "-1" selecting Not Sure.
                if (item.Answer == "1")
                {
                    ToggleSelected(yesButton, noButton, notSureButton);
                }
                else if (item.Answer == "0")
                {
                    ToggleSelected(noButton, yesButton, notSureButton);
                }
                else if (item.Answer == "-1")
                {
                    ToggleSelected(notSureButton, yesButton, noButton);
                }
                var yesNoContainer = new StackLayout()
                {
                    Padding = new Thickness(0, 10, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                yesNoContainer.Children.Add(yesButton);
                yesNoContainer.Children.Add(noButton);
                yesNoContainer.Children.Add(notSureButton);
                container.Children.Add(yesNoContainer);
            }
            else if (!item.IsYesNo && !item.IsYesNoIDontKnow)
            {
                var entry = new TCEntry()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.Black,
                    HeightRequest = App.EntryHeight
                };
                // Each keystroke replaces the stored answer, so clearing the box leaves a blank
                // answer that ValidateModel rejects.
                entry.TextChanged += (sender, e) =>
                {
                    ernstModel.ErnstQuestions.Where(x => x.Element == item.Element).FirstOrDefault().Answer = e.NewTextValue;
                };
                // A blank saved answer falls back to the question's Value, so a new text question
                // starts with that default and already counts as answered.
                if (!string.IsNullOrWhiteSpace(item.Answer))
                {
                    entry.Text = item.Answer;
                    item.Answer = item.Answer;
                }
                else
                {
                    item.Answer = item.Value.ToString();
                    entry.Text = item.Value.ToString();
                }
                container.Children.Add(entry);
            }
            return container;
        }
        /// <summary>
        /// Resets every passed button to the primary colours, then compares the selected one with
        /// white. Because it was just reset, that comparison only matches when
        /// UIConstants.PrimaryColor is itself white; otherwise the selected button ends up white
        /// with black text, marking the choice.
        /// </summary>
        public void ToggleSelected(Button selectedButton, Button button1, Button button2 = null)
        {
            selectedButton.BackgroundColor = UIConstants.PrimaryColor;
            selectedButton.TextColor = UIConstants.PrimaryColorText;
            button1.BackgroundColor = UIConstants.PrimaryColor;
            button1.TextColor = UIConstants.PrimaryColorText;

            // button2 is null for Yes/No questions, which pass only two buttons.
            if (button2 != null)
            {
                button2.BackgroundColor = UIConstants.PrimaryColor;
                button2.TextColor = UIConstants.PrimaryColorText;
            }

            if (selectedButton.BackgroundColor.Equals(Color.White))
            {
                selectedButton.BackgroundColor = UIConstants.PrimaryColor;
                selectedButton.TextColor = UIConstants.PrimaryColorText;
            }
            else
            {
                selectedButton.BackgroundColor = Color.White;
                selectedButton.TextColor = Color.Black;
            }
        }
        /// <summary>
        /// Shows the loading overlay, then returns early on the first blank answer or a missing
        /// location pick, with the overlay stopped and the page still open. Otherwise it fills
        /// App.searchModel, may run the search, closes this modal page and hands the results on.
        /// Exceptions from the search or navigation propagate to continueButton_Clicked.
        /// </summary>
        public async Task ValidateModel(ErnstViewModel ernstModel)
        {
            validLabel.IsVisible = false;
            await StartLoadingPage();
            foreach (var question in ernstModel.ErnstQuestions)
            {
                if (string.IsNullOrWhiteSpace(question.Answer))
                {
                    validLabel.IsVisible = true;
                    await StopLoadingPage();
                    return;
                }
            }
            // Example: with three locations and the picker on index 2, the third location's
            // PageRec and DisplayName are stored. If the picker was never touched, SelectedIndex
            // is -1 and validation fails.
            if (ernstModel.ErnstAdditionalLocations.Count > 1)
            {
                if (additionalLocations.SelectedIndex > -1)
                {
                    App.searchModel.ErnstPageRec = ernstModel.ErnstAdditionalLocations[additionalLocations.SelectedIndex].PageRec;
                    App.searchModel.ErnstLocation = ernstModel.ErnstAdditionalLocations[additionalLocations.SelectedIndex].DisplayName;
                }
                else
                {
                    validLabel.IsVisible = true;
                    await StopLoadingPage();
                    return;
                }
            }
            else if (ernstModel.ErnstAdditionalLocations.Any())
            {
                App.searchModel.ErnstPageRec = ernstModel.ErnstAdditionalLocations[0].PageRec;
                App.searchModel.ErnstLocation = ernstModel.ErnstAdditionalLocations[0].DisplayName;
            }
            // The tenant is copied only when a user is set; otherwise searchModel keeps its
            // previous TenantIdentifier.
            if (App.User != null)
            {
                App.searchModel.TenantIdentifier = App.User.TenantIdentifier;
            }
            App.searchModel.ErnstQuestions = ernstModel.ErnstQuestions;
            // Starts empty, so the helper receives an empty result when the search is skipped or
            // returns Errored.
            SearchResultBase results = new SearchResultBase();
            if (!_isPreviousPageRefinanceInfoPage)
            {
                var jsonResults = await SearchControl.GetSearchResults(App.searchModel);
                if (!jsonResults.Errored)
                {
                    results = jsonResults.Payload;
                }
            }

            // The modal is popped before the overlay stops and before the helper is notified, so
            // ErnstFinished runs after this page has closed.
            await Navigation.PopModalAsync();
            await StopLoadingPage();
            if (SearchPageHelper.Helper != null)
            {
                await SearchPageHelper.Helper.ErnstFinished(results);
            }
        }
        /// <summary>
        /// The navigation tasks are started but not awaited, so the caller returns before the page
        /// has closed.
        /// </summary>
        public void BackButton(bool isModal)
        {
            if (isModal)
            {
                Navigation.PopModalAsync();
            }
            else
            {
                Navigation.PopAsync();
            }
        }
    }
}

/*
 * Shows a company's details in a modal page, loaded by token. The constructor starts LoadData
 * without waiting for it. LoadData shows a loading page, fetches the details and makes the payload
 * the page's BindingContext, then calls CreateDetailForm to build the content. CreateDetailForm
 * reads that same BindingContext as its model and builds a scrolling column from three grid
 * builders: contact info, description and hours. Most labels bind to property names on the model,
 * so the context must be set before the form is built. A bottom bar either closes the page or
 * places an order for the token.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FenriRo.CustomControls;
using static FenriRo.Cells.SearchResultCellHelper;
using FenriRo.Pages.Base;

namespace FenriRo
{
    public class GetMoreDetailsPage : ContentPage
    {
        /// <summary>
        /// Token passed to the constructor; LoadData later copies it onto the loaded payload.
        /// </summary>
        Guid _token;
        /// <summary>
        /// Shared text color for every dark label built on this page.
        /// </summary>
        readonly Color textColor = UIConstants.TextColorDark;
        /// <summary>
        /// One loading overlay used by both LoadData and OnBackButtonPressed, so the back key can
        /// be routed through it while loading runs.
        /// </summary>
        readonly BaseLoadingPage _baseLoadingPage = new BaseLoadingPage();
        /// <summary>
        /// When true, the bottom bar hides its continue button, so no order can be placed from this
        /// page.
        /// </summary>
        readonly bool _isPreviousPageSellerResults = false;


        public GetMoreDetailsPage(Guid token, bool isPreviousPageSellerResults = false)
        {
            // The readonly field can only be set here. A false argument leaves the field at its
            // false initializer.
            if (isPreviousPageSellerResults)
                _isPreviousPageSellerResults = true;
            _token = token;
            Title = "Details";
            Icon = ImageSource.FromFile("logo.png") as FileImageSource;
            BackgroundColor = Color.White;

            // Not awaited: LoadData is async void, so the constructor returns at once with no
            // Content. The form appears only when the fetch finishes.
            LoadData(_token);
        }
        public void backButton_Clicked(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler ends before the modal has closed.
            Navigation.PopModalAsync();
        }

        public async Task<StackLayout> CreateDetailForm()
        {
            // The cast comes first because LoadData sets BindingContext to the payload before
            // calling this. If it is null, an empty model is used so the rest of the build can
            // still run.
            CompanyDetailsModel model = (CompanyDetailsModel)BindingContext;
            if (model == null)
                model = new CompanyDetailsModel();
            // Empty lists stand in for null ones: Reviews feeds the list's ItemsSource and Hours
            // feeds CreateHoursGrid.
            if (model.Reviews == null)
                model.Reviews = new List<ReviewModel>();
            if(model.Hours == null)
                model.Hours = new List<string>();


            StackLayout contentContainer = new StackLayout();
            ScrollView mainScrollView = new ScrollView();
            StackLayout scrollableLayout = new StackLayout();

            Label companyNameLabel = new Label
            {
                TextColor = textColor,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
            // The binding resolves against the page's BindingContext once the label is inside
            // Content, not against the local model variable.
            companyNameLabel.SetBinding(Label.TextProperty, "CompanyName");


            // The reviews list starts hidden. The zero-height header and footer labels give it
            // empty top and bottom rows, and the expand button below toggles it.
            var ratingsList = new ListView()
            {
                BackgroundColor = UIConstants.PrimaryColor,
                RowHeight = 110,
                Header = new Label() { HeightRequest = 0 },
                Footer = new Label() { HeightRequest = 0 },
                IsVisible = false,
                ItemsSource = model.Reviews,
                ItemTemplate = new DataTemplate(typeof(ReviewCell))
            };
            // Clearing the selection on every tap keeps a row from staying highlighted and lets
            // the same row be tapped again.
            ratingsList.ItemTapped += delegate (object sender, ItemTappedEventArgs e)
            {
                ((ListView)sender).SelectedItem = null;

            };
            var expandButton = new Button()
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.White,
                BorderWidth = 1,
                HeightRequest = (Device.RuntimePlatform == Device.iOS) ? 25 : 35,
                WidthRequest = 160,
                Text = "+ See More Ratings",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // One handler both shows and hides the list. It reads the list's current visibility,
            // flips it and relabels the button to match, so the text always describes the next
            // action.
            expandButton.Clicked += delegate (object sender, EventArgs e)
            {
                var b = sender as Button;
                if(ratingsList.IsVisible)
                {
                    ratingsList.IsVisible = false;
                    b.Text = "+ See More Ratings";
                }
                else
                {
                    ratingsList.IsVisible = true;
                    b.Text = "- See Less Ratings";
                }
            };

            // The average rating is halved before it becomes a decimal star count, so a rating of
            // 8 shows as 4 stars. The division is on whole numbers, so a rating of 7 shows 3.
            var ratingStars = new RatingLayout(model.ConsumerAverageRating/2, 25)
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0)
            };

            var averageRating = new Label()
            {
                Text = "Overall Rating:",
                TextColor = textColor,
                FontSize = 18,
                FontAttributes = FontAttributes.Italic
            };

            var expandStackLayout = new StackLayout()
            {
                Children =
                    {
                        averageRating,
                        expandButton
                    }
            };

            var ratingLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End,
                Children =
                    {
                        expandStackLayout,
                        ratingStars
                    }
            };

            // Assigned once below, whether or not a logo was fetched.
            Image logoImage = null;
            // The logo is fetched before any of it is added to the page, so the form waits on this
            // download. A CompanyLogoPath that is null or not an absolute web address gives no logo.
            Uri logoUri;
            var logoStream = Uri.TryCreate(model.CompanyLogoPath, UriKind.Absolute, out logoUri) && !logoUri.IsFile ? await SearchControl.GetImageAsync(logoUri) : null;
            ImageSource imageSource = logoStream == null ? null : ImageSource.FromStream(() => logoStream);
            // The image is built even when imageSource is null, so the 95 by 90 space stays in the
            // layout and the rest of the form does not shift up.
            logoImage = new Image
            {
                WidthRequest = 95,
                HeightRequest = 90,
                HorizontalOptions = LayoutOptions.Start,
                Source = imageSource
            };
            var imageLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    logoImage
                }
            };  

            // The model is passed so the builder can choose between a fixed address text and a
            // binding.
            Grid companyInfoGrid = CreateInfoGrid(model);
            Label description = new Label
            {
                TextColor = textColor
            };
            description.SetBinding(Label.TextProperty, "Description");
            // The first child is an empty label with no text or binding, so only the bound
            // description text shows in this row.
            StackLayout companyDescriptionLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        TextColor = textColor
                    },
                    description
                }
            };
            Label feeLabel = new Label
            {
                TextColor = textColor
            };
            feeLabel.SetBinding(Label.TextProperty, "FeeNotation");
            StackLayout feeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        TextColor = textColor
                    },
                    feeLabel
                }
            };

            // These two builders read model values directly: the Yes or No flags and the Hours
            // list. Unlike the bound labels, those values are fixed at build time and do not
            // follow later changes to the context.
            Grid bottomDescriptionGrid = CreateBottomDescriptionGrid(model);
            Grid hourGrid = CreateHoursGrid(model);

            scrollableLayout.Children.Add(companyNameLabel);
            scrollableLayout.Children.Add(imageLayout);
            // The rating row and the review list are added only for a nonzero average, so a
            // company with no rating shows neither the stars nor the expand button.
            if(model.ConsumerAverageRating != 0)
            {
                scrollableLayout.Children.Add(ratingLayout);
                scrollableLayout.Children.Add(ratingsList);
            }
            scrollableLayout.Children.Add(companyInfoGrid);
            scrollableLayout.Children.Add(companyDescriptionLayout);
            scrollableLayout.Children.Add(feeLayout);
            scrollableLayout.Children.Add(bottomDescriptionGrid);
            scrollableLayout.Children.Add(hourGrid);
            // On iOS the top padding is 25 instead of 10, which moves the content further down
            // from the top edge.
            scrollableLayout.Padding = (Device.RuntimePlatform == Device.iOS) ? new Thickness(10, 25, 10, 10) : new Thickness(10);
            mainScrollView.Content = scrollableLayout;
            // The nav bar is added beside the scroll view, not inside it, so it stays at the
            // bottom while the details scroll.
            var bottomButtons = CreateBottomNavButtons();

            contentContainer.Children.Add(mainScrollView);
            contentContainer.Children.Add(bottomButtons);
            return contentContainer;
        }

        StackLayout CreateBottomNavButtons()
        {
            // Back always closes the modal. The continue button depends on where the page was
            // opened from.
            var navLayout = new BottomNavLayout();
            navLayout.BackButton.Clicked += BackButton_Clicked;
            if (_isPreviousPageSellerResults)
            {
                navLayout.ContinueButton.IsVisible = false;
            }
            else
            {
                // The text is replaced with "Fee Detail", but the click still goes to
                // ContinueButton_Clicked, which places an order.
                navLayout.ContinueButton.Text = "Fee Detail";
                navLayout.ContinueButton.Clicked += ContinueButton_Clicked;
            }

            // EndAndExpand inside the outer stack pushes the bar below the scroll view to the
            // bottom edge.
            var navButtonLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children =
                    {
                        navLayout
                    }
            };
            return navButtonLayout;
        }

        void ContinueButton_Clicked(object sender, EventArgs e)
        {
            // The BindingContext must already be the loaded payload, because its Token is read
            // here. LoadData copied the page token onto the payload for this reason.
            var compValues = ((CompanyDetailsModel)BindingContext);
            // The order is placed first. The modal pop is then started without being awaited, and
            // the compare helper is told last, only if one is set.
            CellFunctions.PlaceOrder(compValues.Token);
            Navigation.PopModalAsync();

            if (CompareHelper.Helper != null)
            {
                CompareHelper.Helper.PlaceOrderFromGetMoreDetails();
            }
        }

        void BackButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }


        /// <summary>
        /// The grid uses two auto-sized columns, with captions in column 0 and values in column 1.
        /// Rows are phone, address, email, website and corporate address, at indices 0 to 4.
        /// </summary>
        public Grid CreateInfoGrid(CompanyDetailsModel model)
        {
            Grid contactInfoGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = (Device.RuntimePlatform == Device.iOS) ? new Thickness(10, 20, 10, 5) : new Thickness(10, 0, 10, 5),
                RowDefinitions =
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = GridLength.Auto}
                }
            };

            Label phoneLabel = new Label
            {
                Text = "Phone : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            TCLabel phoneNumberLabel = new TCLabel
            {
                TextColor = textColor
            };
            phoneNumberLabel.SetBinding(Label.TextProperty, "PhoneNumber");
            contactInfoGrid.Children.Add(phoneLabel, 0, 0);
            contactInfoGrid.Children.Add(phoneNumberLabel, 1, 0);

            Label addressLabel = new Label
            {
                Text = "Address : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            TCLabel addressContactLabel = new TCLabel
            {
                TextColor = textColor
            };
            // A blank or whitespace address is replaced with a fixed virtual-service message, not
            // bound. The choice uses the model passed in, so it is not made again if the context
            // changes later.
            if (string.IsNullOrWhiteSpace(model.Address))
                addressContactLabel.Text = "Virtual Service We Come To You!";
            else
                addressContactLabel.SetBinding(Label.TextProperty, "Address");
            contactInfoGrid.Children.Add(addressLabel, 0, 1);
            contactInfoGrid.Children.Add(addressContactLabel, 1, 1);

            Label emailLabel = new Label
            {
                Text = "Email : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            TCLabel emailContactLabel = new TCLabel
            {
                TextColor = textColor
            };
            emailContactLabel.SetBinding(Label.TextProperty, "Email");

            contactInfoGrid.Children.Add(emailLabel, 0, 2);
            contactInfoGrid.Children.Add(emailContactLabel, 1, 2);

            Label websiteLabel = new Label
            {
                Text = "Website : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            TCLabel websiteContactLabel = new TCLabel
            {
                TextColor = textColor
            };
            websiteContactLabel.SetBinding(Label.TextProperty, "Website");

            contactInfoGrid.Children.Add(websiteLabel, 0, 3);
            contactInfoGrid.Children.Add(websiteContactLabel, 1, 3);

            Label corpLabel = new Label
            {
                Text = "Corporate \nAddress : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            TCLabel corpContactLabel = new TCLabel
            {
                TextColor = textColor
            };
            // Unlike the other rows, this binding passes ParentAddress through AddressConverter
            // before display.
            corpContactLabel.SetBinding(Label.TextProperty, new Binding("ParentAddress", converter: new AddressConverter()));

            contactInfoGrid.Children.Add(corpLabel, 0, 4);
            contactInfoGrid.Children.Add(corpContactLabel, 1, 4);

            return contactInfoGrid;
            }
            /// <summary>
            /// Builds the lower facts section in one column: each caption sits in a row directly
            /// above its value, giving twelve rows in pairs from 0 and 1 up to 10 and 11. Text
            /// fields are bound, while the three flags are read once from the model.
            /// </summary>
            public Grid CreateBottomDescriptionGrid(CompanyDetailsModel model)
        {
            Grid descriptionGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 20, 10, 10),

                RowDefinitions =
                    {
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto}
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = GridLength.Auto},
                        new ColumnDefinition {Width = GridLength.Auto}
                    }
            };

            Label yearStartedLabel = new Label
            {
                Text = "Year Started : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label languagesLabel = new Label
            {
                Text = "Languages : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label designationLabel = new Label
            {
                Text = "Industry Deginations : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label womenOwnLabel = new Label
            {
                Text = "Women/Minority Owned : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label veteranOwnLabel = new Label
            {
                Text = "Veteran Owned : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label offersNonTcOrder = new Label
            {
                Text = "Offers Virtual Service : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            TCLabel languagesText = new TCLabel
            {
                TextColor = textColor
            };
            languagesText.SetBinding(Label.TextProperty, "Languages");

            TCLabel yearStartedText = new TCLabel
            {
                TextColor = textColor
            };
            yearStartedText.SetBinding(Label.TextProperty, "YearStarted");

            TCLabel designationText = new TCLabel
            {
                TextColor = textColor
            };
            designationText.SetBinding(Label.TextProperty, "IndustryDesignations");
            // Each flag is turned into "Yes" or "No" when the label is built. A false flag shows
            // "No".
            TCLabel womenOwnedText = new TCLabel
            {
                TextColor = textColor,
                Text = model.WomenMinorityOwned ? "Yes" : "No"
            };
            TCLabel veteranOwnedText = new TCLabel
            {
                TextColor = textColor,
                Text = model.VeteranOwned ? "Yes" : "No"
            };
            TCLabel offersNonTcText = new TCLabel
            {
                TextColor = textColor,
                Text = model.MobileServices ? "Yes" : "No"
            };

            // The column stays 0 for all twelve adds, so captions and values alternate down the
            // column and do not sit side by side.
            descriptionGrid.Children.Add(languagesLabel, 0, 0);
            descriptionGrid.Children.Add(languagesText, 0, 1);
            descriptionGrid.Children.Add(yearStartedLabel, 0, 2);
            descriptionGrid.Children.Add(yearStartedText, 0, 3);
            descriptionGrid.Children.Add(designationLabel, 0, 4);
            descriptionGrid.Children.Add(designationText, 0, 5);
            descriptionGrid.Children.Add(womenOwnLabel, 0, 6);
            descriptionGrid.Children.Add(womenOwnedText, 0, 7);
            descriptionGrid.Children.Add(veteranOwnLabel, 0, 8);
            descriptionGrid.Children.Add(veteranOwnedText, 0, 9);
            descriptionGrid.Children.Add(offersNonTcOrder, 0, 10);
            descriptionGrid.Children.Add(offersNonTcText, 0, 11);

            return descriptionGrid;
        }
        
        /// <summary>
        /// Fills one value label per weekday from the model's Hours strings, then lays out a header
        /// row and seven caption and value rows.
        /// </summary>
        public Grid CreateHoursGrid(CompanyDetailsModel model)
        {
            TCLabel mondayLabel = new TCLabel { TextColor = textColor };
            TCLabel tuesdayLabel = new TCLabel { TextColor = textColor };
            TCLabel wednesdayLabel = new TCLabel { TextColor = textColor };
            TCLabel thursdayLabel = new TCLabel { TextColor = textColor };
            TCLabel fridayLabel = new TCLabel { TextColor = textColor };
            TCLabel saturdayLabel = new TCLabel { TextColor = textColor };
            TCLabel sundayLabel = new TCLabel { TextColor = textColor };

            // The hours are parsed only when there are exactly seven entries. Any other count,
            // null included, leaves every day's value empty while the captions still show.
            if (model != null && model.Hours != null && model.Hours.Count == 7)
            {
                // Each entry is matched by a case-sensitive search for the day name. The text
                // after the first comma becomes that day's value, so "Monday,9am-5pm" gives
                // "9am-5pm". Each entry is expected to contain a comma. With more commas, only the
                // second piece is kept: "Monday,9am,5pm" gives "9am".
                foreach (string hourString in model.Hours)
                {
                    // The checks are independent, not else-if, so an entry naming two days fills
                    // both. A later entry for the same day overwrites an earlier one.
                    if (hourString.Contains("Monday"))
                        mondayLabel.Text = hourString.Split(',')[1];
                    if (hourString.Contains("Tuesday"))
                        tuesdayLabel.Text = hourString.Split(',')[1];
                    if (hourString.Contains("Wednesday"))
                        wednesdayLabel.Text = hourString.Split(',')[1];
                    if (hourString.Contains("Thursday"))
                        thursdayLabel.Text = hourString.Split(',')[1];
                    if (hourString.Contains("Friday"))
                        fridayLabel.Text = hourString.Split(',')[1];
                    if (hourString.Contains("Saturday"))
                        saturdayLabel.Text = hourString.Split(',')[1];
                    if (hourString.Contains("Sunday"))
                        sundayLabel.Text = hourString.Split(',')[1];
                }
            }

            Grid hoursGrid = new Grid
            {
                Padding = new Thickness(10, 20, 10, 10),
                VerticalOptions = LayoutOptions.Center,
                RowDefinitions =
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = GridLength.Auto}
                }
            };

            Label hoursLabel = new Label()
            {
                Text = "Hours",
                HorizontalOptions = LayoutOptions.Center,
                TextColor = textColor,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            };
            Label mondayOperatingLabel = new Label
            {
                Text = "Monday : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label tuesdayOperatingLabel = new Label
            {
                Text = "Tuesday : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label wednesdayOperatingLabel = new Label
            {
                Text = "Wednesday : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label thursdayOperatingLabel = new Label
            {
                Text = "Thursday : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label fridayOperatingLabel = new Label
            {
                Text = "Friday : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label saturdayOperatingLabel = new Label
            {
                Text = "Saturday : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };
            Label sundayOperatingLabel = new Label
            {
                Text = "Sunday : ",
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold
            };

            // The four-index overload takes left, right, top and bottom, so the header spans
            // columns 0 to 2 and row 0 to 1, across both columns. Day rows then start at row 1,
            // Monday, and end at row 7, Sunday.
            hoursGrid.Children.Add(hoursLabel, 0, 2, 0, 1);
            hoursGrid.Children.Add(mondayOperatingLabel, 0, 1);
            hoursGrid.Children.Add(mondayLabel, 1, 1);
            hoursGrid.Children.Add(tuesdayOperatingLabel, 0, 2);
            hoursGrid.Children.Add(tuesdayLabel, 1, 2);
            hoursGrid.Children.Add(wednesdayOperatingLabel, 0, 3);
            hoursGrid.Children.Add(wednesdayLabel, 1, 3);
            hoursGrid.Children.Add(thursdayOperatingLabel, 0, 4);
            hoursGrid.Children.Add(thursdayLabel, 1, 4);
            hoursGrid.Children.Add(fridayOperatingLabel, 0, 5);
            hoursGrid.Children.Add(fridayLabel, 1, 5);
            hoursGrid.Children.Add(saturdayOperatingLabel, 0, 6);
            hoursGrid.Children.Add(saturdayLabel, 1, 6);
            hoursGrid.Children.Add(sundayOperatingLabel, 0, 7);
            hoursGrid.Children.Add(sundayLabel, 1, 7);
            return hoursGrid;
        }

        
        /// <summary>
        /// The steps must stay in this order: show the loading page, fetch, set BindingContext,
        /// build the form from it, then stop the loading page. Being async void, its exceptions are
        /// not returned to the constructor that calls it.
        /// </summary>
        public async void LoadData(Guid token)
        {
            await _baseLoadingPage.StartLoadingPage();
            var data = await CompanyControl.GetCompanyDetailsV1(token);
            // On an error or empty payload the loading page is stopped, the user is told, and the
            // page is closed.
            if (data.Errored || data.Payload == null)
            {
                await _baseLoadingPage.StopLoadingPage();
                // The exception text from the result is added after the fixed sentence.
                await DisplayAlert("Message", "The company details could not be loaded. " + data.Exception, "OK");
                await Navigation.PopModalAsync();
                return;
            }

            // The token is stamped onto the payload so that ContinueButton_Clicked can read it
            // back from BindingContext when placing the order.
            data.Payload.Token = token;
            // This must come before CreateDetailForm, which casts BindingContext to the model and
            // relies on it for all the bound labels.
            BindingContext = data.Payload;
            Content = await CreateDetailForm();
            // The loading page is stopped only after Content is set, so it covers the logo
            // download inside CreateDetailForm too.
            await _baseLoadingPage.StopLoadingPage();
        }

        protected override bool OnBackButtonPressed()
        {
            // The base handler runs first and its result is passed to the loading page, which
            // decides what is returned. This lets the loading state override the platform's
            // default back behaviour.
            return _baseLoadingPage.OnBackButtonPressed(base.OnBackButtonPressed());
        }
    }
}

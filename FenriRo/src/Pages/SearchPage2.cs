using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SkiaSharp;
using FenriRo.Enums;
using FenriRo.Models;
using FenriRo.Pages.Base;
using FenriRo.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    public class SearchPage2 : Pages.Base.BaseContentPage, ISearchPageFunctions
    {
        private List<int> availableCities;
        private bool DontTextChange;
        private bool PopulatedByZip;
        private StateModel state;

        private StackLayout scrollViewStack;
        private StackLayout headerLayout;
        private StackLayout mainLayout;
        private StackLayout searchCriteriaStack;
        private StackLayout secondSearchCriteriaStack;
        private StackLayout innerSearchCriteriaStack;
        private StackLayout innerSecondSearchCriteriaStack;
        private StackLayout parentContainer;
        private StackLayout opQuestionLayout;
        private StackLayout DeedRequiredToggle;
        private StackLayout deedSwitchLayout;
        private StackLayout considerationAmountLayout;
        private StackLayout considerationAmountEntryLayout;
        private StackLayout propertyTypeLayout;
        private StackLayout residenceTypeLayout;
        private StackLayout whosLivingHereLayout;
        private StackLayout ownerOccupiedTypeLayout;
        private StackLayout footerLayout;
        private StackLayout loanTypeLayout;
        private Switch DeedRequiredSwitch;
        private Switch TitleInsuranceSwitch;

        // UI controls
        Button SearchButton = new Button
        {
            Text = "SEARCH",
            TextColor = UIConstants.PrimaryButtonColorText,
            BackgroundColor = UIConstants.PrimaryButtonColor,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            CornerRadius = 0,
            Margin = new Thickness(0, 5, 0, 0)
        };

        TCButton PropertyYouAreButton = new TCButton
        {
            Text = "Property you are buying, selling or refinancing",
            TextColor = UIConstants.SearchPageContainerColorText,
            BackgroundColor = UIConstants.SearchPageContainerColor,
            FontSize = FontSize(12, 14, 22),
            TranslationY = 5,
            FontFamily = "Helvetica-Light"
        };

        TCButton TopContainerCap = new TCButton
        {
            Text = "",
            TextColor = Xamarin.Forms.Color.Transparent,
            BackgroundColor = UIConstants.SearchPageContainerColor,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontSize = FontSize(12, 14, 22),
            HeightRequest = 10,
            TranslationY = 5,
            FontFamily = "Helvetica-Light"
        };

        TCButton BottomContainerCap = new TCButton
        {
            Text = "",
            TextColor = Xamarin.Forms.Color.Transparent,
            BackgroundColor = UIConstants.SearchPageContainerColor,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontSize = FontSize(12, 14, 22),
            HeightRequest = 10,
            TranslationY = -5,
            FontFamily = "Helvetica-Light"
        };

        TCButton SearchCriteriaStackBottomContainerCap = new TCButton
        {
            Text = "",
            TextColor = Xamarin.Forms.Color.Transparent,
            BackgroundColor = UIConstants.SearchPageContainerColor,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            FontSize = FontSize(12, 14, 22),
            HeightRequest = 10,
            TranslationY = -5,
            FontFamily = "Helvetica-Light"
        };

        private readonly string[] taxStates = { "AL", "DC", "FL", "GA", "KS", "NY", "MD", "MN", "OK", "TN", "VA" };

        Frame headerFrame = new Frame
        {
            BackgroundColor = Xamarin.Forms.Color.Transparent,
            HasShadow = false,
            Padding = new Thickness(0, 10, 0, 10),
            WidthRequest = 600
        };

        Frame searchCriteriaStackFrame = new Frame
        {
            BackgroundColor = UIConstants.SearchPageContainerColor,
            HasShadow = false,
            Padding = new Thickness(15),
            BorderColor = UIConstants.SearchPageContainerColor
        };

        ListView StateList = new ListView
        {
            HeightRequest = 95,
            RowHeight = 30,
            IsVisible = false,
            Header = new Label { HeightRequest = 0 },
            Footer = new Label { HeightRequest = 0 }
        };
        ListView CountyList = new ListView
        {
            HeightRequest = 95,
            RowHeight = 30,
            IsVisible = false,
            Header = new Label { HeightRequest = 0 },
            Footer = new Label { HeightRequest = 0 }
        };
        ListView CityList = new ListView
        {
            HeightRequest = 95,
            RowHeight = 30,
            IsVisible = false,
            Header = new Label { HeightRequest = 0 },
            Footer = new Label { HeightRequest = 0 }
        };

        Image TitleInfoImage = new Image
        {
            WidthRequest = 30,
            HeightRequest = 30,
            IsVisible = false
        };

        TCPicker SearchNeedsPicker = new TCPicker
        {
            Title = "Search Needs (required)",
            TextColor = Xamarin.Forms.Color.Black,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        TCPicker ResidenceTypePicker = new TCPicker
        {
            Title = "Residence Type (Required)",
            TextColor = Xamarin.Forms.Color.Black,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            ItemsSource = App.residenceTypes,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        TCPicker OwnerOccupiedTypePicker = new TCPicker
        {
            Title = "Occupancy Type (Required)",
            TextColor = Xamarin.Forms.Color.Black,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            ItemsSource = App.ownerOccupiedTypes,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        TCEntry ConsiderationAmountEntry = new TCEntry
        {
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            WidthRequest = 100,
            Placeholder = "$0.00",
            HintColor = UIConstants.HintColor,
            TextColor = Xamarin.Forms.Color.Black,
            Format = ValueFormat.Currency,
            Keyboard = Keyboard.Numeric,
            MaxLength = 10
        };

        TCEntry ZipEntry = new TCEntry
        {
            Placeholder = "Zip Code (required)",
            HintColor = UIConstants.HintColor,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            TextColor = Xamarin.Forms.Color.Black,
            Format = ValueFormat.Number,
            MaxLength = 5,
            Keyboard = Keyboard.Numeric
        };

        TCEntry StateEntry = new TCEntry
        {
            Placeholder = "State",
            HintColor = UIConstants.HintColor,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            TextColor = Xamarin.Forms.Color.Black,
        };

        TCEntry County = new TCEntry
        {
            Placeholder = "County",
            HintColor = UIConstants.HintColor,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            TextColor = Xamarin.Forms.Color.Black,
        };

        TCEntry CityEntry = new TCEntry
        {
            Placeholder = "City",
            HintColor = UIConstants.HintColor,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            TextColor = Xamarin.Forms.Color.Black,
        };

        TCEntry SalesAmountEntry = new TCEntry
        {
            IsVisible = false,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            Placeholder = "Sales Price (required) $200,000",
            HintColor = UIConstants.HintColor,
            TextColor = Xamarin.Forms.Color.Black,
            Format = ValueFormat.Currency,
            Keyboard = Keyboard.Numeric,
            MaxLength = 10,
        };

        TCEntry LoanAmountEntry = new TCEntry
        {
            IsVisible = false,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            Placeholder = "Loan Amount (required) $150,000",
            HintColor = UIConstants.HintColor,
            TextColor = Xamarin.Forms.Color.Black,
            Format = ValueFormat.Currency,
            Keyboard = Keyboard.Numeric,
            MaxLength = 10
        };

        TCEntry OriginalAmountEntry = new TCEntry
        {
            IsVisible = false,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            Placeholder = "Orig Loan Amt(req'd for accuracy)$95,000",
            TextAlign = InnerTextAlign.Left,
            HintColor = UIConstants.HintColor,
            TextColor = Xamarin.Forms.Color.Black,
            Format = ValueFormat.Currency,
            Keyboard = Keyboard.Numeric,
            MaxLength = 10
        };

        TCEntry UnpaidBalanceEntry = new TCEntry
        {
            IsVisible = false,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            Placeholder = "Unpaid Balance(req'd for accuracy)$80,000",
            TextAlign = InnerTextAlign.Left,
            HintColor = UIConstants.HintColor,
            TextColor = Xamarin.Forms.Color.Black,
            Format = ValueFormat.Currency,
            Keyboard = Keyboard.Numeric,
            MaxLength = 10
        };

        TCPicker LoanTypePicker = new TCPicker
        {
            Title = "Loan Type",
            TextColor = Xamarin.Forms.Color.Black,
            BackgroundColor = BaseContentPage.EditorBackgroundColor,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsVisible = false
        };

        Label footerLabel = new Label
        {
            FontSize = 8,
            Text = "PATENT PENDING © 2014-2015 EXAMPLE HOLDINGS, LLC",
            TextColor = Xamarin.Forms.Color.Black,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = Xamarin.Forms.Color.Transparent
        };

        Label ZipCodeValidLabel = new Label
        {
            Text = "Please enter a valid Zip Code",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };
        Label StateValidLabel = new Label
        {
            Text = "Please enter a State",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };
        Label CountyValidLabel = new Label
        {
            Text = "Please select a County",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };
        Label CityValidLabel = new Label
        {
            Text = "Please enter a City",

            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };

        Label myTitleNeedsLabel = new Label
        {
            Text = "My title needs are in regards to a:",
            TextColor = UIConstants.SearchPageContainerColorText
        };
        Label SearchNeedsValidLabel = new Label
        {
            Text = "Please choose a Search Need",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };

        Label InsuranceLabel = new Label
        {
            Text = "Do you want the protection of owner's title insurance?",
            TextColor = UIConstants.SearchPageContainerColorText,
            IsVisible = false,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };

        Label SalesAmountValidLabel = new Label
        {
            TextColor = UIConstants.ThirdColor,
            Text = "Please enter a Sales Amount",
            IsVisible = false
        };
        Label LoanAmountValidLabel = new Label
        {
            TextColor = UIConstants.ThirdColor,
            Text = "Please enter a Loan Amount",
            IsVisible = false
        };
        Label OriginalAmountValidLabel = new Label
        {
            TextColor = UIConstants.ThirdColor,
            Text = "Please enter the Original Loan Amount",
            IsVisible = false
        };
        Label RefiValidLabel = new Label
        {
            TextColor = UIConstants.ThirdColor,
            Text = "All of the above fields are required",
            IsVisible = false
        };
        Label RefiVAValidLabel = new Label
        {
            TextColor = UIConstants.ThirdColor,
            Text = "If no existing mortgage, change product selection above to Home Equity(or New Loan Only No Existing Mortgage) for an accurate quote.",
            IsVisible = false
        };
        Label RefiVAOriginalValidLabel = new Label
        {
            TextColor = UIConstants.ThirdColor,
            Text = "Original Loan Amount required for an accurate quote.",
            IsVisible = false
        };
        Label deedRequiredLabel = new Label
        {
            Text = "Are any property owners changing?",
            TextColor = UIConstants.SearchPageContainerColorText,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            LineBreakMode = LineBreakMode.WordWrap
        };

        Label DeedRequiredValidLabel = new Label
        {
            Text = "Please choose a Property Type",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };

        Label considerationAmountLabel = new Label
        {
            Text = "Consideration Amount?",
            TextColor = UIConstants.SearchPageContainerColorText,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 200
        };

        Label ConsiderationAmountValidLabel = new Label
        {
            Text = "Please enter a value",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };

        Label propertyTypeLabel = new Label
        {
            Text = "Property type:",
            TextColor = UIConstants.SearchPageContainerColorText,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 200
        };
        Label PropertyTypeValidLabel = new Label
        {
            Text = "Please select an option",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };

        Label whosLivingHereLabel = new Label
        {
            Text = "Who is living here?",
            TextColor = UIConstants.SearchPageContainerColorText,
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest = 200
        };
        Label OwnerOccupiedTypeValidLabel = new Label
        {
            Text = "Please select an option",
            TextColor = UIConstants.ThirdColor,
            IsVisible = false
        };
        Label FormValidation = new Label
        {
            Text = "No companies were found that match your search criteria.",
            TextColor = Xamarin.Forms.Color.Red,
            IsVisible = false
        };

        Label loanTypeLabel = new Label
        {
            Text = "Loan type:",
            TextColor = UIConstants.SearchPageContainerColorText,
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest = 200,
            IsVisible = false
        };

        FenriRo.CustomControls.TCLabel HeaderLabel = new FenriRo.CustomControls.TCLabel
        {
            Text = "Shop and compare closing agents",
            FontSize = FontSize(14, 20, 22),
            TextColor = UIConstants.SearchPageContainerColorText,
            HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        private void InitializeComponent()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            var title = new TitleLayout2(App.Title, true, false, true);

            var scrollView = new ScrollView();

            scrollViewStack = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Fill
            };

            headerLayout = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Xamarin.Forms.Color.FromHex("#8dc63f")
            };

            mainLayout = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            searchCriteriaStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600,
                Spacing = 0
            };

            secondSearchCriteriaStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600,
                Spacing = 0
            };

            innerSearchCriteriaStack = new StackLayout
            {
                Padding = new Thickness(15, 5, 15, 15),
                BackgroundColor = UIConstants.PrimaryBackgroundHintColor
            };

            innerSecondSearchCriteriaStack = new StackLayout
            {
                Padding = new Thickness(15, 5, 15, 15),
                BackgroundColor = UIConstants.SearchPageContainerColor
            };

            parentContainer = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0
            };

            opQuestionLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            DeedRequiredToggle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 10, 0, 0),
                IsVisible = false,
            };

            deedSwitchLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End
            };

            considerationAmountLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = false
            };

            considerationAmountEntryLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            propertyTypeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            residenceTypeLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            whosLivingHereLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };

            ownerOccupiedTypeLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            footerLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                Spacing = 10,
                Padding = new Thickness(10, 0, 10, 10)
            };

            loanTypeLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            DeedRequiredSwitch = new Switch
            {
                IsToggled = false
            };
            TitleInsuranceSwitch = new Switch
            {
                IsToggled = true,
                IsVisible = false
            };

            LoadSearchNeeds();
            LoadResidenceTypes();
            LoadOwnerOccupiedTypes();
            LoadLoanTypes();

            title.TitleLabel.Text = App.Title;

            headerFrame.IsVisible = false;

            if (App.IsTitleAgent)
            {
                headerLayout.IsVisible = false;
                headerFrame.IsVisible = false;
                footerLabel.Text = "Powered by agentshop.example";
            }

            searchCriteriaStackFrame.BackgroundColor = UIConstants.SearchPageContainerColor;

            innerSearchCriteriaStack.BackgroundColor = UIConstants.SearchPageContainerColor;

            StateEntry.HeightRequest = App.EntryHeight;
            ZipEntry.HeightRequest = App.EntryHeight;

            County.HeightRequest = App.EntryHeight;
            CityEntry.HeightRequest = App.EntryHeight;
            SalesAmountEntry.HeightRequest = App.EntryHeight;
            LoanAmountEntry.HeightRequest = App.EntryHeight;
            OriginalAmountEntry.HeightRequest = App.EntryHeight;
            UnpaidBalanceEntry.HeightRequest = App.EntryHeight;
            ConsiderationAmountEntry.HeightRequest = App.EntryHeight;

            SearchNeedsPicker.HeightRequest = App.PickerHeight;
            ResidenceTypePicker.HeightRequest = App.PickerHeight;
            OwnerOccupiedTypePicker.HeightRequest = App.PickerHeight;
            LoanTypePicker.HeightRequest = App.PickerHeight;

            CityList.ItemTemplate = new DataTemplate(typeof(ListItem));
            StateList.ItemTemplate = new DataTemplate(typeof(ListItem));
            CountyList.ItemTemplate = new DataTemplate(typeof(ListItem));

            headerLayout.IsVisible = false;

            // ADD CONTROLS TO WINDOW
            headerFrame.Content = HeaderLabel;

            opQuestionLayout.Children.Add(TitleInfoImage);
            opQuestionLayout.Children.Add(InsuranceLabel);
            opQuestionLayout.Children.Add(TitleInsuranceSwitch);

            deedSwitchLayout.Children.Add(DeedRequiredSwitch);
            deedSwitchLayout.Children.Add(DeedRequiredValidLabel);

            DeedRequiredToggle.Children.Add(deedRequiredLabel);
            DeedRequiredToggle.Children.Add(deedSwitchLayout);

            considerationAmountEntryLayout.Children.Add(ConsiderationAmountEntry);
            considerationAmountEntryLayout.Children.Add(ConsiderationAmountValidLabel);

            considerationAmountLayout.Children.Add(considerationAmountLabel);
            considerationAmountLayout.Children.Add(considerationAmountEntryLayout);

            loanTypeLayout.Children.Add(loanTypeLabel);
            loanTypeLayout.Children.Add(LoanTypePicker);

            propertyTypeLayout.Children.Add(propertyTypeLabel);
            residenceTypeLayout.Children.Add(ResidenceTypePicker);
            whosLivingHereLayout.Children.Add(whosLivingHereLabel);
            ownerOccupiedTypeLayout.Children.Add(OwnerOccupiedTypePicker);

            footerLayout.Children.Add(FormValidation);
            footerLayout.Children.Add(SearchButton);

            if (App.IsTitleAgent)
            {
                footerLayout.Children.Add(footerLabel);
            }

            innerSearchCriteriaStack.Children.Add(ZipEntry);
            innerSearchCriteriaStack.Children.Add(ZipCodeValidLabel);
            innerSearchCriteriaStack.Children.Add(StateEntry);
            innerSearchCriteriaStack.Children.Add(StateValidLabel);
            innerSearchCriteriaStack.Children.Add(StateList);
            innerSearchCriteriaStack.Children.Add(County);
            innerSearchCriteriaStack.Children.Add(CountyValidLabel);
            innerSearchCriteriaStack.Children.Add(CountyList);
            innerSearchCriteriaStack.Children.Add(CityEntry);
            innerSearchCriteriaStack.Children.Add(CityValidLabel);
            innerSearchCriteriaStack.Children.Add(CityList);

            searchCriteriaStack.Children.Add(PropertyYouAreButton);
            searchCriteriaStack.Children.Add(innerSearchCriteriaStack);
            searchCriteriaStack.Children.Add(SearchCriteriaStackBottomContainerCap);

            innerSecondSearchCriteriaStack.Children.Add(myTitleNeedsLabel);
            innerSecondSearchCriteriaStack.Children.Add(SearchNeedsPicker);
            innerSecondSearchCriteriaStack.Children.Add(SearchNeedsValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(opQuestionLayout);
            innerSecondSearchCriteriaStack.Children.Add(SalesAmountEntry);
            innerSecondSearchCriteriaStack.Children.Add(SalesAmountValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(LoanAmountEntry);
            innerSecondSearchCriteriaStack.Children.Add(LoanAmountValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(OriginalAmountEntry);
            innerSecondSearchCriteriaStack.Children.Add(OriginalAmountValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(RefiVAOriginalValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(UnpaidBalanceEntry);
            innerSecondSearchCriteriaStack.Children.Add(RefiValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(RefiVAValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(DeedRequiredToggle);
            innerSecondSearchCriteriaStack.Children.Add(considerationAmountLayout);
            innerSecondSearchCriteriaStack.Children.Add(loanTypeLayout);
            innerSecondSearchCriteriaStack.Children.Add(propertyTypeLayout);
            innerSecondSearchCriteriaStack.Children.Add(residenceTypeLayout);
            innerSecondSearchCriteriaStack.Children.Add(PropertyTypeValidLabel);
            innerSecondSearchCriteriaStack.Children.Add(whosLivingHereLayout);
            innerSecondSearchCriteriaStack.Children.Add(ownerOccupiedTypeLayout);
            innerSecondSearchCriteriaStack.Children.Add(OwnerOccupiedTypeValidLabel);


            secondSearchCriteriaStack.Children.Add(TopContainerCap);
            secondSearchCriteriaStack.Children.Add(innerSecondSearchCriteriaStack);
            secondSearchCriteriaStack.Children.Add(BottomContainerCap);

            mainLayout.Children.Add(headerFrame);
            mainLayout.Children.Add(searchCriteriaStack);
            mainLayout.Children.Add(secondSearchCriteriaStack);

            scrollView.Content = mainLayout;

            scrollViewStack.Children.Add(scrollView);


            parentContainer.Children.Add(headerLayout);
            parentContainer.Children.Add(scrollViewStack);
            parentContainer.Children.Add(footerLayout);




            MainLayout.Children.Add(parentContainer,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((parent) => parent.Width),
                Constraint.RelativeToParent((parent) => parent.Height));

            Content = MasterLayout;

            SalesAmountEntry.Unfocused += NumberEntry_Unfocused;
            LoanAmountEntry.Unfocused += NumberEntry_Unfocused;
            OriginalAmountEntry.Unfocused += NumberEntry_Unfocused;
            UnpaidBalanceEntry.Unfocused += NumberEntry_Unfocused;
            ConsiderationAmountEntry.Unfocused += NumberEntry_Unfocused;

            DeedRequiredSwitch.Toggled += DeedRequiredSwitch_Toggled;

            SearchButton.Clicked += SearchButton_Clicked;
            ZipEntry.TextChanged += ZipCodeEntry_TextChanged;
            StateEntry.TextChanged += StateEntry_TextChanged;
            StateList.ItemSelected += StateList_ItemSelected;
            StateList.ItemTapped += StateList_ItemTapped;
            County.TextChanged += County_TextChanged;
            CountyList.ItemSelected += CountyList_ItemSelected;
            CountyList.ItemTapped += CountyList_ItemTapped;
            CityList.ItemSelected += CityList_ItemSelected;
            CityList.ItemTapped += CityList_ItemTapped;
            CityEntry.TextChanged += CityEntry_TextChanged;

            tapGestureRecognizer.Tapped += imageTapped_Tapped;

            SearchNeedsPicker.SelectedIndexChanged += searchNeedsPicker_SelectedIndexChanged;

            Title = "Search";


            Icon = ImageSource.FromFile("logo.png") as FileImageSource;

            BackgroundColor = Xamarin.Forms.Color.FromRgb(245, 245, 245);

            var assembly = typeof(SearchPage2).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("FenriRo.Resources.info-icon.png");
            TitleInfoImage.Source = ImageSource.FromStream(() => stream);

            TitleInfoImage.GestureRecognizers.Add(tapGestureRecognizer);

            SearchPageHelper.Helper = this;
        }

        public SearchPage2() : base(false, true, true)
        {
            NavigationBarView.Title = App.Title;
            InitializeComponent();
            LayoutComponents();
        }

        void SetDefaultSearchCriteria()
        {
            ZipEntry.Text = "32803";
            ZipEntry.Text = "10018";
            if (SearchNeedsPicker.Items.Count > 2)
            {
                SearchNeedsPicker.SelectedIndex = 3;
            }
            else
            {
                SearchNeedsPicker.SelectedIndex = 0;
            }
            LoanAmountEntry.Text = "300000";
            SalesAmountEntry.Text = "400000";
            OriginalAmountEntry.Text = "350000";
            UnpaidBalanceEntry.Text = "300000";

            NumberEntry_Unfocused(SalesAmountEntry, null);
        }

        private void NumberEntry_Unfocused(object sender, FocusEventArgs e)
        {
            TCEntry entry = (TCEntry)sender;
            if (!string.IsNullOrEmpty(entry.Text))
            {
                decimal result;
                if (decimal.TryParse(entry.Text.Replace(",", ""), out result))
                {
                    entry.Text = string.Format("{0:n0}", result);
                }
            }
        }

	    void StateList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            HandleStateTouch(e.Item);
        }

        void StateList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            HandleStateTouch(e.SelectedItem);

        }

        void HandleStateTouch(object selectedItem)
        {
            var item = selectedItem as StateModel;

            if (item != null)
            {
                StateEntry.Text = item.Name;
                StateList.IsVisible = false;
                StateValidLabel.IsVisible = false;
                SetStateTaxFields();
            }
        }

        void DeedRequiredSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (DeedRequiredSwitch.IsToggled)
            {
                considerationAmountLayout.IsVisible = true;
                considerationAmountLabel.IsVisible = true;
                considerationAmountEntryLayout.IsVisible = true;
            }
            else
            {
                considerationAmountLayout.IsVisible = false;
                considerationAmountLabel.IsVisible = false;
                considerationAmountEntryLayout.IsVisible = false;
            }
        }

        async void SearchButton_Clicked(object sender, EventArgs e)
        {
            await LoadSearchResults();
        }

        void imageTapped_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new OwnersTitlePolicyPage());
        }

        /// <summary>
        /// Manually handles County text change events.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void County_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DontTextChange)
            {
                return;
            }

            if (PopulatedByZip) {
                CountyList.SelectedItem = null;
                CityList.SelectedItem = null;
                CityEntry.Text = "";

                PopulatedByZip = false;
            }

            CityList.IsVisible = false;

            state = StateAccess.LookupStateByStateName(StateEntry.Text);
            SetStateTaxFields();

            if (state == null)
            {
                CountyList.IsVisible = false;
                return;
            }
            // if the textfield is empty, nothing should show
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                CountyList.IsVisible = false;
            }

            List<CountyModel> items = CountyAccess.GetCountiesByStateId(state.StateID, e.NewTextValue.ToUpper());

            // if not matching records were found, we dont want to display anything
            if (items == null || (items != null && items.Count == 0))
            {
                CountyList.IsVisible = false;
                return;
            }

            CountyModel selectedItem = null;

            if (items != null && items.Count == 1)
            {
                selectedItem = items.FirstOrDefault();
            }

            if (selectedItem != null && selectedItem.Name.ToLower() == e.NewTextValue.ToLower())
            {
                CountyList.SelectedItem = selectedItem;
                CountyList.IsVisible = false;
                HandleCountyTouch(selectedItem);
                availableCities = CityCountyAccess.GetCityIdsByCountyId(selectedItem.CountyID);
            }
            else
            {
                CountyList.IsVisible = true;
                CountyList.ItemsSource = items;
            }
        }

        void CountyList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            HandleCountyTouch(e.Item);
        }

        void CountyList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            HandleCountyTouch(e.SelectedItem);
        }

        void HandleCountyTouch(object selectedItem)
        {
            if (selectedItem == null)
                return;
            
            CountyModel item = selectedItem as CountyModel;
            County.Text = item.Name;

            CountyList.IsVisible = false;
            CountyValidLabel.IsVisible = false;
        }

        void CityEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DontTextChange)
            {
                return;
            }

            if (PopulatedByZip)
            {
                CityList.SelectedItem = null;
                PopulatedByZip = false;
            }

            if (CountyList.SelectedItem == null)
            {
                return;
            }

            var tmpCounty = (CountyModel)CountyList.SelectedItem;

            List<CityModel> items = CityAccess.GetCityItems(availableCities, e.NewTextValue);

            if (items == null || (items != null && items.Count == 0))
            {
                CityList.IsVisible = false;
                return;
            }

            CityModel selectedItem = null;

            if (items.Count == 1)
            {
                selectedItem = items.FirstOrDefault();
            }

            if (selectedItem != null && e.NewTextValue.ToLower() == selectedItem.Name.ToLower())
            {
                HandleCityTouch(selectedItem);
                CityList.IsVisible = false;
            }
            else
            {
                CityList.SelectedItem = null;
                CityList.IsVisible = true;
                CityList.ItemsSource = items;
            }
        }

        void CityList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            HandleCityTouch(e.SelectedItem);
        }

        void CityList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            HandleCityTouch(e.Item);
        }

        void HandleCityTouch(object selectedItem)
        {
            if (selectedItem == null)
                return;

            CityModel item = selectedItem as CityModel;
            DontTextChange = true;
            CityEntry.Text = item.Name;
            DontTextChange = false;

            CityList.IsVisible = false;
            CityValidLabel.IsVisible = false;
        }

        async void ZipCodeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.NewTextValue) || e.NewTextValue.Length != 5)
            {
                return;
            }

            if (ZipCodeValidLabel.IsVisible)
            {
                ZipCodeValidLabel.IsVisible = false;
            }

            DontTextChange = true;
            SearchModel zipResults = await PopulateSearchModelByZip(ZipEntry.Text);

            if (zipResults == null)
            {
                StateEntry.Text = string.Empty;
                CityEntry.Text = string.Empty;
                County.Text = string.Empty;
                ZipCodeValidLabel.IsVisible = true;
                DontTextChange = false;
                return;
            }

            ZipEntry.Unfocus();

            if (zipResults.StateID != null && zipResults.StateID > 0)
            {
                state = new StateModel()
                {
                    Name = zipResults.StateName,
                    StateID = (int)zipResults.StateID,
                    Abbreviation = zipResults.StateAbbrev
                };

                StateEntry.Text = state.Name;
                StateList.IsVisible = false;
                StateList.SelectedItem = state;
                SetStateTaxFields();
            }
            else
            {
                ZipCodeValidLabel.IsVisible = true;
            }

            if (zipResults.CountyID != null)
            {
                var tmpCounty = new CountyModel
                {
                    CountyID = (int)zipResults.CountyID,
                    Name = zipResults.CountyName,
                    StateID = (int)zipResults.StateID
                };
                
                County.Text = tmpCounty.Name;
                CountyList.IsVisible = false;
                CountyList.SelectedItem = tmpCounty;
                availableCities = CityCountyAccess.GetCityIdsByCountyId(tmpCounty.CountyID);
            }
            else
            {
                CountyValidLabel.IsVisible = true;
            }

            if (zipResults.CityID != null && zipResults.CityID > 0)
            {
                var tmpCity = new CityModel
                {
                    CityID = (int)zipResults.CityID,
                    Name = zipResults.CityName
                };

                DontTextChange = true;
                CityEntry.Text = tmpCity.Name;
                CityList.SelectedItem = tmpCity;
            }
            else
            {
                CityValidLabel.IsVisible = true;
            }

            PopulatedByZip = true;
            DontTextChange = false;
        }

        void searchNeedsPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            TCPicker picker = (TCPicker)sender;
            List<SearchNeedModel> list = (List<SearchNeedModel>)picker.ItemsSource;
            if (picker.SelectedIndex >= 0)
            {
                SearchNeedModel item = list[picker.SelectedIndex];

                // populates the view to show textboxes for the correct information when the chosen search need requires it.
                ShowFieldsBasedOnSearchNeeds(item);

                SalesAmountEntry.Text = "";
                LoanAmountEntry.Text = "";
                OriginalAmountEntry.Text = "";
                UnpaidBalanceEntry.Text = "";
                ConsiderationAmountEntry.Text = "";
            }
        }

        void ShowFieldsBasedOnSearchNeeds(SearchNeedModel searchNeedModel)
        {
            LoanAmountValidLabel.IsVisible = false;
            SalesAmountValidLabel.IsVisible = false;
            SearchNeedsValidLabel.IsVisible = false;
            OriginalAmountValidLabel.IsVisible = false;
            RefiValidLabel.IsVisible = false;
            RefiVAValidLabel.IsVisible = false;
            RefiVAOriginalValidLabel.IsVisible = false;
            DeedRequiredValidLabel.IsVisible = false;
            loanTypeLabel.IsVisible = false;
            LoanTypePicker.IsVisible = false;

            var needsLoanType = true;
            switch (searchNeedModel.TitleProductTypeId)
            {
                case (int)SearchNeeds.PurchaseWithLoan:
                    //Both are visible
                    SalesAmountEntry.IsVisible = true;
                    LoanAmountEntry.IsVisible = true;
                    TitleInsuranceSwitch.IsToggled = false;

                    OriginalAmountEntry.IsVisible = false;
                    UnpaidBalanceEntry.IsVisible = false;
                    DeedRequiredToggle.IsVisible = false;
                    considerationAmountLabel.IsVisible = false;
                    considerationAmountEntryLayout.IsVisible = false;
                    break;
                case (int)SearchNeeds.PurchaseWithoutLoan:
                    //Only Sale Amount matters
                    SalesAmountEntry.IsVisible = true;
                    LoanAmountEntry.IsVisible = false;
                    LoanAmountEntry.Text = "";
                    TitleInsuranceSwitch.IsToggled = false;

                    OriginalAmountEntry.IsVisible = false;
                    UnpaidBalanceEntry.IsVisible = false;
                    DeedRequiredToggle.IsVisible = false;
                    considerationAmountLabel.IsVisible = false;
                    considerationAmountEntryLayout.IsVisible = false;
                    needsLoanType = false;
                    break;
                case (int)SearchNeeds.ReRefi:
                    //Both are visible
                    SalesAmountEntry.IsVisible = true;
                    LoanAmountEntry.IsVisible = true;
                    TitleInsuranceSwitch.IsToggled = false;

                    OriginalAmountEntry.IsVisible = false;
                    UnpaidBalanceEntry.IsVisible = false;
                    DeedRequiredToggle.IsVisible = false;
                    considerationAmountLabel.IsVisible = false;
                    considerationAmountEntryLayout.IsVisible = false;
                    break;
                case (int)SearchNeeds.NonRefinance:
                    //Only Sale Amount Matters
                    SalesAmountEntry.IsVisible = true;
                    LoanAmountEntry.IsVisible = false;
                    LoanAmountEntry.Text = "";
                    TitleInsuranceSwitch.IsToggled = false;

                    OriginalAmountEntry.IsVisible = false;
                    UnpaidBalanceEntry.IsVisible = false;
                    DeedRequiredToggle.IsVisible = false;
                    considerationAmountLabel.IsVisible = false;
                    considerationAmountEntryLayout.IsVisible = false;
                    needsLoanType = false;
                    break;
                case (int)SearchNeeds.HomeEquity:
                    //Only Loan Amount Matters
                    SalesAmountEntry.IsVisible = false;
                    LoanAmountEntry.IsVisible = true;
                    SetStateTaxFields();
                    TitleInsuranceSwitch.IsVisible = false;
                    TitleInsuranceSwitch.IsToggled = false;
                    InsuranceLabel.IsVisible = false;
                    TitleInfoImage.IsVisible = false;
                    DeedRequiredToggle.IsVisible = true;
                    break;
                case (int)SearchNeeds.NewLenderOnly:
                    //Only Loan Amount Matters
                    SalesAmountEntry.IsVisible = false;
                    LoanAmountEntry.IsVisible = true;
                    TitleInsuranceSwitch.IsVisible = false;
                    TitleInsuranceSwitch.IsToggled = false;
                    InsuranceLabel.IsVisible = false;
                    TitleInfoImage.IsVisible = false;
                    OriginalAmountEntry.IsVisible = false;
                    UnpaidBalanceEntry.IsVisible = false;
                    DeedRequiredToggle.IsVisible = true;
                    considerationAmountLabel.IsVisible = false;
                    considerationAmountEntryLayout.IsVisible = false;
                    break;
            }

            if (!needsLoanType)
            {
                loanTypeLabel.IsVisible = false;
                LoanTypePicker.IsVisible = false;
            }
            else
            {
                loanTypeLabel.IsVisible = true;
                LoanTypePicker.IsVisible = true;
            }
        }
        void LoadSearchNeeds()
        {
            var searchNeeds = App.Settings.SearchNeeds;

            App.searchNeeds = searchNeeds;

            SearchNeedsPicker.ItemsSource = searchNeeds;
        }

        void LoadResidenceTypes()
        {
            var residenceTypes = App.Settings.PropertyTypes;

            App.residenceTypes = residenceTypes;

            ResidenceTypePicker.ItemsSource = residenceTypes;
            ResidenceTypePicker.SelectedIndex = 0;
        }

        void LoadOwnerOccupiedTypes()
        {
            var ownerOccupiedTypes = App.Settings.LivingHere;

            App.ownerOccupiedTypes = ownerOccupiedTypes;

            OwnerOccupiedTypePicker.ItemsSource = ownerOccupiedTypes;
            OwnerOccupiedTypePicker.SelectedIndex = 0;
        }
        void LoadLoanTypes()
        {
            var loanTypes = FenriRo.Utility.EnumHelper.EnumToPickerModelList<FenriRo.Enums.MortgageType>();
            App.loanTypes = loanTypes;
            LoanTypePicker.ItemsSource = loanTypes;
        }

        async Task<SearchModel> PopulateSearchModelByZip(string zipCode)
        {
            var searchModel = new SearchModel();

            // The county is looked up in the zip's state and the city in that county, as other
            // states have counties and cities of the same names; a zip whose state, county or
            // city the app's tables lack is asked of the server.
            var masterLocation = MasterLocationAccess.LookupByZip(zipCode);
            var state = masterLocation is null ? null : StateAccess.LookupStateByAbbreviation(masterLocation.State);
            var county = state is null ? null : CountyAccess.GetCountiesByStateId(state.StateID, masterLocation.County.ToUpper())
                .FirstOrDefault(x => x.Name.ToLower() == masterLocation.County.ToLower());
            var city = county is null ? null : CityAccess.GetCityItems(CityCountyAccess.GetCityIdsByCountyId(county.CountyID), masterLocation.City)
                .FirstOrDefault(x => x.Name.ToLower() == masterLocation.City.ToLower());
            if (city is null)
            {
                var searchModelFromZip = await SearchControl.PopulateSearchModelByZip(zipCode);
                return searchModelFromZip.Payload;
            }
            searchModel.StateAbbrev = state.Abbreviation;
            searchModel.StateName = state.Name;
            searchModel.StateID = state.StateID;
            searchModel.CityName = masterLocation.City;
            searchModel.CityID = city.CityID;
            searchModel.CountyName = masterLocation.County;
            searchModel.CountyID = county.CountyID;
            return searchModel;
        }

		public async Task ErnstFinished(SearchResultBase searchResults)
		{
			await Navigation.PushAsync(new SearchResultsPage(searchResults));
		}

		void StateEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DontTextChange)
            {
                return;
            }

            if (PopulatedByZip)
            {
                availableCities?.Clear();
                StateList.SelectedItem = null;
                CountyList.SelectedItem = null;
                CityList.SelectedItem = null;
                County.Text = "";
                CityEntry.Text = "";
                PopulatedByZip = false;
            }

            CountyList.IsVisible = false;
            CityList.IsVisible = false;

            var searchText = e.NewTextValue.ToLower();

            List<StateModel> items = StateAccess.GetStatesByName(searchText);

            if (items == null || (items != null && items.Count == 0))
            {
                StateList.IsVisible = false;
                return;
            }


            state = null;

            if (items.Count == 1)
            {
                state = items.FirstOrDefault();
            }

            if (state != null && state.Name.ToLower() == searchText)
            {
                StateList.SelectedItem = state;
                StateList.IsVisible = false;
                HandleStateTouch(state);
            }
            else
            {
                StateList.IsVisible = true;
                StateList.ItemsSource = items;
            }
        }

        public override Task StartLoadingPage()
        {
            SearchButton.IsEnabled = false;
            return base.StartLoadingPage();
        }

        public override Task StopLoadingPage()
        {
            SearchButton.IsEnabled = true;
            return base.StopLoadingPage();
        }

        async Task LoadErnstQuestions()
        {
            try
            {
				string zipCode = App.searchModel.ZipCode;
                string stateAbbrev = App.searchModel.StateAbbrev;
                int residenceType = App.searchModel.ResidenceType;
                int ownerOccupiedType = App.searchModel.OwnerOccupiedType;
                int searchNeeds = App.searchModel.SearchNeeds;
                decimal? amount = App.searchModel.ConsiderationAmount == 0 ? App.searchModel.SalesAmount : App.searchModel.ConsiderationAmount;
                bool isDeedRequired = App.searchModel.IsDeedRequired;
                decimal considerationAmount = App.searchModel.ConsiderationAmount;
                decimal loanAmount = Convert.ToDecimal(App.searchModel.LoanAmount);

                var ernstResponse = await SearchControl.GetErnstQuestions(new ErnstRequestViewModel()
                {
                    ZipCode = zipCode,
                    StateAbbrev = stateAbbrev,
                    ResidenceType = residenceType,
                    OwnerOccupiedType = ownerOccupiedType,
                    SearchNeeds = searchNeeds,
                    SalesAmount = amount.Value,
                    IsDeedRequired = isDeedRequired,
                    ConsiderationAmount = considerationAmount,
                    LoanAmount = loanAmount
                });

				var ernstModel = ernstResponse.Payload ?? new ErnstViewModel();

				// determine if we are to display the closing date text box on ernst question page #2
				// - if true, then display it
				var stateClosingDateResponse = await SearchControl.GetStatesWithClosingDate(App.searchModel.StateID);
				var statesClosingDateModel = stateClosingDateResponse.Payload ?? new StatesClosingDateModel();

				if (statesClosingDateModel.ShouldDisplay ||
					ernstModel.ErnstQuestions.Count != 0 ||
					ernstModel.ErnstAdditionalLocations.Count > 1)
				{
					await Navigation.PushModalAsync(new ErnstQuestionsPage2(ernstModel, false, statesClosingDateModel.ShouldDisplay));
					await StopLoadingPage();
					return;
				}

                if (App.User != null)
				{
					App.searchModel.TenantIdentifier = App.User.TenantIdentifier;
				}

                App.searchModel.ErnstPageRec = ernstModel.ErnstPageRec;
                App.searchModel.ErnstLocation = ernstModel.ErnstLocation;

                var resultsResponse = await SearchControl.GetSearchResults(App.searchModel);
                SearchResultBase results = new SearchResultBase();
                if (resultsResponse.Errored == false)
                {
                    results = resultsResponse.Payload;
                }

                // if there are no search results, retry once with the default loan type
                if (results != null && results.Vendors != null && results.Vendors.Count == 0)
                {
					if (!(App.searchModel.LoanType == (int)MortgageType.ConvARM))
					{
                        App.searchModel.LoanType = (int)MortgageType.ConvARM;

                        var retryResponse = await SearchControl.GetSearchResults(App.searchModel);                        
                        if (retryResponse.Errored == false)
                        {
                            results = retryResponse.Payload;
                        }					    
					}
					else
					{
                        FormValidation.IsVisible = true;

                        await StopLoadingPage();
                        return;
					}
                }
                await StopLoadingPage();
                await Navigation.PushAsync(new SearchResultsPage(results));
            }
            catch (Exception)
            {
                await StopLoadingPage();
                await DisplayAlert("Message", "The search could not be completed. Please try again.", "OK");
            }
        }

        async Task LoadSearchResults()
        {
            try
            {
                // reset our search model
                App.searchModel = new SearchModel();
                FormValidation.IsVisible = false;
                await StartLoadingPage();

                bool errors = false;            

                var residenceType = -1;
                var ownerOccupiedType = -1;
                var searchNeed = -1;

#if TESTONLY
                SetDefaultSearchCriteria();
#endif

                FenriRo.Models.SearchModel searchModelFromZip = new SearchModel();
                var searchResponse = await SearchControl.PopulateSearchModelByZip(ZipEntry.Text);

                if (searchResponse.Errored == false)
                {
                    searchModelFromZip = searchResponse.Payload;
                }             
                if (searchModelFromZip != null && searchModelFromZip.StateID != null && searchModelFromZip.StateID > 0)
                {
                    var state = new StateModel()
                    {
                        Name = searchModelFromZip.StateName,
                        StateID = (int)searchModelFromZip.StateID
                    };

                    StateEntry.Text = state.Name;
                }
                else
                {
                    ZipCodeValidLabel.IsVisible = true;
                    errors = true;
                }

                if (searchModelFromZip != null && searchModelFromZip.CityID != null && searchModelFromZip.CityID > 0)
                {
                    var city = new CityModel
                    {
                        CityID = (int)searchModelFromZip.CityID,
                        Name = searchModelFromZip.CityName,
                        StateID = (int)searchModelFromZip.StateID
                    };

                    CityEntry.Text = city.Name;
                }
                else
                {
                    ZipCodeValidLabel.IsVisible = true;
                    errors = true;
                }

                if (!string.IsNullOrWhiteSpace(ZipEntry.Text) && ZipEntry.Text.Length != 5)
                {
                    ZipCodeValidLabel.IsVisible = true;
                    errors = true;
                }

                if (SearchNeedsPicker.SelectedIndex > -1)
                {
                    searchNeed = SearchNeedsPicker.ItemsSource.Cast<SearchNeedModel>().ToList()[SearchNeedsPicker.SelectedIndex].TitleProductTypeId;
                    SearchNeedsValidLabel.IsVisible = false;
                }
                else
                {
                    SearchNeedsValidLabel.IsVisible = true;
                    errors = true;
                }

                if (ResidenceTypePicker.SelectedIndex > -1)
                {
                    residenceType = App.residenceTypes[ResidenceTypePicker.SelectedIndex].Value;
                    PropertyTypeValidLabel.IsVisible = false;
                }
                else
                {
                    PropertyTypeValidLabel.IsVisible = true;
                    errors = true;
                }

                if (OwnerOccupiedTypePicker.SelectedIndex > -1)
                {
                    if (App.ownerOccupiedTypes[OwnerOccupiedTypePicker.SelectedIndex].Value == (int)OwnerOccupiedType.HostedByFamilyNoPay)
                    {
                        ownerOccupiedType = (int)OwnerOccupiedType.HostedByFamilyPayRent;
                    }
                    else
                    {
                        ownerOccupiedType = App.ownerOccupiedTypes[OwnerOccupiedTypePicker.SelectedIndex].Value;
                    }
                    OwnerOccupiedTypeValidLabel.IsVisible = false;
                }
                else
                {
                    OwnerOccupiedTypeValidLabel.IsVisible = true;
                    errors = true;
                }


                //Search criteria validation
                List<SearchNeedModel> itemsSource = SearchNeedsPicker.ItemsSource.Cast<SearchNeedModel>().ToList();

                if (SearchNeedsPicker.SelectedIndex >= 0)
                {
                    switch ((itemsSource)[SearchNeedsPicker.SelectedIndex].TitleProductTypeId)
                    {
                        case (int)SearchNeeds.PurchaseWithLoan:
                            //Both Sales and Loan are required
                            if (string.IsNullOrWhiteSpace(SalesAmountEntry.Text) || string.IsNullOrWhiteSpace(LoanAmountEntry.Text))
                            {
                                SalesAmountValidLabel.IsVisible = true;
                                LoanAmountValidLabel.IsVisible = true;
                                errors = true;
                            }
                            else
                            {
                                // Loan Amount cannot be greater than Sales Amount

                                if (Convert.ToDecimal(LoanAmountEntry.Text) > Convert.ToDecimal(SalesAmountEntry.Text))
                                {
                                    LoanAmountValidLabel.Text = "Loan Amount cannot be greater than Sales Amount for Purchase with Loan Transactions.";

                                    SalesAmountValidLabel.IsVisible = false;
                                    LoanAmountValidLabel.IsVisible = true;
                                    errors = true;
                                }
                                else
                                {
                                    SalesAmountValidLabel.Text = "Please enter a Sales Amount";
                                    SalesAmountValidLabel.IsVisible = false;
                                    LoanAmountValidLabel.Text = "Please enter a Loan Amount";
                                    LoanAmountValidLabel.IsVisible = false;
                                }
                            }

                            break;
                        case (int)SearchNeeds.PurchaseWithoutLoan:
                            //Sales is required
                            if (string.IsNullOrWhiteSpace(SalesAmountEntry.Text))
                            {
                                SalesAmountValidLabel.IsVisible = true;
                                LoanAmountValidLabel.IsVisible = false;
                                errors = true;
                            }
                            break;
                        case (int)SearchNeeds.ReRefi:
                            //Both Sales and Loan are required
                            if (string.IsNullOrWhiteSpace(SalesAmountEntry.Text) || string.IsNullOrWhiteSpace(LoanAmountEntry.Text))
                            {
                                SalesAmountValidLabel.IsVisible = true;
                                LoanAmountValidLabel.IsVisible = true;
                                errors = true;
                            }
                            else
                            {
                                // Loan Amount cannot be greater than Sales Amount

                                if (Convert.ToDecimal(LoanAmountEntry.Text) > Convert.ToDecimal(SalesAmountEntry.Text))
                                {
                                    LoanAmountValidLabel.Text = "Loan Amount cannot be greater than Sales Amount for Purchase with Loan Transactions.";

                                    SalesAmountValidLabel.IsVisible = false;
                                    LoanAmountValidLabel.IsVisible = true;
                                    errors = true;
                                }
                                else
                                {
                                    SalesAmountValidLabel.Text = "Please enter a Sales Amount";
                                    SalesAmountValidLabel.IsVisible = false;
                                    LoanAmountValidLabel.Text = "Please enter a Loan Amount";
                                    LoanAmountValidLabel.IsVisible = false;
                                }
                            }

                            break;
                        case (int)SearchNeeds.NonRefinance:
                            //Sales is required
                            if (string.IsNullOrWhiteSpace(SalesAmountEntry.Text))
                            {
                                SalesAmountValidLabel.IsVisible = true;
                                LoanAmountValidLabel.IsVisible = false;
                                errors = true;
                            }
                            else
                            {
                                SalesAmountValidLabel.IsVisible = false;
                                LoanAmountValidLabel.IsVisible = false;
                            }
                            break;
                        case (int)SearchNeeds.HomeEquity:
                            //Loan is required, plus OriginalAmount and UnpaidBalance when they are shown
                            if (string.IsNullOrWhiteSpace(LoanAmountEntry.Text) || (OriginalAmountEntry.IsVisible && string.IsNullOrWhiteSpace(OriginalAmountEntry.Text)) || (UnpaidBalanceEntry.IsVisible && string.IsNullOrWhiteSpace(UnpaidBalanceEntry.Text)))
                            {
                                RefiValidLabel.IsVisible = true;
                                RefiVAValidLabel.IsVisible = false;
                                RefiVAOriginalValidLabel.IsVisible = false;
                                errors = true;
                            }
                            else if (searchModelFromZip.StateID == 47 && int.Parse(OriginalAmountEntry.Text.Replace(",", "")) == 0 && int.Parse(UnpaidBalanceEntry.Text.Replace(",", "")) == 0)
                            {
                                RefiValidLabel.IsVisible = false;
                                RefiVAValidLabel.IsVisible = true;
                                RefiVAOriginalValidLabel.IsVisible = false;
                                errors = true;
                            }
                            else if (searchModelFromZip.StateID == 47 && int.Parse(OriginalAmountEntry.Text.Replace(",", "")) == 0 && int.Parse(UnpaidBalanceEntry.Text.Replace(",", "")) > 0)
                            {
                                RefiValidLabel.IsVisible = false;
                                RefiVAValidLabel.IsVisible = false;
                                RefiVAOriginalValidLabel.IsVisible = true;
                                errors = true;
                            }
                            else
                            {
                                SalesAmountValidLabel.IsVisible = false;
                                LoanAmountValidLabel.IsVisible = false;
                                RefiValidLabel.IsVisible = false;
                                RefiVAValidLabel.IsVisible = false;
                                RefiVAOriginalValidLabel.IsVisible = false;
                            }

                            break;
                        case (int)SearchNeeds.NewLenderOnly:
                            //Loan is required
                            if (string.IsNullOrWhiteSpace(LoanAmountEntry.Text))
                            {
                                SalesAmountValidLabel.IsVisible = false;
                                LoanAmountValidLabel.IsVisible = true;
                                errors = true;
                            }
                            else
                            {
                                SalesAmountValidLabel.IsVisible = false;
                                LoanAmountValidLabel.IsVisible = false;
                            }

                            break;
                    }
                }
                else
                {
                    SearchNeedsValidLabel.IsVisible = true;
                    errors = true;
                }

                // errors - need to stop here
                if (errors)
                {
                    await StopLoadingPage();
                    return;
                }

                if (string.IsNullOrWhiteSpace(SalesAmountEntry.Text))
                {
                    SalesAmountEntry.Text = "0";
                }
                if (string.IsNullOrWhiteSpace(LoanAmountEntry.Text))
                {
                    LoanAmountEntry.Text = "0";
                }
                if (string.IsNullOrWhiteSpace(OriginalAmountEntry.Text))
                {
                    OriginalAmountEntry.Text = "0";
                }
                if (string.IsNullOrWhiteSpace(UnpaidBalanceEntry.Text))
                {
                    UnpaidBalanceEntry.Text = "0";
                }
                if (string.IsNullOrWhiteSpace(ConsiderationAmountEntry.Text))
                {
                    ConsiderationAmountEntry.Text = "0";
                }

                var searchModel = searchModelFromZip;
                searchModel.LoanAmount = Convert.ToDecimal(LoanAmountEntry.Text);
                searchModel.SalesAmount = Convert.ToDecimal(SalesAmountEntry.Text);
                searchModel.SearchNeeds = searchNeed;
                searchModel.OwnersTitleInsurance = App.SetOwnersPremiumAlwaysAs || TitleInsuranceSwitch.IsToggled;
                searchModel.ResidenceType = residenceType;
                searchModel.OwnerOccupiedType = ownerOccupiedType;
                searchModel.OriginalAmount = Convert.ToDecimal(OriginalAmountEntry.Text);
                searchModel.UnpaidBalance = Convert.ToDecimal(UnpaidBalanceEntry.Text);
                searchModel.IsDeedRequired = DeedRequiredSwitch.IsToggled;
                searchModel.ConsiderationAmount = Convert.ToDecimal(ConsiderationAmountEntry.Text);
                searchModel.LoanType = LoanTypePicker.SelectedIndex > -1 ? App.loanTypes[LoanTypePicker.SelectedIndex].Value : (int)MortgageType.ConvARM;

                App.searchModel = searchModel;

                await LoadErnstQuestions();
            }
            catch (Exception)
            {
                await StopLoadingPage();
                await DisplayAlert("Message", "The search could not be completed. Please try again.", "OK");
            }
        }

        void SetStateTaxFields()
        {
            if (SearchNeedsPicker.SelectedIndex >= 0)
            {
				SearchNeedModel selectedItem = SearchNeedsPicker.ItemsSource.Cast<SearchNeedModel>().ToList()[SearchNeedsPicker.SelectedIndex];
                if (selectedItem != null && selectedItem.TitleProductTypeId == (int)SearchNeeds.HomeEquity)
                {
                    if (state != null && taxStates.Contains(state.Abbreviation))
                    {
                        OriginalAmountEntry.IsVisible = true;
                        UnpaidBalanceEntry.IsVisible = true;
                    }
                    else
                    {
                        OriginalAmountEntry.IsVisible = false;
                        UnpaidBalanceEntry.IsVisible = false;
                    }
                }
            }
        }
    }
}

/*
 * Builds the order-details page and gathers what is needed to move on to PeopleHelpingPage. The
 * constructor calls InitializeComponent to create the shared controls and then CreateDetailForm to
 * place them, so that order must hold. CreateCustomerDetailForms and CreateSellerDetailForms add
 * repeatable party forms, each kept in step across three collections. Continue validates the
 * street address remotely, checks the customer type and the party grids, and copies the results
 * into the shared App.searchModel before navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriRo.Pages;
using FenriRo.Pages.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using FenriRo.CustomControls;
using FenriRo.Models;

namespace FenriRo
{
    public class TimeToOrderPage : Pages.Base.BaseContentPage, ICalendarFunctions
    {
        /// <summary>
        /// Set on the first failed address check so that click stops and the message is shown.
        /// Nothing in this page resets it, so every later failed check in the same page instance
        /// carries on without stopping.
        /// </summary>
        private bool addressFailPromptOnce = false;
        
        private TCEntry addressEntry;
        private DatePicker closingDatePicker;
        private StackLayout sectionBuyerBorrowerLayout, sectionSellerLayout;
        private BottomNavLayout bottomNavLayout;
        private StackLayout validationLayout;
        private Label validationLabel;
        private ValidationLayout iAmValidation;
        private BindableRadioGroup radioGroup;
        private TCPicker preferredContactMethodPicker, bestTimePicker;
        private Image infoIcon;
        public const int fontSize = 14;
        private TCLabel preferLabel, bestTimeLabel;
        private Frame bestTimeFrame, preferredContactMethodFrame;
        /// <summary>
        /// Address entry background: white on iOS, light gray (240,240,240) on other platforms.
        /// </summary>
        private readonly Color entryBackground = Device.RuntimePlatform == Device.iOS ? Color.White : Color.FromRgb(240, 240, 240);
        TCLabel infoLabel, headerLabel;
        ValidationLayout validationMessage;

        /// <summary>
        /// Each buyer list and its label list change together in CreateCustomerDetailForms and its
        /// remove handler, and the seller lists do the same in CreateSellerDetailForms, so index i
        /// in a grid list matches index i in its label list.
        /// </summary>
        private readonly List<CustomerDetailsGrid> customerInfoList = new List<CustomerDetailsGrid>();
        private readonly List<CustomerDetailsGrid> sellerInfoList = new List<CustomerDetailsGrid>();
        private readonly List<Label> infoBuyerBorrowerList = new List<Label>();
        private readonly List<Label> infoSellerList = new List<Label>();
        ValidationLayout contactMethodValidation, contactTimeValidation;


        public TimeToOrderPage() : base(false, true, false)
        {
            NavigationBarView.Title = "time to order";
            InitializeComponent();
            // Registers this page as the target of CalendarHelper, so SetDate calls made through
            // it reach closingDatePicker.
            CalendarHelper.CalendarFunctions = this;
            Icon = ImageSource.FromFile("logo.png") as FileImageSource;

            //Background for whole page
            BackgroundColor = Color.FromRgb(245, 245, 245);

            //Binds it to the search model
            BindingContext = App.searchModel;

            //Initialize Details
            ScrollView infoLayout = CreateDetailForm();

            StackLayout holder = new StackLayout {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600
            };

            holder.Children.Add(infoLayout);
            holder.Children.Add(bottomNavLayout);
            // The holder is pinned at (0,0) and sized to the parent's full width and height. It
            // contains the scrolling form above the bottom navigation bar.
            MainLayout.Children.Add(holder, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

            Content = MasterLayout;
        }

        /// <summary>
        /// Creates the controls that CreateDetailForm later places, and wires the Back and Continue
        /// buttons. The info icon's tap toggles iAmValidation, which also shows the customer-type
        /// error. When hidden it is restyled black on transparent and shows help text, and when
        /// visible it is hidden.
        /// </summary>
        void InitializeComponent()
        {
            List<string> contactMethodItems = new List<string> { "Text","Email", "Call" };
            List<string> bestTimeItems = new List<string> { "Morning", "Afternoon", "Evening" };
            validationLabel = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, IsVisible = false };
            validationLayout = new StackLayout { Padding = 5, Orientation = StackOrientation.Vertical };
            bottomNavLayout = new BottomNavLayout();
            validationMessage = new ValidationLayout("Correct the above errors to continue", false);
            iAmValidation = new ValidationLayout("Please choose a customer type", false);
            contactMethodValidation = new ValidationLayout("Please choose a contact method", false);
            contactTimeValidation = new ValidationLayout("Please choose a contact time", false);
            radioGroup = new BindableRadioGroup();
            preferredContactMethodPicker = new TCPicker
            {
                Title = "SELECT",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.Black,
                FontSize = App.PickerFontSize
            };
            bestTimePicker = new TCPicker
            {
                Title = "SELECT",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.Black,
                FontSize = App.PickerFontSize
            };
            preferredContactMethodFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Black,
                Padding = 1
            };
            bestTimeFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Black,
                Padding = 1
            };
            headerLabel = new TCLabel
            {
                Text = "WE NEED TO KNOW",
                TextColor = Color.Black,
                FontSize = App.LabelFontSize
            };

            infoLabel = new TCLabel
            {
                Text = "I AM A*",
                FontAttributes = FontAttributes.None,
                TextColor = Color.Black,
                FontSize = App.LabelFontSize
            };
            preferLabel = new TCLabel
            {
                TextColor = Color.Black,
                FontSize = App.LabelFontSize,
                Text = "I prefer to be contacted:*"
            };
            bestTimeLabel = new TCLabel
            {
                TextColor = Color.Black,
                FontSize = App.LabelFontSize,
                Text = "The best time to reach me is:*"
            };
            infoIcon = new Image { Source = "info", WidthRequest = 20, HeightRequest = 20 };
            preferredContactMethodPicker.ItemsSource = contactMethodItems;
            bestTimePicker.ItemsSource = bestTimeItems;
            validationLabel.FontSize = fontSize;
            
            // listeners
            bottomNavLayout.BackButton.Clicked += BackButton_Clicked;
            bottomNavLayout.ContinueButton.Clicked += ContinueButton_Clicked;
            preferredContactMethodFrame.Content = preferredContactMethodPicker;
            bestTimeFrame.Content = bestTimePicker;
            infoIcon.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                NumberOfTapsRequired = 1,
                Command = new Command(x => {

                    if(iAmValidation.IsVisible)
                    {
                        iAmValidation.Hide();
                    }
                    else
                    {
                        iAmValidation.BackgroundColor = Color.Transparent;
                        iAmValidation.TextColor = Color.Black;
                        iAmValidation.Text = "If you have additional parties you would like to inform of your selection of a title company, please enter their information here.";
                        iAmValidation.Show();
                    }
                })
            });
        }

        /// <summary>
        /// Steps run in order: address check, customer type, party grids, and then navigation. Both
        /// the customer-type and grid checks run even after the other fails, so every error shows
        /// in one pass.
        /// </summary>
        async void ContinueButton_Clicked(object sender, EventArgs e)
        {
            // address check
            string street = addressEntry.Text;
            // Empty or whitespace input stops here without starting the loading page or calling
            // the validation service.
            if (string.IsNullOrWhiteSpace(street))
            {
                validationLayout.BackgroundColor = UIConstants.FailBackgroundRed;
                validationLabel.TextColor = UIConstants.FailTextRed;
                validationLabel.Text = "Please enter an address";
                validationLabel.IsVisible = true;
                return;
            }

            // The loading page covers only the remote address check and is stopped before any
            // result is shown.
            await StartLoadingPage();

            AddressJsonPayLoad returnPayload = await OrderControl.ValidateAddress(street, App.searchModel.CityName, App.searchModel.StateName, App.searchModel.ZipCode);

            await StopLoadingPage();

            // A failure needs a non-null Payload with a non-blank error. A null Payload, or a
            // blank error, takes the success branch.
            if (returnPayload.Payload != null && !string.IsNullOrWhiteSpace(returnPayload.Payload.error))
            {
                validationLayout.BackgroundColor = UIConstants.FailBackgroundRed;
                validationLabel.TextColor = UIConstants.FailTextRed;
                validationLabel.Text = "We cannot verify your address. Hit Continue to proceed.";
                validationLabel.IsVisible = true;
                App.IsAddressValidated = false;

                // On the first failure the click ends here so the user sees the message. Pressing
                // Continue again passes this check and proceeds with App.IsAddressValidated still
                // false.
                if (!addressFailPromptOnce)
                {
                    addressFailPromptOnce = true;
                    return;
                }
            }
            else
            {
                validationLayout.BackgroundColor = UIConstants.SuccessBackgroundGreen;
                validationLabel.TextColor = UIConstants.SuccessTextGreen;
                validationLabel.Text = "Your property has been validated!";
                validationLabel.IsVisible = true;
                App.searchModel.ConsumerStreetAddress = street;
                App.IsAddressValidated = true;
            }

            bool canContinue = true;

            // validation check
            CustomRadioButton selectedButton = radioGroup.rads.Where(x => x.Checked).FirstOrDefault();
            // When no radio button is checked, the error is set but the grid checks still run, so
            // their errors appear together.
            if (selectedButton == null)
            {
                iAmValidation.SetFailure("Please choose a customer type");
                iAmValidation.Show();
                canContinue = false;
            }
            else
            {
                // The stored order type is the button's PrimaryId plus one. For example, PrimaryId
                // 0 becomes ConsumerOrderTypeId 1. The pre-increment changes only the local copy.
                int buyerBorrowerId = selectedButton.PrimaryId;
                App.searchModel.ConsumerOrderTypeId = ++buyerBorrowerId;
                iAmValidation.Hide();
            }
            // The closing date and address are written to the shared model before the grids are
            // checked, so they are saved even when validation fails.
            App.searchModel.ClosingDate = closingDatePicker.Date;
            App.searchModel.ConsumerStreetAddress = addressEntry.Text;

            int i = 0;
            // && binds tighter than ||, so this reads as (seller page and seller grids invalid) or
            // (other page and customer grids invalid). Only the grids for the page's own party
            // type are validated.
            if (App.searchModel.ActualPage == "SELLER" && !ValidateGrids(sellerInfoList) || App.searchModel.ActualPage != "SELLER" && !ValidateGrids(customerInfoList))
            {
                canContinue = false;
            }
            else
            {
                // ToList runs each Select right away, so the shared counter i numbers the buyers
                // first and then continues into the sellers. For example, two buyers get ordinals
                // 0 and 1, and a single seller then gets 2.
                App.searchModel.OrderBuyers = customerInfoList.Select(x => new ConsumerOrderBuyerModel
                {
                    BuyerOrdinal = (byte)i++,
                    FirstName = x.FirstNameEntry.Text,
                    LastName = x.LastNameEntry.Text,
                    Phone = x.PhoneEntry.Text,
                    Email = x.EmailEntry.Text
                }).ToList();

                App.searchModel.OrderSellers = sellerInfoList.Select(x => new ConsumerOrderSellerModel
                {
                    SellerOrdinal = (byte)i++,
                    FirstName = x.FirstNameEntry.Text,
                    LastName = x.LastNameEntry.Text,
                    Phone = x.PhoneEntry.Text,
                    Email = x.EmailEntry.Text
                }).ToList();
            }
            
            // Navigation happens only when every check above passed. Otherwise the summary message
            // under the form is shown.
            if (canContinue)
            {
                // Whether the other parties option was chosen is read from the last radio button:
                // index 3 when the group has four options, and index 2 for any other count. This
                // needs at least three options, or the index throws.
                bool isOther = radioGroup.rads.Count == 4 ? radioGroup.rads[3].Checked : radioGroup.rads[2].Checked;
                await Navigation.PushAsync(new PeopleHelpingPage(isOther));

                // remove validation message
                validationMessage.Hide();
            }
            else
                validationMessage.Show();
        }

        /// <summary>
        /// Returns to the previous page without saving anything from this form.
        /// </summary>
        async void BackButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Called through CalendarHelper once this page is registered in the constructor. It needs
        /// CreateDetailForm to have created closingDatePicker already.
        /// </summary>
        public void SetDate(DateTime date)
        {
            closingDatePicker.Date = date;
        }

        /// <summary>
        /// Builds the scrollable body. It reads fields that InitializeComponent filled, so it must
        /// be called after it. The party sections it adds depend on ActualPage and BuyerBorrower.
        /// </summary>
        public ScrollView CreateDetailForm()
        {
           // validationLayout holds only this label. It is added to propertyLayout below, so the
           // address messages appear above the property title.
           validationLayout.Children.Add(validationLabel);          

            ScrollView scrollView = new ScrollView() { };

            StackLayout mainStackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            StackLayout headerTitleLayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 5 };
            headerTitleLayout.Children.Add(headerLabel);

            // The radio options come from the values of a RadioGroupViewModel built with false.
            // Continue reads the checked button and its index from radioGroup.rads.
            RadioGroupViewModel rgvm = new RadioGroupViewModel(false);
            radioGroup.ItemsSource = rgvm.MyList.Values;

            TCLabel closingDateLabel = new TCLabel
            {
                Text = "CLOSING DATE:",
                FontAttributes = FontAttributes.None,
                FontSize = fontSize,
                TextColor = Color.Black
            };

            closingDatePicker = new DatePicker();
            // A stored date later than today is restored into the picker. Otherwise the earliest
            // selectable date is set to two days from now, with no date restored.
            if(App.searchModel.ClosingDate > DateTime.Today)
            {
                closingDatePicker.Date = App.searchModel.ClosingDate;
            }
            else
            {
                closingDatePicker.MinimumDate = DateTime.Now.AddDays(2);
            }

            RelativeLayout rl = new RelativeLayout
            {
                Padding = new Thickness(8, 10, 8, 8),
                BackgroundColor = Color.White
            };
            // The label, radio group and trailing stack are laid out top to bottom, each 10 units
            // below the previous one. The group and the stack are both 20 narrower than the
            // parent.
            rl.Children.Add(infoLabel, Constraint.Constant(10), Constraint.Constant(10));
            rl.Children.Add(radioGroup,
                Constraint.Constant(10),
                Constraint.RelativeToView(infoLabel, (parent, sibling) => sibling.Y + sibling.Height + 10),
                Constraint.RelativeToParent(p => p.Width - 20)
                );
            // The info icon is 15 by 15, placed 45 units left of the radio group's right edge and
            // 18 units above its bottom. This puts it over the lower right of the options.
            rl.Children.Add(infoIcon,
                Constraint.RelativeToView(radioGroup, (parent, sibling) => sibling.X + sibling.Width - 45),
                Constraint.RelativeToView(radioGroup, (parent, sibling) => sibling.Y + sibling.Height - 18),
                Constraint.Constant(15), Constraint.Constant(15));
           rl.Children.Add(new StackLayout
           {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    iAmValidation,
                    closingDateLabel,
                    closingDatePicker
                }
            }, Constraint.Constant(10),
                Constraint.RelativeToView(radioGroup, (parent, sibling) => sibling.Y + sibling.Height + 10),
                Constraint.RelativeToParent(p => p.Width - 20));
            
            
            TCLabel subjectPropertyTitle = new TCLabel
            {
                Text = "PROPERTY DETAILS*",
                FontAttributes = FontAttributes.None,
                FontSize = fontSize,
                TextColor = Color.Black
            };
            addressEntry = new TCEntry
            {
                Placeholder = "Enter an address...",
                Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence),
                TextColor = Color.Black,
                BackgroundColor = entryBackground,
                HintColor = UIConstants.HintColor
            };
            Frame addressFrame = new Frame
            {
                HeightRequest = 25,
                Padding = 1,
                BorderColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = addressEntry
            };
            // A previously saved street address is shown again, so returning to this page keeps
            // it.
            if (!string.IsNullOrWhiteSpace(App.searchModel.ConsumerStreetAddress))
            {
                addressEntry.Text = App.searchModel.ConsumerStreetAddress;
            }

            TCLabel cityStateZipLabel = new TCLabel
            {
                Text = "Loading...",
                FontSize = fontSize,
                TextColor = Color.Black
            };
            // The text comes from CityStateZip on the page's BindingContext, which is
            // App.searchModel.
            cityStateZipLabel.SetBinding(Label.TextProperty, "CityStateZip");

            StackLayout propertyLayout = new StackLayout();

            // The two branches differ only in the address control. Android adds the entry wrapped
            // in a bordered Frame, and other platforms add the bare entry.
            if (Device.RuntimePlatform == Device.Android)
            {
                propertyLayout = new StackLayout { Orientation = StackOrientation.Vertical };
                propertyLayout.Padding = new Thickness(8, 10, 8, 8);
                propertyLayout.BackgroundColor = Color.White;
                propertyLayout.Children.Add(validationLayout);
                propertyLayout.Children.Add(subjectPropertyTitle);
                propertyLayout.Children.Add(addressFrame);
                propertyLayout.Children.Add(cityStateZipLabel);
            }
            else
            {
                propertyLayout = new StackLayout { Orientation = StackOrientation.Vertical };
                propertyLayout.Padding = new Thickness(8, 10, 8, 8);
                propertyLayout.BackgroundColor = Color.White;
                propertyLayout.Children.Add(validationLayout);
                propertyLayout.Children.Add(subjectPropertyTitle);
                propertyLayout.Children.Add(addressEntry);
                propertyLayout.Children.Add(cityStateZipLabel);
            }


            TCLabel buyerTitle = new TCLabel()
            {
                Text = App.searchModel.BuyerBorrower + " DETAILS",
                FontSize = fontSize,
                FontAttributes = FontAttributes.None,
                TextColor = Color.Black,
            };

            TCLabel sellerTitle = new TCLabel()
            {
                Text = "SELLER DETAILS",
                FontSize = fontSize,
                FontAttributes = FontAttributes.None,
                TextColor = Color.Black,
            };

            StackLayout buyerTitleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            buyerTitleLayout.Children.Add(buyerTitle);


            sectionBuyerBorrowerLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            sectionBuyerBorrowerLayout.Padding = new Thickness(8, 10, 8, 8);
            sectionBuyerBorrowerLayout.BackgroundColor = Color.White;
            sectionBuyerBorrowerLayout.Children.Add(buyerTitleLayout);

            StackLayout sellerTitleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            sellerTitleLayout.Children.Add(sellerTitle);


            sectionSellerLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            sectionSellerLayout.Padding = new Thickness(8, 10, 8, 8);
            sectionSellerLayout.BackgroundColor = Color.White;
            sectionSellerLayout.Children.Add(sellerTitleLayout);

            //buyer
            TCButton addBuyerButton = new TCButton("+ ADD MORE " + App.searchModel.BuyerBorrower + "(S)", UIConstants.PrimaryColor, false)
            {
                TextColor = UIConstants.PrimaryColorText,
            };

            // Each press appends another removable buyer form to the buyer section.
            addBuyerButton.Clicked += (sender, e) =>
            {
                CreateCustomerDetailForms(false);
            };
            //seller
            TCButton addSellerButton = new TCButton("+ ADD MORE SELLER(S)", UIConstants.PrimaryColor, false)
            {
                TextColor = UIConstants.PrimaryColorText,
            };

            addSellerButton.Clicked += (sender, e) =>
            {
                CreateSellerDetailForms(false);
            };

            StackLayout prefContactPickerStackLayout = new StackLayout();

            // iOS adds the pickers directly, and Android adds them inside their bordered frames.
            // On any other platform this stack stays empty, so no contact pickers are shown.
            if (Device.RuntimePlatform == Device.iOS)
            {
                prefContactPickerStackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
                prefContactPickerStackLayout.Children.Add(preferLabel);
                prefContactPickerStackLayout.Children.Add(preferredContactMethodPicker);
                prefContactPickerStackLayout.Children.Add(contactMethodValidation);
                prefContactPickerStackLayout.Children.Add(bestTimeLabel);
                prefContactPickerStackLayout.Children.Add(bestTimePicker);
                prefContactPickerStackLayout.Children.Add(contactTimeValidation);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                prefContactPickerStackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
                prefContactPickerStackLayout.Children.Add(preferLabel);
                prefContactPickerStackLayout.Children.Add(preferredContactMethodFrame);
                prefContactPickerStackLayout.Children.Add(contactMethodValidation);
                prefContactPickerStackLayout.Children.Add(bestTimeLabel);
                prefContactPickerStackLayout.Children.Add(bestTimeFrame);
                prefContactPickerStackLayout.Children.Add(contactTimeValidation);
            }

            StackLayout prefContactMethod = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(8, 10, 8, 8),
                BackgroundColor = Color.White,
                Children =
                {
                    prefContactPickerStackLayout
                }
            };


            mainStackLayout.Children.Add(headerTitleLayout);
            mainStackLayout.Children.Add(rl);
            mainStackLayout.Children.Add(propertyLayout);

            // On a non-seller page the buyer section gets a first form that cannot be removed. The
            // seller section is added only when BuyerBorrower is not "BORROWER", and it starts
            // without forms. On the seller page the order is reversed, and the buyer section
            // starts empty.
            if (App.searchModel.ActualPage != "SELLER")
            {
                CreateCustomerDetailForms(true);
                mainStackLayout.Children.Add(sectionBuyerBorrowerLayout);
                mainStackLayout.Children.Add(addBuyerButton);
                if (App.searchModel.BuyerBorrower != "BORROWER")
                {
                    mainStackLayout.Children.Add(sectionSellerLayout);
                    mainStackLayout.Children.Add(addSellerButton);
                }
            }
            else
            {
                CreateSellerDetailForms(true);
                mainStackLayout.Children.Add(sectionSellerLayout);
                mainStackLayout.Children.Add(addSellerButton);
                mainStackLayout.Children.Add(sectionBuyerBorrowerLayout);
                mainStackLayout.Children.Add(addBuyerButton);
            }

            mainStackLayout.Children.Add(validationMessage);

            // iOS gets a larger top padding of 25, and other platforms get 10 on every side.
            mainStackLayout.Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10, 25, 10, 10) : new Thickness(10);
            scrollView.Padding = new Thickness(0, 0, 0, 20);
            scrollView.BackgroundColor = UIConstants.PrimaryBackgroundHintColor;

            scrollView.Content = mainStackLayout;
            return scrollView;
        }


        /// <summary>
        /// Every grid's ValidateGrid runs, even after one has failed, rather than stopping at the
        /// first failure. An empty list returns true.
        /// </summary>
        public bool ValidateGrids(List<CustomerDetailsGrid> grids)
        {
            bool success = true;
            foreach(CustomerDetailsGrid grid in grids)
            {
                if (!grid.ValidateGrid())
                    success = false;
            }
            return success;
        }

        /// <summary>
        /// Adds one buyer form: a header row with a number label and a Remove button, above a
        /// CustomerDetailsGrid. The label and grid go into the parallel lists, and the whole block
        /// goes into sectionBuyerBorrowerLayout.
        /// </summary>
        public void CreateCustomerDetailForms(bool first = false)
        {
            TCLabel buyerBorrowerLabel = new TCLabel()
            {
                Text = App.searchModel.BuyerBorrower,
                FontSize = fontSize,
                TextColor = UIConstants.TextColorDark,
                FontAttributes = FontAttributes.None,
            };
            Button removeButton = new Button
            {
                BackgroundColor = Color.White,
                BorderColor = UIConstants.ThirdColor,
                BorderWidth = 1,
                TextColor = UIConstants.ThirdColor,
                FontSize = 12,
                Text = "Remove",
                HeightRequest = 30,
                WidthRequest = 80
            };
            // The first form's Remove button is hidden, so the form created with the section
            // always stays.
            if (first)
            {
                removeButton.IsVisible = false;
            }
            removeButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            // The infoLabel field is reassigned to each new form's label, so after this runs the
            // field refers to the newest label. The I AM A label already placed in the radio
            // layout is not affected.
            infoLabel = new TCLabel()
            {
                FontSize = fontSize,
                TextColor = UIConstants.TextColorDark,
                FontAttributes = FontAttributes.None,
            };
            infoBuyerBorrowerList.Add(infoLabel);
            Label formInfoLabel = infoLabel;
            StackLayout topLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            topLayout.Children.Add(buyerBorrowerLabel);
            topLayout.Children.Add(infoBuyerBorrowerList.LastOrDefault());
            topLayout.Children.Add(removeButton);
            // The grid's flag is true when the page is not the seller page, meaning buyers are
            // then the primary party.
            bool isCustomer = (App.searchModel.ActualPage != "SELLER");
            CustomerDetailsGrid grid = new CustomerDetailsGrid(isCustomer);
            customerInfoList.Add(grid);
            StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical };
            layout.Children.Add(topLayout);
            layout.Children.Add(customerInfoList.LastOrDefault());
            // The handler captures this form's own layout, label and grid. It removes all three
            // and then renumbers the remaining labels.
            removeButton.Clicked += (sender, e) =>
            {
                sectionBuyerBorrowerLayout.Children.Remove(layout);
                infoBuyerBorrowerList.Remove(formInfoLabel);
                customerInfoList.Remove(grid);
                SetInfoLabelNumbers(infoBuyerBorrowerList);
            };
            // Numbers every label, including the new one, by its position in the list.
            SetInfoLabelNumbers(infoBuyerBorrowerList);
            sectionBuyerBorrowerLayout.Children.Add(layout);
        }

        /// <summary>
        /// Works the same way as CreateCustomerDetailForms but for sellers, using the seller
        /// section and the seller lists.
        /// </summary>
        public void CreateSellerDetailForms(bool first = false)
        {
            TCLabel sellerLabel = new TCLabel()
            {
                FontSize = fontSize,
                Text = "SELLER",
                TextColor = UIConstants.TextColorDark,
                FontAttributes = FontAttributes.None,
            };
            Button removeButton = new Button
            {
                BackgroundColor = Color.White,
                BorderColor = UIConstants.ThirdColor,
                BorderWidth = 1,
                TextColor = UIConstants.ThirdColor,
                FontSize = 12,
                Text = "Remove",
                HeightRequest = 30,
                WidthRequest = 80
            };
            if (first)
            {
                removeButton.IsVisible = false;
            }
            removeButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            infoLabel = new TCLabel()
            {
                FontSize = fontSize,
                TextColor = UIConstants.TextColorDark,
                FontAttributes = FontAttributes.None,
            };
            infoSellerList.Add(infoLabel);
            Label formInfoLabel = infoLabel;
            StackLayout topLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            topLayout.Children.Add(sellerLabel);
            topLayout.Children.Add(infoSellerList.LastOrDefault());
            topLayout.Children.Add(removeButton);
            // The inverse of the buyer form: sellers are the primary party only on the seller
            // page.
            bool isCustomer = (App.searchModel.ActualPage == "SELLER");
            CustomerDetailsGrid grid = new CustomerDetailsGrid(isCustomer);
            sellerInfoList.Add(grid);
            StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical };
            layout.Children.Add(topLayout);
            layout.Children.Add(sellerInfoList.LastOrDefault());

            removeButton.Clicked += (sender, e) =>
            {
                sectionSellerLayout.Children.Remove(layout);
                infoSellerList.Remove(formInfoLabel);
                sellerInfoList.Remove(grid);
                SetInfoLabelNumbers(infoSellerList);
            };
            SetInfoLabelNumbers(infoSellerList);
            sectionSellerLayout.Children.Add(layout);
        }

        /// <summary>
        /// Labels are numbered from 1 by list position. For example, with three forms, removing the
        /// second relabels the others as "1 Information" and "2 Information". The text color is
        /// reset on every label.
        /// </summary>
        public void SetInfoLabelNumbers(List<Label> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Text = (i + 1).ToString() + " Information";
                list[i].TextColor = UIConstants.TextColorDark;
            }
        }
    }
}

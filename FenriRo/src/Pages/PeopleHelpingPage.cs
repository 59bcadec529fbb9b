/*
 * Collects contact details for a lender, a realtor and an optional other party, plus special
 * instructions, on a scrolling page with collapsible sections, then stores them on App and moves
 * on to DoubleCheckPage. The constructor first builds the hidden error layouts and the three
 * section containers, then calls CreateAFewMoreThingsForm, which calls the three grid builders.
 * Those builders create the entry controls and place the shared error layouts into their grid
 * rows. ContinueButton_Clicked copies every entry's Text into App.Lender, App.Realtor and
 * App.OtherInstructions, then requires one section's five fields to be non-blank, depending on
 * App.searchModel.ConsumerOrderTypeId. The Continue button starts disabled and is enabled by the
 * terms radio group.
 */
using Newtonsoft.Json;
using System;
using Rg.Plugins.Popup.Services;
using FenriRo.CustomControls;
using FenriRo.Models;
using FenriRo.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo.Pages
{
    /// <summary>
    /// The button handlers read entry fields that the grid builders assign during construction, so
    /// the constructor must finish before any of them can run.
    /// </summary>
    public class PeopleHelpingPage : Pages.Base.BaseContentPage
    {
        /// <summary>
        /// Used only by the terms text and the Terms and Conditions button; the entries and error
        /// labels size their text elsewhere.
        /// </summary>
        const int fontSize = 14;

        /// <summary>
        /// Set to black and white at the top of the constructor, before CreateAFewMoreThingsForm
        /// runs. The grid builders copy them into every entry, so moving that call above these
        /// assignments would build entries before the colours are set.
        /// </summary>
        readonly Color textColor;
        readonly Color entryBackground;
        /// <summary>
        /// Holds the Back and Continue buttons. The constructor wires both handlers, and the terms
        /// radio group in CreateAFewMoreThingsForm turns Continue's IsEnabled on and off.
        /// </summary>
        readonly BottomNavLayout bottomNavLayout;

        /// <summary>
        /// The entry fields are not readonly because the grid builders assign them, not the
        /// constructor. They stay null until CreateLenderGrid, CreateRealtorGrid and
        /// CreateOtherGrid have run, and each call replaces them with new controls.
        /// </summary>
        TCEntry lenderCompanyNameEntry;
        TCEntry lenderFirstNameEntry;
        TCEntry lenderLastNameEntry;
        TCEntry lenderEmailEntry;
        /// <summary>
        /// A masked control is used for the phone. ContinueButton_Clicked only checks that its Text
        /// is not blank, not that the number is complete.
        /// </summary>
        Xamarin.Forms.MaskedEntry.MaskedEntry lenderPhoneEntry;

        TCEntry realtorCompanyNameEntry;
        TCEntry realtorFirstNameEntry;
        TCEntry realtorLastNameEntry;
        TCEntry realtorEmailEntry;
        Xamarin.Forms.MaskedEntry.MaskedEntry realtorPhoneEntry;


        /// <summary>
        /// The other-section entries are created even when that section is not shown, because
        /// ContinueButton_Clicked reads all of them unconditionally.
        /// </summary>
        TCEntry otherCompanyNameEntry;
        TCEntry otherFirstNameEntry;
        TCEntry otherLastNameEntry;
        TCEntry otherEmailEntry;
        Xamarin.Forms.MaskedEntry.MaskedEntry otherPhoneEntry;

        /// <summary>
        /// Each LabelLayout is a red box, hidden at start, that holds one message label. It sits in
        /// the grid row below its entry, and ContinueButton_Clicked shows or hides it to report
        /// that field.
        /// </summary>
        readonly StackLayout lenderCompanyNameLabelLayout;
        readonly StackLayout lenderFirstNameLabelLayout;
        readonly StackLayout lenderLastNameLabelLayout;
        readonly StackLayout lenderEmailLabelLayout;
        readonly StackLayout lenderPhoneLabelLayout;
        /// <summary>
        /// The message texts never change after construction; only the visibility of their parent
        /// layouts changes.
        /// </summary>
        readonly TCLabel lenderCompanyNameLabelValid;
        readonly TCLabel lenderFirstNameLabelValid;
        readonly TCLabel lenderLastNameLabelValid;
        readonly TCLabel lenderEmailLabelValid;
        readonly TCLabel lenderPhoneLabelValid;

        readonly StackLayout realtorCompanyNameLabelLayout;
        readonly StackLayout realtorFirstNameLabelLayout;
        readonly StackLayout realtorLastNameLabelLayout;
        readonly StackLayout realtorEmailLabelLayout;
        readonly StackLayout realtorPhoneLabelLayout;
        readonly TCLabel realtorCompanyNameLabelValid;
        readonly TCLabel realtorFirstNameLabelValid;
        readonly TCLabel realtorLastNameLabelValid;
        readonly TCLabel realtorEmailLabelValid;
        readonly TCLabel realtorPhoneLabelValid;

        /// <summary>
        /// These other-section error layouts are not readonly, unlike the lender and realtor ones,
        /// but the constructor is the only place that assigns them.
        /// </summary>
        StackLayout otherCompanyNameLabelLayout;
        StackLayout otherFirstNameLabelLayout;
        StackLayout otherLastNameLabelLayout;
        StackLayout otherEmailLabelLayout;
        StackLayout otherPhoneLabelLayout;
        readonly TCLabel otherCompanyNameLabelValid;
        readonly TCLabel otherFirstNameLabelValid;
        readonly TCLabel otherLastNameLabelValid;
        readonly TCLabel otherEmailLabelValid;
        readonly TCLabel otherPhoneLabelValid;

        /// <summary>
        /// Declared as Editor and assigned a TCEditor in CreateOtherGrid. Its Text becomes
        /// OtherInstructions.SpecialInstructions and is never validated.
        /// </summary>
        Editor otherInstructionsEntry;

        /// <summary>
        /// These collapsible section containers start hidden and are shifted up 10 units to sit
        /// against their header bars. The header buttons toggle them, and a failed validation
        /// forces the failing section open.
        /// </summary>
        readonly StackLayout lenderLayout;
        readonly StackLayout realtorLayout;
        readonly StackLayout otherLayout;
        
        /// <summary>
        /// isOther only controls whether the "Other Information" header and section are added to
        /// the page. The other-section entries are created either way, so ContinueButton_Clicked
        /// can always read them.
        /// </summary>
        public PeopleHelpingPage(bool isOther) : base(false, true, false)
        {
            // These must be set before CreateAFewMoreThingsForm further down, since the grid
            // builders read them when creating each entry.
            textColor = Color.Black;
            entryBackground = Color.White;

            // Created before CreateAFewMoreThingsForm, whose radio handler toggles its Continue
            // button. It is then placed under the scroll view in topLayout.
            bottomNavLayout = new BottomNavLayout();

            // All fifteen error layouts share the same setup: hidden, vertically centred, red
            // background and padding 5. Each one gets a single message label added further down.
            lenderCompanyNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            lenderFirstNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            lenderLastNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            lenderEmailLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };


            lenderPhoneLabelLayout = new StackLayout() 
            { 
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            // Unlike the other message labels, this one sets its own red background; the rest show
            // the parent layout's red through their transparent background.
            lenderCompanyNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "Company Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = UIConstants.FailBackgroundRed
            };

            lenderFirstNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "First Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            lenderLastNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "Last Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            lenderEmailLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed, 
                Text = "Email Address is required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            lenderPhoneLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed, 
                Text = "Phone is required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // The realtor error layouts repeat the lender setup. CreateRealtorGrid places them at
            // rows 1, 3, 5, 7 and 9, under their entries.
            realtorCompanyNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            realtorFirstNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            realtorLastNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            realtorEmailLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };


            realtorPhoneLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            // The realtor messages use the same wording as the lender ones, so the section a
            // message belongs to is shown only by the container it opens in.
            realtorCompanyNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "Company Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            realtorFirstNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "First Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            realtorLastNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "Last Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            realtorEmailLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed, 
                Text = "Email Address is required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            realtorPhoneLabelValid = new TCLabel() 
            { 
                TextColor = UIConstants.FailTextRed, 
                Text = "Phone is required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // The other-section error layouts have the same settings. CreateOtherGrid puts them
            // below their entries, just as the lender and realtor grids do.
            otherCompanyNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            otherFirstNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            otherLastNameLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            otherEmailLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };


            otherPhoneLabelLayout = new StackLayout()
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = UIConstants.FailBackgroundRed,
                Padding = 5
            };

            // These other-section messages appear only when the order type is 4, which is the only
            // case in which those fields are checked.
            otherCompanyNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "Company Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            otherFirstNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "First Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            otherLastNameLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed,
                Text = "Last Name is Required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            otherEmailLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed, 
                Text = "Email Address is required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            otherPhoneLabelValid = new TCLabel()
            {
                TextColor = UIConstants.FailTextRed, 
                Text = "Phone is required.",
                FontSize = App.LabelFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };

            BackgroundColor = Color.White;

            // Light purple containers with padding 5 that will each hold one grid. They begin
            // collapsed, so a user sees only the header bars until they tap one or validation
            // opens it.
            lenderLayout = new StackLayout()
            {
                IsVisible = false,
                BackgroundColor = UIConstants.LightPurple,
                Padding = new Thickness(5,5,5,5),
                TranslationY = -10
            };

            realtorLayout = new StackLayout()
            {
                IsVisible = false,
                BackgroundColor = UIConstants.LightPurple,
                Padding = new Thickness(5, 5, 5, 5),
                TranslationY = -10
            };

            otherLayout = new StackLayout()
            {
                IsVisible = false,
                BackgroundColor = UIConstants.LightPurple,
                Padding = new Thickness(5, 5, 5, 5),
                TranslationY = -10
            };

            // The title text is shown through the base page's NavigationBarView.
            NavigationBarView.Title = "people helping you";

            // Continue stays disabled until the terms radio group reports a value of zero or more,
            // so ContinueButton_Clicked cannot run before a choice is made.
            bottomNavLayout.ContinueButton.IsEnabled = false;
            bottomNavLayout.BackButton.Clicked += BackButton_Clicked;

            bottomNavLayout.ContinueButton.Clicked += ContinueButton_Clicked;
            // Each message label goes into its layout before the grids are built. Toggling one
            // layout's IsVisible therefore shows or hides its red box and message together.
            lenderCompanyNameLabelLayout.Children.Add(lenderCompanyNameLabelValid);
            lenderFirstNameLabelLayout.Children.Add(lenderFirstNameLabelValid);
            lenderLastNameLabelLayout.Children.Add(lenderLastNameLabelValid);
            lenderEmailLabelLayout.Children.Add(lenderEmailLabelValid);
            lenderPhoneLabelLayout.Children.Add(lenderPhoneLabelValid);

            realtorCompanyNameLabelLayout.Children.Add(realtorCompanyNameLabelValid);
            realtorFirstNameLabelLayout.Children.Add(realtorFirstNameLabelValid);
            realtorLastNameLabelLayout.Children.Add(realtorLastNameLabelValid);
            realtorEmailLabelLayout.Children.Add(realtorEmailLabelValid);
            realtorPhoneLabelLayout.Children.Add(realtorPhoneLabelValid);

            otherCompanyNameLabelLayout.Children.Add(otherCompanyNameLabelValid);
            otherFirstNameLabelLayout.Children.Add(otherFirstNameLabelValid);
            otherLastNameLabelLayout.Children.Add(otherLastNameLabelValid);
            otherEmailLabelLayout.Children.Add(otherEmailLabelValid);
            otherPhoneLabelLayout.Children.Add(otherPhoneLabelValid);
            // This call must come after the error layouts and the three section layouts are
            // created. The form adds grids to lenderLayout, realtorLayout and otherLayout, and the
            // grid builders insert the error layouts into their rows.
            var scrollView = CreateAFewMoreThingsForm(isOther);

            // Centres the content at a requested width of 600, with the scroll view above the
            // Back/Continue bar. The bar is outside the scroll view, so it does not scroll away.
            var topLayout = new StackLayout
            {
                HorizontalOptions=LayoutOptions.CenterAndExpand,
                WidthRequest=600,
                Children =
                {
                    scrollView,
                    bottomNavLayout
                }
            };

            // Pins topLayout at the origin and stretches it to the parent's full width and height
            // through relative constraints.
            MainLayout.Children.Add(topLayout, Constraint.Constant(0),
                Constraint.Constant(0),Constraint.RelativeToParent((p) => p.Width),
                Constraint.RelativeToParent((p) => p.Height));

            // Content is set to the base page's MasterLayout, not to topLayout directly.
            Content = MasterLayout;
        }

        /// <summary>
        /// Saves all three sections to App first, then validates at most one section, chosen by
        /// ConsumerOrderTypeId. It navigates only when that section passes or when no section
        /// applies.
        /// </summary>
        private void ContinueButton_Clicked(object sender, EventArgs e)
        {
            // The models are written before any check, so App keeps the typed values even when a
            // check below fails and the method returns early. An untouched entry contributes
            // whatever its Text holds, which may be null or empty.
            App.Lender = new LenderModel()
            {
                CompanyName = lenderCompanyNameEntry.Text,
                FirstName = lenderFirstNameEntry.Text,
                LastName = lenderLastNameEntry.Text,
                EmailAddress = lenderEmailEntry.Text,
                Phone = lenderPhoneEntry.Text
            };

            App.Realtor = new RealtorModel()
            {
                CompanyName = realtorCompanyNameEntry.Text,
                FirstName = realtorFirstNameEntry.Text,
                LastName = realtorLastNameEntry.Text,
                EmailAddress = realtorEmailEntry.Text,
                Phone = realtorPhoneEntry.Text
            };

            App.OtherInstructions = new OtherInstructions()
            {
                CompanyName = otherCompanyNameEntry.Text,
                FirstName = otherFirstNameEntry.Text,
                LastName = otherLastNameEntry.Text,
                EmailAddress = otherEmailEntry.Text,
                Phone = otherPhoneEntry.Text,
                SpecialInstructions = otherInstructionsEntry.Text
            };

            // Order type 2 requires all five realtor fields. Each field's error layout is set in
            // both branches, so a message left over from an earlier failed attempt clears once
            // that field is filled.
            if (App.searchModel.ConsumerOrderTypeId == 2)
            {
                // Every check runs and records into success instead of stopping at the first blank
                // field, so all missing fields show their messages at once. Example: with only
                // first name and phone blank, those two layouts show, the other three hide, the
                // section opens and navigation is skipped.
                var success = true;

                // IsNullOrWhiteSpace treats null, empty and spaces-only text alike, so a field
                // holding only spaces fails the same way as one never touched.
                if (String.IsNullOrWhiteSpace(realtorCompanyNameEntry.Text))
                {
                    realtorCompanyNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    realtorCompanyNameLabelLayout.IsVisible = false;
                }

                if (String.IsNullOrWhiteSpace(realtorFirstNameEntry.Text))
                {
                    realtorFirstNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    realtorFirstNameLabelLayout.IsVisible = false;
                }

                if (String.IsNullOrWhiteSpace(realtorLastNameEntry.Text))
                {
                    realtorLastNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                { 
                    realtorLastNameLabelLayout.IsVisible = false;
                }

                if (String.IsNullOrWhiteSpace(realtorEmailEntry.Text))
                {
                    realtorEmailLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    realtorEmailLabelLayout.IsVisible = false;
                }

                // For the masked phone entry this accepts any non-blank Text, including a partly
                // typed number.
                if (String.IsNullOrWhiteSpace(realtorPhoneEntry.Text))
                {
                    realtorPhoneLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    realtorPhoneLabelLayout.IsVisible = false;
                }

                // Opening the section makes the messages visible even if the user had collapsed
                // it. Returning keeps the user on this page, with App already holding the
                // incomplete values. The header icon is not updated here.
                if (!success)
                {
                    realtorLayout.IsVisible = true;
                    return;   
                }
            }

            // Order type 3 requires the lender fields, checked the same way. All three blocks
            // compare a single value with ==, so at most one of them runs per click.
            if (App.searchModel.ConsumerOrderTypeId == 3)
            {

                var success = true;
             
                // Same pattern as the realtor block: a blank field shows its layout and clears
                // success, and a filled one hides its layout.
                if (String.IsNullOrWhiteSpace(lenderCompanyNameEntry.Text))
                {
                    lenderCompanyNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else { lenderCompanyNameLabelLayout.IsVisible = false; }

                if (String.IsNullOrWhiteSpace(lenderFirstNameEntry.Text))
                {
                    lenderFirstNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else { lenderFirstNameLabelLayout.IsVisible = false; }

                if (String.IsNullOrWhiteSpace(lenderLastNameEntry.Text))
                {
                    lenderLastNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else { lenderLastNameLabelLayout.IsVisible = false; }

                if (String.IsNullOrWhiteSpace(lenderEmailEntry.Text))
                {
                    lenderEmailLabelLayout.IsVisible = true;
                    success = false;
                }
                else { lenderEmailLabelLayout.IsVisible = false; }

                if (String.IsNullOrWhiteSpace(lenderPhoneEntry.Text))
                {
                    lenderPhoneLabelLayout.IsVisible = true;
                    success = false;
                }
                else { lenderPhoneLabelLayout.IsVisible = false; }

                // Any blank lender field opens the lender section and stops here without
                // navigating.
                if (!success)
                {
                    lenderLayout.IsVisible = true;
                    return;
                }
            }


            // Order type 4 requires the other-section contact fields. SpecialInstructions is never
            // checked, so it can stay empty.
            if (App.searchModel.ConsumerOrderTypeId == 4)
            {
                var success = true;

                if (String.IsNullOrWhiteSpace(otherCompanyNameEntry.Text))
                {
                    otherCompanyNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    otherCompanyNameLabelLayout.IsVisible = false;
                }

                if (String.IsNullOrWhiteSpace(otherFirstNameEntry.Text))
                {
                    otherFirstNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    otherFirstNameLabelLayout.IsVisible = false;
                }

                if (String.IsNullOrWhiteSpace(otherLastNameEntry.Text))
                {
                    otherLastNameLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    otherLastNameLabelLayout.IsVisible = false;
                }

                if (String.IsNullOrWhiteSpace(otherEmailEntry.Text))
                {
                    otherEmailLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    otherEmailLabelLayout.IsVisible = false;
                }

                if (String.IsNullOrWhiteSpace(otherPhoneEntry.Text))
                {
                    otherPhoneLabelLayout.IsVisible = true;
                    success = false;
                }
                else
                {
                    otherPhoneLabelLayout.IsVisible = false;
                }

                // When isOther was false, otherLayout was never added to the page, so making it
                // visible here has no on-screen effect.
                if (!success)
                {
                    otherLayout.IsVisible = true;
                    return;
                }
            }

            // Reached when the id is not 2, 3 or 4, or when the required section passed. PushAsync
            // is not awaited, so the handler returns while the navigation proceeds.
            Navigation.PushAsync(new DoubleCheckPage());
		}

        /// <summary>
        /// Leaves the page without touching App; values typed here are saved only by the Continue
        /// path.
        /// </summary>
        private void BackButton_Clicked(object sender, EventArgs e)
		{
            Navigation.PopAsync();
		}



		#region Right Panel

		/// <summary>
		/// Builds the scrolling body in this order: title, lender header and section, realtor
		/// header and section, the other header and section only when isOther is true, and finally
		/// the terms block. The entries and section contents come from the three grid builders.
		/// </summary>
		public ScrollView CreateAFewMoreThingsForm(bool isOther)
        {
            ScrollView scroll = new ScrollView();

            var justMoreThingsLayout = new StackLayout { Orientation=StackOrientation.Vertical };
            // Each header gets an Expand.png icon, 20 wide and nudged 30 to the right. The click
            // handlers below swap it between Expand.png and Collapse.png, but only on iOS.
            var toggleLenderImage = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "Expand.png",
                WidthRequest = 20,
                TranslationX = 30
            };

            var toggleRealtorImage = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "Expand.png",
                WidthRequest = 20,
                TranslationX = 30
            };

            var toggleOtherImage = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = "Expand.png",
                WidthRequest = 20,
                TranslationX = 30
            };
            var titleLayout = new StackLayout
            {
                Padding = new Thickness(0,0,0,10)
            };

            titleLayout.Children.Add(new Label
            {
                Text = "JUST A FEW MORE THINGS...",
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.Black
            });

            // The lender header is a plain Button, while the realtor and other headers are
            // TCButton. All three share the primary colours, fill options and a corner radius of
            // 3.
            var toggleLenderButton = new Button
            {
                Text = "Are You Getting A Loan?",
                BackgroundColor = UIConstants.PrimaryColor,
                TextColor = UIConstants.PrimaryColorText,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 3
            };
            var toggleRealtorButton = new TCButton
            {
                Text = "Are You Using A Realtor?",
                BackgroundColor = UIConstants.PrimaryColor,
                TextColor = UIConstants.PrimaryColorText,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 3
            };
            var toggleOtherButton = new TCButton
            {
                Text = "Other Information",
                BackgroundColor = UIConstants.PrimaryColor,
                TextColor = UIConstants.PrimaryColorText,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 3
            };



            // Each header bar is a horizontal strip 40 high in the primary colour, with the icon
            // placed before the button.
            var lenderButtonLayout = new StackLayout { BackgroundColor = UIConstants.PrimaryColor, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, HeightRequest = 40};
            var realtorButtonLayout = new StackLayout { BackgroundColor = UIConstants.PrimaryColor, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, HeightRequest = 40 };
            var otherButtonLayout = new StackLayout { BackgroundColor = UIConstants.PrimaryColor, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, HeightRequest = 40 };

            lenderButtonLayout.Children.Add(toggleLenderImage);
            lenderButtonLayout.Children.Add(toggleLenderButton);

            realtorButtonLayout.Children.Add(toggleRealtorImage);
            realtorButtonLayout.Children.Add(toggleRealtorButton);

            otherButtonLayout.Children.Add(toggleOtherImage);
            otherButtonLayout.Children.Add(toggleOtherButton);

            // Besides returning the grid, this call assigns the lender entry fields that
            // ContinueButton_Clicked reads.
            var lenderGrid = CreateLenderGrid();

            // The icon is chosen from the state before the flip: a visible section collapses and
            // shows Expand.png, and a hidden one opens and shows Collapse.png. On other platforms
            // the icon stays Expand.png.
            toggleLenderButton.Clicked += (sender, e) =>
            {

                if (Device.RuntimePlatform == Device.iOS)
                {
                    toggleLenderImage.Source = lenderLayout.IsVisible ? "Expand.png" : "Collapse.png";
                }
                lenderLayout.IsVisible = !lenderLayout.IsVisible;
            };

            // Assigns the realtor entry fields as a side effect, just as CreateLenderGrid does for
            // the lender fields.
            var realtorGrid = CreateRealtorGrid();

            toggleRealtorButton.Clicked += (sender, e) =>
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    toggleRealtorImage.Source = realtorLayout.IsVisible ? "Expand.png" : "Collapse.png";
                }
                realtorLayout.IsVisible = !realtorLayout.IsVisible;
            };

            // Always built, whatever isOther is, so the other entry fields are never null when
            // Continue is pressed.
            var otherGrid = CreateOtherGrid();

            toggleOtherButton.Clicked += (sender, e) =>
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    toggleOtherImage.Source = otherLayout.IsVisible ? "Expand.png" : "Collapse.png";
                }
                otherLayout.IsVisible = !otherLayout.IsVisible;
            };

            var termsText = new Label { Text = "To continue, please agree to our", FontSize = fontSize, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Black };

            // The button is drawn as a dark-blue link on white with no border. Its height request
            // is 10 on iOS and 40 elsewhere.
            var termsButton = new TCButton { BorderWidth = 0, TextColor = Color.DarkBlue, FontSize = fontSize, BackgroundColor = Color.White,HeightRequest= Device.RuntimePlatform == Device.iOS ? 10 : 40, Text = "Terms and Conditions", HorizontalOptions = LayoutOptions.CenterAndExpand };
            // Pushes the terms modally over this page, so the entries and sections keep their
            // state while the terms are open.
            termsButton.Clicked += (sender, e) =>
            {
                Navigation.PushModalAsync(new TermsAndConditionsPage());
            };

            // Lists the values of AgreeViewModel.MyList as radio items. The group is the only
            // thing in the code that enables Continue.
            var radioGroup = new BindableRadioGroup() { HorizontalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 100 };
            
            var agreeModel = new AgreeViewModel();
            radioGroup.ItemsSource = agreeModel.MyList.Values;
            radioGroup.CheckedChanged += (sender, e) => 
            {
                // A value of zero or more enables Continue and a negative one disables it again,
                // so Continue follows the group's current selection rather than latching on.
                bottomNavLayout.ContinueButton.IsEnabled = e >= 0;
            };

            var radioButtonLayout = new StackLayout {Padding=10, Children = { radioGroup } };

            var termsLayout = new StackLayout { Padding = new Thickness(0,10, 0, 0), Orientation = StackOrientation.Vertical, Children = { termsText, termsButton, radioButtonLayout } };

            // Each grid goes into its section container before the containers are attached below.
            lenderLayout.Children.Add(lenderGrid);
            realtorLayout.Children.Add(realtorGrid);
            otherLayout.Children.Add(otherGrid);

            // On screen, the title comes first, then each header bar directly above its
            // collapsible section, and the terms block last.
            justMoreThingsLayout.Children.Add(titleLayout);
            justMoreThingsLayout.Children.Add(lenderButtonLayout);
            justMoreThingsLayout.Children.Add(lenderLayout);
            justMoreThingsLayout.Children.Add(realtorButtonLayout);
            justMoreThingsLayout.Children.Add(realtorLayout);

            // Without isOther the other grid is still built and filled into otherLayout, but
            // otherLayout is never attached.
            if (isOther)
            { 
                justMoreThingsLayout.Children.Add(otherButtonLayout);
                justMoreThingsLayout.Children.Add(otherLayout);
            }

            justMoreThingsLayout.Children.Add(termsLayout);
            // iOS gets a top padding of 25 and 10 on the other sides; other platforms use 10 all
            // round.
            justMoreThingsLayout.Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10, 25, 10, 10) : new Thickness(10);

            // The extra bottom padding of 20 keeps the radio group clear of the Back/Continue bar
            // below the scroll view.
            scroll.Padding = new Thickness(0, 0, 0, 20);
            scroll.Content = justMoreThingsLayout;

            return scroll;
        }



        /// <summary>
        /// Builds one column of ten auto-height rows. Even rows 0 to 8 hold the company, first
        /// name, last name, email and phone inputs, and the odd row after each input holds its
        /// error layout. It also assigns the five lender entry fields, so ContinueButton_Clicked
        /// reads the controls from the most recent call.
        /// </summary>
        public Grid CreateLenderGrid()
        {
			Grid grid = new Grid()
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions = {
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
			},
				ColumnDefinitions = {
				new ColumnDefinition(){Width = new GridLength(100, GridUnitType.Star)}
			}
			};


			// Marks the placeholders required only for order type 3, matching the lender check in
			// ContinueButton_Clicked; for example, "Company Name" becomes "Company Name
			// (required)". The id is read once here, so a later change in App.searchModel does not
			// relabel them.
			string placeHolderText = string.Empty;
            if (App.searchModel.ConsumerOrderTypeId == 3) 
            {
                placeHolderText = " (required)";
            }

			lenderCompanyNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Company Name" + placeHolderText,
			};

            // On Android each entry is wrapped in a black-bordered Frame with padding 1 and height
            // 25. On other platforms the bare entry goes into the grid and this frame is not
            // added.
            var lenderCompanyNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = lenderCompanyNameEntry };

            lenderFirstNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "First Name" + placeHolderText
			};

            var lenderFirstNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = lenderFirstNameEntry };

            lenderLastNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Last Name" + placeHolderText
			};

            var lenderLastNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = lenderLastNameEntry };

            // The email entry asks the platform for an email keyboard; no address format is
            // checked anywhere in the code.
            lenderEmailEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Email,
				Placeholder = "Email" + placeHolderText
			};

            var lenderEmailFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = lenderEmailEntry };

            // The phone uses a masked entry with a telephone keyboard and MaxLength 16, and its
            // Android frame is 40 tall instead of 25.
            lenderPhoneEntry = new Xamarin.Forms.MaskedEntry.MaskedEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				Mask = "XXX-XXX-XXXX",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Telephone,
				MaxLength = 16,
				Placeholder = "Phone" + placeHolderText
			};

            var lenderPhoneFrame = new Frame { HeightRequest = 40, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = lenderPhoneEntry };

            // Only one of entry or frame is added to each input row, chosen by platform, and the
            // same choice repeats for every row below.
            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(lenderCompanyNameFrame, 0, 0);
			}
			else
			{
				grid.Children.Add(lenderCompanyNameEntry, 0, 0);
			}

			// The error layout goes in the row directly below its input, so showing it pushes the
			// later rows down as the auto rows grow.
			grid.Children.Add(lenderCompanyNameLabelLayout, 0, 1);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(lenderFirstNameFrame, 0, 2);
			}
			else
			{
				grid.Children.Add(lenderFirstNameEntry, 0, 2);
			}

			grid.Children.Add(lenderFirstNameLabelLayout, 0, 3);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(lenderLastNameFrame, 0, 4);
			}
			else
			{
				grid.Children.Add(lenderLastNameEntry, 0, 4);
			}

			grid.Children.Add(lenderLastNameLabelLayout, 0, 5);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(lenderEmailFrame, 0, 6);
			}
			else
			{
				grid.Children.Add(lenderEmailEntry, 0, 6);
			}

			grid.Children.Add(lenderEmailLabelLayout, 0, 7);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(lenderPhoneFrame, 0, 8);
			}
			else
			{
				grid.Children.Add(lenderPhoneEntry, 0, 8);
			}

			// Row 9 is the last defined row, so the lender grid has exactly ten children.
			grid.Children.Add(lenderPhoneLabelLayout, 0, 9);

			return grid;
		}



		/// <summary>
		/// Uses the same ten-row layout as CreateLenderGrid for the realtor fields, with the
		/// required marker tied to order type 2. It also assigns the five realtor entry fields.
		/// </summary>
		public Grid CreateRealtorGrid()
		{
			Grid grid = new Grid()
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions = {
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
			},
				ColumnDefinitions = {
				new ColumnDefinition(){Width = new GridLength(100, GridUnitType.Star)}
			}
			};

            // Order type 2 is the one for which ContinueButton_Clicked requires these realtor
            // fields, so the two stay consistent.
            string placeHolderText = string.Empty;
            if (App.searchModel.ConsumerOrderTypeId == 2)
            {
                placeHolderText = " (required)";
            }

			realtorCompanyNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Company Name" + placeHolderText,
			};

            var realtorCompanyNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = realtorCompanyNameEntry };

            realtorFirstNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "First Name" + placeHolderText
			};

            var realtorFirstNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = realtorFirstNameEntry };

            realtorLastNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Last Name" + placeHolderText
			};

            var realtorLastNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = realtorLastNameEntry };

            realtorEmailEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Email,
				Placeholder = "Email" + placeHolderText
			};

            var realtorEmailFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = realtorEmailEntry };

            realtorPhoneEntry = new Xamarin.Forms.MaskedEntry.MaskedEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				Mask = "XXX-XXX-XXXX",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Telephone,
				MaxLength = 16,
				Placeholder = "Phone" + placeHolderText
			};

            var realtorPhoneFrame = new Frame { HeightRequest = 40, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = realtorPhoneEntry };

            // Android gets the framed entry and other platforms the bare one, exactly as in the
            // lender grid.
            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(realtorCompanyNameFrame, 0, 0);
			}
			else
			{
				grid.Children.Add(realtorCompanyNameEntry, 0, 0);
			}

			grid.Children.Add(realtorCompanyNameLabelLayout, 0, 1);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(realtorFirstNameFrame, 0, 2);
			}
			else
			{
				grid.Children.Add(realtorFirstNameEntry, 0, 2);
			}

			grid.Children.Add(realtorFirstNameLabelLayout, 0, 3);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(realtorLastNameFrame, 0, 4);
			}
			else
			{
				grid.Children.Add(realtorLastNameEntry, 0, 4);
			}

			grid.Children.Add(realtorLastNameLabelLayout, 0, 5);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(realtorEmailFrame, 0, 6);
			}
			else
			{
				grid.Children.Add(realtorEmailEntry, 0, 6);
			}

			grid.Children.Add(realtorEmailLabelLayout, 0, 7);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(realtorPhoneFrame, 0, 8);
			}
			else
			{
				grid.Children.Add(realtorPhoneEntry, 0, 8);
			}

			grid.Children.Add(realtorPhoneLabelLayout, 0, 9);

			return grid;
		}



		/// <summary>
		/// Uses the same ten-row input and error pattern for the other party, then places the
		/// special-instructions editor at row 10, after the phone error row. Unlike the other two
		/// builders, it sets no HorizontalOptions on the grid itself.
		/// </summary>
		public Grid CreateOtherGrid()
		{
			Grid grid = new Grid()
			{
				VerticalOptions = LayoutOptions.Center,
				RowDefinitions = {
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
				new RowDefinition() { Height = GridLength.Auto },
			},
				ColumnDefinitions = {
				new ColumnDefinition(){Width = new GridLength(100, GridUnitType.Star)}
			}
			};

            // Order type 4 is the one for which ContinueButton_Clicked requires these
            // other-section fields.
            string placeHolderText = string.Empty;
            if (App.searchModel.ConsumerOrderTypeId == 4)
            {
                placeHolderText = " (required)";
            }

			otherCompanyNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Company Name" + placeHolderText,
			};

            var otherCompanyNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = otherCompanyNameEntry };

            otherFirstNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "First Name" + placeHolderText
			};

			var otherFirstNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = otherFirstNameEntry };

			otherLastNameEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Last Name" + placeHolderText
			};

            var otherLastNameFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = otherLastNameEntry };

            otherEmailEntry = new TCEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				HintColor = Color.Gray,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Email,
				Placeholder = "Email" + placeHolderText
			};

            var otherEmailFrame = new Frame { HeightRequest = 25, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = otherEmailEntry };

            otherPhoneEntry = new Xamarin.Forms.MaskedEntry.MaskedEntry
			{
				BackgroundColor = entryBackground,
				TextColor = textColor,
				Mask = "XXX-XXX-XXXX",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Telephone,
				MaxLength = 16,
				Placeholder = "Phone" + placeHolderText
			};

            var otherPhoneFrame = new Frame { HeightRequest = 40, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = otherPhoneEntry };

            // The instructions editor is 100 tall and never gets the required marker, which
            // matches the missing check on SpecialInstructions.
            otherInstructionsEntry = new TCEditor
			{
				BackgroundColor = entryBackground,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 100,
				Placeholder = "Special Instructions",
			};

			// The editor goes into the wrapper that is added to the grid: the Frame below on
			// Android, this ContentView on other platforms.
			var otherInstructionsOuterFrame = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#E9E9E9"), Padding = 1, Content = otherInstructionsEntry };

			var otherInstructionsFrame = new Frame { HeightRequest = 100, Padding = 1, BorderColor = Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, Content = Device.RuntimePlatform == Device.Android ? otherInstructionsEntry : null };

			// The contact rows follow the lender grid's platform switch: a Frame on Android, the
			// bare entry elsewhere.
			if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(otherCompanyNameFrame, 0, 0);
			}
			else
			{
				grid.Children.Add(otherCompanyNameEntry, 0, 0);
			}

			grid.Children.Add(otherCompanyNameLabelLayout, 0, 1);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(otherFirstNameFrame, 0, 2);
			}
			else
			{
				grid.Children.Add(otherFirstNameEntry, 0, 2);
			}

			grid.Children.Add(otherFirstNameLabelLayout, 0, 3);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(otherLastNameFrame, 0, 4);
			}
			else
			{
				grid.Children.Add(otherLastNameEntry, 0, 4);
			}

			grid.Children.Add(otherLastNameLabelLayout, 0, 5);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(otherEmailFrame, 0, 6);
			}
			else
			{
				grid.Children.Add(otherEmailEntry, 0, 6);
			}

			grid.Children.Add(otherEmailLabelLayout, 0, 7);

            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(otherPhoneFrame, 0, 8);
			}
			else
			{
				grid.Children.Add(otherPhoneEntry, 0, 8);
			}

			grid.Children.Add(otherPhoneLabelLayout, 0, 9);

            // Row 10 holds the instructions wrapper: the bordered Frame on Android and the grey
            // ContentView with padding 1 elsewhere.
            if (Device.RuntimePlatform == Device.Android)
			{
				grid.Children.Add(otherInstructionsFrame, 0, 10);
			}
			else
			{
				grid.Children.Add(otherInstructionsOuterFrame, 0, 10);
			}
			return grid;
		}


		#endregion
	}
}

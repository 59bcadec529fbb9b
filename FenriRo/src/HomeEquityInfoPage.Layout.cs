/*
 * Builds the home equity calculator form in code. InitializeComponent stacks labelled entries,
 * loan-type buttons, a switch and pickers into a scrolling column above a Calculate button,
 * binding each input by path to the page's binding context. Small static factories create each
 * control and take styles and the currency converter from application resources through
 * FindResource. Validation labels start hidden, and the controls kept in fields also get StyleIds.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Rg.Plugins.Popup.Extensions;


using Newtonsoft.Json;

namespace FenriRo
{
    public partial class HomeEquityInfoPage : ContentPage, FenriRo.Pages.ISearchPageFunctions
    {
        /// <summary>
        /// These fields stay null until InitializeComponent assigns them.
        /// </summary>
        private Label ZipCodeValidLabel;
        private Label SalesAmountValidLabel;
        private Label LoanAmountValidLabel;
        private Button ArmButton;
        private Button FhaButton;
        private Button VaButton;
        private Button USDAButton;
        private Picker PropertyTypePicker;
        private Picker OwnerOccupiedPicker;

        /// <summary>
        /// The order of the Add calls sets the on-screen order. The consideration label, entry and
        /// separator share one visibility binding, so they show and hide together. Only the ARM
        /// button starts with the DefaultButton style.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "How Much Will It Be?";

            var currency = (IValueConverter)FindResource("Currency");

            var fields = new StackLayout();

            // Zip code
            fields.Children.Add(CreateEntryLabel("Zip Code"));
            fields.Children.Add(CreateEntry("ZipCode", null, Keyboard.Numeric));
            ZipCodeValidLabel = CreateValidationLabel("Please enter a valid Zip Code", "ZipCodeValidLabel");
            fields.Children.Add(ZipCodeValidLabel);
            fields.Children.Add(CreateSeparator());

            // Home value
            fields.Children.Add(CreateEntryLabel("Value of Your Home"));
            fields.Children.Add(CreateEntry("SalePriceAmount", currency, Keyboard.Numeric));
            SalesAmountValidLabel = CreateValidationLabel("Please enter a valid Amount", "SalesAmountValidLabel");
            fields.Children.Add(SalesAmountValidLabel);
            fields.Children.Add(CreateSeparator());

            // Current mortgages
            fields.Children.Add(CreateEntryLabel("Current Mortgage(s)"));
            fields.Children.Add(CreateEntry("MortgagePayoffAmount", currency, Keyboard.Numeric));
            fields.Children.Add(CreateSeparator());

            // New loan amount
            fields.Children.Add(CreateEntryLabel("New Loan Amount"));
            fields.Children.Add(CreateEntry("HomeEquityLoanAmount", currency, Keyboard.Numeric));
            LoanAmountValidLabel = CreateValidationLabel("Please enter a valid Amount", "LoanAmountValidLabel");
            fields.Children.Add(LoanAmountValidLabel);
            fields.Children.Add(CreateSeparator());

            // Loan type
            fields.Children.Add(CreateEntryLabel("Loan Type"));
            var loanTypes = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            ArmButton = CreateLoanTypeButton("Conv/ARM", "DefaultButton", "ArmButton", ARM_Clicked);
            FhaButton = CreateLoanTypeButton("FHA", "DisabledDefaultButton", "FhaButton", FHA_Clicked);
            VaButton = CreateLoanTypeButton("VA", "DisabledDefaultButton", "VaButton", VA_Clicked);
            USDAButton = CreateLoanTypeButton("USDA", "DisabledDefaultButton", "USDAButton", USDA_Clicked);
            loanTypes.Children.Add(ArmButton);
            loanTypes.Children.Add(FhaButton);
            loanTypes.Children.Add(VaButton);
            loanTypes.Children.Add(USDAButton);
            fields.Children.Add(loanTypes);
            fields.Children.Add(CreateSeparator());

            // Interest rate
            fields.Children.Add(CreateEntryLabel("Interest Rate"));
            var rateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var rateEntry = new Entry
            {
                Keyboard = Keyboard.Numeric,
                WidthRequest = 60d,
                FontSize = 16d
            };
            rateEntry.SetBinding(Entry.TextProperty, "InterestRate");
            rateRow.Children.Add(rateEntry);
            rateRow.Children.Add(new Label { Style = (Style)FindResource("PercentLabel") });
            fields.Children.Add(rateRow);
            fields.Children.Add(CreateSeparator());

            // Years
            fields.Children.Add(CreateEntryLabel("Years"));
            fields.Children.Add(CreateEntry("Years", null, Keyboard.Numeric));
            fields.Children.Add(CreateSeparator());

            // Property address
            fields.Children.Add(CreateEntryLabel("Property Address"));
            fields.Children.Add(CreateEntry("PropertyAddress", null, null));

            // Ownership change
            var deedRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            deedRow.Children.Add(CreateEntryLabel("Are any property owners changing?"));
            var deedSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand };
            deedSwitch.SetBinding(Switch.IsToggledProperty, "IsDeedRequired");
            deedSwitch.Toggled += IsDeedRequiredSwitch_Toggled;
            deedRow.Children.Add(deedSwitch);
            fields.Children.Add(deedRow);

            // Consideration amount
            var considerationLabel = CreateEntryLabel("Consideration Amount");
            considerationLabel.SetBinding(VisualElement.IsVisibleProperty, "IsConsiderationAmountVisible");
            fields.Children.Add(considerationLabel);
            var considerationEntry = CreateEntry("ConsiderationAmount", currency, Keyboard.Numeric);
            considerationEntry.SetBinding(VisualElement.IsVisibleProperty, "IsConsiderationAmountVisible");
            fields.Children.Add(considerationEntry);
            var considerationSeparator = CreateSeparator();
            considerationSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsConsiderationAmountVisible");
            fields.Children.Add(considerationSeparator);

            // Property type
            fields.Children.Add(CreateEntryLabel("Property Type"));
            PropertyTypePicker = CreatePicker("PropertyTypeList", "PropertyTypePicker");
            fields.Children.Add(PropertyTypePicker);
            fields.Children.Add(CreateSeparator());

            // Occupancy
            fields.Children.Add(CreateEntryLabel("Who is living here?"));
            OwnerOccupiedPicker = CreatePicker("LivingHereList", "OwnerOccupiedPicker");
            fields.Children.Add(OwnerOccupiedPicker);
            fields.Children.Add(CreateSeparator());

            var scrollView = new ScrollView { Content = fields };

            var calculateButton = new Button
            {
                Text = "Calculate",
                Style = (Style)FindResource("PrimaryButton")
            };
            calculateButton.Clicked += Calculate_Clicked;

            var root = new StackLayout { Padding = new Thickness(10d) };
            root.Children.Add(scrollView);
            root.Children.Add(calculateButton);

            Content = root;
        }

        private static object FindResource(string key)
        {
            object value = null;
            if (Application.Current != null)
            {
                // A missing key leaves value null, so the caller's cast gives a null style or
                // converter instead of throwing. A resource of another type would throw on that
                // cast.
                Application.Current.Resources.TryGetValue(key, out value);
            }
            return value;
        }

        private static Label CreateEntryLabel(string text)
        {
            return new Label
            {
                Text = text,
                Style = (Style)FindResource("EntryLabel")
            };
        }

        private static Label CreateValidationLabel(string text, string styleId)
        {
            return new Label
            {
                Text = text,
                IsVisible = false,
                Style = (Style)FindResource("ValidationLabel"),
                StyleId = styleId
            };
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView { Style = (Style)FindResource("FieldSeparator") };
        }

        private static Entry CreateEntry(string path, IValueConverter converter, Keyboard keyboard)
        {
            var entry = new Entry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 16d
            };
            // With a null converter the text binds directly. The currency fields pass the Currency
            // resource here.
            entry.SetBinding(Entry.TextProperty, new Binding(path, converter: converter));
            // A null keyboard keeps the Entry default, as the PropertyAddress field does.
            if (keyboard != null)
            {
                entry.Keyboard = keyboard;
            }
            return entry;
        }

        private static Button CreateLoanTypeButton(string text, string styleKey, string styleId, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                Style = (Style)FindResource(styleKey),
                FontSize = 10d,
                Padding = new Thickness(10d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                StyleId = styleId
            };
            button.Clicked += clicked;
            return button;
        }

        private static Picker CreatePicker(string itemsSourcePath, string styleId)
        {
            var picker = new Picker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemDisplayBinding = new Binding("Text"),
                FontSize = 16d,
                StyleId = styleId
            };
            // The ItemDisplayBinding above shows each item's Text property, so the bound list
            // items need one.
            picker.SetBinding(Picker.ItemsSourceProperty, itemsSourcePath);
            return picker;
        }
    }
}

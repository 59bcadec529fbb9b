/*
 * Builds the page's form in code as one scrollable stack of labelled fields with a Calculate
 * button below it. Each entry and picker is bound by a property path to the inherited binding
 * context. The static helpers fetch styles and converters from application resources by key and
 * make the repeated controls. The fields keep controls that the class needs after layout: the
 * validation labels, the loan-type buttons and the two pickers.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Dynamic;
using FenriRo.Models;
using Xamarin.Essentials;


namespace FenriRo
{
    public partial class BuyerInfoPage : ContentPage, FenriRo.Pages.ISearchPageFunctions
    {
        /// <summary>
        /// Both labels start hidden, and nothing in this layout code shows them.
        /// </summary>
        private Label SalesAmountValidLabel, ZipCodeValidLabel;
        private Button ArmButton, FhaButton, VaButton, USDAButton;
        private Picker PropertyTypePicker, OwnerOccupiedPicker;
        /// <summary>
        /// The cast throws if the resource under that key is not a Style.
        /// </summary>
        private static Style StyleResource(string key) =>
            (Style)Application.Current.Resources[key];

        private static IValueConverter ConverterResource(string key) =>
            (IValueConverter)Application.Current.Resources[key];

        private static Label EntryLabel(string text) =>
            new Label { Text = text, Style = StyleResource("EntryLabel") };

        private static BoxView FieldSeparator() =>
            new BoxView { Style = StyleResource("FieldSeparator") };

        private static Entry NumericEntry(string path, IValueConverter converter = null)
        {
            var entry = new Entry
            {
                Keyboard = Keyboard.Numeric,
                FontSize = 16
            };
            // A binding without a source resolves against the inherited BindingContext; a null
            // converter passes the text through unchanged.
            entry.SetBinding(Entry.TextProperty, new Binding(path, converter: converter));
            return entry;
        }

        private static StackLayout PercentRow(string path)
        {
            var entry = NumericEntry(path);
            entry.WidthRequest = 60;

            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(entry);
            // This label sets no Text, so what it shows comes only from the PercentLabel style.
            row.Children.Add(new Label { Style = StyleResource("PercentLabel") });
            return row;
        }

        private static Button LoanTypeButton(string text, string styleKey, EventHandler clicked)
        {
            var button = new Button
            {
                Text = text,
                Style = StyleResource(styleKey),
                FontSize = 10,
                Padding = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// Conv/ARM starts with the active style and the others with the disabled style. Only the
        /// fields scroll, so Calculate stays visible below them.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "How Much Is It?";

            var fields = new StackLayout();

            // Sales price
            fields.Children.Add(EntryLabel("Sales Price"));
            var salePriceEntry = NumericEntry("SalePriceAmount", ConverterResource("Currency"));
            salePriceEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            fields.Children.Add(salePriceEntry);
            SalesAmountValidLabel = new Label
            {
                Text = "Please enter a valid Sales Price",
                IsVisible = false,
                Style = StyleResource("ValidationLabel")
            };
            fields.Children.Add(SalesAmountValidLabel);
            fields.Children.Add(FieldSeparator());

            // Down payment
            var downPaymentHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            downPaymentHeader.Children.Add(EntryLabel("Down Payment Amount"));
            var downPaymentInfo = new Image
            {
                Source = ImageSource.FromFile("info.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Center
            };
            var downPaymentTap = new TapGestureRecognizer();
            downPaymentTap.Tapped += DownPaymentInfo_Tapped;
            downPaymentInfo.GestureRecognizers.Add(downPaymentTap);
            downPaymentHeader.Children.Add(downPaymentInfo);
            fields.Children.Add(downPaymentHeader);
            fields.Children.Add(NumericEntry("DownPaymentAmount", ConverterResource("Currency")));
            fields.Children.Add(FieldSeparator());

            // Loan type
            fields.Children.Add(EntryLabel("Loan Type"));
            var loanTypes = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            ArmButton = LoanTypeButton("Conv/ARM", "DefaultButton", ARM_Clicked);
            loanTypes.Children.Add(ArmButton);
            FhaButton = LoanTypeButton("FHA", "DisabledDefaultButton", FHA_Clicked);
            loanTypes.Children.Add(FhaButton);
            VaButton = LoanTypeButton("VA", "DisabledDefaultButton", VA_Clicked);
            loanTypes.Children.Add(VaButton);
            USDAButton = LoanTypeButton("USDA", "DisabledDefaultButton", USDA_Clicked);
            loanTypes.Children.Add(USDAButton);
            fields.Children.Add(loanTypes);
            fields.Children.Add(FieldSeparator());

            // Interest rate
            fields.Children.Add(EntryLabel("Interest Rate"));
            fields.Children.Add(PercentRow("InterestRate"));
            fields.Children.Add(FieldSeparator());

            // Home owner's insurance
            fields.Children.Add(EntryLabel("Home Owner's Insurance"));
            fields.Children.Add(PercentRow("HomeInsuranceRate"));
            fields.Children.Add(FieldSeparator());

            // Private mortgage insurance
            var pmiLabel = EntryLabel("Private Mortgage Insurance (PMI)");
            pmiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPrivateMortgageInsuranceVisible"));
            fields.Children.Add(pmiLabel);
            var pmiRow = PercentRow("PrivateMortgageInsuranceRate");
            pmiRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPrivateMortgageInsuranceVisible"));
            fields.Children.Add(pmiRow);
            var pmiSeparator = FieldSeparator();
            pmiSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPrivateMortgageInsuranceVisible"));
            fields.Children.Add(pmiSeparator);

            // Years
            fields.Children.Add(EntryLabel("Years"));
            var yearsEntry = NumericEntry("Years");
            yearsEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            fields.Children.Add(yearsEntry);
            fields.Children.Add(FieldSeparator());

            // Zip code
            fields.Children.Add(EntryLabel("Zip Code"));
            var zipCodeEntry = NumericEntry("ZipCode");
            zipCodeEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            fields.Children.Add(zipCodeEntry);
            ZipCodeValidLabel = new Label
            {
                Text = "Please enter a valid Zip Code",
                IsVisible = false,
                Style = StyleResource("ValidationLabel")
            };
            fields.Children.Add(ZipCodeValidLabel);
            fields.Children.Add(FieldSeparator());

            // Property address
            fields.Children.Add(EntryLabel("Property Address"));
            var addressEntry = new Entry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 16
            };
            addressEntry.SetBinding(Entry.TextProperty, new Binding("PropertyAddress"));
            fields.Children.Add(addressEntry);

            // Closing date
            fields.Children.Add(EntryLabel("Closing Date"));
            var closingDatePicker = new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand };
            closingDatePicker.SetBinding(DatePicker.DateProperty, new Binding("ClosingDate"));
            closingDatePicker.MinimumDate = DateTime.Now;
            closingDatePicker.FontSize = 16;
            fields.Children.Add(closingDatePicker);
            fields.Children.Add(FieldSeparator());

            // Annual tax
            fields.Children.Add(EntryLabel("Annual Tax Amount"));
            var annualTaxEntry = NumericEntry("AnnualTaxAmount", ConverterResource("Currency"));
            annualTaxEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            fields.Children.Add(annualTaxEntry);
            fields.Children.Add(FieldSeparator());

            // Property type
            fields.Children.Add(EntryLabel("Property Type"));
            PropertyTypePicker = new Picker { HorizontalOptions = LayoutOptions.FillAndExpand };
            PropertyTypePicker.SetBinding(Picker.ItemsSourceProperty, new Binding("PropertyTypeList"));
            PropertyTypePicker.ItemDisplayBinding = new Binding("Text");
            PropertyTypePicker.FontSize = 16;
            fields.Children.Add(PropertyTypePicker);
            fields.Children.Add(FieldSeparator());

            // Occupancy
            fields.Children.Add(EntryLabel("Who is living here?"));
            OwnerOccupiedPicker = new Picker { HorizontalOptions = LayoutOptions.FillAndExpand };
            OwnerOccupiedPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("LivingHereList"));
            OwnerOccupiedPicker.ItemDisplayBinding = new Binding("Text");
            OwnerOccupiedPicker.FontSize = 16;
            fields.Children.Add(OwnerOccupiedPicker);
            fields.Children.Add(FieldSeparator());

            var root = new StackLayout { Padding = new Thickness(10) };
            root.Children.Add(new ScrollView { Content = fields });

            var calculateButton = new Button
            {
                Text = "Calculate",
                Style = StyleResource("PrimaryButton")
            };
            calculateButton.Clicked += Calculate_Clicked;
            root.Children.Add(calculateButton);

            Content = root;
        }
    }
}

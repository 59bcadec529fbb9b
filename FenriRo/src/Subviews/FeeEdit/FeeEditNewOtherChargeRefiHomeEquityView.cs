/*
 * Builds a fee editor whose description and amount can be edited only when the fee is new. For a
 * new fee the header holds a description entry and the body holds an amount entry. For an existing
 * fee both become read-only labels. The header gets a remove button unless the description is one
 * of three fixed property-tax or insurance descriptions.
 */
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo.Subviews.FeeEdit
{
    public class FeeEditNewOtherChargeRefiHomeEquityView : FeeEditBaseView
    {
        public FeeEditNewOtherChargeRefiHomeEquityView(FeeEditViewModel viewModel) : base(viewModel)
        {
        }

        protected override void CreateHeader()
        {
            StackLayout topRowStackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 0, Padding = 0 };

            // Both views are created up front, but only one is added, chosen by Model.IsNew below.
            View feeDescriptionEntry = GetFeeDescriptionEntry(nameof(Model.DescriptionText));
            View feeDescriptionLabel = GetFeeDescriptionLabel(nameof(Model.DescriptionText));

            if (Model.IsNew)
            {
                topRowStackLayout.Children.Add(feeDescriptionEntry);
            }
            else
            {
                topRowStackLayout.Children.Add(feeDescriptionLabel);
            }

            // These three descriptions never get a remove button. The comparison is exact, so any
            // change in wording or case lets the button appear.
            if ((Model.DescriptionText != "Property Taxes Due to Taxing Authority") && (Model.DescriptionText != "Property Taxes (2 mo. total)") && (Model.DescriptionText != "Homeowner's Insurance (14 mo. total)"))
            {
                View removeButton = GetRemoveButton(Model);
                topRowStackLayout.Children.Add(removeButton);
            }
            Children.Add(topRowStackLayout);

        }

        protected override void CreateBody()
        {
            StackLayout bodyStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0)
            };

            StackLayout bottomRowStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0, 0, 0)
            };

            // The mode label and dollar sign are shown in both cases; only the third child of the
            // row differs.
            StackLayout feeModeStackLayout = GetModeLabel(Model.Line1Text);
            Label dollarLabel = GetDollarLabel();

            View amountEntry = GetAmountEntry(nameof(this.Model.Amount));
            StackLayout amountLabel = GetAmountLabel(nameof(this.Model.Amount));

            bottomRowStackLayout.Children.Add(feeModeStackLayout);
            bottomRowStackLayout.Children.Add(dollarLabel);

            if (Model.IsNew)
            {
                bottomRowStackLayout.Children.Add(amountEntry);
            }
            else
            {
                bottomRowStackLayout.Children.Add(amountLabel);
            }

            bodyStackLayout.Children.Add(bottomRowStackLayout);
            Children.Add(bodyStackLayout);
        }
    }
}

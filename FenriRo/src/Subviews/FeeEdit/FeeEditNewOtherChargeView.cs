/*
 * Builds the editor for another charge in two parts. The header shows an editable description for
 * a new fee, or a black TCLabel with the current description otherwise. It also gets a remove
 * button, except for three fixed property-tax or insurance descriptions. For a new fee the body
 * has a percentage row and a dollar row bound to TotalAmount, and the percentage row is left out
 * in Borrower mode. An existing fee gets one read-only row holding the mode label and the Amount
 * label.
 */
using FenriRo.CustomControls;
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo.Subviews.FeeEdit
{
    public class FeeEditNewOtherChargeView : FeeEditBaseView
    {
        public FeeEditNewOtherChargeView(FeeEditViewModel viewModel) : base(viewModel)
        {
        }

        protected override void CreateHeader()
        {
            StackLayout headerStackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };
            if (Model.IsNew)
            {
                View feeDescriptionEntry = GetFeeDescriptionEntry(nameof(Model.DescriptionText));
                headerStackLayout.Children.Add(feeDescriptionEntry);
            }
            else
            {
                // Existing fees show the description as fixed text instead of an entry, and the
                // label fills the remaining width.
                TCLabel descriptionLabel = new TCLabel()
                { 
                    TextColor = Color.Black, Text = Model.DescriptionText, FontSize = App.LabelFontSize, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand
                };
                headerStackLayout.Children.Add(descriptionLabel);
            }
            // This uses the same exact-match exclusion list as the other fee views: these three
            // descriptions never get a remove button.
            if ((Model.DescriptionText != "Property Taxes Due to Taxing Authority") && (Model.DescriptionText != "Property Taxes (2 mo. total)") && (Model.DescriptionText != "Homeowner's Insurance (14 mo. total)"))
            {
                View removeButton = GetRemoveButton(Model);
                headerStackLayout.Children.Add(removeButton);
            }
            Children.Add(headerStackLayout);
        }

        protected override void CreateBody()
        {
            StackLayout feeStackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 0, 0, 0) };
            // Built before the branch because both the new and the existing layouts start their
            // first row with it.
            StackLayout modeStackLayout = GetModeLabel(Model.Line1Text);

            if (Model.IsNew)
            {
                StackLayout pctFeeStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 0, 0, 0)
                };
                StackLayout bottomFeeStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 0, 0, 0)
                };

                // The percentage row edits Model.Percent. The dollar row edits Model.TotalAmount,
                // not the Model.Amount that the read-only branch displays.
                View pctEntry = GetPercentEntry(nameof(Model.Percent));
                Label pctLabel = GetPercentLabel();

                Label dollarSign = GetDollarLabel();
                StackLayout modeLabel = GetModeLabel(Model.Line2Text);
                View amountEntry = GetAmountEntry(nameof(Model.TotalAmount));

                // Children are added in this order, so the percent sign sits before the entry in
                // this row.
                pctFeeStackLayout.Children.Add(modeStackLayout);
                pctFeeStackLayout.Children.Add(pctLabel);
                pctFeeStackLayout.Children.Add(pctEntry);

                bottomFeeStackLayout.Children.Add(modeLabel);
                bottomFeeStackLayout.Children.Add(dollarSign);
                bottomFeeStackLayout.Children.Add(amountEntry);

                // When FeeMode is HUDMode.Borrower the percentage row is left out and only the
                // dollar row is shown.
                if (Model.FeeDetail.FeeMode != HUDMode.Borrower)
                {
                    feeStackLayout.Children.Add(pctFeeStackLayout);
                }
                feeStackLayout.Children.Add(bottomFeeStackLayout);
            }
            else
            {
                StackLayout tempFeeStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 0, 0, 0)
                };
                StackLayout amountLabel = GetAmountLabel(nameof(Model.Amount));

                tempFeeStackLayout.Children.Add(modeStackLayout);
                tempFeeStackLayout.Children.Add(amountLabel);

                feeStackLayout.Children.Add(tempFeeStackLayout);
            }

            Children.Add(feeStackLayout);
        }
    }
}

/*
 * Builds the body of a fee editor with two rows. One row holds the line-2 text, an editable
 * commission percentage and an amount label built with no property name. It sits above a row
 * holding the line-1 mode label, an editable percentage and the Amount label. The header comes
 * from FeeEditBaseView, since only CreateBody is overridden here.
 */
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo.Subviews.FeeEdit
{
    public class FeeEditCommAndPctOfAmtView : FeeEditBaseView
    {
        public FeeEditCommAndPctOfAmtView(FeeEditViewModel viewModel) : base(viewModel)
        {
        }

        protected override void CreateBody()
        {
            // Outer vertical stack, and the only child this method adds to the view itself.
            StackLayout bodyStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0)
            };

            StackLayout firstLineStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0, 0, 0)
            };

            StackLayout secondLineStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0, 0, 0)
            };

            // Model.Percent feeds the line-1 row's entry, while Model.Commission feeds the line-2
            // row's entry.
            StackLayout feeModeStackLayout = GetModeLabel(Model.Line1Text);
            View percentEntry = GetPercentEntry(nameof(this.Model.Percent));
            Label percentLabel = GetPercentLabel();

            StackLayout descriptionLabel = GetLineLabel(Model.Line2Text);
            View secondPercentEntry = GetPercentEntry(nameof(this.Model.Commission));
            Label secondPercentLabel = GetPercentLabel();
            StackLayout amountLabel = GetAmountLabel(nameof(this.Model.Amount));
            StackLayout commissionAmountLabel = GetAmountLabel(null);

            secondLineStackLayout.Children.Add(descriptionLabel);
            secondLineStackLayout.Children.Add(secondPercentEntry);
            secondLineStackLayout.Children.Add(secondPercentLabel);
            secondLineStackLayout.Children.Add(commissionAmountLabel);

            firstLineStackLayout.Children.Add(feeModeStackLayout);
            firstLineStackLayout.Children.Add(percentEntry);
            firstLineStackLayout.Children.Add(percentLabel);
            firstLineStackLayout.Children.Add(amountLabel);

            // The line-2 row is added first, so on screen the commission row appears above the
            // percentage row.
            bodyStackLayout.Children.Add(secondLineStackLayout);
            bodyStackLayout.Children.Add(firstLineStackLayout);
            Children.Add(bodyStackLayout);
        }
    }
}

/*
 * Builds a single-row fee body: the line-1 mode label, an entry editing Model.Percent, a percent
 * sign and a label for Model.Amount. The header is left to FeeEditBaseView.
 */
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo.Subviews.FeeEdit
{
    public class FeeEditPctOfAmtView : FeeEditBaseView
    {
        public FeeEditPctOfAmtView(FeeEditViewModel viewModel) : base(viewModel)
        {
        }

        protected override void CreateBody()
        {
            // A left padding of 5 matches the rows in the other fee views.
            StackLayout bottomRowStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0, 0, 0)
            };

            StackLayout feeModeStackLayout = GetModeLabel(Model.Line1Text);
            View percentEntry = GetPercentEntry(nameof(this.Model.Percent));
            Label percentLabel = GetPercentLabel();
            // The amount is only displayed here; the percentage is the one editable value.
            StackLayout amountLabel = GetAmountLabel(nameof(this.Model.Amount));

            bottomRowStackLayout.Children.Add(feeModeStackLayout);
            bottomRowStackLayout.Children.Add(percentEntry);
            bottomRowStackLayout.Children.Add(percentLabel);
            bottomRowStackLayout.Children.Add(amountLabel);
            Children.Add(bottomRowStackLayout);
        }
    }
}

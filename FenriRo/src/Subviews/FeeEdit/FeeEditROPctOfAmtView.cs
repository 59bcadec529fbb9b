/*
 * Builds a read-only fee body: one row with the line-1 mode label, the Model.Percent value as a
 * label, a percent sign and the Model.Amount label.
 */
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo.Subviews.FeeEdit
{
    public class FeeEditROPctOfAmtView : FeeEditBaseView
    {
        public FeeEditROPctOfAmtView(FeeEditViewModel viewModel) : base(viewModel)
        {
        }

        protected override void CreateBody()
        {
            StackLayout bottomRowStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0, 0, 0)
            };

            StackLayout feeModeStackLayout = GetModeLabel(Model.Line1Text);
            // A value label takes the place of the percentage entry used in FeeEditPctOfAmtView,
            // so the percentage cannot be edited here.
            Label percentValueLabel = GetPercentValueLabel(nameof(this.Model.Percent));
            Label percentLabel = GetPercentLabel();
            StackLayout amountLabel = GetAmountLabel(nameof(this.Model.Amount));

            bottomRowStackLayout.Children.Add(feeModeStackLayout);
            bottomRowStackLayout.Children.Add(percentValueLabel);
            bottomRowStackLayout.Children.Add(percentLabel);
            bottomRowStackLayout.Children.Add(amountLabel);
            Children.Add(bottomRowStackLayout);
        }
    }
}

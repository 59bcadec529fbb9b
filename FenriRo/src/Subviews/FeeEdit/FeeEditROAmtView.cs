/*
 * Builds a read-only fee body of one row, holding the line-1 mode label and a label for
 * Model.Amount; nothing in it can be edited.
 */
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo.Subviews.FeeEdit
{
    public class FeeEditROAmtView : FeeEditBaseView
    {
        public FeeEditROAmtView(FeeEditViewModel viewModel) : base(viewModel)
        {
        }

        protected override void CreateBody()
        {
            // A left padding of 5 lines this row up with the rows in the other fee views.
            StackLayout topRowStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0, 0, 0)
            };

            StackLayout feeModeStackLayout = GetModeLabel(Model.Line1Text);
            StackLayout amountLabel = GetAmountLabel(nameof(this.Model.Amount));

            topRowStackLayout.Children.Add(feeModeStackLayout);
            topRowStackLayout.Children.Add(amountLabel);
            Children.Add(topRowStackLayout);
        }
    }
}

/*
 * Builds a menu row with an icon and a bold title side by side, bound to the item's IconSource and
 * Title properties. The constructor calls CreateNameLayout once and sets the result as the cell's
 * View.
 */
namespace FenriRo.Cells
{
    using Xamarin.Forms;
    public class MenuCell : ViewCell
    {
        public MenuCell()
        {
            View = CreateNameLayout();
        }

        public StackLayout CreateNameLayout()
        {
            Image icon = new Image
            {
                HorizontalOptions = LayoutOptions.Start
            };
            icon.SetBinding(Image.SourceProperty, "IconSource");

            Label nameLabel = new Label
            {
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = UIConstants.MenuBackgroundColorText
            };

            nameLabel.SetBinding(Label.TextProperty, "Title");

            // This runs after the initializer, so the title renders at 14 rather than the 20 set
            // above.
            nameLabel.FontSize = 14f;

            StackLayout nameLayout = new StackLayout
            {
                Padding = 10,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            nameLayout.Children.Add(icon);
            nameLayout.Children.Add(nameLabel);
            return nameLayout;
        }
    }
}

/*
 * Builds a list row from two bindings on its item: a fixed-size radio image on the left, then the
 * option's title.
 */
using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Row of a single-choice list (a RadioCellViewModel): the radio image from CheckImage, then
    /// the option's Title.
    /// </summary>
    public class RadioOptionCell : ViewCell
    {
        public RadioOptionCell()
        {
            var checkImage = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            // The image comes from the row's item, so the item swaps it to show selection. The
            // cell never changes the image itself.
            checkImage.SetBinding(Image.SourceProperty, "CheckImage");

            var titleLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // FillAndExpand lets the title take the width left over after the 20-unit image.
            titleLabel.SetBinding(Label.TextProperty, "Title");

            View = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0),
                Children = { checkImage, titleLabel }
            };
        }
    }
}

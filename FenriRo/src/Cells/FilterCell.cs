using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Row of a multi-choice filter list (a FilterCellViewModel): the option's Text, with the
    /// check mark from ImageSource at the right while the option is selected.
    /// </summary>
    public class FilterCell : ViewCell
    {
        public FilterCell()
        {
            var textLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            textLabel.SetBinding(Label.TextProperty, "Text");

            var checkImage = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            checkImage.SetBinding(Image.SourceProperty, "ImageSource");

            View = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0),
                Children = { textLabel, checkImage }
            };
        }
    }
}

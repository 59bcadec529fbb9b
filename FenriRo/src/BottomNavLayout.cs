using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Bar of two buttons along the bottom of a page: Back on the left, Continue on the right.
    /// Pages set the texts, wire Clicked and hide or disable either button as they need.
    /// </summary>
    public class BottomNavLayout : StackLayout
    {
        public Button BackButton { get; }
        public Button ContinueButton { get; }

        public BottomNavLayout()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Padding = new Thickness(10);

            BackButton = new TCButton("Back", UIConstants.DarkGrey)
            {
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            ContinueButton = new TCButton("Continue", UIConstants.PrimaryColor)
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            Children.Add(BackButton);
            Children.Add(ContinueButton);
        }
    }
}

/*
 * Shows the MenuListData entries in a transparent list that fills the available height, using
 * MenuCell for each row, with a zero-height header and footer and the first entry selected from
 * the start.
 */
using Xamarin.Forms;

namespace FenriRo
{
    public class MenuListView : ListView
    {

        public MenuListView()
        {
            var data = new MenuListData();

            Header = new Label { HeightRequest = 0 };

            Footer = new Label { HeightRequest = 0 };

            ItemsSource = data;

            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;
            RowHeight = Device.RuntimePlatform == Device.iOS ? 40 : 45;

            var cell = new DataTemplate(typeof(Cells.MenuCell));

            SelectedItem = data[0];

            ItemTemplate = cell;
        }
    }
}

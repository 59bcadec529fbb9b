using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Row of the state, county and city lists: shows the item's Name (StateModel, CountyModel
    /// and CityModel all have one).
    /// </summary>
    public class ListItem : TextCell
    {
        public ListItem()
        {
            TextColor = Color.Black;
            this.SetBinding(TextProperty, "Name");
        }
    }
}

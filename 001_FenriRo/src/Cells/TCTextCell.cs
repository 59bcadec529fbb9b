using Xamarin.Forms;

namespace FenriRo.Cells
{
    /// <summary>
    /// Text cell whose four properties bind to same-named properties of the item, so an item must
    /// expose Text, TextColor, Detail and DetailColor for them to show.
    /// </summary>
    public class TCTextCell : TextCell
    {
        public TCTextCell()
        {
            SetBindings();
        }

        void SetBindings()
        {
            SetBinding(TextProperty,"Text");
            SetBinding(TextColorProperty,"TextColor");
            SetBinding(DetailProperty, "Detail");
            SetBinding(DetailColorProperty, "DetailColor");
        }
    }
}

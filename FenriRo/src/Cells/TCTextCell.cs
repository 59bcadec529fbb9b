/*
 * Binds the standard TextCell text, detail and both colors to same-named properties of whatever
 * object becomes the binding context.
 */
using Xamarin.Forms;

namespace FenriRo.Cells
{
    public class TCTextCell : TextCell
    {
        public TCTextCell()
        {
            SetBindings();
        }

        void SetBindings()
        {
            this.SetBinding(TextProperty,"Text");
            this.SetBinding(TextColorProperty,"TextColor");
            this.SetBinding(DetailProperty, "Detail");
            this.SetBinding(DetailColorProperty, "DetailColor");
        }
    }
}

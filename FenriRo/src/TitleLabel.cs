/*
 * A Label subclass that adds no behavior, so it acts exactly like a Label.
 */
using Xamarin.Forms;

namespace FenriRo
{
    public class TitleLabel : Label
    {
        public TitleLabel()
        {
        }

    }
}

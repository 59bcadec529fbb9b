using System.Reflection;
using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// The info icon shown beside a field whose help text can be opened; callers add the tap that
    /// shows the help. The icon is the app's embedded Resources/info-icon.png, the same one the
    /// search results title uses.
    /// </summary>
    public class HelpImage : Image
    {
        public const string InfoIconResource = "FenriRo.Resources.info-icon.png";

        public HelpImage()
        {
            Source = ImageSource.FromResource(InfoIconResource, typeof(HelpImage).GetTypeInfo().Assembly);
            WidthRequest = 20;
            HeightRequest = 20;
            VerticalOptions = LayoutOptions.Center;
        }
    }
}

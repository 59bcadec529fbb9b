/*
 * Holds one static IAppLinkService that any code can set and later read.
 */
using Xamarin.Forms;

namespace FenriRo.Interfaces
{
    public class AppLinkService
    {
        public static IAppLinkService AppLink { get; set; }
    }
}

/*
 * Holds one ISearchPageFunctions implementation, shared by all code through a static property.
 */
using Xamarin.Forms;

namespace FenriRo.Pages
{
    public class SearchPageHelper
    {
        /// <summary>
        /// Stays null until some caller assigns it.
        /// </summary>
        public static ISearchPageFunctions Helper { get; set; }

        public SearchPageHelper()
        {
        }
    }
}

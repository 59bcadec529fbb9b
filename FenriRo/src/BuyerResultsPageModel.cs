/*
 * Empty view model for a buyer results page, adding nothing to BaseViewModel.
 */
namespace FenriRo
{
    public class BuyerResultsPageModel : BaseViewModel
    {
        public BuyerResultsPageModel()
        {
        }
    }
}

/*
 * Fee sheet for one search token and product. It holds the sale amount and the search result fees,
 * split into settlement/title, government, optional, other and endorsement lists.
 */
using System.Collections.Generic;

namespace FenriRo.Models
{
    public class FeeSheetViewModel
    {
        public string SearchToken { get; set; }
        public int ProductID { get; set; }
        public decimal SalesAmount { get; set; }
        public List<SearchResultFeeViewModel> SettlementTitleFees { get; set; }
        public List<SearchResultFeeViewModel> GovernmentFees { get; set; }
        public List<SearchResultFeeViewModel> OptionalFees { get; set; }
        public List<SearchResultFeeViewModel> OtherFees { get; set; }
        public List<SearchResultFeeViewModel> EndorsementFees { get; set; }

    }
}

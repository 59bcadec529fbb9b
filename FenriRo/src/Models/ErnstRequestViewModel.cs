/*
 * Request payload keyed by zip, state, residence and occupancy codes and search needs, plus the
 * sale, loan and consideration amounts and a deed flag.
 */
namespace FenriRo.Models
{
    public class ErnstRequestViewModel
    {
        public string  ZipCode { get; set; }
        public string  StateAbbrev { get; set; }
        public int ResidenceType { get; set; }
        public int OwnerOccupiedType { get; set; }
        public int SearchNeeds { get; set; }
        public decimal SalesAmount { get; set; }
        public decimal LoanAmount { get; set; }
        public decimal ConsiderationAmount { get; set; }
        public bool IsDeedRequired { get; set; }
    }
}

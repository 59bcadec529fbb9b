/*
 * Refinance inputs; the loan amount and unpaid balance are kept as text.
 */
namespace FenriRo.Models
{
    public class RefinanceModel
    {
        public string OriginalLoanAmount { get; set; }
        public int? AgeOfPreviousLoan { get; set; }
        public string UnpaidBalance { get; set; }
        public int LoanNumber { get; set; }
    }
}

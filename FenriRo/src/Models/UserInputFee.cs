/*
 * Records one fee the user entered, with its lookup code, name, amount, a seller flag and a
 * FeeDetail, all kept through linking by Preserve.
 */
using FenriRo.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenriRo.Models
{
    [Preserve(AllMembers = true)]
    public class UserInputFee
    {
        public string LookupCode { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }

        public bool IsSellerFee { get; set; }

        public FeeDetail MiscFeeDetail { get; set; }
    }
}

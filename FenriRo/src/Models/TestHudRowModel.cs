/*
 * Holds one row's name and amounts as strings, not decimals; Preserve is put on the constructor
 * and on each property, not on the class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenriRo.Models
{
    public class TestHudRowModel
    {
        [Preserve(AllMembers = true)]
        public TestHudRowModel()
        {
        }
        [Preserve(AllMembers= true)]
        public string Name { get; set; }
        [Preserve(AllMembers = true)]
        public string Amount { get; set; }
        [Preserve(AllMembers = true)]
        public string BuyerAmount { get; set; }
        [Preserve(AllMembers = true)]
        public string SellerAmount { get; set; }
    }
}

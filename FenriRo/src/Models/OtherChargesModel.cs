/*
 * Pairs an IFeeDetail with the mode, percent, total amount and name shown for an extra charge.
 */
using FenriRo.CustomControls;

namespace FenriRo.Models
{
    public class OtherChargesModel
    {
        public HUDMode FeeMode { get; set; }
        public decimal Percent { get; set; }
        public decimal TotalAmount { get; set; }
        public string Name { get; set; }
        public IFeeDetail FeeDetail { get; set; }
    }
}

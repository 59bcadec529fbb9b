/*
 * Contract for one fee line. It holds separate buyer and seller amounts and percentages, a
 * formatted seller percent, a lookup code and a fee type. It also carries the HUD mode it belongs
 * to, an other-charge Guid, and flags for editing, deletion, population and inclusion in the fee
 * estimate.
 */
using System;
using FenriRo.CustomControls;
using FenriRo.Enums;

namespace FenriRo.Models
{
    public interface IFeeDetail
    {
        string Name { get; set; }

        decimal BuyerAmount { get; set; }

        decimal SellerAmount { get; set; }

        long RecordID { get; set; }

        string HelpText { get; set; }

        decimal BuyerPercent { get; set; }

        decimal SellerPercent { get; set; }

        string FormattedSellerPercent { get; set; }

        string LookupCode { get; set; }

        bool IncludeInFeeEstimate { get; set; }

        decimal CommissionPercent { get; set; }

        bool IsDeleted { get; set; }

        int FeeType { get; set; }

        HUDMode FeeMode { get; set; }

        bool IsEditable { get; set; }

        bool IsPopulating { get; set; }

        Guid OtherChargeId { get; set; }

        decimal SalesAmount { get; set; }
    }
}

using FenriRo.CustomControls;
using FenriRo.Enums;
using FenriRo.Models;

namespace FenriRo.Extensions
{
    /// <summary>
    /// Classifies a fee line for the fee edit page from its lookup code, fee type, mode and
    /// editable flag.
    /// </summary>
    public static class FeeDetailExtensions
    {
        /// <summary>
        /// Groups the "other charges" codes. Lender origination codes count as lender fees and the
        /// appraisal, credit report, flood and tax status codes as services the buyer cannot shop
        /// for. Codes outside these groups (title insurance and the like) give None.
        /// </summary>
        public static LookupCodeGroup GetLookupCodeGroup(this IFeeDetail fee)
        {
            switch (fee.LookupCode)
            {
                case LookupCode.CreditsSellerToBuyer:
                    return LookupCodeGroup.CreditsSellerToBuyer;
                case LookupCode.CreditsBuyerToSeller:
                    return LookupCodeGroup.CreditsBuyerToSeller;
                case LookupCode.RealtorFee:
                case LookupCode.RealtorOtherFees:
                    return LookupCodeGroup.RealtorOther;
                case LookupCode.TotalLenderFees:
                case LookupCode.TotalLenderCharges:
                case LookupCode.LoanDiscountPoints:
                case LookupCode.ApplicationFee:
                case LookupCode.UnderwritingFee:
                    return LookupCodeGroup.TotalLenderFees;
                case LookupCode.ServicesYouCannotShopFor:
                case LookupCode.AppraisalFee:
                case LookupCode.CreditReportFee:
                case LookupCode.FloodCertificationFee:
                case LookupCode.PropertyTaxStatusResearchFee:
                    return LookupCodeGroup.ServicesYouCannotShopFor;
            }

            if (fee.LookupCode != null && (fee.LookupCode.StartsWith("OTH-") || fee.LookupCode.EndsWith(LookupCode.OtherCharges)))
                return LookupCodeGroup.Other;

            return LookupCodeGroup.None;
        }

        /// <summary>
        /// Picks the row view for a fee. Other charges ("N-OTH" and the like) get the other-charge
        /// row, the refinance/home-equity one in borrower mode. Optional fees (type 4) and fees left
        /// out of the estimate get no row. A fee that is not editable is shown read-only; editable
        /// fees edit the commission, an amount, or the buyer/seller percent split.
        /// </summary>
        public static EditFeeRowType GetEditFeeRowType(this IFeeDetail fee)
        {
            bool borrower = fee.FeeMode == HUDMode.Borrower;

            if (fee.LookupCode != null && fee.LookupCode.EndsWith(LookupCode.OtherCharges))
                return borrower ? EditFeeRowType.EditNewOtherChargeRefiHomeEquity : EditFeeRowType.EditNewOtherCharge;

            if (fee.FeeType == FeeType.Optional || !fee.IncludeInFeeEstimate)
                return EditFeeRowType.None;

            // Borrower rows and payoff rows have no percent column on the fee sheet.
            bool amountOnly = borrower || fee.LookupCode == LookupCode.PayoffAmount;

            if (!fee.IsEditable)
                return amountOnly ? EditFeeRowType.ReadOnlyAmount : EditFeeRowType.ReadOnlyPercentOfAmount;

            switch (fee.LookupCode)
            {
                case LookupCode.CommissionPercent:
                    return borrower ? EditFeeRowType.EditAmount : EditFeeRowType.EditCommissionAndPercentOfAmount;
                case LookupCode.CommissionFlatFee:
                case LookupCode.CreditsSellerToBuyer:
                case LookupCode.CreditsBuyerToSeller:
                case LookupCode.PayoffAmount:
                case LookupCode.MortgagePayoff:
                case LookupCode.MortgagePayoffR:
                    return EditFeeRowType.EditAmount;
            }

            return amountOnly ? EditFeeRowType.EditAmount : EditFeeRowType.EditPercentOfAmount;
        }
    }
}

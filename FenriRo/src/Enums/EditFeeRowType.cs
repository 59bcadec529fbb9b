/*
 * Ways a fee row is shown or edited, from read-only amounts to editable percentages, commissions
 * and new other charges.
 */
namespace FenriRo.Enums
{
    public enum EditFeeRowType
    {
        None,
        ReadOnlyAmount,
        ReadOnlyPercentOfAmount,
        EditPercentOfAmount,
        EditAmount,
        EditCommissionAndPercentOfAmount,
        EditNewOtherCharge,
        EditNewOtherChargeRefiHomeEquity
    }
}

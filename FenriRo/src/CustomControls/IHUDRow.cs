/*
 * Declares the buyer, seller and borrower HUD modes and a contract for rows that recompute their
 * totals.
 */
namespace FenriRo.CustomControls
{
    public enum HUDMode
    {
        Buyer,
        Seller,
        Borrower
    }

    public interface IHUDRow
    {
        void ReCalcTotal();
    }
}

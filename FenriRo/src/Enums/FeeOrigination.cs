namespace FenriRo.Enums
{
    /// <summary>
    /// Enum for determining which field the cell info was derived from
    /// </summary>
    public enum FeeOrigination
    {
        /// <summary>
        /// Unknown is last, so the default value is BuyerAmount, not Unknown.
        /// </summary>
        BuyerAmount,
        SellerAmount,
        BuyerPercent,
        SellerPercent,
        Unknown
    }
}

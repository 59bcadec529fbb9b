namespace FenriRo.Enums
{
    /// <summary>
    /// Search needs (TitleProductTypeId) as the search page names them. The values are the ones
    /// the info pages set: 1 and 2 buyer with and without a loan, 3 and 4 seller with and without
    /// a loan, 5 refinance, 6 home equity.
    /// </summary>
    public enum SearchNeeds
    {
        PurchaseWithLoan = 1,
        PurchaseWithoutLoan = 2,
        ReRefi = 3,
        NonRefinance = 4,
        HomeEquity = 5,
        NewLenderOnly = 6
    }
}

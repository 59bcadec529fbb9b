/*
 * Groups that fee lookup codes fall into, from credits between parties to lender fees.
 */
namespace FenriRo.Enums
{
    public enum LookupCodeGroup
    {
        None,
        CreditsSellerToBuyer,
        CreditsBuyerToSeller,
        RealtorOther,
        TotalLenderFees,
        ServicesYouCannotShopFor,
        Other
    }
}

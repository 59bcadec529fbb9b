/*
 * Values start at 1, so FHA is 2, VA is 3 and USDA is 4.
 */
namespace FenriRo.Enums
{
    public enum MortgageType
    {
        ConvARM = 1,
        FHA,
        VA,
        USDA
    }
}

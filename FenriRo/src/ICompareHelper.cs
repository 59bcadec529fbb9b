/*
 * Single hook for placing an order from the get-more-details flow.
 */
namespace FenriRo
{
    public interface ICompareHelper
    {
        void PlaceOrderFromGetMoreDetails();
    }
}

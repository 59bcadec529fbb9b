namespace FenriRo.Pages
{
    /// <summary>
    /// Static holder so the login page can hand a signed-in user back to the fee detail page.
    /// </summary>
    public class FeeDetailPageHelper
    {
        /// <summary>
        /// Null until a fee detail page assigns itself.
        /// </summary>
        public static IFeeDetailPage FeeDetailPageFunctions { get; set; }
    }
}

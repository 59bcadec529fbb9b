namespace FenriRo.Models
{
    /// <summary>
    /// Description of ReviewType.
    /// </summary>
    public enum ReviewType
    {
        /// <summary>
        /// The vendor review.
        /// </summary>
        Vendor_Review,

        /// <summary>
        /// The fenriro review.
        /// </summary>
        FenriRo_Review
    }
}

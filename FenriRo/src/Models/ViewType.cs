namespace FenriRo.Models
{
    /// <summary>
    /// Description of ViewType.
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// The settlement section.
        /// </summary>
        SettlementSection = 1,

        /// <summary>
        /// The government section.
        /// </summary>
        GovernmentSection = 2,

        /// <summary>
        /// The other section.
        /// </summary>
        OtherSection = 3,

        /// <summary>
        /// The optional section.
        /// </summary>
        OptionalSection = 4

    }
}

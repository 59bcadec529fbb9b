namespace FenriRo.Models
{
    /// <summary>
    /// Description of TextColor.
    /// </summary>
    public enum TextColor
    {
        /// <summary>
        /// Represents a light color.
        /// </summary>
        Light,

        /// <summary>
        /// Represents a dark color.
        /// </summary>
        Dark
    }
}

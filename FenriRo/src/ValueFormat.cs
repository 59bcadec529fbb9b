namespace FenriRo
{
    /// <summary>
    /// Value format
    /// </summary>
    public enum ValueFormat
    {
        /// <summary>
        /// Currency is first and therefore the default; None is last.
        /// </summary>
        Currency,
        Number,
        Percent,
        None
    }

    /// <summary>
    /// Inner text align
    /// </summary>
    public enum InnerTextAlign
    {
        /// <summary>
        /// Right is first, so it is the default InnerTextAlign value.
        /// </summary>
        Right,
        Left
    }
}

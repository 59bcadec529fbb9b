using System;

namespace FenriRo
{
    /// <summary>
    /// A side-menu or sort-list entry. Items without a TargetType are handled by their Title.
    /// </summary>
    public class MenuItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}

/*
 * Data holder for a list of named fees plus a summary text, with each fee's name and value kept as
 * strings.
 */
using System.Collections.Generic;

namespace FenriRo
{
    public class AverageFeesModel
    {
        public AverageFeesModel()
        { }

        /// <summary>
        /// Null until assigned, since the constructor sets nothing.
        /// </summary>
        public List<Fee2> Fees { get; set; }
        public string SummaryText { get; set; }

    }
    public class Fee2
    {
        public string FeeName { get; set; }
        public string FeeValue { get; set; }
    }
}

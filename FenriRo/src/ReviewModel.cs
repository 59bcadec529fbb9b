/*
 * Holds a review's rating, date, author and text. DateText formats the date with a full month
 * name, a two-digit day and a four-digit year.
 */
using System;

namespace FenriRo
{
    public class ReviewModel
    {
        public int Rating { get; set; }
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string DateText { get { return Date.ToString("MMMMM dd, yyyy"); } }
        public string Review { get; set; }
    }
}

namespace FenriRo
{
    /// <summary>
    /// A company's opening hours, one text per weekday; a day not listed stays null.
    /// </summary>
    public class HoursModel
    {
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string Sunday { get; set; }
    }
}

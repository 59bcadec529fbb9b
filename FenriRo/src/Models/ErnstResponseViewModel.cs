/*
 * One question-and-answer item, with its answer type and a preformatted answer for display.
 */
namespace FenriRo.Models
{
    public class ErnstResponseViewModel
    {
        public string Answer { get; set; }
        public string AnswerType { get; set; }
        public string FormattedAnswer { get; set; }
        public string Question { get; set; }
    }
}

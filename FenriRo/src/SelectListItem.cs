/*
 * Plain text and integer value pair with an empty constructor.
 */
namespace FenriRo
{
    public class SelectListItem
    {
        public SelectListItem()
        {
        }

        public string Text { get; set; }
        public int Value { get; set; }
    }
}

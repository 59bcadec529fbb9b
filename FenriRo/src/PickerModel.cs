/*
 * Plain text and integer value pair, with nothing beyond the two properties.
 */
namespace FenriRo
{
    public class PickerModel
    {
        public PickerModel()
        {
        }

        public string Text { get; set; }
        public int Value { get; set; }
    }
}

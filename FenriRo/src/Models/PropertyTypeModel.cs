/*
 * Value/text option pair mapped to the PropertyType SQLite table.
 */
using SQLite;

namespace FenriRo.Models
{
    [Table("PropertyType")]
    public class PropertyTypeModel
    {
        public PropertyTypeModel()
        {
        }

        public int Value { get; set; }
        public string Text { get; set; }
    }
}

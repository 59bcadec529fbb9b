/*
 * Value/text option pair mapped to the OwnerOccupiedType SQLite table.
 */
using SQLite;

namespace FenriRo.Models
{
    [Table("OwnerOccupiedType")]
    public class OwnerOccupiedTypeModel
    {
        public OwnerOccupiedTypeModel()
        {
        }

        public int Value { get; set; }
        public string Text { get; set; }
    }
}

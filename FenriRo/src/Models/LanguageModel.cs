/*
 * SQLite row for the Language table: id, display name, a selection flag and an integer Active
 * value.
 */
using SQLite;

namespace FenriRo.Models
{
    [Table("Language")]
    public class LanguageModel
    {
        public LanguageModel()
        {
        }

        [PrimaryKey]
        public int LanguageID { get; set; }

        public string Name { get; set; }

        public bool IsSelected { get; set; }

        public int Active { get; set; }
    }
}

/*
 * SQLite row for the County table, keyed by CountyID and tied to a state by StateID.
 */
using SQLite;

namespace FenriRo.Models
{
    [Table("County")]
    public class CountyModel
    {
        public CountyModel()
        {
        }

        [PrimaryKey]
        public int CountyID { get; set; }
        public int StateID { get; set; }
        public string Name { get; set; }
    }
}

/*
 * SQLite row for the City table, keyed by CityID and linked to a state by StateID.
 */
using SQLite;

namespace FenriRo.Models
{
    [Table("City")]
    public class CityModel
    {
        public CityModel()
        {
        }

        [PrimaryKey]
        public int CityID { get; set; }

        public int StateID { get; set; }

        public string Name { get; set; }
    }
}

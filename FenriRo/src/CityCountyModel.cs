/*
 * Maps the CityCounty table, where each row links one city ID to one county ID under its own key.
 */
using SQLite;

namespace FenriRo
{
    [Table("CityCounty")]
    public class CityCountyModel
    {
        public CityCountyModel()
        { }

        [PrimaryKey]
        public int CityCountyID { get; set; }
        
        public int CityID { get; set; }

        public int CountyID { get; set; }

    }
}

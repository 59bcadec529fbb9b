/*
 * SQLite row for the MasterLocation lookup table. It ties a zip code to its city, state, county,
 * area code, coordinates, time zone and FIPS codes.
 */
using System;
using SQLite;

namespace FenriRo.Models
{
    [Table("MasterLocation")]
    public class MasterLocationModel
    {
        public MasterLocationModel()
        {
        }

        [PrimaryKey]
        public int MasterLocationLookupId { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string AreaCode { get; set; }
        /// <summary>
        /// Coordinates use decimal, so stored values stay exact.
        /// </summary>
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public string TimeZone { get; set; }
        public string CountyFIPS { get; set; }
        public string StateFIPS { get; set; }
    }
}

using System;

namespace FenriRo.Models
{
    /// <summary>
    /// This model holds the search criteria entered by a user
    /// </summary>
    public class SearchCriteriaModel
    {
        public int SearchCriteriaID { get; set; }

        public string UserID { get; set; }

        public int TitleProductTypeID { get; set; }

        public Guid SearchID { get; set; }

        public DateTime StartTime { get; set; }

        /// <summary>
        /// User Entered Information
        /// </summary>
        public string StreetAddress { get; set; }
        /// <summary>
        /// Nullable so city, county and state can each be left unset instead of carrying 0.
        /// </summary>
        public int? CityID { get; set; }
        public int? CountyID { get; set; }
        public int? StateID { get; set; }
        public string ZipCode { get; set; }

        /// <summary>
        /// Service Needs
        /// </summary>
        public bool? TitleInsurance { get; set; }
        /// <summary>
        /// These amounts are not nullable here, so an amount that was never entered reads as 0.
        /// </summary>
        public decimal LoanAmount { get; set; }
        public decimal SalesAmount { get; set; }
    }
}

/*
 * Holds the filter and paging choices for a search: yes/no service options, lists of language,
 * designation and lender IDs, page number and size, sort type, and the search's Guid.
 */
using System; 
using System.Collections.Generic; 

namespace FenriRo.Models
{
    public class SearchFilterModel
    {
        public bool PhysicalBranch { get; set; }

        public bool MobileServices { get; set; }

        public bool ExtendedHours { get; set; }
          
        public bool eClosingOffered { get; set; }  
        public bool WomenMinorityOwned { get; set; }
         
        public bool VeteranOwned { get; set; }
         
        /// <summary>
        /// None of the lists is created here, so each one is null until set; SearchModel's
        /// constructor creates only LanguageIDs.
        /// </summary>
        public List<int> LanguageIDs { get; set; }
         
        public List<string> LanguageISOCodes { get; set; }

        public int YearsInServiceID { get; set; }
        public List<int> IndustryDesignationIDs { get; set; }

        public List<int> LenderIDs { get; set; }

        public int PageNumber { get; set; }

        public int ResultsPerPage { get; set; }

        public int SortType { get; set; }

        public Guid SearchID { get; set; }
    }
}

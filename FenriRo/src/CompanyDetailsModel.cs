/*
 * Data holder for one company's profile: contact details, hours as strings, ownership and service
 * flags, an average rating, reviews, and a structured address alongside the Address string. The
 * constructor sets nothing, so the lists, the address and the strings stay null and Token stays
 * Guid.Empty until assigned.
 */
using System;
using System.Collections.Generic;

namespace FenriRo
{
    public class CompanyDetailsModel
    {
        public CompanyDetailsModel()
        { }
        public int CompanyId { get; set; }

        public string CompanyLogoPath { get; set; }

        public string Address { get; set; }

        public string CompanyName { get; set; }

        public string Description { get; set; }

        public string FeeNotation { get; set; }

        public string Website { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        public List<string> Hours { get; set; }

        public string Languages { get; set; }

        public string IndustryDesignations { get; set; }
        
        public int YearStarted { get; set; }
        
        public bool WomenMinorityOwned { get; set; }
        
        public bool VeteranOwned { get; set; }
        
        public bool MobileServices { get; set; }

        /// <summary>
        /// Held as an int, so a fractional average cannot be stored.
        /// </summary>
        public int ConsumerAverageRating { get; set; }
        
        public List<ReviewModel> Reviews { get; set; }

        public AddressModel ParentAddress { get; set; }

        public Guid Token { get; set; }
    }
}

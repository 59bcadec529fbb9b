/*
 * Carries what a consumer order submission needs: search and company/fee-schedule identifiers,
 * price and loan figures, contact preferences, and property location ids. It also holds the
 * parties involved (lender, realtor, other, buyers, sellers) and the vendor fee breakdown.
 */
using System;
using System.Collections.Generic;

namespace FenriRo.Models
{
    public class ConsumerOrderModel 
    {

        public string SearchID { get; set; }
        public int CompanyID { get; set; }
        public int CompanyTitleFeeScheduleId { get; set; }
        public decimal SalesPrice { get; set; }
        public decimal LoanAmount { get; set; }
        public bool NeedTitleInsurance { get; set; }
        public string ContactMethod { get; set; }
        public string ContactTime { get; set; }
        /// <summary>
        /// The closing date is held as a string, so its format is whatever the caller supplies.
        /// </summary>
        public string ClosingDate { get; set; }
        public int ConsumerOrderTypeId { get; set; }
        public string ConsumerStreetAddress { get; set; }
        public string County { get; set; }

        public LenderModel Lender { get; set; }
        public RealtorModel Realtor { get; set; }
        public OtherInstructions OtherConsumerType { get; set; }
        /// <summary>
        /// Buyer and seller lists stay null until assigned.
        /// </summary>
        public List<ConsumerOrderBuyerModel> OrderBuyers { get; set; }
        public List<ConsumerOrderSellerModel> OrderSellers { get; set; }
        public string UserId { get; set; }

        public int CityId { get; set; }
        public int StateId { get; set; }
        public string ZipCode { get; set; }

        public Guid VendorToken { get; set; }

        public FenriRoVendorFeeDetail FeeDetail { get; set; }

        public bool IsAddressValidated { get; set; }
    }
}

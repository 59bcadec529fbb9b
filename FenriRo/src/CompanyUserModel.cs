/*
 * Holds one consumer's title quote request as a flat set of settable properties: the chosen title
 * company, the consumer's contact details and property address, sale and loan amounts, quote dates
 * and a fee breakdown. There is no validation; callers fill and read the members directly. Only
 * FormattedAddress, BuyerSellerBorrower and FormattedClosingDate compute anything, and they
 * rebuild their text on each read from the consumer address fields, SearchNeeds and ClosingDate.
 * Nothing keeps the stored strings consistent with the numeric or date members beside them, so
 * whoever fills the model must set both.
 */
namespace FenriRo
{
    using System;
    using System.Collections.Generic;

    public class CompanyUserModel
    {
        /// <summary>
        /// The constructor sets nothing, so strings and object members such as OrderBuyers,
        /// ConsumerHudFees, Lender and Realtor start as null. Numbers start at zero and the
        /// DateTime members start at DateTime.MinValue until a caller assigns them.
        /// </summary>
        public CompanyUserModel()
        {
        }

        public int CompanyTitleFeeScheduleId { get; set; }

        public string SearchID { get; set; }

        public int CompanyID { get; set; }

        public string CompanyName { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyCity { get; set; }

        public string CompanyState { get; set; }

        public string CompanyStateAbbrev { get; set; }

        public string CompanyZipCode { get; set; }

        public string CompanyEmail { get; set; }

        public string CompanyPhone { get; set; }

        /// <summary>
        /// Stored text, not derived from CompanyCity, CompanyState or CompanyZipCode, so it can
        /// disagree with them.
        /// </summary>
        public string CityStateZip { get; set; }

        public int CompanyRating { get; set; }

        public string SelectedTitleAgent { get; set; }

        /// <summary>
        /// Null until assigned, so code that iterates or adds buyers must check it first.
        /// </summary>
        public List<ConsumerOrderBuyerModel> OrderBuyers { get; set; }

        public bool AgreeToTerms { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string ContactMethod { get; set; }

        public string ContactTime { get; set; }

        /// <summary>
        /// StateId and CityId are plain numbers that default to zero, and nothing ties them to
        /// StateAbbrev or ConsumerState.
        /// </summary>
        public int StateId { get; set; }

        public string StateAbbrev { get; set; }

        public int CityId { get; set; }

        public string ConsumerStreetAddress { get; set; }

        public string ConsumerState { get; set; }

        public string ConsumerCity { get; set; }

        public string ConsumerZipCode { get; set; }

        public string County { get; set; }

        /// <summary>
        /// Joins the address parts, skipping empty ones; the zip is always appended, so empty parts
        /// may leave a trailing ", ".
        /// </summary>
        public string FormattedAddress
        {
            get
            {
                // Example: street "12 Oak St", empty city, state "TX" and zip "75001" give "12 Oak
                // St, TX 75001". With only the zip set the result is just "75001". A null zip adds
                // nothing, because concatenating null leaves the existing text.
                var address = "";
                if (!string.IsNullOrEmpty(ConsumerStreetAddress))
                {
                    address += ConsumerStreetAddress + ", ";
                }

                if (!string.IsNullOrEmpty(ConsumerCity))
                {
                    address += ConsumerCity + ", ";
                }

                if (!string.IsNullOrEmpty(ConsumerState))
                {
                    // The state gets a trailing space rather than a comma, so the zip follows it
                    // in the usual "State Zip" form.
                    address += ConsumerState + " ";
                }

                address += ConsumerZipCode;

                return address;
            }
        }

        /// <summary>
        /// Label for the consumer's role derived from SearchNeeds, defaulting to "Borrower".
        /// </summary>
        public string BuyerSellerBorrower
        {
            get
            {
                var role = "Borrower";
                // Contains is ordinal and case-sensitive, so "buyer" gives "Buyer" and "seller"
                // gives "Seller". "Buyer" or "SELLER" match neither test and fall back to
                // "Borrower".
                if (SearchNeeds != null && SearchNeeds.Contains("buyer"))
                {
                    role = "Buyer";
                }
                // Checked after "buyer", so a value containing both words yields "Seller".
                if (SearchNeeds != null && SearchNeeds.Contains("seller"))
                {
                    role = "Seller";
                }

                return role;
            }
        }

        public string Comments { get; set; }

        public string BestTime { get; set; }

        public decimal SalesPrice { get; set; }

        /// <summary>
        /// Formatted amounts are separate strings and are not recomputed when SalesPrice or
        /// LoanAmount change.
        /// </summary>
        public string FormattedSalesPrice { get; set; }

        public decimal LoanAmount { get; set; }

        public string FormattedLoanAmount { get; set; }

        /// <summary>
        /// A plain number with no link to SearchNeeds or BuyerSellerBorrower, so each must be set
        /// on its own.
        /// </summary>
        public int ConsumerOrderTypeId { get; set; }

        public DateTime ClosingDate { get; set; }

        public DateTime QuoteRequestDate { get; set; }

        public DateTime QuoteEndDate { get; set; }

        /// <summary>
        /// Free text kept alongside QuoteRequestDate and QuoteEndDate; nothing here keeps them in
        /// step.
        /// </summary>
        public string QuoteValidRange { get; set; }

        /// <summary>
        /// Unlike the other date members this one is nullable, so a quote without an expiration can
        /// be null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? QuoteExpirationDate { get; set; }

        public string FormattedQuoteStart { get; set; }

        public string FormattedQuoteEnd { get; set; }

        /// <summary>
        /// Uses the short date pattern of the current culture, so the text differs per device
        /// locale.
        /// </summary>
        public string FormattedClosingDate
        {
            get
            {
                // If ClosingDate was never set it is DateTime.MinValue, which still formats as a
                // date rather than as empty text.
                return ClosingDate.ToString("d");
            }
        }

        public string SearchNeeds { get; set; }

        public bool NeedTitleInsurance { get; set; }

        /// <summary>
        /// A separate string from the NeedTitleInsurance flag above, and neither is updated from
        /// the other.
        /// </summary>
        public string NeedsTitleInsurance { get; set; }

        public int TitleProductId { get; set; }

        public string TypeOfTitle { get; set; }

        /// <summary>
        /// Fee strings below hold display text, not numbers; TotalFees is not computed from them
        /// here.
        /// </summary>
        public ConsumerHudFeeModel ConsumerHudFees { get; set; }

        public string PurchaseClosingFee { get; set; }

        public string FedexFee { get; set; }

        public string WireFee { get; set; }

        public string SearchFee { get; set; }

        public string DocumentPrepFee { get; set; }

        public string ExamFee { get; set; }

        public string MobileClosingFee { get; set; }

        public string RecordingFee { get; set; }

        public string TitleInsurance { get; set; }

        public string TitleEndorsements { get; set; }

        public string TotalFees { get; set; }

        public string OrderDateTime { get; set; }

        public string TitleServiceTitleInsurance { get; set; }

        public string SettlementOrClosingFee { get; set; }

        public string OwnerTitleInsurance { get; set; }

        public string LenderTitleInsurance { get; set; }

        public string LenderTitlePolicyLimit { get; set; }

        /// <summary>
        /// Separate property from OwnerTitleInsurance; both exist and are set independently.
        /// </summary>
        public string OwnerTitleInsuarnce { get; set; }

        public string AgentTitleInsurancePremium { get; set; }

        public string UnderwriterTitleInsurancePremium { get; set; }

        public string GovernmentRecordingCharges { get; set; }

        public string Deed { get; set; }

        public string Mortgage { get; set; }

        public string Release { get; set; }

        public string TransferTaxes { get; set; }

        public string CityCountyTaxStampsDeed { get; set; }

        public string CityCountyTaxStampsMortgage { get; set; }

        public string StateTaxStampsDeed { get; set; }

        public string StateTaxStampsMortgage { get; set; }

        /// <summary>
        /// Lender and Realtor are object references that stay null unless a caller assigns them.
        /// </summary>
        public LenderModel Lender { get; set; }

        public RealtorModel Realtor { get; set; }
    }
}

/*
 * Holds fee lookup code strings as named constants so that code can compare a fee's LookupCode
 * against them. HUDRow uses PayoffAmount to leave out the percent column.
 */
using FenriRo.ViewModels;
using Xamarin.Forms;

namespace FenriRo.CustomControls
{
    /// <summary>
    /// Has only const members, which are read through the class name without an instance.
    /// </summary>
    public class LookupCode
    {      
		public const string TotalLenderCharges = "OTH-LF-R";
		public const string RealtorFee = "OTH-RF-P";
		public const string CreditsBuyerToSeller = "OTH-CB-P";
		public const string CreditsSellerToBuyer = "OTH-CS-P";
		public const string RealtorOtherFees = "OTH-RFO-P";
		public const string OtherCharges = "-OTH";
		public const string NewOtherCharges = "N-OTH";
		/// <summary>
		/// HUDRow compares against this with !=, which for strings is an ordinal, case-sensitive
		/// value comparison.
		/// </summary>
		public const string PayoffAmount = "OTH-SPO";
		public const string ServicesYouCannotShopFor = "OTH-SSNO";
		public const string AppraisalFee = "OTH-AF";
		public const string CreditReportFee = "OTH-CR";
		public const string FloodCertificationFee = "OTH-FC";
		public const string PropertyTaxStatusResearchFee = "OTH-PT-R";
		public const string TotalLenderFees = "OTH-LF-P";
		public const string LoanDiscountPoints = "OTH-LD";
		public const string ApplicationFee = "OTH-APPF";
		public const string UnderwritingFee = "OTH-UWF";
        public const string LendersTitleInsurance = "LTI";
        public const string OwnersTitleInsurance = "OTI";
        public const string LendersCoveragePremiumLECD = "LTI-A";
        public const string OwnersCoveragePremiumLECD = "OTI-A";
        public const string LendersCoveragePremiumAdjustmentLECD = "LTI-B";
        public const string OwnersCoveragePremiumAdjustmentLECD = "OTI-B";
        public const string MortgagePayoff = "OTH-MP-P";
        public const string MortgagePayoffR = "OTH-MP-R";
        /// <summary>
        /// Same value as RealtorOtherFees, so a fee that matches one also matches the other.
        /// </summary>
        public const string CommissionFlatFee = "OTH-RFO-P";
        /// <summary>
        /// Same value as RealtorFee; the two names are interchangeable in comparisons.
        /// </summary>
        public const string CommissionPercent = "OTH-RF-P";
    }
}

/*
 * Holds one user's search: the location, the title product chosen (SearchNeeds), the amounts, the
 * filter choices, order contacts and parties, and refinance and reissue details. Several read-only
 * properties derive text from these values: the product name looked up in App.Settings, a
 * formatted city line, party labels taken from SearchNeeds, and a loan type name. SearchNeedModel,
 * also defined here, is a SQLite-mapped row describing one product type.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using FenriRo.CustomControls;
using FenriRo.Enums;

namespace FenriRo.Models
{
    /// <summary>
    /// This model holds the search criteria entered by a user
    /// </summary>
    public class SearchModel
    {
        /// <summary>
        /// Creates FilterModel and its LanguageIDs list, so both are non-null on a new search; the
        /// filter's other lists stay null.
        /// </summary>
        public SearchModel()
        {
            FilterModel = new SearchFilterModel();

            FilterModel.LanguageIDs = new List<int>();
        }

        /// <summary>
        /// Computed on every read. It is null unless App.IsTitleAgent is set; for an agent it is
        /// the configured CompanyID parsed as an integer, or 0 when that value doesn't parse.
        /// </summary>
        public int? CompanyID
        {
            get
            {
                if (App.IsTitleAgent)
                {
                    if (int.TryParse(App.Configuration.GetValue("CompanyID"), out int result))
                        return result;
                    return 0;
                }
                else
                    return null;
            }
        }

        public Guid SearchID { get; set; }

        /// <summary>
        /// User Entered Information
        /// </summary>
        public string CountyName { get; set; }
        public int? CountyID { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string StreetAddress { get; set; }
        public int? StateID { get; set; }
        public string StateName { get; set; }
        public string StateAbbrev { get; set; }
        public int? CityID { get; set; }
        public string CityName { get; set; }
        public string ZipCode { get; set; }
        public int SearchNeeds { get; set; }

        /// <summary>
        /// Looks up the product name for SearchNeeds on every read; it is null when no entry in
        /// App.Settings.SearchNeeds has that TitleProductTypeId.
        /// </summary>
        public string SearchNeedsText
        {
            get
            {
                return GetSearchNeedText(SearchNeeds);
            }
        }

        private string GetSearchNeedText(int id)
        {
            return App.Settings.SearchNeeds.Where(x=>x.TitleProductTypeId == id).Select(x=>x.TitleProductName).FirstOrDefault();
        }


        public bool OwnersTitleInsurance { get; set; }
        public decimal? SalesAmount { get; set; }
        public decimal? LoanAmount { get; set; }

        public decimal? UnpaidBalance { get; set; }

        public decimal? OriginalAmount { get; set; }
        public bool IsDeedRequired { get; set; }

        public decimal ConsiderationAmount { get; set; }  

        public int SortOption { get; set; }
        public List<ErnstQuestion> ErnstQuestions { get; set; }
        public string ErnstLocation { get; set; }
        public string ErnstPageRec { get; set; }

        public int ResidenceType { get; set; }

        public int OwnerOccupiedType { get; set; }

        public SearchFilterModel FilterModel { get; set; }

        public int ConsumerOrderTypeId { get; set; }

        public DateTime ClosingDate{ get; set; }

        public string ConsumerStreetAddress { get; set; }

        public string ContactTime { get; set; }

        public string ContactMethod { get; set; }

        public Guid TenantIdentifier { get; set; }

        /// <summary>
        /// Each part is appended only when it is non-blank, along with its own separator. For
        /// example, city "Springfield", state "IL" and ZIP "62701" give "Springfield, IL 62701".
        /// With no city the result starts with ", IL", and when all three are blank it is an empty
        /// string.
        /// </summary>
        public string CityStateZip
        {
            get
            {
                var result = string.Empty;

                if (!string.IsNullOrWhiteSpace(CityName))
                    result = result + CityName;

                if (!string.IsNullOrWhiteSpace(StateAbbrev))
                    result = result + ", " + StateAbbrev;

                if (!string.IsNullOrWhiteSpace(ZipCode))
                    result = result + " " + ZipCode;

                return result;
            }
        }


        /// <summary>
        /// SearchNeeds values 1 to 4 give "BUYER", 5 or 6 give "BORROWER", and any other value
        /// gives an empty string.
        /// </summary>
        public string BuyerBorrower
        {
            get
            {
                var result = string.Empty;
                if (SearchNeeds == 1 || SearchNeeds == 2)
                    result = "BUYER";
                else if (SearchNeeds == 3 || SearchNeeds == 4)
                    result = "BUYER";
                else if (SearchNeeds == 5 || SearchNeeds == 6)
                    result = "BORROWER";

                return result;
            }
        }

        /// <summary>
        /// Uses the same ranges as BuyerBorrower, except that 3 and 4 give "SELLER" here.
        /// </summary>
        public string ActualPage
        {
            get
            {
                var result = string.Empty;
                if (SearchNeeds == 1 || SearchNeeds == 2)
                    result = "BUYER";
                else if(SearchNeeds == 3 || SearchNeeds == 4)
                    result = "SELLER";
                else if (SearchNeeds == 5 || SearchNeeds == 6)
                    result = "BORROWER";

                return result;
            }
        }

        public List<ConsumerOrderBuyerModel> OrderBuyers { get; set; }

        public List<ConsumerOrderSellerModel> OrderSellers { get; set; }

        public int IsEligibleForReissue { get; set; }

        public int AgeOfPriorPolicy { get; set; }

        public string PriorPolicyAmount { get; set; }
        public List<RefinanceModel> Refinance { get; set; }

        public int? LoanType { get; set; }

        /// <summary>
        /// Returns the MortgageType name of LoanType only when LoanAmount has a value. With no loan
        /// amount it returns "ConvARM"; when LoanType is null, reading .Value throws and the catch
        /// also returns "ConvARM". A number that isn't a defined MortgageType gives null.
        /// </summary>
        public string LoanTypeText
        {
            get
            {
                try
                {
                    if (LoanAmount.HasValue)
                        return Enum.GetName(typeof(MortgageType), LoanType.Value);
                    else
                    {
                        return Enum.GetName(typeof(MortgageType), MortgageType.ConvARM);
                    }
                }
                catch
                {
                    return Enum.GetName(typeof(MortgageType), MortgageType.ConvARM);
                }
            }
        }
    }

    /// <summary>
    /// Maps to the SQLite table "SearchNeed". Each row names one title product type by
    /// TitleProductTypeId and TitleProductName and carries three yes/no flags for sales amount,
    /// loan amount and owner's title insurance.
    /// </summary>
    [Table("SearchNeed")]
    public class SearchNeedModel
    {
        public int TitleProductTypeId { get; set; }

        public string TitleProductName { get; set; }

        public bool SalesAmountRequired { get; set; }
        public bool LoanAmountRequired { get; set; }

        public bool OwnersTIRequired { get; set; }
    }
}

/*
 * Central list of API route templates and the base URLs they are joined to. Url, RealAPI and the
 * address-validation route read their hosts from App.Configuration once, when the static fields
 * initialize. Each of those hosts has one trailing slash trimmed. Most templates carry {0}-style
 * placeholders for string.Format, and several build AppVersion into the path.
 */
namespace FenriRo.PCL
{
    public class WebConstants
    {
        /// <summary>
        /// A settable static with no initial value, so it stays null until some code assigns it.
        /// </summary>
        public static string Cookie { get; set; }

        /// <summary>
        /// Read once during type initialization, so later configuration changes do not reach these
        /// fields.
        /// </summary>
        public static string Url       = CleanUrl(App.Configuration.GetValue("APIUrl"));
        public static string RealAPI   = CleanUrl(App.Configuration.GetValue("RealAPI"));

        /// <summary>
        /// Static initializers run top to bottom, so this must stay above the templates that
        /// concatenate it. Placed below them, those paths would embed 0. Changing it at runtime
        /// does not alter strings already built.
        /// </summary>
        public static int AppVersion = 5;

        /// <summary>
        /// Removes at most one trailing slash: "base/" becomes "base", and "base//" becomes
        /// "base/". This matters because the relative templates all begin with a slash.
        /// </summary>
        private static string CleanUrl(string url)
        {
            if (url.EndsWith("/"))
                return url.Substring(0, url.Length - 1);

            return url;
        }

        public static string V2_Configuration               = "/MobileAPI/V2/Configuration/{0}";
        /// <summary>
        /// Takes two placeholders, unlike the single-argument configuration route above.
        /// </summary>
        public static string V2_LenderLogin                 = "/MobileAPI/V2/User/Login/Lender/{0}/{1}";
        public static string ResetPassword                  = "/restapi/titlevendors/lenderresetpassword?EmailAddress={0}";
        public static string RegisterLender                 = "/restapi/titlevendors/registerlender";
        public static string LenderLogin                    = "/restapi/titlevendors/lenderlogin";
        public static string IsLenderApp                    = "/restapi/titlevendors/islenderapp?companyId={0}";
        public static string SaveFeeEstimateV2              = "/restapi/titlevendors/{0}/fees";
        /// <summary>
        /// This template and DownloadDocuments are the same string with two placeholders.
        /// </summary>
        public static string EmailPDF1                      = "/restapi/titlevendors/{0}/loandocuments/{1}";
        public static string DownloadDocuments              = "/restapi/titlevendors/{0}/loandocuments/{1}";
        public static string ToggleOP                       = "/api/Search/ToggleOp?OpToggle={0}&SearchId={1}";
        public static string LookupCityStateByZipV1         = "/api/Search/LookupCityStateByZipV1?zip={0}";
        public static string GetSearchResultsV1             = "/api/Search/ExecuteV2";
        public static string GetSearchResultsV3             = "/api/Search/ExecuteV3";
        public static string FilterAndSortSearchResultsV1   = "/api/Search/FilterAndSort";
        public static string GetStatesClosingDate           = "/api/Search/IsErnstRecordingFeeClosingDateRequired?StateId={0}";
        public static string GetCompanyDetailsV1            = "/api/Company/GetCompanyDetailsV1?Token={0}";
        public static string GetFeeDetailsV1                = "/api/Company/GetFeeDetailsV1?Token={0}";
        public static string SaveFeeEstimateV1              = "/api/Order/SaveFeeEstimate";
        public static string GetAllStatesV1                 = "/api/Location/GetAllStatesV1";
        public static string GetCitiesByStateIdV1           = "/api/Location/GetCitiesByStateIdV1?StateId={0}";
        public static string GetAverageFeesV1               = "/api/Search/GetAverageFeesV2?SearchID={0}";
        public static string GetErnstQuestionsV1            = "/api/Search/GetErnstQuestionsV1";
        public static string UserLogin                      = "/api/User/Login";
        public static string UserRegister                   = "/api/User/Register";
        public static string CompleteOrderV1                = "/api/Order/CompleteV1";
        public static string RateAndReviewV1                = "/api/Company/RateAndReviewV1";
        public static string LoanEstimate                   = "/api/Order/LoanEstimate?SearchId={0}";
        public static string ClosingDisclosure              = "/api/Order/ClosingDisclosure?SearchId={0}";
        /// <summary>
        /// Three placeholders, in order: search id, email and document type.
        /// </summary>
        public static string EmailPDF                       = "/api/Order/EmailPDF?SearchId={0}&Email={1}&DocumentType={2}";

        /// <summary>
        /// AppVersion is fixed into the path at initialization, giving for example
        /// "/Title/Account/GetUsedCountiesByFeeSchedule/5?FeeScheduleId={0}".
        /// </summary>
        public static string GetUsedCountiesByFeeSchedule   = "/Title/Account/GetUsedCountiesByFeeSchedule/" + AppVersion + "?FeeScheduleId={0}";
        public static string GetAvailableSearchNeeds        = "/api/Search/GetAvailableSearchNeeds/" + AppVersion;
        public static string GetCompanyDetails              = "/api/Company/GetCompanyDetails/" + AppVersion + "?SearchId={0}&CompanyId={1}";
        public static string GetFeeDetails                  = "/api/Company/GetCompanyDetailsV2?Token={0}";
        public static string StartOrder                     = "/api/Order/StartOrder/" + AppVersion + "?SearchId={0}&FeeScheduleId={1}&CompanyId={2}";
        /// <summary>
        /// Eleven placeholders, {0} through {10}. The last follows a bare "&amp;", so whatever is
        /// formatted there is added to the query string as it is.
        /// </summary>
        public static string GetSearchResults               = "/api/Search/Execute/" + AppVersion + "?ZipCode={0}&LoanAmount={1}&SalesAmount={2}&ProductType={3}&TitleInsurance={4}&SortOption={5}&PhysicalLocation={6}&VirtualLocation={7}&WomanOwned={8}&VeteranOwned={9}&{10}";
        /// <summary>
        /// Already absolute: it is built on its own configured host rather than on Url or RealAPI.
        /// </summary>
        public static string ValidateAddress                = CleanUrl(App.Configuration.GetValue("AddressAPI")) + "/USPS/ValidateAddress?street={0}&city={1}&state={2}&zip={3}";
        public static string GetAllLanguages                = "/api/Search/GetAllLanguages/" + AppVersion;
        /// <summary>
        /// HelpControl formats this with no arguments, so it must stay free of placeholders. A
        /// "{0}" here would make string.Format throw a FormatException.
        /// </summary>
        public static string SubmitHelpRequest              = "/api/Help/Submit/" + AppVersion;
        public static string CompleteOrder                  = "/api/Order/Complete/" + AppVersion;
        public static string CompareFees                    = "/api/Company/CompareFees/" + AppVersion;
        public static string RateAndReview                  = "/api/Company/RateAndReview/" + AppVersion;
        /// <summary>
        /// Also formatted without arguments by HelpControl, so the same no-placeholder rule
        /// applies.
        /// </summary>
        public static string GetAppVersion                  = "/api/Help/VersionCheck";
    }
}

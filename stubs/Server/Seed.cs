// Stand-in for the company server's own database (reference data, companies, fee schedules,
// reviews and users): the rows of Seed.json, embedded in this assembly and read once at start.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    public class Seed
    {
        public string Bucket { get; set; }
        public List<StateRow> States { get; set; }
        public List<CountyRow> Counties { get; set; }
        public List<CityRow> Cities { get; set; }
        public List<ZipRow> Zips { get; set; }
        public List<LanguageRow> Languages { get; set; }
        public List<CompanyRow> Companies { get; set; }
        public List<ReviewRow> Reviews { get; set; }
        public List<UserRow> Users { get; set; }
        public JsonArray SearchNeeds { get; set; }
        public JsonArray PropertyTypes { get; set; }
        public JsonArray LivingHere { get; set; }
        public Dictionary<string, JsonObject> Settings { get; set; }
        public Dictionary<string, JsonObject> Profiles { get; set; }
        public Dictionary<string, JsonObject> Customization { get; set; }

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static Seed Load()
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Stubs.Server.Seed.json"))
            {
                return JsonSerializer.Deserialize<Seed>(stream, Json);
            }
        }

        public ZipRow Zip(string zipCode) => Zips.FirstOrDefault(z => z.ZipCode == zipCode);
        public StateRow State(int stateId) => States.FirstOrDefault(s => s.StateID == stateId);
        public CountyRow County(int countyId) => Counties.FirstOrDefault(c => c.CountyID == countyId);
        public CityRow City(int cityId) => Cities.FirstOrDefault(c => c.CityID == cityId);
    }

    public class StateRow
    {
        public int StateID { get; set; }
        public string Abbreviation { get; set; }
        public string Name { get; set; }
        public string StateFIPS { get; set; }
        public bool ClosingDateRequired { get; set; }
        public decimal OwnerPolicyBuyerPct { get; set; }
        public decimal ClosingFeeBuyerPct { get; set; }
        public List<RateTier> TitleRates { get; set; }
        public decimal MinPremium { get; set; }
        public List<TaxRow> Taxes { get; set; }
        public RecordingRow Recording { get; set; }
        public decimal ReissueFactor { get; set; }
        public int ReissueMaxAge { get; set; }
        public List<CreditRow> PriorLoanCredits { get; set; }
        public List<QuestionRow> ErnstQuestions { get; set; }
    }

    public class RateTier
    {
        public decimal? UpTo { get; set; }
        public decimal PerThousand { get; set; }
    }

    public class TaxRow
    {
        public string Code { get; set; }
        public string Name { get; set; }
        // "Sale" taxes the deed (sale price or consideration), "Loan" the mortgage.
        public string Base { get; set; }
        public decimal Rate { get; set; }
        public decimal BuyerPct { get; set; }
    }

    public class RecordingRow
    {
        public decimal Deed { get; set; }
        public decimal Mortgage { get; set; }
        public decimal Release { get; set; }
    }

    public class CreditRow
    {
        public int MaxAge { get; set; }
        public decimal Pct { get; set; }
    }

    public class QuestionRow
    {
        public string Element { get; set; }
        public string Question { get; set; }
        public string HelpText { get; set; }
        public bool IsYesNo { get; set; }
        public bool IsYesNoIDontKnow { get; set; }
        public List<int> SearchNeeds { get; set; }
        // A "Yes" answer takes ExemptPct percent off the tax with this code.
        public string ExemptCode { get; set; }
        public decimal ExemptPct { get; set; }
    }

    public class CountyRow
    {
        public int CountyID { get; set; }
        public int StateID { get; set; }
        public string Name { get; set; }
        public string CountyFIPS { get; set; }
        public List<JurisdictionRow> Locations { get; set; }
    }

    public class JurisdictionRow
    {
        public string PageRec { get; set; }
        public string DisplayName { get; set; }
        public string JurisdictionType { get; set; }
        public string TaxName { get; set; }
        public decimal LocalRate { get; set; }
        public decimal BuyerPct { get; set; }
    }

    public class CityRow
    {
        public int CityID { get; set; }
        public int StateID { get; set; }
        public int CountyID { get; set; }
        public string Name { get; set; }
    }

    public class ZipRow
    {
        public string ZipCode { get; set; }
        public int CityID { get; set; }
        public int CountyID { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string AreaCode { get; set; }
        public string TimeZone { get; set; }
    }

    public class LanguageRow
    {
        public int LanguageID { get; set; }
        public string Name { get; set; }
    }

    public class CompanyRow
    {
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public string Slogan { get; set; }
        public string Description { get; set; }
        public string FeeNotation { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public int YearStarted { get; set; }
        // Names from the seed's Languages, comma separated.
        public string Languages { get; set; }
        public string IndustryDesignations { get; set; }
        public bool WomenMinorityOwned { get; set; }
        public bool VeteranOwned { get; set; }
        public bool MobileServices { get; set; }
        public string Color { get; set; }
        public List<string> Hours { get; set; }
        public JsonObject ParentAddress { get; set; }
        // States served by the company's virtual (mobile) locations; an office serves its own state.
        public List<int> States { get; set; }
        public List<int> LoanTypes { get; set; }
        public FeeSchedule Fees { get; set; }
        public List<OptionalFee> Optional { get; set; }
        public List<LocationRow> Locations { get; set; }
    }

    public class FeeSchedule
    {
        public decimal ClosingFee { get; set; }
        public decimal ClosingFeePerThousand { get; set; }
        public decimal RefiClosingFee { get; set; }
        public decimal SimultaneousIssueFee { get; set; }
        public decimal Cpl { get; set; }
        public decimal SearchExam { get; set; }
        public decimal Courier { get; set; }
        public decimal DeedPrep { get; set; }
        public decimal RateFactor { get; set; }
    }

    public class OptionalFee
    {
        public string Name { get; set; }
        public string Range { get; set; }
    }

    public class LocationRow
    {
        public int LocationId { get; set; }
        public string Name { get; set; }
        // Null for a virtual location ("we come to you").
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        // The office's own deed preparation charge, where it differs from the company's schedule.
        public decimal? DeedPrep { get; set; }
    }

    public class ReviewRow
    {
        public int CompanyId { get; set; }
        public int Rating { get; set; }
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Review { get; set; }
    }

    public class UserRow
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid TenantIdentifier { get; set; }
        public bool IsLender { get; set; }
    }
}

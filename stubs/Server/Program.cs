// Stand-in for the company's server: its web API (APIUrl and RealAPI, including the address
// check the app reaches through AddressAPI) and the S3 bucket that holds the app's customization
// file and home-screen logo. It answers from Seed.json and the request, keeps searches, quotes,
// saved estimates, reviews, users and orders in memory while it runs, and listens on 127.0.0.1.
//   dotnet run --project stubs/Server -- [--urls http://127.0.0.1:5080] [--profile consumer|agent|agent-nologin|lender] [--customization on|off]
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Stubs.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = CompanyServer.Start(args);
            Console.WriteLine("Company server stand-in on " + string.Join(", ", app.Urls) + " (profile " + CompanyServer.Profile(app) + ")");
            app.WaitForShutdown();
        }
    }

    public static class CompanyServer
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        /// <summary>
        /// Builds the server from --urls, --profile and --customization, starts it and returns it
        /// while it serves.
        /// </summary>
        public static WebApplication Start(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ApplicationName = typeof(CompanyServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? DefaultUrl);

            var profile = builder.Configuration["profile"] ?? "consumer";
            var customization = builder.Configuration["customization"] ?? "on";
            var seed = Seed.Load();
            if (!seed.Profiles.ContainsKey(profile))
                throw new ArgumentException("--profile must be one of: " + string.Join(", ", seed.Profiles.Keys));
            if (customization != "on" && customization != "off")
                throw new ArgumentException("--customization must be on or off");

            var app = builder.Build();
            new Api(seed, profile, customization == "on").Map(app);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static string Profile(WebApplication app)
        {
            return app.Configuration["profile"] ?? "consumer";
        }
    }

    /// <summary>
    /// Reads request values the way the app writes them: JSON property names in any case, and
    /// query strings that are not URL-encoded (so a '+' stays a '+').
    /// </summary>
    public static class Read
    {
        public static JsonNode Node(JsonObject o, string name)
        {
            return o != null && o.TryGetPropertyValue(name, out var node) ? node : null;
        }

        public static string Str(JsonObject o, string name)
        {
            var node = Node(o, name);
            if (node == null)
                return null;
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        public static decimal? Dec(JsonObject o, string name)
        {
            return decimal.TryParse(Str(o, name), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : null;
        }

        public static int? Int(JsonObject o, string name)
        {
            var d = Dec(o, name);
            return d == null ? null : (int)d;
        }

        public static double Dbl(JsonObject o, string name)
        {
            return (double)(Dec(o, name) ?? 0);
        }

        public static bool Bool(JsonObject o, string name)
        {
            return string.Equals(Str(o, name), "true", StringComparison.OrdinalIgnoreCase);
        }

        public static Guid Guid(string text)
        {
            return System.Guid.TryParse(text, out var g) ? g : System.Guid.Empty;
        }

        public static string Query(HttpContext c, string name)
        {
            foreach (var part in (c.Request.QueryString.Value ?? "").TrimStart('?').Split('&'))
            {
                var eq = part.IndexOf('=');
                var key = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                    return eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1));
            }
            return null;
        }

        /// <summary>
        /// The request body as a JSON object; a body that is a JSON string holding JSON is opened.
        /// </summary>
        public static async Task<JsonObject> Body(HttpContext c)
        {
            var options = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
            using (var reader = new StreamReader(c.Request.Body))
            {
                var text = await reader.ReadToEndAsync();
                var node = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, options);
                while (node is JsonValue value && value.GetValueKind() == JsonValueKind.String)
                    node = JsonNode.Parse(value.GetValue<string>(), options);
                return node as JsonObject;
            }
        }

        /// <summary>
        /// A value from the query string, else from the JSON body.
        /// </summary>
        public static string Param(HttpContext c, JsonObject body, params string[] names)
        {
            foreach (var name in names)
            {
                var value = Query(c, name) ?? Str(body, name);
                if (!string.IsNullOrWhiteSpace(value))
                    return value;
            }
            return null;
        }
    }

    public class Api
    {
        private class Search
        {
            public JsonObject Request;
            public bool IncludeOP = true;
            public List<Guid> Tokens = new List<Guid>();
        }

        private readonly Seed seed;
        private readonly string profile;
        private readonly bool customizationOn;
        private readonly object gate = new object();
        private readonly Dictionary<Guid, Search> searches = new Dictionary<Guid, Search>();
        private readonly Dictionary<Guid, Quote> quotes = new Dictionary<Guid, Quote>();
        private readonly Dictionary<int, JsonObject> orders = new Dictionary<int, JsonObject>();
        private readonly List<ReviewRow> reviews;
        private readonly List<UserRow> users;
        private readonly DateTime started = DateTime.UtcNow;
        private int nextOrderId = 1001;

        public Api(Seed seed, string profile, bool customizationOn)
        {
            this.seed = seed;
            this.profile = profile;
            this.customizationOn = customizationOn;
            reviews = new List<ReviewRow>(seed.Reviews);
            users = new List<UserRow>(seed.Users);
        }

        private static IResult Ok(object payload, int version = 1)
        {
            return Results.Json(new { Errored = false, Exception = "", Payload = payload, MethodVersion = version }, Seed.Json);
        }

        private static IResult Fail(string message, object payload = null)
        {
            return Results.Json(new { Errored = true, Exception = message, Payload = payload, MethodVersion = 1 }, Seed.Json);
        }

        private static string BaseUrl(HttpContext c)
        {
            return c.Request.Scheme + "://" + c.Request.Host;
        }

        public void Map(WebApplication app)
        {
            // A failure inside a handler still answers 200 in the envelope, as the app expects.
            app.Use(async (c, next) =>
            {
                try
                {
                    await next();
                }
                catch (Exception ex) when (!c.Response.HasStarted)
                {
                    c.Response.StatusCode = 200;
                    await Fail("The server could not process the request: " + ex.Message).ExecuteAsync(c);
                }
            });

            string[] getOrPost = { "GET", "POST" };

            app.MapGet("/MobileAPI/V2/Configuration/{companyId}", (string companyId) => Configuration(companyId));

            app.MapMethods("/api/Search/LookupCityStateByZipV1", getOrPost, async Task<IResult> (HttpContext c) =>
                LookupZip(Read.Param(c, await Read.Body(c), "zip")));
            app.MapPost("/api/Search/GetErnstQuestionsV1", async Task<IResult> (HttpContext c) => ErnstQuestions(await Read.Body(c)));
            app.MapMethods("/api/Search/IsErnstRecordingFeeClosingDateRequired", getOrPost, async Task<IResult> (HttpContext c) =>
                ClosingDate(Read.Param(c, await Read.Body(c), "StateId")));
            app.MapPost("/api/Search/ExecuteV2", async Task<IResult> (HttpContext c) => Execute(await Read.Body(c), false, BaseUrl(c)));
            app.MapPost("/api/Search/ExecuteV3", async Task<IResult> (HttpContext c) => Execute(await Read.Body(c), true, BaseUrl(c)));
            app.MapMethods("/api/Search/ToggleOp", getOrPost, async Task<IResult> (HttpContext c) =>
            {
                var body = await Read.Body(c);
                return ToggleOwnersPolicy(Read.Param(c, body, "OpToggle"), Read.Param(c, body, "SearchId"));
            });
            app.MapPost("/api/Search/FilterAndSort", async Task<IResult> (HttpContext c) => FilterAndSort(await Read.Body(c), BaseUrl(c)));
            app.MapMethods("/api/Search/GetAverageFeesV2", getOrPost, async Task<IResult> (HttpContext c) =>
                AverageFees(Read.Param(c, await Read.Body(c), "SearchID")));

            app.MapGet("/api/Company/GetFeeDetailsV1", (HttpContext c) => FeeDetails(Read.Query(c, "Token")));
            app.MapPost("/restapi/titlevendors/{token}/fees", async Task<IResult> (HttpContext c, string token) => SaveEstimate(token, await Read.Body(c)));
            app.MapGet("/api/Company/GetCompanyDetailsV1", (HttpContext c) => CompanyDetails(Read.Query(c, "Token"), BaseUrl(c)));
            app.MapGet("/logos/{file}", (string file) => Logo(file));
            app.MapPost("/api/Company/RateAndReviewV1", async Task<IResult> (HttpContext c) => RateAndReview(await Read.Body(c)));
            app.MapPost("/api/Order/CompleteV1", async Task<IResult> (HttpContext c) => CompleteOrder(await Read.Body(c)));
            app.MapGet("/USPS/ValidateAddress", (HttpContext c) =>
                ValidateAddress(Read.Query(c, "street"), Read.Query(c, "city"), Read.Query(c, "state"), Read.Query(c, "zip")));

            app.MapMethods("/api/User/Login", getOrPost, async Task<IResult> (HttpContext c) =>
            {
                var body = await Read.Body(c);
                return Login(Read.Param(c, body, "UserName", "Username", "Email"), Read.Param(c, body, "Password"), false);
            });
            app.MapMethods("/api/User/Register", getOrPost, async Task<IResult> (HttpContext c) =>
            {
                var body = await Read.Body(c);
                return Register(Read.Param(c, body, "Email", "UserName", "Username"), Read.Param(c, body, "Password"),
                    Read.Param(c, body, "FirstName"), Read.Param(c, body, "LastName"), false);
            });
            app.MapMethods("/restapi/titlevendors/lenderlogin", getOrPost, async Task<IResult> (HttpContext c) =>
            {
                var body = await Read.Body(c);
                return Login(Read.Param(c, body, "UserName", "Username", "Email", "EmailAddress"), Read.Param(c, body, "Password"), true);
            });
            app.MapMethods("/MobileAPI/V2/User/Login/Lender/{companyId}/{userName}", getOrPost, async Task<IResult> (HttpContext c, string userName) =>
                Login(userName, Read.Param(c, await Read.Body(c), "Password"), true));
            app.MapMethods("/restapi/titlevendors/registerlender", getOrPost, async Task<IResult> (HttpContext c) =>
            {
                var body = await Read.Body(c);
                return Register(Read.Param(c, body, "Username", "UserName", "Email"), Read.Param(c, body, "Password"),
                    Read.Param(c, body, "FirstName"), Read.Param(c, body, "LastName"), true);
            });
            app.MapMethods("/restapi/titlevendors/lenderresetpassword", getOrPost, async Task<IResult> (HttpContext c) =>
                ResetPassword(Read.Param(c, await Read.Body(c), "EmailAddress", "Email")));

            app.MapGet("/{bucket}/{**key}", (string bucket, string key) => BucketObject(bucket, key));
        }

        private IResult Configuration(string companyId)
        {
            if (!seed.Settings.TryGetValue(companyId, out var settings))
                return Fail("No mobile configuration for company " + companyId + ".");
            var payload = (JsonObject)settings.DeepClone();
            foreach (var flag in seed.Profiles[profile])
                payload[flag.Key] = flag.Value?.DeepClone();
            payload["SearchNeeds"] = seed.SearchNeeds.DeepClone();
            payload["PropertyTypes"] = seed.PropertyTypes.DeepClone();
            payload["LivingHere"] = seed.LivingHere.DeepClone();
            return Ok(payload, 2);
        }

        private (ZipRow Zip, CityRow City, CountyRow County, StateRow State) Place(string zipCode)
        {
            var zip = seed.Zip(zipCode?.Trim());
            if (zip == null)
                return (null, null, null, null);
            var city = seed.City(zip.CityID);
            return (zip, city, seed.County(zip.CountyID), seed.State(city.StateID));
        }

        private IResult LookupZip(string zipCode)
        {
            var place = Place(zipCode);
            if (place.Zip == null)
                return Fail("Invalid zip code " + zipCode + ".");
            return Ok(new
            {
                SearchID = Guid.Empty,
                ZipCode = place.Zip.ZipCode,
                StateID = place.State.StateID,
                StateName = place.State.Name,
                StateAbbrev = place.State.Abbreviation,
                CityID = place.City.CityID,
                CityName = place.City.Name,
                CountyID = place.County.CountyID,
                CountyName = place.County.Name,
                Latitude = place.Zip.Latitude,
                Longitude = place.Zip.Longitude
            });
        }

        private IResult ErnstQuestions(JsonObject body)
        {
            var place = Place(Read.Str(body, "ZipCode"));
            if (place.Zip == null)
                return Fail("Invalid zip code " + Read.Str(body, "ZipCode") + ".");
            var needs = Read.Int(body, "SearchNeeds") ?? 0;
            var questions = place.State.ErnstQuestions.Where(q => q.SearchNeeds.Contains(needs)).Select(q => new
            {
                q.Question,
                q.Element,
                q.IsYesNo,
                q.IsYesNoIDontKnow,
                q.HelpText
            }).ToList();
            var locations = place.County.Locations.Select(l => new
            {
                Jurisdiction = place.State.Abbreviation,
                RecName = place.County.Name,
                l.JurisdictionType,
                SubJurisdiction = l.DisplayName,
                l.PageRec,
                l.DisplayName
            }).ToList();
            return Ok(new
            {
                ErnstQuestionsRequired = questions.Count > 0,
                ErnstQuestions = questions,
                ErnstAdditionalLocations = locations,
                ErnstPageRec = locations[0].PageRec,
                ErnstLocation = locations[0].DisplayName
            });
        }

        private IResult ClosingDate(string stateId)
        {
            var state = int.TryParse(stateId, out var id) ? seed.State(id) : null;
            return Ok(new { ShouldDisplay = state != null && state.ClosingDateRequired });
        }

        private static double Miles(double lat1, double lon1, double lat2, double lon2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2)
                + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return Math.Round(3958.8 * 2 * Math.Asin(Math.Sqrt(a)), 1);
        }

        /// <summary>
        /// The office address with its distance from the property, or null for a virtual location.
        /// </summary>
        private OfficeAddress Address(LocationRow location, JsonObject request)
        {
            if (location.Street == null)
                return null;
            var office = Place(location.ZipCode);
            var property = Place(Read.Str(request, "ZipCode")).Zip;
            var lat = Read.Dbl(request, "Latitude");
            var lon = Read.Dbl(request, "Longitude");
            if (lat == 0 && lon == 0 && property != null)
            {
                lat = property.Latitude;
                lon = property.Longitude;
            }
            return new OfficeAddress
            {
                City = office.City.Name,
                Distance = Miles(lat, lon, office.Zip.Latitude, office.Zip.Longitude),
                State = office.State.Abbreviation,
                Street = location.Street,
                ZipCode = location.ZipCode
            };
        }

        private class OfficeAddress
        {
            public string City { get; set; }
            public double Distance { get; set; }
            public string State { get; set; }
            public string Street { get; set; }
            public string ZipCode { get; set; }
        }

        private decimal Rating(int companyId)
        {
            var ratings = reviews.Where(r => r.CompanyId == companyId).Select(r => (decimal)r.Rating).ToList();
            return ratings.Count == 0 ? 0 : Math.Round(ratings.Average(), 1);
        }

        private bool Serves(CompanyRow company, LocationRow location, StateRow state)
        {
            return location.ZipCode == null ? company.States.Contains(state.StateID) : Place(location.ZipCode).State.StateID == state.StateID;
        }

        private IResult Execute(JsonObject request, bool v3, string baseUrl)
        {
            if (request == null)
                return Fail("The search request is missing.");
            var needs = Read.Int(request, "SearchNeeds") ?? 0;
            if (needs < 1 || needs > 6)
                return Fail("Unknown search need " + needs + ".");
            var place = Place(Read.Str(request, "ZipCode"));
            if (place.Zip == null)
                return Fail("Invalid zip code " + Read.Str(request, "ZipCode") + ".");

            var agentCompany = Read.Int(request, "CompanyID");
            var loanType = Read.Int(request, "LoanType") ?? 1;
            var needsLoan = needs == 1 || needs == 3 || needs == 5 || needs == 6;

            lock (gate)
            {
                var searchId = Read.Guid(Read.Str(request, "SearchID"));
                if (searchId == Guid.Empty)
                    searchId = Guid.NewGuid();
                if (!searches.TryGetValue(searchId, out var search))
                    searches[searchId] = search = new Search();
                request = (JsonObject)request.DeepClone();
                request["SearchID"] = searchId.ToString();
                search.Request = request;
                search.Tokens.Clear();

                var rows = new List<(object Row, double Distance, decimal Total, decimal Rating, string Name)>();
                foreach (var company in seed.Companies)
                {
                    // A title agent's app sends its own company id and sees only its locations.
                    if (agentCompany > 0 && company.CompanyId != agentCompany)
                        continue;
                    if (needsLoan && !company.LoanTypes.Contains(loanType))
                        continue;
                    foreach (var location in company.Locations.Where(l => Serves(company, l, place.State)))
                    {
                        var quote = new Quote
                        {
                            Token = Guid.NewGuid(),
                            SearchID = searchId,
                            Company = company,
                            Location = location,
                            State = place.State,
                            County = place.County,
                            Request = request,
                            V3 = v3
                        };
                        quotes[quote.Token] = quote;
                        search.Tokens.Add(quote.Token);
                        rows.Add(VendorRow(quote, search.IncludeOP, baseUrl));
                    }
                }

                return Ok(new
                {
                    County = place.County.Name,
                    ZipCode = place.Zip.ZipCode,
                    SearchID = searchId,
                    Vendors = Sorted(rows, Read.Int(request, "SortOption") ?? 0)
                }, v3 ? 3 : 2);
            }
        }

        /// <summary>
        /// A quote as a row of the vendor list, priced with or without the owner's policy, with the
        /// values the list sorts by.
        /// </summary>
        private (object Row, double Distance, decimal Total, decimal Rating, string Name) VendorRow(Quote quote, bool includeOP, string baseUrl)
        {
            var company = quote.Company;
            var location = quote.Location;
            var totals = Fees.Totals(Fees.Build(quote, includeOP), Fees.Side(Read.Int(quote.Request, "SearchNeeds") ?? 0));
            var address = Address(location, quote.Request);
            var rating = Rating(company.CompanyId);
            var row = new
            {
                CompanyID = location.LocationId,
                Address = address,
                location.Email,
                FeesTotal = totals.Fees,
                TaxTotal = totals.Taxes,
                location.Name,
                location.Phone,
                CompanyLogoPath = baseUrl + "/logos/" + company.CompanyId + ".png",
                quote.Token,
                RatingAverage = rating,
                CompanySlogan = company.Slogan,
                TitleInsuranceFee = Fees.OwnerBuyerCost(quote),
                Total = totals.Fees + totals.Taxes
            };
            return (row, address?.Distance ?? double.MaxValue, totals.Fees + totals.Taxes, rating, location.Name);
        }

        /// <summary>
        /// Sort option: 0 nearest first, 1 price low to high, 2 high to low, 3 rating low to high, 4 high to low.
        /// </summary>
        private static List<object> Sorted(List<(object Row, double Distance, decimal Total, decimal Rating, string Name)> rows, int sortOption)
        {
            IEnumerable<(object Row, double Distance, decimal Total, decimal Rating, string Name)> sorted;
            switch (sortOption)
            {
                case 1: sorted = rows.OrderBy(r => r.Total); break;
                case 2: sorted = rows.OrderByDescending(r => r.Total); break;
                case 3: sorted = rows.OrderBy(r => r.Rating).ThenBy(r => r.Total); break;
                case 4: sorted = rows.OrderByDescending(r => r.Rating).ThenBy(r => r.Total); break;
                default: sorted = rows.OrderBy(r => r.Distance).ThenBy(r => r.Total); break;
            }
            return sorted.Select(r => r.Row).ToList();
        }

        /// <summary>
        /// The vendors of an earlier search that pass the filter, priced as the search now stands
        /// (with or without the owner's policy). Location: physical offices or virtual ones (both
        /// or neither keeps all); ownership and languages: a vendor passes with any chosen one.
        /// </summary>
        private IResult FilterAndSort(JsonObject filter, string baseUrl)
        {
            lock (gate)
            {
                var searchId = Read.Str(filter, "SearchID");
                if (!searches.TryGetValue(Read.Guid(searchId), out var search))
                    return Fail("Unknown search " + searchId + ".");
                var physical = Read.Bool(filter, "PhysicalBranch");
                var mobile = Read.Bool(filter, "MobileServices");
                var woman = Read.Bool(filter, "WomenMinorityOwned");
                var veteran = Read.Bool(filter, "VeteranOwned");
                var languages = (Read.Node(filter, "LanguageIDs") as JsonArray ?? new JsonArray())
                    .Select(id => seed.Languages.FirstOrDefault(l => l.LanguageID == (int)id)?.Name).ToList();

                var rows = new List<(object Row, double Distance, decimal Total, decimal Rating, string Name)>();
                foreach (var quote in search.Tokens.Select(token => quotes[token]))
                {
                    var company = quote.Company;
                    if (physical != mobile && (quote.Location.Street != null) != physical)
                        continue;
                    if ((woman || veteran) && !(woman && company.WomenMinorityOwned || veteran && company.VeteranOwned))
                        continue;
                    if (languages.Count > 0 && !company.Languages.Split(',').Any(l => languages.Contains(l.Trim())))
                        continue;
                    rows.Add(VendorRow(quote, search.IncludeOP, baseUrl));
                }

                var place = Place(Read.Str(search.Request, "ZipCode"));
                return Ok(new
                {
                    County = place.County.Name,
                    ZipCode = place.Zip.ZipCode,
                    SearchID = Read.Guid(searchId),
                    Vendors = Sorted(rows, Read.Int(filter, "SortType") ?? 0)
                });
            }
        }

        private IResult ToggleOwnersPolicy(string toggle, string searchId)
        {
            lock (gate)
            {
                if (!searches.TryGetValue(Read.Guid(searchId), out var search))
                    return Fail("Unknown search " + searchId + ".");
                search.IncludeOP = string.Equals(toggle, "true", StringComparison.OrdinalIgnoreCase);
                return Ok(true);
            }
        }

        private IResult AverageFees(string searchId)
        {
            lock (gate)
            {
                if (!searches.TryGetValue(Read.Guid(searchId), out var search))
                    return Fail("Unknown search " + searchId + ".");
                var side = Fees.Side(Read.Int(search.Request, "SearchNeeds") ?? 0);
                var sums = new decimal[4];
                foreach (var token in search.Tokens)
                {
                    foreach (var group in Fees.Build(quotes[token], search.IncludeOP))
                        foreach (var line in group.Details)
                        {
                            var amount = Fees.SideAmount(line, side);
                            if (group.FeeTypeId == 1)
                                sums[line.LookupCode == "LTI" || line.LookupCode == "OTI" ? 0 : 1] += amount;
                            else if (group.FeeTypeId == 5 && line.IncludeInFeeEstimate)
                                sums[2] += amount;
                            else if (group.FeeTypeId == 2)
                                sums[3] += amount;
                        }
                }
                var count = Math.Max(1, search.Tokens.Count);
                var names = new[] { "Title Insurance", "Settlement & Closing Fees", "Government Recording Fees", "Transfer & Mortgage Taxes" };
                var us = CultureInfo.GetCultureInfo("en-US");
                var fees = search.Tokens.Count == 0 ? new List<object>() : names.Select((name, i) => (object)new
                {
                    FeeName = name,
                    FeeValue = (sums[i] / count).ToString("C", us)
                }).Append(new { FeeName = "Total", FeeValue = (sums.Sum() / count).ToString("C", us) }).ToList();
                return Ok(new { Fees = fees, SummaryText = "Average of " + search.Tokens.Count + " companies serving zip " + Read.Str(search.Request, "ZipCode") + "." }, 2);
            }
        }

        private object Detail(Quote quote)
        {
            var search = searches[quote.SearchID];
            var side = Fees.Side(Read.Int(quote.Request, "SearchNeeds") ?? 0);
            var fees = Fees.Build(quote, search.IncludeOP);
            var totals = Fees.Totals(fees, side);
            var today = DateTime.Today;

            // The answers and the jurisdiction the estimate assumed, as the app lists them.
            var assumptions = new List<object>();
            if (quote.Request["ErnstQuestions"] is JsonArray answered)
                foreach (var q in answered.OfType<JsonObject>())
                {
                    var answer = Read.Str(q, "Answer");
                    var yesNo = Read.Bool(q, "IsYesNo") || Read.Bool(q, "IsYesNoIDontKnow");
                    assumptions.Add(new
                    {
                        Answer = answer,
                        AnswerType = yesNo ? "YesNo" : "Text",
                        FormattedAnswer = answer == "1" ? "Yes" : answer == "0" ? "No" : answer == "-1" ? "I don't know" : answer,
                        Question = Read.Str(q, "Question")
                    });
                }
            var location = Read.Str(quote.Request, "ErnstLocation");
            if (!string.IsNullOrWhiteSpace(location))
                assumptions.Add(new { Answer = Read.Str(quote.Request, "ErnstPageRec"), AnswerType = "Location", FormattedAnswer = location, Question = "Property location" });

            return new
            {
                ErnstQuestions = assumptions,
                Fees = fees,
                Vendor = new
                {
                    Address = Address(quote.Location, quote.Request),
                    quote.Location.Email,
                    FeesTotal = totals.Fees,
                    quote.Location.Name,
                    quote.Location.Phone,
                    quote.Token,
                    RatingAverage = Rating(quote.Company.CompanyId)
                },
                SearchModel = quote.Request,
                User = (object)null,
                FeeEstimateValidDates = today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " - " + today.AddDays(30).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
            };
        }

        private IResult FeeDetails(string token)
        {
            lock (gate)
            {
                // The app reads Fees before it looks at Errored, so an unknown token still gets an
                // empty, well-formed estimate with the error.
                if (!quotes.TryGetValue(Read.Guid(token), out var quote))
                    return Fail("Unknown fee estimate " + token + "; run the search again.",
                        new { ErnstQuestions = new object[0], Fees = new object[0], Vendor = new { Token = Read.Guid(token) } });
                if (quote.Saved != null)
                    return Ok(quote.Saved.DeepClone());
                return Ok(Detail(quote));
            }
        }

        private IResult SaveEstimate(string token, JsonObject body)
        {
            lock (gate)
            {
                if (!quotes.TryGetValue(Read.Guid(token), out var quote))
                    return Fail("Unknown fee estimate " + token + "; run the search again.");
                if (body == null || !(body["Fees"] is JsonArray))
                    return Fail("The fee estimate has no fees.");
                // Lines the app flagged as deleted are dropped from the saved estimate.
                foreach (var group in ((JsonArray)body["Fees"]).OfType<JsonObject>())
                    if (group["Details"] is JsonArray details)
                        foreach (var line in details.OfType<JsonObject>().Where(l => Read.Bool(l, "IsDeleted")).ToList())
                            details.Remove(line);
                var vendor = body["Vendor"] as JsonObject ?? new JsonObject();
                vendor["Token"] = quote.Token.ToString();
                body["Vendor"] = vendor;
                quote.Saved = (JsonObject)body.DeepClone();
                return Ok(body, 2);
            }
        }

        private IResult CompanyDetails(string token, string baseUrl)
        {
            lock (gate)
            {
                if (!quotes.TryGetValue(Read.Guid(token), out var quote))
                    return Fail("Unknown company token " + token + ".");
                var company = quote.Company;
                var location = quote.Location;
                var office = location.ZipCode == null ? default : Place(location.ZipCode);
                var companyReviews = reviews.Where(r => r.CompanyId == company.CompanyId).OrderByDescending(r => r.Date).ToList();
                return Ok(new
                {
                    company.CompanyId,
                    CompanyLogoPath = baseUrl + "/logos/" + company.CompanyId + ".png",
                    Address = location.Street == null ? "" : location.Street + ", " + office.City.Name + ", " + office.State.Abbreviation + " " + location.ZipCode,
                    CompanyName = location.Name,
                    company.Description,
                    company.FeeNotation,
                    company.Website,
                    location.Email,
                    PhoneNumber = location.Phone,
                    company.Hours,
                    company.Languages,
                    company.IndustryDesignations,
                    company.YearStarted,
                    company.WomenMinorityOwned,
                    company.VeteranOwned,
                    company.MobileServices,
                    ConsumerAverageRating = (int)Math.Round(Rating(company.CompanyId), MidpointRounding.AwayFromZero),
                    Reviews = companyReviews.Select(r => new { r.Rating, r.Date, r.Name, r.Review }),
                    company.ParentAddress,
                    Token = quote.Token
                });
            }
        }

        private IResult Logo(string file)
        {
            var company = seed.Companies.FirstOrDefault(c => c.CompanyId + ".png" == file);
            if (company == null)
                return Results.NotFound();
            return Results.Bytes(Png(company.Color, 160, 60), "image/png");
        }

        private IResult RateAndReview(JsonObject body)
        {
            lock (gate)
            {
                var token = Read.Str(body, "Token");
                if (!quotes.TryGetValue(Read.Guid(token), out var quote))
                    return Fail("Unknown company token " + token + ".");
                var rating = Read.Int(body, "CompanyRatingValueID") ?? 0;
                if (rating < 1 || rating > 10)
                    return Fail("Please choose a rating of one to five stars.");
                var first = (Read.Str(body, "FirstName") ?? "").Trim();
                var last = (Read.Str(body, "LastName") ?? "").Trim();
                reviews.Add(new ReviewRow
                {
                    CompanyId = quote.Company.CompanyId,
                    Rating = rating,
                    Date = DateTime.UtcNow,
                    Name = first.Length == 0 ? "Anonymous" : first + (last.Length > 0 ? " " + last[0] + "." : ""),
                    Review = Read.Str(body, "Reason") ?? ""
                });
                return Ok(body);
            }
        }

        private IResult CompleteOrder(JsonObject body)
        {
            lock (gate)
            {
                var token = Read.Str(body, "VendorToken");
                if (!quotes.ContainsKey(Read.Guid(token)))
                    return Fail("Unknown vendor token " + token + "; run the search again.");
                var id = nextOrderId++;
                orders[id] = (JsonObject)body.DeepClone();
                return Ok(id);
            }
        }

        private IResult ValidateAddress(string street, string city, string state, string zip)
        {
            var place = Place(zip);
            string error = null;
            if (place.Zip == null)
                error = "ZIP code " + zip + " was not found.";
            else if (!string.Equals(city?.Trim(), place.City.Name, StringComparison.OrdinalIgnoreCase))
                error = "The city does not match ZIP code " + zip + ".";
            else if (!string.Equals(state?.Trim(), place.State.Name, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(state?.Trim(), place.State.Abbreviation, StringComparison.OrdinalIgnoreCase))
                error = "The state does not match ZIP code " + zip + ".";
            else if (street == null || !Regex.IsMatch(street.Trim(), @"^\d+[A-Za-z]?(-\d+)?\s+\S+"))
                error = "The street address needs a house number and a street name.";

            var payload = new
            {
                street = street?.Trim().ToUpperInvariant(),
                city = (place.City?.Name ?? city)?.ToUpperInvariant(),
                state = place.State?.Name ?? state,
                state_id = place.State?.StateID.ToString(),
                state_abrv = place.State?.Abbreviation,
                zip,
                zip5 = zip,
                zip4 = "",
                error = error ?? ""
            };
            return error == null ? Ok(payload) : Fail(error, payload);
        }

        private static object UserModel(UserRow user)
        {
            return new { user.UserId, user.UserName, user.TenantIdentifier };
        }

        private IResult Login(string userName, string password, bool lender)
        {
            lock (gate)
            {
                var user = users.FirstOrDefault(u => string.Equals(u.UserName, userName?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Password != password)
                    return Fail("Invalid username or password.");
                if (lender && !user.IsLender)
                    return Fail("This account is not registered as a lender.");
                return Ok(UserModel(user));
            }
        }

        private IResult Register(string email, string password, string firstName, string lastName, bool lender)
        {
            lock (gate)
            {
                if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(password)
                    || string.IsNullOrWhiteSpace(firstName) || string.IsNullOrWhiteSpace(lastName))
                    return Fail("Email, password, first name and last name are required.");
                email = email.Trim();
                if (users.Any(u => string.Equals(u.UserName, email, StringComparison.OrdinalIgnoreCase)))
                    return Fail("An account with the email " + email + " already exists.");
                var user = new UserRow
                {
                    UserId = Guid.NewGuid().ToString(),
                    UserName = email,
                    Password = password,
                    FirstName = firstName.Trim(),
                    LastName = lastName.Trim(),
                    TenantIdentifier = Guid.NewGuid(),
                    IsLender = lender
                };
                users.Add(user);
                return Ok(UserModel(user));
            }
        }

        private IResult ResetPassword(string email)
        {
            lock (gate)
            {
                if (!users.Any(u => string.Equals(u.UserName, email?.Trim(), StringComparison.OrdinalIgnoreCase)))
                    return Fail("No account uses the email " + email + ".");
                return Ok(true);
            }
        }

        /// <summary>
        /// S3 GetObject, path style (/bucket/key) as the AWS SDK sends it to AWS_ENDPOINT_URL_S3;
        /// signatures are not checked.
        /// </summary>
        private IResult BucketObject(string bucket, string key)
        {
            if (bucket != seed.Bucket)
                return S3Error("NoSuchBucket", "The specified bucket does not exist.", key);
            var parts = (key ?? "").Split('/');
            byte[] bytes = null;
            string type = null;
            if (customizationOn && parts.Length == 3 && parts[0] == "customization" && seed.Customization.TryGetValue(parts[1], out var settings))
            {
                if (parts[2] == "Customization.json")
                {
                    bytes = Encoding.UTF8.GetBytes(settings.ToJsonString());
                    type = "application/json";
                }
                else if (parts[2] == "HomeScreenLogo.png")
                {
                    bytes = Png(seed.Companies.First(c => c.CompanyId.ToString() == parts[1]).Color, 240, 80);
                    type = "image/png";
                }
            }
            if (bytes == null)
                return S3Error("NoSuchKey", "The specified key does not exist.", key);
            return new S3Object(bytes, type, started);
        }

        /// <summary>
        /// Unlike S3, the error XML here carries no RequestId or HostId element, and a NoSuchBucket
        /// error reports a Key element where S3 gives BucketName.
        /// </summary>
        private static IResult S3Error(string code, string message, string key)
        {
            var xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>" + code + "</Code><Message>" + message
                + "</Message><Key>" + key + "</Key></Error>";
            return Results.Content(xml, "application/xml", Encoding.UTF8, 404);
        }

        private class S3Object : IResult
        {
            private readonly byte[] bytes;
            private readonly string type;
            private readonly DateTime modified;

            public S3Object(byte[] bytes, string type, DateTime modified)
            {
                this.bytes = bytes;
                this.type = type;
                this.modified = modified;
            }

            /// <summary>
            /// Every request gets the whole object with status 200. Unlike S3, this ignores Range
            /// and conditional headers such as If-None-Match and If-Modified-Since, so it never
            /// answers 206 or 304. It also sends no x-amz-request-id header.
            /// </summary>
            public async Task ExecuteAsync(HttpContext c)
            {
                // The SDK checks the ETag against the body's MD5.
                c.Response.ContentType = type;
                c.Response.ContentLength = bytes.Length;
                c.Response.Headers["ETag"] = "\"" + Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant() + "\"";
                c.Response.Headers["Last-Modified"] = modified.ToString("R");
                await c.Response.Body.WriteAsync(bytes);
            }
        }

        /// <summary>
        /// A solid-colour PNG (8-bit RGB) with a lighter band across the middle.
        /// </summary>
        private static byte[] Png(string hex, int width, int height)
        {
            var rgb = Convert.FromHexString(hex.TrimStart('#'));
            var light = rgb.Select(v => (byte)(v + (255 - v) / 2)).ToArray();
            var raw = new byte[height * (1 + width * 3)];
            for (int y = 0, i = 0; y < height; y++)
            {
                raw[i++] = 0;
                var colour = y >= height * 2 / 5 && y < height * 3 / 5 ? light : rgb;
                for (int x = 0; x < width; x++, i += 3)
                    Array.Copy(colour, 0, raw, i, 3);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                zlib.Write(raw);
            Chunk(png, "IDAT", compressed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            png.Write(length);
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(typed);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(typed));
            png.Write(crc);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}

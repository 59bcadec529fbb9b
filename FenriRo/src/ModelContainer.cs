/*
 * Builds sample data for screens from static, argument-free methods that return hard-coded values:
 * a company user summary, a fee sheet with nested fee lines, two filter option lists, a list of
 * search results, label-to-value dictionaries for order and agent details, and two tables of
 * numbered line amounts. No method calls another or keeps shared state, so they can be called in
 * any order and any number of times. Each call constructs its objects and collections from
 * literals, so two calls never return the same instance. Amounts appear in three forms: decimals
 * on the models, preformatted dollar strings in the order details, and doubles in the line tables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenriRo.Models;
using FenriRo.ViewModels;

namespace FenriRo
{
    /// <summary>
    /// Static sample data used to fill screens; every call builds fresh instances, so callers may
    /// change what they get back.
    /// </summary>
    public class ModelContainer
    {
        /// <summary>
        /// Sets a fixed group of text and amount properties on a new CompanyUserModel; any property
        /// not assigned here keeps whatever value the model itself starts with.
        /// </summary>
        public static FenriRo.CompanyUserModel GetCompanyUserModel()
        {
            var model = new FenriRo.CompanyUserModel();

            // Sample values only; the date range is fixed text and is not checked against any
            // clock.
            model.CityStateZip = "Roswell, Georgia 30076";

            model.QuoteValidRange = "07/23/2015 - 08/22/2015";

            model.County = "Fulton";

            model.SearchNeeds = "I'm a buyer getting a loan";

            // The cast converts a double literal to decimal; 1000.00 is exactly representable as a
            // double, so the stored value is exactly 1000. Sales price and loan amount carry the
            // same figure here.
            model.SalesPrice = (decimal) 1000.00;

            model.LoanAmount = (decimal) 1000.00;

            // This text matches the "You Requested:" value in GetGeneralOrderInfo, so the two
            // sample screens show the same request.
            model.OwnerTitleInsurance = "OWNERS TITLE INSURANCE";

            // Multi-line agent block joined with the platform newline, with one blank line between
            // the address and the contact details.
            model.SelectedTitleAgent =
            "Sample Title Agency, LLC - Midtown" + System.Environment.NewLine +
            "100 Main St Ste 100" + System.Environment.NewLine +
            "Atlanta, GA 30309" + System.Environment.NewLine + System.Environment.NewLine +
            "Email: title@sampletitle.example" + System.Environment.NewLine +
            "Phone: 555-010-0100";

            // Nothing is cached, so a caller that edits this model affects only its own copy.
            return model;
        }

        /// <summary>
        /// Sample fee sheet with settlement title fees and other fees, each fee carrying buyer and
        /// seller shares.
        /// </summary>
        public static FeeSheetViewModel GetFeeSheetModel()
        {
            // The whole fee tree is built in one object and collection initializer: four
            // settlement title fees, two of which have two child lines, and five other fees. The
            // decimal(double) constructor rounds to at most 15 significant digits, so values such
            // as 9999.99 or 278.51 come through as written. Percent fields use a 0 to 100 scale,
            // and in every fee here buyer percent plus seller percent is 100, for example 100 + 0
            // or 20 + 80.
            var model = new FeeSheetViewModel
            {
                SettlementTitleFees = new List<SearchResultFeeViewModel>
                {
                    new SearchResultFeeViewModel
                    {
                        // Buyer pays the whole fee: buyer percent 100, seller amount and percent
                        // 0.
                        Description = "Title - Closing Protection Letter Fee",
                        BuyerAmount = new decimal(30.00),
                        BuyerPercent = new decimal(100.00),
                        SellerAmount = new decimal(0.00),
                        SellerPercent = new decimal(0.00)
                    },
                    new SearchResultFeeViewModel
                    {
                        Description = "Title - Lender's title insurance",
                        BuyerAmount = new decimal(150.00),
                        BuyerPercent = new decimal(100.00),
                        SellerAmount = new decimal(0.00),
                        SellerPercent = new decimal(0.00),
                        SearchResultFeeChildren = new List<SearchResultFeeDetailViewModel>
                        {
                            new SearchResultFeeDetailViewModel
                            {
                              // Child lines add up to the parent buyer amount: 165 + (-15) = 150.
                              // The child Amount of 100 is not one of those figures.
                              Amount = new decimal(100.0),
                              BuyerAmount = new decimal(165.00),
                              Description = "Lender's Coverage Premium - Loan Estimate / Closing Disclosure",
                              SellerAmount = new decimal(0.00)
                            },
                            new SearchResultFeeDetailViewModel
                            {
                              Amount = new decimal(100.0),
                              BuyerAmount = new decimal(-15),
                              Description = "Lender's Coverage Premium Adjustment - Loan Estimate / Closing Disclosure",
                              SellerAmount = new decimal(0.00)
                            }
                        }
                    },
                    new SearchResultFeeViewModel
                    {
                        Description = "Title - Owner's title insurance",
                        BuyerAmount = new decimal(225.00),
                        BuyerPercent = new decimal(100.00),
                        SellerAmount = new decimal(0.00),
                        SellerPercent = new decimal(0.00),
                        SearchResultFeeChildren = new List<SearchResultFeeDetailViewModel>
                        {
                            new SearchResultFeeDetailViewModel
                            {
                              // Here the children also sum to the parent: 210 + 15 = 225.
                              Amount = new decimal(100.0),
                              BuyerAmount = new decimal(210.00),
                              Description = "Owner's Coverage Premium - Loan Estimate / Closing Disclosure",
                              SellerAmount = new decimal(0.00)
                            },
                            new SearchResultFeeDetailViewModel
                            {
                              Amount = new decimal(100.0),
                              BuyerAmount = new decimal(15.00),
                              Description = "Owner's Coverage Premium Adjustment - Loan Estimate / Closing Disclosure",
                              SellerAmount = new decimal(0.00)
                            }
                        }
                    },
                    new SearchResultFeeViewModel
                    {
                        Description = "Title - Settlement, Closing or Escrow Fee",
                        BuyerAmount = new decimal(9999.99),
                        BuyerPercent = new decimal(100.00),
                        SellerAmount = new decimal(0.00),
                        SellerPercent = new decimal(0.00),
                        HelpText = "You have selected to obtain a one time charge for the protection of Owner’s Title Coverage. In addition, your lender requires that you purchase a lender’s title insurance policy to protect their loan."
                    }
                },
                OtherFees = new List<SearchResultFeeViewModel>
                {
                    new SearchResultFeeViewModel
                    {
                        // Credit lines are listed under other fees with the same buyer and seller
                        // fields as a charge.
                        Description = "Credits buyer to seller",
                        BuyerAmount = new decimal(300.00),
                        BuyerPercent = new decimal(100.00),
                        SellerAmount = new decimal(0.00),
                        SellerPercent = new decimal(0.00),
                        HelpText = "Credits buyer to seller"
                    },
                    new SearchResultFeeViewModel
                    {
                        Description = "Credits seller to buyer",
                        BuyerAmount = new decimal(0.00),
                        BuyerPercent = new decimal(0.00),
                        SellerAmount = new decimal(100.00),
                        SellerPercent = new decimal(100.00),
                        HelpText = "Credits seller to buyer"
                    },
                    new SearchResultFeeViewModel
                    {
                        Description = "Realtor Fee",
                        BuyerAmount = new decimal(300.00),
                        BuyerPercent = new decimal(100.00),
                        SellerAmount = new decimal(0.00),
                        SellerPercent = new decimal(0.00),
                        LookupCode = "OTH-RF-P",
                        HelpText = "Realtor Fee"
                    },
                    new SearchResultFeeViewModel
                    {
                        Description = "Realtor Other Fees",
                        BuyerAmount = new decimal(20.00),
                        BuyerPercent = new decimal(20.00),
                        SellerAmount = new decimal(10.00),
                        SellerPercent = new decimal(80.00),
                        HelpText = "Realtor Other Fees"
                    },
                    new SearchResultFeeViewModel
                    {
                        Description = "Total Lender Fees",
                        BuyerAmount = new decimal(20.00),
                        BuyerPercent = new decimal(20.00),
                        SellerAmount = new decimal(10.00),
                        SellerPercent = new decimal(80.00),
                        HelpText = "Total Lender Fees"
                    }
                }
            };

            // The same tree is rebuilt on each call, so its child lists can be edited without
            // changing later results.
            return model;
        }

        /// <summary>
        /// Filter options whose Id is the list position, starting at 0; all start unselected.
        /// </summary>
        public static List<FilterCellViewModel> GetOwnershipTypes()
        {
            // Each call returns a new list holding two options, both starting with IsSelected
            // false.
            return new List<FilterCellViewModel>
            {
                new FilterCellViewModel
                {
                    // Ids restart at 0 in GetLocationTypes, so an Id identifies an option only
                    // within its own list, not across filters.
                    Id = 0,
                    IsSelected = false,
                    Text = "Woman owned"
                },
                new FilterCellViewModel
                {
                    Id = 1,
                    IsSelected = false,
                    Text = "Veteran owned"
                }
            };
        }

        /// <summary>
        /// Same layout as the ownership filters: Id 0 and 1, both unselected.
        /// </summary>
        public static List<FilterCellViewModel> GetLocationTypes()
        {
            // This list is built independently of the ownership list, so selecting an option here
            // changes nothing there.
            return new List<FilterCellViewModel>
            {
                new FilterCellViewModel
                {
                    // Id 0 is the physical option and Id 1 the virtual one, matching the two
                    // branch flags used on SearchResultModel.
                    Id = 0,
                    IsSelected = false,
                    Text = "Physical location"
                },
                new FilterCellViewModel
                {
                    Id = 1,
                    IsSelected = false,
                    Text = "Virtual location"
                }
            };
        }

        /// <summary>
        /// Three sample results. Only the physical branch has an address and a mile distance; the
        /// virtual ones leave those fields unset.
        /// </summary>
        public static List<SearchResultModel> GetSearchResultModels()
        {
            // The results are written as an array and copied into a List with LINQ ToList, which
            // keeps the order shown. Any property not set on a result keeps its default, for
            // example PhysicalBranch on the two virtual entries and the address fields on them.
            return new[]
            {
                new SearchResultModel
                {
                    // H1400_FeeAmount values are 615.50, 977.50 and 278.51 in list order, so the
                    // list is not sorted by fee; any ordering is left to the caller.
                    Name = "Sample Closing Services, Inc (GA)",
                    H1400_FeeAmount = new decimal(615.50),
                    Phone = "555-010-0200",
                    Email = "orders@sampleclosing.example",
                    VirtualBranch = true,
                    CompanyLogoPath = "https://logos.example/qc-companylogos/aded1907c42449f2ba62e290f125849f.jpeg"
                },
                new SearchResultModel
                {
                    Name = "Spider B1 P GA",
                    H1400_FeeAmount = new decimal(977.50),
                    Phone = "555-010-0200",
                    Email = "orders@sampleclosing.example",
                    PhysicalBranch = true,
                    Address = "200 Sample Cir",
                    City = "Atlanta",
                    State = "GA",
                    ZipCode = "30341",
                    MileProximity = 4.21,
                    CompanyLogoPath = "https://logos.example/qc-companylogos/8526d56dbb4d43988e956fafbc32e2e3.jpeg"
                },
                new SearchResultModel
                {
                    Name = "Spider B3 GA V",
                    H1400_FeeAmount = new decimal(278.51),
                    Phone = "555-010-0300",
                    Email = "agent3@mail.example",
                    VirtualBranch = true,
                    CompanyLogoPath = "https://logos.example/qc-companylogos/85057cba0f83424ca7cba0f073430f1e.jpeg"
                }
            }.ToList();
        }

        /// <summary>
        /// Keys end in a colon so they can be shown as labels as they stand.
        /// </summary>
        public static Dictionary<string, string> GetGeneralOrderInfo()
        {
            // Values are preformatted display text, such as "$2,000", rather than numbers, so they
            // can be shown without formatting but would need parsing to be used in arithmetic.
            var model = new Dictionary<string, string>();

            // AppendLine writes the platform newline, the same separator used for
            // SelectedTitleAgent in GetCompanyUserModel, so both agent blocks break lines the same
            // way.
            var selectedAgent = new StringBuilder();
            // AppendLine adds a newline after each line, so the agent value ends with a trailing
            // newline.
            selectedAgent.AppendLine("Sample Closing Services, Inc (GA)");
            selectedAgent.AppendLine("Email: orders@sampleclosing.example");
            selectedAgent.AppendLine("Phone: 555-010-0200");

            // Dictionary.Add throws on a repeated key, so each label must stay unique.
            model.Add("Property Location:", "Atlanta, GA 30319");
            // This value ends with a period, while the matching SearchNeeds text in
            // GetCompanyUserModel does not.
            model.Add("Title Needs:", "I'm a buyer getting a loan.");
            // Amounts here are fixed strings that do not follow SalesPrice or LoanAmount in
            // GetCompanyUserModel; the two samples carry different figures.
            model.Add("Sales Price:", "$2,000");
            model.Add("Loan Amount:", "$20,000");
            model.Add("You Requested:", "OWNERS TITLE INSURANCE");
            // ToString is called once, after all three lines have been appended, so the stored
            // value holds the name, email and phone lines together.
            model.Add("Selected Closing Agent:", selectedAgent.ToString());

            // A new dictionary is built on each call, so a caller may add or remove labels without
            // touching later results.
            return model;
        }

        /// <summary>
        /// Returns the agent's company, address, phone and email as label-to-value pairs in the
        /// same colon-ended label style as GetGeneralOrderInfo.
        /// </summary>
        public static Dictionary<string, string> GetTitleAgentInfo()
        {
            // A collection initializer calls Add for each pair, so a repeated label would throw
            // here just as it would in GetGeneralOrderInfo.
            return new Dictionary<string, string>
            {
                {"Company:", "Sample Closing Services, Inc (GA)"},
                {"Address:", "300 Sample Park Cir, Atlanta GA 30319"},
                {"Phone:", "555-010-0200"},
                {"Email:", "orders@sampleclosing.example"}
            };
        }

        /// <summary>
        /// Keys are the line labels and values the amounts as doubles, not decimals. Lines 1113 to
        /// 1117 have only a number and a zero amount.
        /// </summary>
        public static Dictionary<string, double> GetHudTitleChanges()
        {
            // Each key begins with its line number and a period, which keeps every key distinct
            // even for the lines with no text. The nonzero amounts (475, 112.5, 150, 37.5, 22.5,
            // 30) are all exactly representable as doubles, so summing them gives exact results.
            return new Dictionary<string, double>
            {
                { "1101. Title services and lender's title insurance(from GFE#4)", 0.00 },
                { "1102. Settlement, Closing or Escrow Fee",475.00 },
                { "1103. Owner's title insurance(fromGFE #5)", 112.50 },
                { "1104. Lender's title insurance$", 150.00 },
                { "1105. Lender's title policy limit", 0.00 },
                { "1106. Owner's title policy limit", 0.00 },
                { "1107. Agent's portion of the title insurance premium$", 0.00 },
                { "1108. Underwriter's portion of the total title insurance premium", 0.00 },
                { "1109. Search/Exam Fee",150.00 },
                { "1110. Deed Prep Fee",37.50 },
                { "1111. Courier Fee",22.50 },
                { "1112. Closing Protection Letter Fee",30.00 },
                { "1113.", 0.00 },
                { "1114.", 0.00 },
                { "1115.", 0.00 },
                { "1116.", 0.00 },
                { "1117.", 0.00 }
            };
        }

        /// <summary>
        /// The endorsement lines 1118 to 1125 have only labels and zero amounts, in the same format
        /// as the title lines above.
        /// </summary>
        public static Dictionary<string, double> GetHudEndorsements()
        {
            // Numbering continues from 1117 in GetHudTitleChanges, so the two dictionaries never
            // share a key; a caller that wants the full run of lines must merge both results.
            return new Dictionary<string, double>
            {
                { "1118.", 0.00 },
                { "1119.", 0.00 },
                { "1120.", 0.00 },
                { "1121.", 0.00 },
                { "1122.", 0.00 },
                { "1123.", 0.00 },
                { "1124.", 0.00 },
                { "1125.", 0.00 }
            };
        }
    }
}

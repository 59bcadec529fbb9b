// Stand-in for the company server's fee engine: builds a vendor's fee detail (title premiums,
// settlement fees, transfer and mortgage taxes, recording fees) from a search request, the state's
// rates and the company's fee schedule in Seed.json.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// One vendor quote: a location of a company priced for one search execution.
    /// </summary>
    public class Quote
    {
        public Guid Token { get; set; }
        public Guid SearchID { get; set; }
        public CompanyRow Company { get; set; }
        public LocationRow Location { get; set; }
        public StateRow State { get; set; }
        public CountyRow County { get; set; }
        public JsonObject Request { get; set; }
        public bool V3 { get; set; }
        // The estimate the app saved under this token; fee details return it once set.
        public JsonObject Saved { get; set; }
    }

    public class FeeGroup
    {
        public int FeeTypeId { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
        public List<FeeLine> Details { get; set; }
    }

    public class FeeLine
    {
        public string Name { get; set; }
        public long RecordID { get; set; }
        public string HelpText { get; set; }
        public string FormattedSellerPercent { get; set; }
        public string LookupCode { get; set; }
        public bool IncludeInFeeEstimate { get; set; }
        public int FeeType { get; set; }
        public int FeeMode { get; set; }
        public bool IsEditable { get; set; }
        public decimal SalesAmount { get; set; }
        public bool IsDeleted { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal BuyerPercent { get; set; }
        public decimal SellerPercent { get; set; }
        public decimal BuyerAmount { get; set; }
        public decimal SellerAmount { get; set; }
        public decimal CommissionPercent { get; set; }
        public string OptionalFeeAmount { get; set; }
        public List<FeeLine> FeeDetails { get; set; } = new List<FeeLine>();
    }

    public static class Fees
    {
        private static long nextRecordId = 1;

        /// <summary>
        /// The side a search prices for, as the app's HUDMode: 0 buyer (needs 1-2), 1 seller (3-4),
        /// 2 borrower (5-6).
        /// </summary>
        public static int Side(int searchNeeds)
        {
            return searchNeeds == 3 || searchNeeds == 4 ? 1 : (searchNeeds == 5 || searchNeeds == 6 ? 2 : 0);
        }

        public static decimal SideAmount(FeeLine line, int side)
        {
            return side == 1 ? line.SellerAmount : line.BuyerAmount;
        }

        private static decimal Round(decimal value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The state's tiered title rate on an amount, at least its minimum premium, times the
        /// company's rate factor.
        /// </summary>
        public static decimal Premium(StateRow state, FeeSchedule schedule, decimal amount)
        {
            if (amount <= 0)
                return 0;

            decimal premium = 0, covered = 0;
            foreach (var tier in state.TitleRates)
            {
                var upTo = tier.UpTo ?? decimal.MaxValue;
                var portion = Math.Min(amount, upTo) - covered;
                if (portion <= 0)
                    break;
                premium += portion / 1000m * tier.PerThousand;
                covered = upTo;
            }
            return Round(Math.Max(premium, state.MinPremium) * schedule.RateFactor);
        }

        /// <summary>
        /// The buyer's share of the owner's policy on the sale price, whether or not it is included.
        /// </summary>
        public static decimal OwnerBuyerCost(Quote quote)
        {
            var needs = Read.Int(quote.Request, "SearchNeeds") ?? 0;
            if (needs < 1 || needs > 4 || !Read.Bool(quote.Request, "OwnersTitleInsurance"))
                return 0;
            var premium = Premium(quote.State, quote.Company.Fees, Read.Dec(quote.Request, "SalesAmount") ?? 0);
            return Round(premium * quote.State.OwnerPolicyBuyerPct / 100m);
        }

        /// <summary>
        /// The lender's rate on the loan. ExecuteV3 applies the refinance discounts: Florida's reissue
        /// rate on the part up to the prior policy, and Texas's credit for a recent prior loan.
        /// </summary>
        private static decimal LenderPremium(Quote quote, decimal loan)
        {
            var state = quote.State;
            var schedule = quote.Company.Fees;
            var request = quote.Request;
            var premium = Premium(state, schedule, loan);
            if (!quote.V3)
                return premium;

            var prior = ParseAmount(Read.Str(request, "PriorPolicyAmount"));
            if (state.ReissueFactor > 0 && Read.Int(request, "IsEligibleForReissue") == 1
                && (Read.Int(request, "AgeOfPriorPolicy") ?? 0) <= state.ReissueMaxAge && prior > 0)
            {
                var part = Premium(state, schedule, Math.Min(loan, prior));
                premium = premium - part + Round(part * state.ReissueFactor);
            }

            // Ages are the app's picker values (Texas: 8 = 0-4 years, 9 = 4-8, 10 = over 8, 0 = none chosen).
            if (state.PriorLoanCredits != null && state.PriorLoanCredits.Count > 0 && request["Refinance"] is JsonArray loans)
            {
                decimal credit = 0;
                foreach (var priorLoan in loans.OfType<JsonObject>())
                {
                    var age = Read.Int(priorLoan, "AgeOfPreviousLoan");
                    var row = age == null || age <= 0 ? null : state.PriorLoanCredits.OrderBy(c => c.MaxAge).FirstOrDefault(c => age <= c.MaxAge);
                    if (row == null)
                        continue;
                    var balance = ParseAmount(Read.Str(priorLoan, "UnpaidBalance"));
                    if (balance <= 0)
                        balance = ParseAmount(Read.Str(priorLoan, "OriginalLoanAmount"));
                    credit = Math.Max(credit, Round(Premium(state, schedule, Math.Min(loan, balance)) * row.Pct / 100m));
                }
                premium -= credit;
            }
            return premium;
        }

        private static decimal ParseAmount(string text)
        {
            return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        private static FeeLine Line(List<FeeLine> list, int feeType, int side, string code, string name, decimal total, decimal buyerPct, string help, bool editable = true, bool include = true)
        {
            // A refinance or home equity loan has no seller: the borrower pays every line.
            if (side == 2)
                buyerPct = 100;
            var buyer = Round(total * buyerPct / 100m);
            var line = new FeeLine
            {
                Name = name,
                RecordID = Interlocked.Increment(ref nextRecordId),
                HelpText = help,
                LookupCode = code,
                IncludeInFeeEstimate = include,
                FeeType = feeType,
                FeeMode = side,
                IsEditable = editable,
                TotalAmount = Round(total),
                BuyerPercent = buyerPct,
                SellerPercent = 100 - buyerPct,
                BuyerAmount = buyer,
                SellerAmount = Round(total) - buyer,
                FormattedSellerPercent = (100 - buyerPct).ToString("0.##", CultureInfo.InvariantCulture) + "%"
            };
            list?.Add(line);
            return line;
        }

        /// <summary>
        /// The fee groups 1 (settlement and title), 2 (taxes), 3 (other charges the app fills in),
        /// 4 (optional services, text only) and 5 (recording) for a quote.
        /// </summary>
        public static List<FeeGroup> Build(Quote quote, bool includeOwnersPolicy)
        {
            var request = quote.Request;
            var state = quote.State;
            var schedule = quote.Company.Fees;
            var needs = Read.Int(request, "SearchNeeds") ?? 0;
            var side = Side(needs);
            var hasSale = needs >= 1 && needs <= 4;
            var sale = Read.Dec(request, "SalesAmount") ?? 0;
            // A cash purchase sends the sale price as its loan amount, and a seller search none.
            var loan = needs == 1 || needs == 3 || needs == 5 || needs == 6 ? Read.Dec(request, "LoanAmount") ?? 0 : 0;
            var hasLoan = loan > 0;
            var consideration = Read.Dec(request, "ConsiderationAmount") ?? 0;
            var deedBase = hasSale ? sale : (Read.Bool(request, "IsDeedRequired") ? consideration : 0);
            var unpaid = Read.Dec(request, "UnpaidBalance") ?? 0;
            // A refinance is taxed only on new money above the balance it pays off.
            var loanTaxBase = side == 2 && unpaid > 0 ? Math.Max(0, loan - unpaid) : loan;
            var ownerWanted = hasSale && Read.Bool(request, "OwnersTitleInsurance") && includeOwnersPolicy;
            var purchaseBuyerPct = hasSale ? state.ClosingFeeBuyerPct : 100;

            var settlement = new List<FeeLine>();
            var taxes = new List<FeeLine>();
            var other = new List<FeeLine>();
            var optional = new List<FeeLine>();
            var recording = new List<FeeLine>();

            var closingFee = hasSale
                ? schedule.ClosingFee + schedule.ClosingFeePerThousand * sale / 1000m
                : schedule.RefiClosingFee + schedule.ClosingFeePerThousand * loan / 1000m;
            Line(settlement, 1, side, "SF", "Settlement / Closing Fee", closingFee, purchaseBuyerPct,
                "The settlement agent's fee for conducting the closing.");

            decimal lenderFull = 0, lenderAdjustment = 0;
            if (hasLoan)
            {
                lenderFull = LenderPremium(quote, loan);
                var lender = ownerWanted ? Math.Min(lenderFull, schedule.SimultaneousIssueFee) : lenderFull;
                lenderAdjustment = lender - lenderFull;
                var lti = Line(settlement, 1, side, "LTI", "Lender's Title Insurance", lender, 100,
                    "Protects the lender's interest in the property up to the loan amount.");
                lti.FeeDetails.Add(Line(null, 1, side, "LTI-A", "Lender's Coverage Premium (LE/CD)", lenderFull, 100,
                    "The full lender's premium as shown on the Loan Estimate and Closing Disclosure.", false));
                lti.FeeDetails.Add(Line(null, 1, side, "LTI-B", "Lender's Coverage Simultaneous Issue Adjustment", lenderAdjustment, 100,
                    "The discount for issuing the lender's policy together with the owner's policy.", false));
            }

            if (ownerWanted)
            {
                var owner = Premium(state, schedule, sale);
                var oti = Line(settlement, 1, side, "OTI", "Owner's Title Insurance", owner, state.OwnerPolicyBuyerPct,
                    "Protects the owner's interest in the property up to the sale price.");
                oti.FeeDetails.Add(Line(null, 1, side, "OTI-A", "Owner's Coverage Premium (LE/CD)", owner + lenderAdjustment, state.OwnerPolicyBuyerPct,
                    "The owner's premium as shown on the Loan Estimate and Closing Disclosure.", false));
                oti.FeeDetails.Add(Line(null, 1, side, "OTI-B", "Owner's Coverage Simultaneous Issue Adjustment", -lenderAdjustment, state.OwnerPolicyBuyerPct,
                    "The simultaneous issue discount moved from the lender's policy.", false));
            }

            if (hasLoan)
                Line(settlement, 1, side, "CPL", "Closing Protection Letter", schedule.Cpl, 100,
                    "Protects the lender against errors of the settlement agent.");
            Line(settlement, 1, side, "TSE", "Title Search & Examination", schedule.SearchExam, hasSale ? state.OwnerPolicyBuyerPct : 100,
                "Searching the public records and examining the title.");
            if (schedule.Courier > 0)
                Line(settlement, 1, side, "COUR", "Courier / Overnight Delivery", schedule.Courier, purchaseBuyerPct,
                    "Delivery of loan and payoff documents.");
            var deedPrep = quote.Location.DeedPrep ?? schedule.DeedPrep;
            if (hasSale && deedPrep > 0)
                Line(settlement, 1, side, "DEED-PREP", "Deed Preparation", deedPrep, 0,
                    "Drafting the deed that conveys the property.");

            var answers = request["ErnstQuestions"] as JsonArray;
            foreach (var tax in state.Taxes)
            {
                var taxBase = tax.Base == "Loan" ? (hasLoan ? loanTaxBase : 0) : deedBase;
                if (taxBase <= 0)
                    continue;
                var amount = taxBase * tax.Rate;
                var exemption = state.ErnstQuestions.FirstOrDefault(q => q.ExemptCode == tax.Code && answers != null
                    && answers.OfType<JsonObject>().Any(a => Read.Str(a, "Element") == q.Element && Read.Str(a, "Answer") == "1"));
                if (exemption != null)
                    amount -= amount * exemption.ExemptPct / 100m;
                Line(taxes, 2, side, tax.Code, tax.Name, amount, tax.BuyerPct, tax.Name + " at " + (tax.Rate * 100).ToString("0.####", CultureInfo.InvariantCulture) + "%.", false);
            }

            var pageRec = Read.Str(request, "ErnstPageRec");
            var jurisdiction = quote.County.Locations.FirstOrDefault(l => l.PageRec == pageRec) ?? quote.County.Locations.First();
            if (jurisdiction.LocalRate > 0 && deedBase > 0)
                Line(taxes, 2, side, "LOCAL-TAX", jurisdiction.TaxName, deedBase * jurisdiction.LocalRate, jurisdiction.BuyerPct,
                    jurisdiction.TaxName + " for " + jurisdiction.DisplayName + ".", false);

            var commission = Line(other, 3, side, "OTH-RF-P", "Real Estate Commission", 0, 0, "Commission as a percent of the sale price.");
            commission.SalesAmount = sale;
            Line(other, 3, side, "OTH-RFO-P", "Real Estate Commission (Flat Fee)", 0, 0, "A flat real estate commission.");
            Line(other, 3, side, "OTH-MP-P", "Mortgage Payoff", 0, 0, "The seller's payoff of existing loans.");
            Line(other, 3, side, "OTH-CB-P", "Tax Proration - Credit to Seller", 0, 100, "Taxes the seller paid past the closing date.");
            Line(other, 3, side, "OTH-CS-P", "Credit from Seller to Buyer", 0, 0, "Credits the seller gives the buyer at closing.");

            if (hasSale && quote.Company.Optional != null)
                foreach (var extra in quote.Company.Optional)
                    Line(optional, 4, side, "OPT", extra.Name, 0, 100, extra.Name + " (not included in the totals).", false).OptionalFeeAmount = extra.Range;

            if (deedBase > 0)
                Line(recording, 5, side, "REC-DEED", "Recording Fee - Deed", state.Recording.Deed, 100, "County fee to record the deed.", false);
            if (hasLoan)
                Line(recording, 5, side, "REC-MTG", "Recording Fee - Mortgage / Deed of Trust", state.Recording.Mortgage, 100, "County fee to record the mortgage.", false);
            if (state.Recording.Release > 0)
                Line(recording, 5, side, "REC-REL", "Recording Fee - Release of Mortgage", state.Recording.Release, hasSale ? 0 : 100,
                    "County fee to release an existing mortgage, if there is one.", false, false);

            return new List<FeeGroup>
            {
                Group(1, "Settlement & Title Fees", settlement),
                Group(2, "Transfer & Mortgage Taxes", taxes),
                Group(3, "Other Charges", other),
                Group(4, "Optional Services", optional),
                Group(5, "Government Recording Fees", recording)
            };
        }

        private static FeeGroup Group(int feeTypeId, string name, List<FeeLine> details)
        {
            return new FeeGroup { FeeTypeId = feeTypeId, Name = name, Count = details.Count, Details = details };
        }

        /// <summary>
        /// The side's fees (groups 1 and 3) and taxes (group 2 and the counted recording fees), as
        /// the app totals them.
        /// </summary>
        public static (decimal Fees, decimal Taxes) Totals(List<FeeGroup> groups, int side)
        {
            decimal fees = 0, taxes = 0;
            foreach (var group in groups)
                foreach (var line in group.Details)
                {
                    if (group.FeeTypeId == 1 || group.FeeTypeId == 3)
                        fees += SideAmount(line, side);
                    else if (group.FeeTypeId == 2 || (group.FeeTypeId == 5 && line.IncludeInFeeEstimate))
                        taxes += SideAmount(line, side);
                }
            return (fees, taxes);
        }
    }
}

/*
 * Runs the seller and buyer estimates of the consumer app end to end and checks the figures on
 * their results pages. These include commission, tax proration, cash at closing, the parts of the
 * monthly payment and cash to close. The tests also cover the questions page, the no-service
 * messages, multiple offers, and contact and share. Steps go through the static Phones helpers
 * (SellerEstimate, After, LineAfter, ShareTwice), and each step returns the screen text. Amount
 * and Legend turn that text back into numbers, parsing dollar labels with the en-US culture. This
 * lets checks compare sums against totals instead of matching formatted strings.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;
using static FenriRo.Tests.Phones;

namespace FenriRo.Tests
{
    /// <summary>Seller and buyer estimates, the questions page, multiple offers, and contact / share from a results page.</summary>
    public class SellerBuyerTests
    {
        /// <summary>
        /// Fixed so that "$" and "," in amounts parse the same whatever culture runs the tests.
        /// </summary>
        static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");

        /// <summary>The dollar amount on the line after "label: TEXT".</summary>
        static decimal Amount(string screen, string label) =>
            decimal.Parse(LineAfter(screen, label).Substring("label: ".Length), NumberStyles.Currency, Us);

        /// <summary>The amounts of the custom legend that follows the chart after "label: FROM", up to the line with TO.</summary>
        static decimal[] Legend(string screen, string from, string to)
        {
            // Lines are trimmed so that indented chart and label lines match by their prefix.
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            // The search for the first chart line starts at the line that is exactly "label:
            // FROM". The end is the first line at or after that chart containing TO anywhere in
            // it. If the label or the chart is missing, -1 reaches FindIndex, which throws.
            int start = lines.FindIndex(lines.IndexOf("label: " + from), l => l.StartsWith("chart:")), end = lines.FindIndex(start, l => l.Contains(to));
            // Each chart slice must come with one dollar label in the legend; a mismatch means the
            // range picked up another amount or missed one.
            Assert.Equal(lines.Skip(start).Take(end - start).Count(l => l.StartsWith("chart:")),
                lines.Skip(start).Take(end - start).Count(l => l.StartsWith("label: $")));
            // Only lines from start up to, but not including, end count; four parts of a monthly
            // payment give four amounts.
            return lines.Skip(start).Take(end - start).Where(l => l.StartsWith("label: $"))
                .Select(l => decimal.Parse(l.Substring("label: ".Length), NumberStyles.Currency, Us)).ToArray();
        }

        [Fact]
        public void SellerEstimateAnswersQuestionsAndShowsCashAtClosing()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                // With calculate: false the seller form stays open, so more fields can be typed
                // before Calculate.
                var s = SellerEstimate(phone, "22030", "300000", null, calculate: false);
                phone.Type(After(s, "Mortgage Payoff"), "150000");
                phone.Type(After(s, "Property Address"), "1 Main St");
                // 3,650 a year is 10 a day, which keeps the proration easy to check.
                phone.Type(After(s, "Annual Tax Amount"), "3650");
                var today = DateTime.Today;
                phone.Date(After(s, "Taxes Paid Through"), new DateTime(today.Year, 1, 1));
                phone.Date(After(s, "Closing Date"), today);

                s = phone.Tap(phone.Find("button: Calculate"));
                // Zip 22030 leads to the questions page, where the county must be chosen.
                Assert.Contains("== ErnstQuestionsPage2", s);
                s = phone.Tap(phone.Find("button: Continue"));
                // Continue without answers stays on the page and shows its message.
                Assert.Contains("Please enter an answer for each question", s);
                phone.Pick(phone.Find("picker \"Select County\""), "Fairfax County");
                s = phone.Tap(phone.Find("button: Continue"));

                Assert.Contains("== SellerResultsPage", s);
                Assert.Contains("label: Cash At Closing", s);
                Assert.Equal(150000m, Amount(s, "Mortgage Payoff"));
                // Not typed: 18,000 is 6 % of the 300,000 price.
                Assert.Equal(18000m, Amount(s, "Commission"));
                Assert.True(Amount(s, "Title, Closing, Govt Recording, and Transfer Taxes") > 0);
                // Taxes paid through January 1 and a closing today give DayOfYear - 1 days; on
                // February 1 that is 31 days, or 310. On January 1 there is nothing to prorate, so
                // the check is skipped.
                if (today.DayOfYear > 1)
                    Assert.Equal((today.DayOfYear - 1) * 10m, Amount(s, "Property Tax Proration"));
                // Cash at closing is the price less the seller's total, which the legend splits up.
                Assert.Equal(300000m - Legend(s, "Cash At Closing", "Closing Fee Detail").Sum(), Amount(s, "Cash At Closing"));
                Assert.Contains("label: Blue Ridge Title - Fairfax", s);
                Assert.Contains("label: $300,000", s);
                Assert.Contains("label: 1 Main St", s);
            }
        }

        [Fact]
        public void SellerQuestionsPageTakesNotSureAsAnAnswer()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                SellerEstimate(phone, "20814", "300000", null, calculate: false);
                var s = phone.Tap(phone.Find("button: Calculate"));
                // 20814 is in Maryland, so the question names Maryland.
                Assert.Contains("label: Is the buyer a first-time Maryland home buyer?", s);
                s = phone.Tap(phone.Find("button: Not Sure"));
                // The chosen answer is drawn with its own background.
                Assert.Contains("button: Not Sure {bg #FFFFFF", s);
                // Only the answer chosen last is shown as chosen.
                s = phone.Tap(phone.Find("button: Yes"));
                Assert.Contains("button: Yes {bg #FFFFFF", s);
                Assert.DoesNotContain("button: Not Sure {bg #FFFFFF", s);
                // Not Sure is picked again last, so Continue goes on with it as the answer.
                phone.Tap(phone.Find("button: Not Sure"));
                s = phone.Tap(phone.Find("button: Continue"));
                Assert.Contains("== SellerResultsPage", s);
                Assert.Contains("label: Blue Ridge Title - Bethesda", s);
            }
        }

        [Fact]
        public void SellerTaxProrationCountsDaysAcrossTheYearEnd()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                // 22201 needs no questions page: Calculate goes straight to the results.
                var s = SellerEstimate(phone, "22201", "300000", null, calculate: false);
                phone.Type(After(s, "Annual Tax Amount"), "3650");
                int year = DateTime.Today.Year;
                phone.Date(After(s, "Taxes Paid Through"), new DateTime(year, 12, 1));
                // December 1 to January 10 spans the year end: 31 days to January 1 plus 9 more is
                // 40 days, and 40 × 10 = 400.
                phone.Date(After(s, "Closing Date"), new DateTime(year + 1, 1, 10));
                s = phone.Tap(phone.Find("button: Calculate"));
                Assert.Contains("== SellerResultsPage", s);
                Assert.Equal(400m, Amount(s, "Property Tax Proration"));
            }
        }

        [Fact]
        public void SellerValidationZipAndNoResultsMessages()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                var s = phone.Tap(phone.Find("button: Seller"));
                s = phone.Tap(phone.Find("button: Calculate"));
                Assert.Contains("label: Please enter a valid Sales Price", s);
                Assert.Contains("label: Please enter a valid Zip Code", s);

                phone.Type(After(s, "Sales Price"), "300000");
                // 99999 is rejected as a zip while the price message is gone, and the seller form
                // stays open.
                phone.Type(After(s, "Zip Code"), "99999");
                s = phone.Tap(phone.Find("button: Calculate"));
                Assert.DoesNotContain("Please enter a valid Sales Price", s);
                Assert.Contains("label: Please enter a valid Zip Code", s);
                Assert.Contains("== SellerInfoPage", s);

                // 27601 passes the zip check, but no company serves it.
                phone.Type(After(s, "Zip Code"), "27601");
                s = phone.Tap(phone.Find("button: Calculate"));
                Assert.DoesNotContain("Please enter a valid Zip Code", s);
                Assert.Contains("We do not currently service this geographic area", s);
            }
        }

        [Fact]
        public void ContactAndShareFromSellerResults()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = SellerEstimate(phone, "33130", "300000", null);

                // Each tap adds a line to phone.Log, checked below; the number appears there as
                // +13055550200.
                phone.Tap(phone.Find("tap: label: 305-555-0200"));
                phone.Tap(phone.Find("tap: label: miami@sunshineclosing.example"));
                s = phone.Tap(phone.Find("toolbar: Share"));
                Assert.Contains("DIAL +13055550200", phone.Log);
                Assert.Contains("EMAIL miami@sunshineclosing.example Closing Information", phone.Log);
                // Single fails unless exactly one share was logged, and the share line's last word
                // must be a positive number.
                var share = phone.Log.Single(l => l.StartsWith("SHARE "));
                Assert.True(long.Parse(share.Substring(share.LastIndexOf(' ') + 1)) > 0, share);
                // The buttons hidden for the picture are back.
                Assert.Contains("button: Add Offer", s);
                Assert.Contains("button: Closing Fee Detail", s);
                ShareTwice(phone);
            }
        }

        [Fact]
        public void BuyerEstimateShowsMonthlyPaymentAndCashToClose()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                var s = phone.Tap(phone.Find("button: Buyer"));
                // The info image opens an alert that must be closed before typing.
                s = phone.Tap(phone.Find("image: info.png"));
                Assert.Contains("If you are getting a loan, enter your entire down payment amount", s);
                s = phone.Alert("OK");
                phone.Type(After(s, "Sales Price"), "300000");
                s = phone.Type(After(s, "Down Payment Amount"), "30000");
                // 300,000 with 30,000 down is a 270,000 loan at 10 % down, so PMI applies.
                phone.Tap(phone.Find("button: FHA"));
                s = phone.Type(After(s, "Zip Code"), "22030");
                s = phone.Type(After(s, "Annual Tax Amount"), "3600");

                s = phone.Tap(phone.Find("button: Calculate"));
                // A Virginia zip brings the first-time buyer question as well as the county
                // picker.
                Assert.Contains("Is the buyer a first-time Virginia home buyer?", s);
                phone.Tap(phone.Find("button: No"));
                phone.Pick(phone.Find("picker \"Select County\""), "Fairfax County");
                s = phone.Tap(phone.Find("button: Continue"));

                Assert.Contains("== BuyerResultsPage", s);
                // 270,000 at 4.5 % over 30 years; PMI 1.5 % of the loan; taxes 3,600 a year; insurance 1 % of the price.
                Assert.Equal(1368.05m, Amount(s, "Principal and Interest"));
                // PMI is 1.5 % of 270,000, which is 4,050 a year or 337.50 a month. Taxes are
                // 3,600 / 12 = 300 a month. Insurance is 1 % of 300,000, which is 3,000 a year or
                // 250 a month.
                Assert.Equal(337.50m, Amount(s, "PMI"));
                Assert.Equal(300m, Amount(s, "Property Taxes"));
                Assert.Equal(250m, Amount(s, "Home Owner's Insurance"));
                // 1,368.05 + 337.50 + 300 + 250 = 2,255.55.
                Assert.Equal(2255.55m, Amount(s, "Your Estimated Initial Monthly Payments"));
                Assert.Equal(30000m, Amount(s, "Down Payment"));
                // 14 months of the 250 monthly insurance.
                Assert.Equal(3500m, Amount(s, "Homeowner's Insurance (14 mo. total)"));
                // Two months of the 300 monthly taxes.
                Assert.Equal(600m, Amount(s, "Property Tax Proration (2 mo. total)"));
                // One legend amount for each monthly part: principal and interest, PMI, taxes and
                // insurance.
                Assert.Equal(4, Legend(s, "Your Estimated Initial Monthly Payments", "label: Cash Needed To Close").Length);
                Assert.Equal(Legend(s, "Cash Needed To Close", "Closing Fee Detail").Sum(), Amount(s, "Cash Needed To Close"));
                ShareTwice(phone);
            }
        }

        [Fact]
        public void BuyerPmiOnlyUnderTwentyPercentAndNoResultsRetryAsLoanType1()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                var s = phone.Tap(phone.Find("button: Buyer"));
                phone.Type(After(s, "Sales Price"), "200000");
                // 19.5 % down still shows the PMI line, and at exactly 20 % it goes, so PMI
                // applies only below twenty percent.
                s = phone.Type(After(s, "Down Payment Amount"), "39000");
                Assert.Contains("Private Mortgage Insurance (PMI)", s);
                s = phone.Type(After(s, "Down Payment Amount"), "40000");
                Assert.DoesNotContain("Private Mortgage Insurance (PMI)", s);

                // Florida has no company for USDA loans: the search is retried as loan type 1.
                phone.Tap(phone.Find("button: USDA"));
                // At no interest the loan is paid off in equal parts: 160,000 over 360 months.
                phone.Type(After(s, "Interest Rate"), "0");
                phone.Type(After(s, "Zip Code"), "33130");
                s = phone.Tap(phone.Find("button: Calculate"));
                Assert.Contains("== BuyerResultsPage", s);
                Assert.Contains("label: Sunshine Closing - Miami", s);
                // The 40,000 down payment left in place is 20 %, so there is no PMI here.
                Assert.DoesNotContain("label: PMI", s);
                // 160,000 / 360 = 444.444…, shown rounded to 444.44.
                Assert.Equal(444.44m, Amount(s, "Principal and Interest"));
            }
        }

        [Fact]
        public void BuyerLoanTypeRetryThatFindsNoCompanyShowsTheNoResultsMessage()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                var s = phone.Tap(phone.Find("button: Buyer"));
                phone.Type(After(s, "Sales Price"), "300000");
                phone.Type(After(s, "Down Payment Amount"), "100000");
                phone.Tap(phone.Find("button: FHA"));
                phone.Type(After(s, "Zip Code"), "27601");
                // When no company serves the zip, the search ends in the no-service message.
                s = phone.Tap(phone.Find("button: Calculate"));
                Assert.Contains("We do not currently service this geographic area", s);
            }
        }

        [Fact]
        public void SellerMultipleOffers()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = SellerEstimate(phone, "33130", "300000", null, calculate: false);
                // Flat Fee switches the commission to a fixed amount.
                s = phone.Tap(phone.Find("button: Flat Fee"));
                phone.Type(After(s, "Real Estate Commission"), "5000");
                s = phone.Tap(phone.Find("button: Calculate"));
                decimal first = Amount(s, "Cash At Closing");

                s = phone.Tap(phone.Find("button: Add Offer"));
                Assert.Contains("== SellerMultipleOffersPage", s);
                // One row, for the offer just calculated.
                Assert.Single(s.Split('\n'), l => l.Contains("row:"));

                // New Offer starts from the last offer's inputs, flat fee included.
                s = phone.Tap(phone.Find("button: New Offer"));
                Assert.Contains("== SellerInfoPage", s);
                Assert.Contains("entry = \"$300,000\"", s);
                Assert.Contains("entry = \"$5,000\"", s);
                Assert.Contains("entry = \"33130\"", s);
                phone.Type(After(s, "Sales Price"), "310000");
                s = phone.Tap(phone.Find("button: Calculate"));
                // The flat fee stays at 5,000 at the higher 310,000 price.
                Assert.Equal(5000m, Amount(s, "Commission"));
                decimal second = Amount(s, "Cash At Closing");

                s = phone.Tap(phone.Find("button: Add Offer"));
                var rows = s.Split('\n').Where(l => l.Contains("row:")).ToList();
                Assert.Equal(2, rows.Count);
                // Rows keep the order in which offers were added, and amounts use the en-US
                // currency format with cents.
                Assert.Contains($"Offer Price: | label: $300,000.00 | label: Est. Net Proceeds: | label: {first.ToString("C", Us)}", rows[0]);
                Assert.Contains($"Offer Price: | label: $310,000.00 | label: Est. Net Proceeds: | label: {second.ToString("C", Us)}", rows[1]);

                s = phone.Tap(phone.Find("$300,000.00"));
                Assert.Contains("== SellerResultsPage", s);
                Assert.Equal(first, Amount(s, "Cash At Closing"));
                // An offer opened from the list is for viewing only: neither Add Offer nor Shop is
                // shown.
                Assert.DoesNotContain("button: Add Offer", s);
                Assert.DoesNotContain("button: Shop", s);

                s = phone.Back();
                s = phone.Tap(phone.Find("button: Back"));
                // Leaving the offers page asks first: Cancel stays, and Discard Offers returns to
                // the main page.
                Assert.Contains("You will lose your offers if you go back. Are you sure you want to go back?", s);
                s = phone.Alert("Cancel");
                Assert.Contains("== SellerMultipleOffersPage", s);
                phone.Tap(phone.Find("button: Back"));
                s = phone.Alert("Discard Offers");
                Assert.Contains("== MainPage", s);
            }
        }

        [Fact]
        public void NewOfferWhereTheOffersCompanyDoesNotWorkShowsTheNoResultsMessage()
        {
            // Buyer, through the questions page: 22030 asks which county.
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                var s = phone.Tap(phone.Find("button: Buyer"));
                phone.Type(After(s, "Sales Price"), "300000");
                s = phone.Type(After(s, "Down Payment Amount"), "100000");
                phone.Type(After(s, "Zip Code"), "33130");
                s = phone.Tap(phone.Find("button: Calculate"));
                // The first offer gets its company from Miami.
                Assert.Contains("label: Sunshine Closing - Miami", s);
                phone.Tap(phone.Find("button: Add Offer"));
                s = phone.Tap(phone.Find("button: New Offer"));
                phone.Type(After(s, "Zip Code"), "22030");
                s = phone.Tap(phone.Find("button: Calculate"));
                Assert.Contains("== ErnstQuestionsPage2", s);
                phone.Tap(phone.Find("button: No"));
                phone.Pick(phone.Find("picker \"Select County\""), "Fairfax County");
                s = phone.Tap(phone.Find("button: Continue"));
                // 22030 has a company in the seller estimate test, so this message comes from the
                // offer's Miami company not serving that zip.
                Assert.Contains("We do not currently service this geographic area", s);
                Assert.Contains("== BuyerInfoPage", phone.Alert("OK"));
                // The failure ends in a message and a return to the buyer form, with no crash line
                // in the log.
                Assert.DoesNotContain(phone.Log, l => l.StartsWith("CRASH"));
            }

            // Seller, straight to the results.
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                SellerEstimate(phone, "33130", "300000", null);
                phone.Tap(phone.Find("button: Add Offer"));
                var s = phone.Tap(phone.Find("button: New Offer"));
                phone.Type(After(s, "Zip Code"), "22201");
                s = phone.Tap(phone.Find("button: Calculate"));
                // 22201 gets its own results in the proration test, so here too the message
                // follows from the offer's company.
                Assert.Contains("We do not currently service this geographic area", s);
                Assert.Contains("== SellerInfoPage", phone.Alert("OK"));
            }
        }

        [Fact]
        public void BuyerMultipleOffers()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                var s = phone.Tap(phone.Find("button: Buyer"));
                phone.Type(After(s, "Sales Price"), "200000");
                phone.Type(After(s, "Down Payment Amount"), "100000");
                // VA is the loan type that New Offer must carry over.
                phone.Tap(phone.Find("button: VA"));
                s = phone.Type(After(s, "Zip Code"), "33130");
                s = phone.Tap(phone.Find("button: Calculate"));
                s = phone.Tap(phone.Find("button: Add Offer"));
                Assert.Contains("== BuyerMultipleOffersPage", s);

                // New Offer keeps the loan type chosen for the last offer.
                s = phone.Tap(phone.Find("button: New Offer"));
                Assert.Contains("entry = \"$200,000\"", s);
                // VA is drawn in one style and Conv/ARM in another, marking which is chosen.
                Assert.Contains("button: VA {bg #D3D3D3", s);
                Assert.Contains("button: Conv/ARM {bg #E4E4E4", s);
                phone.Type(After(s, "Sales Price"), "250000");
                s = phone.Tap(phone.Find("button: Calculate"));
                decimal cash = Amount(s, "Cash Needed To Close"), monthly = Amount(s, "Your Estimated Initial Monthly Payments");

                s = phone.Tap(phone.Find("button: Add Offer"));
                var rows = s.Split('\n').Where(l => l.Contains("row:")).ToList();
                Assert.Equal(2, rows.Count);
                // The second row shows the cash and monthly figures read off the second offer's
                // results.
                Assert.Contains($"Offer Price: | label: $250,000.00 | label: Est. Cash To Close: | label: {cash.ToString("C", Us)} | label: Est. Monthly Payments: | label: {monthly.ToString("C", Us)}", rows[1]);

                s = phone.Tap(phone.Find("$250,000.00"));
                Assert.Contains("== BuyerResultsPage", s);
                // Reopening that offer shows the same cash to close, for viewing only.
                Assert.Equal(cash, Amount(s, "Cash Needed To Close"));
                Assert.DoesNotContain("button: Add Offer", s);
            }
        }
    }
}

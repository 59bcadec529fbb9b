/*
 * Exercises the fee sheet a phone shows for an estimate or a search: its totals, the edit page,
 * saving through the server, shopping another company's fees and picking another office. Each test
 * reads screens as text and checks dollar lines, so figures on the sheet must agree with those on
 * the results pages; wherever a seller estimate shows both, the seller total and the net add to
 * 400,000. LenderSearch is the shared entry to the Lender path and is also imported by the agent
 * tests. The last test runs its own host so it can restart and stop the server in the middle of an
 * edit.
 */
using Microsoft.Extensions.Hosting;
using Stubs.Phone;
using Xunit;
using static FenriRo.Tests.Phones;

namespace FenriRo.Tests
{
    /// <summary>
    /// The closing-fee detail (J14) and its edit page, shopping for another agent (J16) and choosing
    /// another office (J17).
    /// </summary>
    public class FeeDetailTests
    {
        [Fact]
        public void EditedFeesAreSavedAndTheSellerResultsRecalculate()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                // The Miami estimate nets $168,650.00, which with the $231,350.00 seller total
                // checked below adds to 400,000.
                var s = SellerEstimate(phone, "33130");
                Assert.Contains("label: $168,650.00", s);

                s = phone.Tap(phone.Find("Closing Fee Detail"));
                Assert.Contains("== FeeDetailPage", s);
                Assert.Contains("label: Sunshine Closing - Miami", s);
                Assert.Contains("check \"Seller\" = on", s);
                Assert.Contains("label: Seller  Paid %", s);
                // $24,000 is 6 percent of 400,000; with the $200,000 payoff and the $7,350 of
                // company fees the shop page shows, it makes the $231,350 seller total.
                Assert.Equal("label: $24,000.00", LineAfter(s, "label: Real Estate Commission", 2));
                Assert.Equal("label: $231,350.00", LineAfter(s, "label: Seller Total"));

                s = phone.Tap(phone.Find("Edit Fees"));
                Assert.Contains("== FeeDetailEditPage", s);
                // The settlement fee's entry is the seller's percent, 50 before this edit.
                phone.Type(After(s, "label: Settlement / Closing Fee"), "100");
                phone.Type(After(s, "label: Commission :"), "5");
                s = phone.Tap(phone.Find("add.png"));
                phone.Type(After(s, "label: Other Charges :"), "Home Warranty");
                // The entry after the new row's Remove button is its percent, here 100, so the
                // seller pays the whole $500.
                phone.Type(After(s, "button: Remove"), "100");
                s = phone.Type(After(s, "label: Total Amount :"), "500");
                // The edit page recalculates as values are typed: 5 percent of 400,000 shows as
                // $20,000 before anything is saved.
                Assert.Contains("label: $20,000.00", s);

                s = phone.Tap(phone.Find("Save"));
                Assert.Contains("== FeeDetailPage", s);
                Assert.Equal("label: $655.00", LineAfter(s, "label: Settlement / Closing Fee", 2));
                Assert.Equal("label: $500.00", LineAfter(s, "label: Home Warranty", 2));
                // The seller now pays all $655 of the settlement fee instead of half, adding
                // $327.50: 231,350 − 4,000 + 500 + 327.50 = 228,177.50.
                Assert.Equal("label: $228,177.50", LineAfter(s, "label: Seller Total"));

                s = phone.Back();
                Assert.Contains("== SellerResultsPage", s);
                // The results follow the save: 400,000 − 228,177.50 = 171,822.50, with the edited
                // commission and the new charge on their own lines.
                Assert.Contains("label: $171,822.50", s);
                Assert.Equal("label: $20,000.00", LineAfter(s, "label: Commission"));
                Assert.Equal("label: $500.00", LineAfter(s, "label: Other Charges"));
                Assert.DoesNotContain(phone.Log, l => l.StartsWith("CRASH"));
            }
        }

        [Fact]
        public void ARemovedChargeIsGoneFromTheSavedEstimateAndTheTotals()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                SellerEstimate(phone, "33130");
                phone.Tap(phone.Find("Closing Fee Detail"));
                var s = phone.Tap(phone.Find("Edit Fees"));
                s = phone.Tap(phone.Find("add.png"));
                phone.Type(After(s, "label: Other Charges :"), "Home Warranty");
                phone.Type(After(s, "button: Remove"), "100");
                phone.Type(After(s, "label: Total Amount :"), "500");
                phone.Tap(phone.Find("Save"));
                phone.Back();

                // Opened again, the page shows the estimate the server saved.
                s = phone.Tap(phone.Find("Closing Fee Detail"));
                Assert.Equal("label: $500.00", LineAfter(s, "label: Home Warranty", 2));
                s = phone.Tap(phone.Find("Edit Fees"));
                Assert.Contains("label: Home Warranty", s);
                // Remove drops the saved charge's row, and the save then takes it off the server
                // copy too, as reopening the sheet shows.
                s = phone.Tap(phone.Find("button: Remove"));
                Assert.DoesNotContain("Home Warranty", s);
                s = phone.Tap(phone.Find("Save"));
                Assert.DoesNotContain("Home Warranty", s);
                // Without the $500 charge the seller total is back to $231,350 and, below, the net
                // to $168,650.
                Assert.Equal("label: $231,350.00", LineAfter(s, "label: Seller Total"));

                s = phone.Back();
                Assert.Contains("label: $168,650.00", s);
                // With no other charges left the results drop the Other Charges line altogether
                // rather than showing zero.
                Assert.DoesNotContain("label: Other Charges", s);
                s = phone.Tap(phone.Find("Closing Fee Detail"));
                Assert.DoesNotContain("Home Warranty", s);
            }
        }

        [Fact]
        public void FeeDetailFromTheSearchListFollowsTheSearchAndItsToggle()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = LenderSearch(phone, "Purchase with a Loan", "300000", "240000");
                // The sheet opens on the Buyer side for this purchase-with-a-loan search.
                s = phone.Tap(phone.Find("Fee Detail & Order"));
                Assert.Contains("== FeeDetailPage", s);
                Assert.Contains("check \"Buyer\" = on", s);
                Assert.Contains("label: Buyer  Paid %", s);
                // The buyer pays the lender's title policy and none of the owner's; on the Seller
                // side the two amounts swap.
                Assert.Equal("label: $100.00", LineAfter(s, "label: Lender's Title Insurance", 2));
                Assert.Equal("label: $0.00", LineAfter(s, "label: Owner's Title Insurance", 2));

                // Toggling Seller turns Buyer off, so the two checks act as one choice of side.
                s = phone.Toggle(phone.Find("check \"Seller\""));
                Assert.Contains("check \"Buyer\" = off", s);
                Assert.Contains("label: Seller  Paid %", s);
                Assert.Equal("label: $0.00", LineAfter(s, "label: Lender's Title Insurance", 2));
                Assert.NotEqual("label: $0.00", LineAfter(s, "label: Owner's Title Insurance", 2));

                // The edit page opens in the side the page shows.
                s = phone.Tap(phone.Find("Edit Fees"));
                Assert.Contains("label: Seller Paid :", s);
                Assert.DoesNotContain("label: Buyer Paid :", s);
            }
        }

        [Fact]
        public void RefinanceFeesAreTheBorrowersAmountsOnly()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = phone.Screen();
                s = phone.Tap(phone.Find("Refinance"));
                phone.Type(After(s, "label: Zip Code"), "33130");
                phone.Type(After(s, "label: Value of Your Home"), "400000");
                s = phone.Type(After(s, "label: New Loan Amount"), "250000");
                phone.Type(After(s, "label: Original Loan Amount"), "200000");
                phone.Type(After(s, "label: Unpaid Balance"), "180000");
                s = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== RefinanceResultsPage", s);
                // $247,430 is the 250,000 new loan less the $2,570 of fees the sheet shows as its
                // total.
                Assert.Contains("label: $247,430.00", s);

                s = phone.Tap(phone.Find("Closing Fee Detail"));
                // A refinance has one paying side, so the sheet has no side checks, no
                // paid-percent column and a plain Total.
                Assert.DoesNotContain("check \"", s);
                Assert.DoesNotContain("Paid %", s);
                Assert.Equal("label: $2,570.00", LineAfter(s, "label: Total"));
                Assert.DoesNotContain("Seller Total", s);

                s = phone.Tap(phone.Find("Edit Fees"));
                // Each editable fee takes a dollar amount for the borrower rather than a percent.
                Assert.Equal("label: $", LineAfter(s, "label: Borrower Paid :"));
                phone.Type(After(s, "label: Settlement / Closing Fee"), "600");
                s = phone.Tap(phone.Find("add.png"));
                // A borrower's new charge has a name and an amount, no split.
                Assert.Equal("label: Borrower Paid :", LineAfter(s, "button: Remove"));
                phone.Type(After(s, "label: Other Charges :"), "Appraisal");
                phone.Type(After(s, "button: Remove"), "450");
                s = phone.Tap(phone.Find("Save"));
                // The total rises by $555 to $3,125: the $450 appraisal plus $105 from the
                // settlement fee set to 600.
                Assert.Equal("label: $3,125.00", LineAfter(s, "label: Total"));

                s = phone.Back();
                // 250,000 − 3,125 = 246,875 on the results.
                Assert.Contains("label: $246,875.00", s);
                Assert.Equal("label: $450.00", LineAfter(s, "label: Other Charges"));
            }
        }

        [Fact]
        public void EditRowsFollowTheFeeKind()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                SellerEstimate(phone, "33130");
                phone.Tap(phone.Find("Closing Fee Detail"));
                var s = phone.Tap(phone.Find("Edit Fees"));
                // An editable fee takes the side's percent; a tax is read only.
                Assert.Equal("entry = \"50\"", LineAfter(s, "label: Settlement / Closing Fee", 3));
                Assert.Equal("label: 100", LineAfter(s, "label: Documentary Stamp Tax - Deed", 3));
                // The commission takes a percent of the sale price and the side's share.
                Assert.Equal("label: Commission :", LineAfter(s, "label: Real Estate Commission", 2));
                // Flat amounts: the flat-fee commission, the payoff and the credits.
                Assert.Equal("label: $", LineAfter(s, "label: Real Estate Commission (Flat Fee)", 3));
                // The payoff entry starts with the 200,000 carried from the estimate.
                Assert.StartsWith("entry = \"200000", LineAfter(s, "label: Mortgage Payoff", 4));
                Assert.Equal("label: Seller Credit :", LineAfter(s, "label: Credit from Seller to Buyer", 2));
                // Fees outside the estimate and optional services are not edited.
                Assert.DoesNotContain("Recording Fee - Release of Mortgage", s);
                Assert.DoesNotContain("Survey", s);

                // A new charge's percent is whole percent of its total: 25% of 1,000 is 250.
                s = phone.Tap(phone.Find("add.png"));
                phone.Type(After(s, "button: Remove"), "25");
                s = phone.Type(After(s, "label: Total Amount :"), "1000");
                // The name is typed after the amounts, and the saved charge still takes it as its
                // title.
                phone.Type(After(s, "label: Other Charges :"), "Pest Inspection");
                s = phone.Tap(phone.Find("Save"));
                Assert.Equal("label: $250.00", LineAfter(s, "label: Pest Inspection", 2));
            }
        }

        [Fact]
        public void ShopTakesAnotherAgentsFeesWithTheUsersOwnLines()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = SellerEstimate(phone, "33130");
                // A consumer's estimate offers Shop, not Select Location.
                Assert.DoesNotContain("Select Location", s);
                s = phone.Tap(phone.Find("button: Shop"));
                Assert.Contains("== ShopPage", s);
                // The shop page first prices the current Miami company's fees at $7,350.00.
                Assert.Equal("label: $7,350.00", LineAfter(s, "label: Selected Provider:"));
                Assert.Contains("label: Sunshine Closing - Miami", s);

                s = phone.Tap(phone.Find("button: Shop"));
                Assert.Contains("== SearchResultsPage", s);
                // Picking the virtual company from the list returns to the shop page priced at
                // $7,498.50, $148.50 more.
                s = phone.Tap(After(s, "row: label: National Mobile Closers", 4, true));
                Assert.Contains("== ShopPage", s);
                Assert.Equal("label: $7,498.50", LineAfter(s, "label: Selected Provider:"));
                Assert.Contains("label: National Mobile Closers", s);

                s = phone.Tap(phone.Find("Show Me The Money!"));
                Assert.Contains("== SellerResultsPage", s);
                Assert.Contains("label: National Mobile Closers", s);
                // The net falls by the same $148.50, 168,650 − 148.50 = 168,501.50, while payoff
                // and commission, the user's own lines, carry over unchanged.
                Assert.Contains("label: $168,501.50", s);
                Assert.Equal("label: $200,000.00", LineAfter(s, "label: Mortgage Payoff"));
                Assert.Equal("label: $24,000.00", LineAfter(s, "label: Commission"));

                // The saved estimate is the new agent's.
                s = phone.Tap(phone.Find("Closing Fee Detail"));
                Assert.Contains("label: National Mobile Closers", s);
                // 231,350 + 148.50 = 231,498.50, so the saved estimate now holds the new company's
                // fees.
                Assert.Equal("label: $231,498.50", LineAfter(s, "label: Seller Total"));
            }
        }

        [Fact]
        public void SelectLocationRepricesWithThatOffice()
        {
            using (var phone = Phones.Start("--profile", "agent"))
            {
                phone.Screen();
                // The agent profile opens on a login page; guest access reaches the estimate.
                phone.Tap(phone.Find("Continue as a guest"));
                var s = SellerEstimate(phone, "22201");
                Assert.Contains("label: Blue Ridge Title - Fairfax", s);
                Assert.Contains("label: $175,450.00", s);
                // A title agent's estimate offers Select Location among its own offices instead of
                // Shop.
                Assert.DoesNotContain("button: Shop", s);

                s = phone.Tap(phone.Find("Select Location"));
                Assert.Contains("== SearchResultsPage", s);
                s = phone.Tap(After(s, "row: label: Blue Ridge Title - Richmond", 4, true));
                Assert.Contains("== SellerResultsPage", s);
                Assert.Contains("label: Blue Ridge Title - Richmond", s);
                Assert.Contains("label: 804-555-0120", s);
                // Richmond's $625 of fees are $75 over Fairfax's, so the net drops from 175,450 to
                // 175,375, and 175,375 + 625 + 24,000 + 200,000 = 400,000.
                Assert.Contains("label: $175,375.00", s);
                Assert.Equal("label: $625.00", LineAfter(s, "label: Title, Closing, Govt Recording, and Transfer Taxes"));
            }
        }

        [Fact]
        public void FeeSheetAfterSelectLocationKeepsTheUsersLinesThroughASave()
        {
            // agent-nologin starts past the login page, so the estimate can begin at once.
            using (var phone = Phones.Start("--profile", "agent-nologin"))
            {
                SellerEstimate(phone, "22201");
                var s = phone.Tap(phone.Find("Select Location"));
                phone.Tap(After(s, "row: label: Blue Ridge Title - Richmond", 4, true));
                s = phone.Tap(phone.Find("Closing Fee Detail"));
                Assert.Equal("label: $200,000.00", LineAfter(s, "label: Mortgage Payoff", 2));
                Assert.Equal("label: $24,000.00", LineAfter(s, "label: Real Estate Commission", 2));

                phone.Tap(phone.Find("Edit Fees"));
                // A save with no changes must keep the payoff and commission the office change
                // carried, leaving the net at $175,375.
                phone.Tap(phone.Find("Save"));
                s = phone.Back();
                Assert.Contains("== SellerResultsPage", s);
                Assert.Contains("label: $175,375.00", s);
            }
        }

        [Fact]
        public void AFeeSheetTheServerCannotSaveOrGiveSaysSo()
        {
            IHost server = Server();
            try
            {
                using (var phone = Phones.Start("--profile", "consumer", "--no-server"))
                {
                    LenderSearch(phone, "Purchase with a Loan", "300000", "240000");
                    phone.Tap(phone.Find("Fee Detail & Order"));
                    var s = phone.Tap(phone.Find("Edit Fees"));
                    phone.Type(After(s, "label: Settlement / Closing Fee"), "60");

                    // The server restarted and knows the estimate no more: the edits stay on the page.
                    server = Restart(server);
                    // Save fails with the server's unknown-estimate message; after OK the edit
                    // page stays, with the typed 60 still in its entry.
                    s = phone.Tap(phone.Find("Save"));
                    Assert.Contains("-- alert: \"Message\" --", s);
                    Assert.Contains("Your fees could not be saved. Unknown fee estimate", s);
                    s = phone.Alert("OK");
                    Assert.Contains("== FeeDetailEditPage", s);
                    Assert.Equal("entry = \"60\"", LineAfter(s, "label: Settlement / Closing Fee", 3));

                    // With the server down the fee sheet opens without fees.
                    Stop(server);
                    // Cancel leaves the edit page and Back leaves the sheet, so the next tap
                    // reopens the sheet from the search list with the host stopped.
                    phone.Tap(phone.Find("Cancel"));
                    phone.Back();
                    s = phone.Tap(phone.Find("Fee Detail & Order"));
                    Assert.Contains("== FeeDetailPage", s);
                    // The sheet still shows its Edit Fees button with no fees loaded, and no log
                    // line may start with CRASH.
                    Assert.Contains("button: Edit Fees", s);
                    Assert.DoesNotContain(phone.Log, l => l.StartsWith("CRASH"));
                }
            }
            finally
            {
                // Restart returns a new host, so this disposes the latest instance even when an
                // assertion fails before Stop.
                server.Dispose();
            }
        }

        /// <summary>A Lender search in Miami (33130) with a loan type; returns the results list.</summary>
        internal static string LenderSearch(PhoneDriver phone, string need, string sales, string loan)
        {
            var s = phone.Screen();
            s = phone.Tap(phone.Find("Lender"));
            phone.Type(phone.Find("Zip Code"), "33130");
            s = phone.Pick(phone.Find("Search Needs"), need);
            phone.Type(phone.Find("Sales Price"), sales);
            phone.Type(phone.Find("Loan Amount"), loan);
            // The loan type is fixed to ConvARM for every caller.
            phone.Pick(phone.Find("picker \"Loan Type\""), "ConvARM");
            s = phone.Tap(phone.Find("button: SEARCH"));
            // The helper fails here when the search does not reach its results, and otherwise
            // hands the results screen back to the caller.
            Assert.Contains("== SearchResultsPage", s);
            return s;
        }
    }
}

/*
 * Drives the consumer app through a PhoneDriver and checks the text dumps of its screens for the
 * Lender search. It covers the search form's messages, the results list with its sort, filters and
 * office picker, the owner's coverage switch, the compare flow and average fees. It also covers
 * picking an agent on a results page opened from Shop. Most tests begin with SearchFairfax, which
 * leaves the phone on the results for a Fairfax purchase. Every Tap, Type, Pick, Toggle and Back
 * returns the screen text that the assertions search. Two tests start one phone only to learn its
 * Storage folder, edit the app's SQLite file there, and start a second phone on that folder so the
 * app reads the edited tables.
 */
using System.IO;
using Stubs.Phone;
using Xunit;

namespace FenriRo.Tests
{
    /// <summary>
    /// The Lender search (SearchPage2), its results list, filter and sort, compare and average fees; choosing
    /// another agent from that list as the Shop page opens it.
    /// </summary>
    public class SearchTests
    {
        /// <summary>Main screen, Lender, a purchase with a loan in Fairfax (22030), the questions page answered.</summary>
        static PhoneDriver SearchFairfax(out string zipScreen, out string needScreen) =>
            SearchFairfax(Phones.Start("--profile", "consumer"), out zipScreen, out needScreen);

        /// <summary>
        /// The phone passed in must be on the main screen, and it is left on the results page.
        /// zipScreen is the screen just after the zip is typed. needScreen is the one just after
        /// the search need is picked, before any amount is typed. This lets a test see what each of
        /// those two steps filled in on its own.
        /// </summary>
        static PhoneDriver SearchFairfax(PhoneDriver phone, out string zipScreen, out string needScreen)
        {
            // Reads the start screen before the first Find; the text itself is not used.
            phone.Screen();
            phone.Tap(phone.Find("button: Lender"));
            zipScreen = phone.Type(phone.Find("Zip Code"), "22030");
            needScreen = phone.Pick(phone.Find("Search Needs"), "Purchase with a Loan");
            phone.Type(phone.Find("Sales Price"), "400000");
            phone.Type(phone.Find("Loan Amount"), "300000");
            // SEARCH opens the questions page, where the county is picked and the question
            // answered No; Continue then opens the results.
            phone.Tap(phone.Find("button: SEARCH"));
            phone.Pick(phone.Find("Select County"), "Fairfax County");
            phone.Tap(phone.Find("button: No"));
            phone.Tap(phone.Find("Continue"));
            return phone;
        }

        /// <summary>
        /// For tests that need neither intermediate screen.
        /// </summary>
        static PhoneDriver SearchFairfax() => SearchFairfax(out _, out _);

        /// <summary>Opens the filter panel and the section, taps its option and applies.</summary>
        static string Filter(PhoneDriver phone, string section, string option)
        {
            // A section stays open from the last time.
            if (!phone.Tap(phone.Find("button: filter")).Contains(option))
                phone.Tap(phone.Find("label: " + section));
            // The check above is a plain text search of the whole screen, so an option whose text
            // already appears anywhere skips opening the section. Tapping an option that is
            // already chosen and applying again clears it, which the sort test uses after the
            // Virtual location filter.
            phone.Tap(phone.Find(option));
            // Returns the screen after applying, which the tests read as the filtered and sorted
            // list.
            return phone.Tap(phone.Find("Apply Filters"));
        }

        static int IndexOf(string screen, string text)
        {
            // Order checks compare these positions. The assert makes a missing name fail with the
            // whole screen in the message, instead of returning -1 and counting as first.
            int index = screen.IndexOf(text);
            Assert.True(index >= 0, $"\"{text}\" is not on the screen:\n{screen}");
            return index;
        }

        [Fact]
        public void LenderSearchListsTheCompaniesForTheZip()
        {
            // Typing 22030 alone filled in state, county and city. Picking the need showed the
            // Sales Price and Loan Amount entries still holding their $200,000 and $150,000 texts.
            using (var phone = SearchFairfax(out var zipScreen, out var needScreen))
            {
                Assert.Contains("entry \"State\" = \"Virginia\"", zipScreen);
                Assert.Contains("entry \"County\" = \"Fairfax\"", zipScreen);
                Assert.Contains("entry \"City\" = \"Fairfax\"", zipScreen);
                Assert.Contains("entry \"Sales Price (required) $200,000\"", needScreen);
                Assert.Contains("entry \"Loan Amount (required) $150,000\"", needScreen);

                string screen = phone.Screen();
                Assert.Contains("== SearchResultsPage", screen);
                // Each result row joins the company's labels with " | ". Fairfax is priced at
                // $4,660.20 and National Mobile Closers at $4,558.20, and the price sort test
                // relies on these numbers.
                Assert.Contains("row: label: Blue Ridge Title - Fairfax | label: $4,660.20 | label: Closings without the climb | image: stargold.png", screen);
                // The Fairfax office is at the searched zip, hence 0 mi; the Arlington office is
                // 11.7 mi away.
                Assert.Contains("label: 10300 Eaton Pl, Suite 200, Fairfax, VA 22030 | label: Distance : 0 mi", screen);
                Assert.Contains("label: 2200 Clarendon Blvd, Arlington, VA 22201 | label: Distance : 11.7 mi", screen);
                Assert.Contains("row: label: National Mobile Closers | label: $4,558.20 | label: We come to you | label: 888-555-0400 | label: book@mobileclosers.example | label: Virtual Service - We Come To You!", screen);
            }
        }

        [Fact]
        public void SearchShowsItsMessages()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                phone.Tap(phone.Find("button: Lender"));
                // With nothing filled in, both the zip message and the search need message show at
                // once.
                string screen = phone.Tap(phone.Find("button: SEARCH"));
                Assert.Contains("label: Please enter a valid Zip Code", screen);
                Assert.Contains("label: Please choose a Search Need", screen);

                phone.Type(phone.Find("Zip Code"), "27601");
                phone.Pick(phone.Find("Search Needs"), "Purchase with a Loan");
                screen = phone.Tap(phone.Find("button: SEARCH"));
                // Once zip and need are set, their messages go away and the amount messages take
                // over.
                Assert.DoesNotContain("Please enter a valid Zip Code", screen);
                Assert.Contains("label: Please enter a Sales Amount", screen);
                Assert.Contains("label: Please enter a Loan Amount", screen);

                phone.Type(phone.Find("Sales Price"), "300000");
                phone.Type(phone.Find("Loan Amount"), "400000");
                screen = phone.Tap(phone.Find("button: SEARCH"));
                // A 300,000 price with a 400,000 loan: the loan may not exceed the price for a
                // purchase with a loan.
                Assert.Contains("label: Loan Amount cannot be greater than Sales Amount for Purchase with Loan Transactions.", screen);

                // North Carolina has no companies.
                phone.Type(phone.Find("Loan Amount"), "200000");
                screen = phone.Tap(phone.Find("button: SEARCH"));
                // A search that finds nothing stays on the search page with its message rather
                // than opening an empty results page.
                Assert.Contains("== SearchPage2", screen);
                Assert.Contains("label: No companies were found that match your search criteria.", screen);

                // A Virginia refinance asks for the original loan amount and the unpaid balance.
                phone.Type(phone.Find("Zip Code"), "23219");
                phone.Pick(phone.Find("Search Needs"), "Refinance");
                phone.Type(phone.Find("Loan Amount"), "200000");
                screen = phone.Tap(phone.Find("button: SEARCH"));
                Assert.Contains("label: All of the above fields are required", screen);
                // Zero for both amounts counts as filled in, so the required message gives way to
                // the one that points to Home Equity.
                phone.Type(phone.Find("Orig Loan Amt"), "0");
                phone.Type(phone.Find("Unpaid Balance"), "0");
                screen = phone.Tap(phone.Find("button: SEARCH"));
                Assert.Contains("label: If no existing mortgage, change product selection above to Home Equity(or New Loan Only No Existing Mortgage) for an accurate quote.", screen);
                phone.Type(phone.Find("Unpaid Balance"), "50000");
                screen = phone.Tap(phone.Find("button: SEARCH"));
                // With an unpaid balance of 50,000 and the original amount still 0, only the
                // original loan amount is asked for.
                Assert.Contains("label: Original Loan Amount required for an accurate quote.", screen);
                Assert.DoesNotContain("If no existing mortgage", screen);
            }
        }

        [Fact]
        public void TypingStateCountyAndCityListsMatchesToPick()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                phone.Tap(phone.Find("button: Lender"));
                // Typing a prefix lists matching rows under the entry, and tapping a row fills the
                // entry.
                string screen = phone.Type(phone.Find("entry \"State\""), "vi");
                Assert.Contains("row: Virginia", screen);
                phone.Tap(phone.Find("row: Virginia"));
                screen = phone.Type(phone.Find("entry \"County\""), "a");
                Assert.Contains("row: Arlington", screen);
                phone.Tap(phone.Find("row: Arlington"));
                screen = phone.Type(phone.Find("entry \"City\""), "ar");
                phone.Tap(phone.Find("row: Arlington"));
                screen = phone.Screen();
                Assert.Contains("entry \"State\" = \"Virginia\"", screen);
                Assert.Contains("entry \"County\" = \"Arlington\"", screen);
                Assert.Contains("entry \"City\" = \"Arlington\"", screen);
                // After the last pick, no suggestion list is left open.
                Assert.DoesNotContain("row:", screen);
            }
        }

        [Fact]
        public void ZipMissingFromTheAppsTablesIsFilledByTheServerAndTakesTheCountyOfItsState()
        {
            string storage;
            // This phone only serves to create the storage folder and its database. It is disposed
            // before the file is opened, so the app is not running while its tables change.
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                storage = phone.Storage;
            }
            using (var db = new SQLite.SQLiteConnection(Path.Combine(storage, "FenriRo.db3")))
            {
                // Without its MasterLocation row, and with Tampa gone from City, the app's own
                // tables cannot fill 33130 or Tampa.
                db.Execute("delete from MasterLocation where ZipCode = ?", "33130");
                db.Execute("delete from City where Name = ?", "Tampa");
                // Alabama has a Dallas County too.
                db.Execute("insert into County (CountyID, StateID, Name) values (?, ?, ?)", 101, 1, "Dallas");
            }

            // The --storage argument reuses the folder, so the app reads the edited database.
            using (var phone = PhoneDriver.Start("--profile", "consumer", "--storage", storage))
            {
                phone.Screen();
                phone.Tap(phone.Find("button: Lender"));
                string screen = phone.Type(phone.Find("Zip Code"), "33130");
                Assert.Contains("entry \"State\" = \"Florida\"", screen);
                Assert.Contains("entry \"County\" = \"Miami-Dade\"", screen);
                Assert.Contains("entry \"City\" = \"Miami\"", screen);

                // Tampa is still filled although its City row was deleted.
                screen = phone.Type(phone.Find("Zip Code"), "33602");
                Assert.Contains("entry \"County\" = \"Hillsborough\"", screen);
                Assert.Contains("entry \"City\" = \"Tampa\"", screen);

                // The cities offered are those of Dallas County, Texas.
                phone.Type(phone.Find("Zip Code"), "75201");
                screen = phone.Type(phone.Find("entry \"City\""), "Dal");
                // The zip's own state decides which of the two Dallas counties is used.
                Assert.Contains("row: Dallas", screen);
            }
        }

        [Fact]
        public void NoCompaniesForTheLoanTypeRetriesWithTheFirstLoanType()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                phone.Tap(phone.Find("button: Lender"));
                phone.Type(phone.Find("Zip Code"), "33131");
                phone.Pick(phone.Find("Search Needs"), "Purchase with a Loan");
                phone.Type(phone.Find("Sales Price"), "400000");
                phone.Type(phone.Find("Loan Amount"), "300000");
                // USDA is picked for a Miami zip. The results still list companies, found by
                // searching again with the first loan type.
                phone.Pick(phone.Find("Loan Type"), "USDA");
                string screen = phone.Tap(phone.Find("button: SEARCH"));
                Assert.Contains("== SearchResultsPage", screen);
                Assert.Contains("row: label: Sunshine Closing - Miami", screen);
                Assert.Contains("row: label: National Mobile Closers", screen);
            }
        }

        [Fact]
        public void FilterByLanguageThenClear()
        {
            using (var phone = SearchFairfax())
            {
                phone.Tap(phone.Find("button: filter"));
                phone.Tap(phone.Find("label: Language"));
                // The language list narrows to entries matching what is typed.
                string screen = phone.Type(phone.Find("type to filter the list"), "sp");
                Assert.Contains("row: label: Spanish", screen);
                Assert.DoesNotContain("row: label: English", screen);
                phone.Tap(phone.Find("row: label: Spanish"));
                screen = phone.Tap(phone.Find("Apply Filters"));
                Assert.Contains("row: label: Blue Ridge Title - Fairfax", screen);
                Assert.Contains("row: label: Blue Ridge Title - Richmond", screen);
                Assert.DoesNotContain("Potomac", screen);
                Assert.DoesNotContain("National Mobile Closers", screen);
                // Applying closes the filter panel.
                Assert.DoesNotContain("Apply Filters", screen);

                phone.Tap(phone.Find("button: filter"));
                // Clear Filters alone, without Apply, brings the whole list back.
                screen = phone.Tap(phone.Find("Clear Filters"));
                Assert.Contains("row: label: Potomac Settlement - Arlington", screen);
                Assert.Contains("row: label: National Mobile Closers", screen);
            }
        }

        [Fact]
        public void SortAndFilterFollowTheChoices()
        {
            using (var phone = SearchFairfax())
            {
                string screen = Filter(phone, "Sort", "Lowest to Highest Price");
                // By price, National Mobile Closers at $4,558.20 comes before Blue Ridge Title -
                // Fairfax at $4,660.20.
                Assert.True(IndexOf(screen, "National Mobile Closers") < IndexOf(screen, "Blue Ridge Title - Fairfax"));
                Assert.True(IndexOf(screen, "Blue Ridge Title - Richmond") < IndexOf(screen, "Potomac Settlement"));
                screen = Filter(phone, "Sort", "Highest to Lowest Consumer Rating");
                Assert.True(IndexOf(screen, "Blue Ridge Title") < IndexOf(screen, "Potomac Settlement"));
                screen = Filter(phone, "Sort", "Proximity to My Property");
                // By distance, the Fairfax office at 0 mi comes first.
                Assert.True(IndexOf(screen, "Blue Ridge Title - Fairfax") < IndexOf(screen, "Potomac Settlement"));
                Assert.True(IndexOf(screen, "Blue Ridge Title - Richmond") < IndexOf(screen, "National Mobile Closers"));

                screen = Filter(phone, "Location", "Virtual location");
                Assert.Contains("row: label: National Mobile Closers", screen);
                Assert.DoesNotContain("Blue Ridge", screen);
                // Choosing Virtual location again and applying clears it, so the ownership filter
                // below starts from the full list. With the location filter still on, Potomac
                // would stay hidden.
                Filter(phone, "Location", "Virtual location");

                // Veteran owned: Potomac and National Mobile Closers.
                screen = Filter(phone, "Ownership Type", "Veteran owned");
                Assert.Contains("row: label: Potomac Settlement - Arlington", screen);
                Assert.Contains("row: label: National Mobile Closers", screen);
                Assert.DoesNotContain("Blue Ridge", screen);

                // Nobody here speaks French.
                phone.Tap(phone.Find("button: filter"));
                // Resets the ownership choice before the language filter is tried.
                phone.Tap(phone.Find("Clear Filters"));
                // The option is given as the full row text, which Filter both searches for on the
                // screen and passes to Find.
                screen = Filter(phone, "Language", "row: label: French");
                // No row labels at all: the list is empty, not just narrowed.
                Assert.DoesNotContain("row: label: ", screen);
                Assert.Contains("label: No companies were found that match your search criteria.", screen);
            }
        }

        [Fact]
        public void CompanyTextFilterNarrowsTheList()
        {
            using (var phone = SearchFairfax())
            {
                // Suggestion rows under the office entry lack the "label: " of result rows, which
                // tells the two apart in these checks.
                string screen = phone.Type(phone.Find("select an office"), "rich");
                Assert.Contains("row: Blue Ridge Title - Richmond", screen);
                Assert.DoesNotContain("row: Blue Ridge Title - Fairfax", screen);
                // Picking an office leaves only that office's results.
                screen = phone.Tap(phone.Find("row: Blue Ridge Title - Richmond"));
                Assert.Contains("row: label: Blue Ridge Title - Richmond", screen);
                Assert.DoesNotContain("Fairfax, VA", screen);
                Assert.DoesNotContain("National Mobile Closers", screen);
            }
        }

        [Fact]
        public void OwnersCoverageSwitchAsksTheServerAndPricesFollow()
        {
            string storage;
            using (var phone = SearchFairfax())
            {
                // Kept for the second phone, which starts after this one is disposed.
                storage = phone.Storage;
                // The first toggle from the start state drops Fairfax from $4,660.20 to $4,210.20
                // and shows the premium line with its estimate; the second toggle restores both.
                string screen = phone.Toggle(phone.Find("switch"));
                Assert.Contains("row: label: Blue Ridge Title - Fairfax | label: $4,210.20", screen);
                Assert.Contains("label: Include Owner's Coverage Premium | label: for estimated $1,225.00", screen);

                screen = phone.Toggle(phone.Find("switch"));
                Assert.Contains("row: label: Blue Ridge Title - Fairfax | label: $4,660.20", screen);
                Assert.DoesNotContain("Include Owner's Coverage Premium", screen);
            }

            // A company whose settings leave the owner's premium out: the switch starts off.
            using (var db = new SQLite.SQLiteConnection(Path.Combine(storage, "FenriRo.db3")))
                db.Execute("update TitleAgentServiceSetting set SetOwnersPremiumAlwaysAs = 0");
            // The update above covers every row of the table. The new phone on the same storage
            // starts with the switch off, the $4,210.20 price and the premium line already shown.
            using (var phone = SearchFairfax(PhoneDriver.Start("--profile", "consumer", "--storage", storage), out _, out _))
            {
                string screen = phone.Screen();
                Assert.Contains("switch = off", screen);
                Assert.Contains("row: label: Blue Ridge Title - Fairfax | label: $4,210.20", screen);
                Assert.Contains("label: Include Owner's Coverage Premium", screen);
            }
        }

        [Fact]
        public void CompareUpToThreeCompaniesAndOrder()
        {
            using (var phone = SearchFairfax())
            {
                // The first compare tap only enters choosing mode; the compare button is shown
                // disabled while nothing is chosen.
                string screen = phone.Tap(phone.Find("button: compare"));
                Assert.Contains("label: Choose up to three companies to compare", screen);
                Assert.Contains("button: compare {bg #F5F5F5, text #000000, font Helvetica-Light} (disabled)", screen);
                screen = phone.Tap(phone.Find("row: label: Blue Ridge Title - Fairfax"));
                Assert.Contains("label: Chosen (1)", screen);
                phone.Tap(phone.Find("row: label: Potomac"));
                phone.Tap(phone.Find("row: label: National Mobile Closers"));
                // A fourth pick is refused: the count stays at three and Richmond's row keeps its
                // unchecked image.
                screen = phone.Tap(phone.Find("row: label: Blue Ridge Title - Richmond"));
                Assert.Contains("label: Chosen (3)", screen);
                Assert.Contains("Blue Ridge Title - Richmond | label: $4,660.20 | image: unchecked.png", screen);

                screen = phone.Tap(phone.Find("button: compare"));
                Assert.Contains("== ComparePage", screen);
                // Fairfax's figures add up: 2,577.00 settlement plus 2,083.20 government fee plus
                // 0.00 other charges gives the 4,660.20 of its result row.
                Assert.Contains("label: Blue Ridge Title - Fairfax\n  label: Total Settlement:\n  label: $2,577.00\n  label: Total Gov Fee:\n  label: $2,083.20\n  label: Other Charges:\n  label: $0.00\n  label: Grand Total:\n  label: $4,660.20", screen);
                Assert.Contains("label: Potomac Settlement - Arlington", screen);
                Assert.Contains("label: Virtual Service: Yes", screen);
                // Richmond, the refused fourth pick, is not compared.
                Assert.DoesNotContain("Richmond", screen);

                screen = phone.Tap(phone.Find("Fees Detail"));
                Assert.Contains("label: Owner's Title Insurance", screen);
                screen = phone.Tap(phone.Find("Company Details"));
                Assert.Contains("== GetMoreDetailsPage", screen);
                phone.Tap(phone.Find("button: Back"));

                // Place Order opens the fee detail of Blue Ridge Title - Fairfax, the first
                // company chosen.
                screen = phone.Tap(phone.Find("Place Order"));
                Assert.Contains("== FeeDetailPage", screen);
                Assert.Contains("label: Blue Ridge Title - Fairfax", screen);
                // Going back from the fee detail skips the compare page and lands on the results.
                screen = phone.Back();
                Assert.Contains("== SearchResultsPage", screen);
            }
        }

        [Fact]
        public void AgentTheServerCannotPriceIsNotSelected()
        {
            // The test controls the server's life: it is stopped and started again while the phone
            // keeps running.
            var server = Phones.Server();
            try
            {
                using (var phone = Phones.Start("--profile", "consumer", "--no-server"))
                {
                    Phones.SellerEstimate(phone, "33130");
                    phone.Tap(phone.Find("button: Shop"));
                    string screen = phone.Tap(phone.Find("button: Shop"));

                    // Offline: the selection fails (an alert may say so) and leaves the page usable.
                    Phones.Stop(server);
                    // Cleared so the finally block does not stop the same server twice; the
                    // finally block stops whichever server is current.
                    server = null;
                    screen = phone.Tap(Phones.After(screen, "row: label: National Mobile Closers", 4, true));
                    if (screen.Contains("-- alert:"))
                        screen = phone.Alert("OK");
                    Assert.Contains("== SearchResultsPage", screen);
                    Assert.DoesNotContain("-- popup:", screen);

                    // A restarted server no longer knows this search's estimates.
                    server = Phones.Server();
                    // The same row again. The new server has no record of this search's estimates
                    // and answers with an error message.
                    screen = phone.Tap(Phones.After(screen, "row: label: National Mobile Closers", 4, true));
                    Assert.Contains("-- alert: \"Message\" --", screen);
                    Assert.Contains("Unknown fee estimate", screen);
                    screen = phone.Alert("OK");
                    Assert.Contains("== SearchResultsPage", screen);
                    screen = phone.Back();
                    Assert.Contains("== ShopPage", screen);
                    // The Shop page keeps its earlier agent, Sunshine Closing - Miami, since
                    // neither attempt selected National Mobile Closers.
                    Assert.Contains("label: Sunshine Closing - Miami", screen);
                    Assert.DoesNotContain("National Mobile Closers", screen);
                }
            }
            finally
            {
                Phones.Stop(server);
            }
        }

        [Fact]
        public void AverageFeesEndWithTheTotal()
        {
            using (var phone = SearchFairfax())
            {
                string screen = phone.Tap(phone.Find("avg fees"));
                Assert.Contains("== AverageFeesPage", screen);
                // The header repeats the typed 400000 and 300000 with cents.
                Assert.Contains("label: The average fees and charges in zip code 22030 for Sales Amount $400,000.00 and Loan Amount $300,000.00 are:", screen);
                // The four amounts add up to the total: 1,409.19 + 1,071.25 + 82.00 + 2,083.20 =
                // 4,645.64.
                Assert.Contains("label: Title Insurance\n  label: $1,409.19\n  label: Settlement & Closing Fees\n  label: $1,071.25\n  label: Government Recording Fees\n  label: $82.00\n  label: Transfer & Mortgage Taxes\n  label: $2,083.20\n  label: Total\n  label: $4,645.64\n", screen);
            }
        }
    }
}

/*
 * Drives the Refinance and Home Equity calculators on a stub phone. The tests type into the form,
 * calculate, and check the results page's figures and company, the questions page some zip codes
 * bring, the info page's messages and what happens when the server stops in the middle of a
 * search. Enter reads a new screen before each lookup because the fields shown depend on earlier
 * input, such as the zip code's state. Every test except the server one starts its phone through
 * Open; that one runs a server of its own and stops it to go offline.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Hosting;
using Stubs.Phone;
using Xunit;
using static FenriRo.Tests.Phones;

namespace FenriRo.Tests
{
    public class RefinanceHomeEquityTests
    {
        /// <summary>
        /// Looks the field up on a fresh screen each time, so its number holds even when an earlier
        /// entry added or removed fields.
        /// </summary>
        static void Enter(PhoneDriver phone, string label, string text) => phone.Type(After(phone.Screen(), label), text);

        /// <summary>
        /// Counts literal occurrences: Regex.Escape keeps characters such as $ or ? in the text
        /// from acting as pattern syntax.
        /// </summary>
        static int Count(string screen, string text) => Regex.Matches(screen, Regex.Escape(text)).Count;

        /// <summary>
        /// Opens a new phone on the given calculator from the main screen; the caller disposes it.
        /// </summary>
        static PhoneDriver Open(string page)
        {
            var phone = Phones.Start("--profile", "consumer");
            phone.Screen();
            phone.Tap(phone.Find(page));
            return phone;
        }

        [Fact]
        public void RefinanceInTexasWithPriorLoansShowsNewPaymentAndCashToBring()
        {
            using (var phone = Open("Refinance"))
            {
                // A Texas zip brings the reissue question and leaves out the original loan amount
                // field.
                Enter(phone, "Zip Code", "78701");
                string screen = phone.Screen();
                Assert.Contains("label: Does your loan policy qualify for the reissue rate?", screen);
                Assert.DoesNotContain("label: Original Loan Amount", screen);
                Enter(phone, "Value of Your Home", "400000");
                Enter(phone, "Current Mortgage(s)", "300000");
                Enter(phone, "New Loan Amount", "290000");
                phone.Toggle(After(phone.Screen(), "Does your loan policy qualify for the reissue rate?"));
                // Picking 2 adds a Prior Loan #2 block; each block has two amounts and an age
                // picker.
                phone.Pick(After(phone.Screen(), "How many existing loans are being refinanced by the new loan?"), "2");
                Assert.Contains("label: Prior Loan #2", phone.Screen());
                Enter(phone, "Prior Loan #1", "200000");
                // Field numbers run on within a block: +1 is the block's second amount and +2 its
                // age picker.
                phone.Type(After(phone.Screen(), "Prior Loan #1") + 1, "180000");
                phone.Pick(After(phone.Screen(), "Prior Loan #1") + 2, "0-4 years");
                Enter(phone, "Prior Loan #2", "50000");
                phone.Type(After(phone.Screen(), "Prior Loan #2") + 1, "40000");
                phone.Pick(After(phone.Screen(), "Prior Loan #2") + 2, "4-8 years");

                screen = phone.Tap(phone.Find("Calculate"));

                Assert.Contains("== RefinanceResultsPage", screen);
                Assert.Contains("label: Your Estimated New Monthly Payments", screen);
                Assert.Contains("label: $1,802.72", screen);
                // 290,000 loan - 300,000 payoff - 2,081.50 fees (lender's policy less the 0-4 year prior-loan credit)
                Assert.Contains("label: Cash To Bring To Closing", screen);
                Assert.Contains("label: $12,081.50", screen);
                Assert.Contains("label: Lone Star Settlement - Austin", screen);

                // At no interest the loan is paid off in equal parts: 290,000 over 360 months, plus the insurance.
                phone.Back();
                // Back keeps the earlier entries, so only the rate changes; 290,000 / 360 is
                // 805.56 a month, leaving 333.33 of the 1,138.89 for the insurance.
                Enter(phone, "Interest Rate", "0");
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== RefinanceResultsPage", screen);
                Assert.Contains("label: $1,138.89", screen);
            }
        }

        [Fact]
        public void RefinanceInFloridaShowsTaxFieldsAndPricesTheReissueRate()
        {
            using (var phone = Open("Refinance"))
            {
                // A Florida zip shows the original loan amount and unpaid balance fields and the
                // substitution question, and no prior-loan count.
                Enter(phone, "Zip Code", "33130");
                string screen = phone.Screen();
                Assert.Contains("label: Original Loan Amount", screen);
                Assert.Contains("label: Unpaid Balance", screen);
                Assert.Contains("label: Does your loan policy qualify for the substitution rate?", screen);
                Assert.DoesNotContain("How many existing loans", screen);
                Enter(phone, "Value of Your Home", "400000");
                Enter(phone, "New Loan Amount", "300000");
                Enter(phone, "Original Loan Amount", "250000");
                Enter(phone, "Unpaid Balance", "200000");
                phone.Toggle(After(phone.Screen(), "Does your loan policy qualify for the reissue rate?"));
                Enter(phone, "Prior Policy Amount", "240000");

                screen = phone.Tap(phone.Find("Calculate"));

                Assert.Contains("== RefinanceResultsPage", screen);
                // 300,000 - 2,495 fees; without the reissue rate on the first 240,000 the fees are 3,005.
                Assert.Contains("label: Estimated Cash Out", screen);
                Assert.Contains("label: $297,505.00", screen);

                // A prior policy of 5-10 years gets no reissue rate, also after the substitution switch is turned off and on.
                screen = phone.Back();
                // The switch's number is read once and used for all three toggles; the last two
                // turn it back and forth, and the age picker must still read 5-10 years.
                int substitution = After(screen, "Does your loan policy qualify for the substitution rate?");
                phone.Toggle(substitution);
                phone.Pick(After(phone.Screen(), "Age of the Prior Policy"), "5-10 years");
                phone.Toggle(substitution);
                screen = phone.Toggle(substitution);
                Assert.Contains("picker = 5-10 years", screen);
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== RefinanceResultsPage", screen);
                // 300,000 less the 3,005 in fees without the reissue rate gives 296,995.
                Assert.Contains("label: $296,995.00", screen);
            }
        }

        [Fact]
        public void RefinanceWithTwoLocationsAsksWhichThenShowsResults()
        {
            using (var phone = Open("Refinance"))
            {
                // This zip needs a county before Calculate can finish, so it stops on the
                // questions page first.
                Enter(phone, "Zip Code", "22030");
                Enter(phone, "Value of Your Home", "400000");
                Enter(phone, "New Loan Amount", "300000");
                Enter(phone, "Original Loan Amount", "250000");
                Enter(phone, "Unpaid Balance", "200000");

                string screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== ErnstQuestionsPage2", screen);
                phone.Pick(phone.Find("Select County"), "City of Fairfax");
                screen = phone.Tap(phone.Find("Continue"));

                Assert.Contains("== RefinanceResultsPage", screen);
                Assert.Contains("label: Estimated Cash Out", screen);
                // 300,000 less 297,809 leaves 2,191 in fees.
                Assert.Contains("label: $297,809.00", screen);
                Assert.Contains("label: Blue Ridge Title - Fairfax", screen);

                ShareTwice(phone);
            }
        }

        [Fact]
        public void RefinanceMessages()
        {
            using (var phone = Open("Refinance"))
            {
                // With nothing typed, the page reports the zip and two amounts as invalid.
                string screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("label: Please enter a valid Zip Code", screen);
                Assert.Equal(2, Count(screen, "label: Please enter a valid Amount"));

                Enter(phone, "Zip Code", "22201");
                Enter(phone, "Value of Your Home", "400000");
                Enter(phone, "New Loan Amount", "300000");
                screen = phone.Tap(phone.Find("Calculate"));
                // With valid input but no existing mortgage or original amount, the info page
                // lists what an accurate quote needs instead of field errors.
                Assert.Contains("== RefinanceInfoPage", screen);
                Assert.DoesNotContain("Please enter a valid", screen);
                Assert.Contains("label: If there is no existing mortgage, choose Home Equity on the main screen for an accurate quote.", screen);
                Assert.Contains("label: Original Loan Amount required for an accurate quote.", screen);

                // An unpaid balance removes the no-mortgage note, but the original amount is still
                // asked for.
                Enter(phone, "Unpaid Balance", "200000");
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== RefinanceInfoPage", screen);
                Assert.DoesNotContain("If there is no existing mortgage", screen);
                Assert.Contains("label: Original Loan Amount required for an accurate quote.", screen);

                // No company serves this zip; the message comes in an alert, which OK dismisses
                // below.
                Enter(phone, "Zip Code", "27601");
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.DoesNotContain("Original Loan Amount required", screen);
                Assert.Contains("We do not currently service this geographic area", screen);

                // An FHA search is retried as Conv/ARM, which finds no company either.
                phone.Alert("OK");
                phone.Tap(phone.Find("FHA"));
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("We do not currently service this geographic area", screen);
            }
        }

        [Fact]
        public void HomeEquityInMarylandAsksClosingDateThenShowsPaymentAndCashOut()
        {
            using (var phone = Open("Home Equity"))
            {
                // A Maryland zip needs a closing date, asked on the questions page after
                // Calculate.
                Enter(phone, "Zip Code", "20814");
                Enter(phone, "Value of Your Home", "500000");
                Enter(phone, "Current Mortgage(s)", "200000");
                Enter(phone, "New Loan Amount", "100000");

                string screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== ErnstQuestionsPage2", screen);
                // The date is set relative to today, so it is 40 days ahead on any run.
                phone.Date(After(phone.Screen(), "Select Closing Date"), DateTime.Today.AddDays(40));
                screen = phone.Tap(phone.Find("Continue"));

                Assert.Contains("== HomeEquityResultsPage", screen);
                Assert.Contains("label: $506.69", screen);
                Assert.Contains("label: Estimated Cash Out", screen);
                // 100,000 less 98,695 leaves 1,305 taken from the new loan.
                Assert.Contains("label: $98,695.00", screen);
                Assert.Contains("label: Blue Ridge Title - Bethesda", screen);
            }
        }

        [Fact]
        public void HomeEquityWithNoCompanyForTheLoanTypeRetriesAsConventional()
        {
            using (var phone = Open("Home Equity"))
            {
                Enter(phone, "Zip Code", "33130");
                Enter(phone, "Value of Your Home", "400000");
                Enter(phone, "New Loan Amount", "100000");
                // USDA is the loan type searched, yet the results must still name the Miami
                // company.
                phone.Tap(phone.Find("USDA"));

                string screen = phone.Tap(phone.Find("Calculate"));

                Assert.Contains("== HomeEquityResultsPage", screen);
                Assert.Contains("label: $98,075.00", screen);
                Assert.Contains("label: Sunshine Closing - Miami", screen);

                ShareTwice(phone);
            }
        }

        [Fact]
        public void ServerDownAfterTheQuestionsPageEndsTheLoadingPage()
        {
            // The phone started with --no-server uses this server, so stopping it is how the test
            // takes the phone offline.
            IHost server = Server();
            try
            {
                using (var phone = Phones.Start("--no-server", "--timeout-ms", "15000"))
                {
                    phone.Screen();
                    phone.Tap(phone.Find("Refinance"));
                    Enter(phone, "Zip Code", "22030");
                    Enter(phone, "Value of Your Home", "400000");
                    Enter(phone, "New Loan Amount", "300000");
                    Enter(phone, "Original Loan Amount", "250000");
                    string screen = phone.Tap(phone.Find("Calculate"));
                    Assert.Contains("== ErnstQuestionsPage2", screen);
                    phone.Pick(phone.Find("Select County"), "City of Fairfax");
                    // The server stops between the questions page and Continue, so the search
                    // after Continue fails; the app must leave the loading page for the info page
                    // instead of staying busy.
                    Stop(server);
                    // Set to null so the finally block does not stop it a second time.
                    server = null;
                    screen = phone.Tap(phone.Find("Continue"));
                    Assert.DoesNotContain("still busy", screen);
                    Assert.Contains("== RefinanceInfoPage", screen);

                    // A new server, with none of the old one's searches or estimates, for the Home
                    // Equity part.
                    server = Server();
                    phone.Back();
                    phone.Tap(phone.Find("Home Equity"));
                    Enter(phone, "Zip Code", "20814");
                    Enter(phone, "Value of Your Home", "500000");
                    Enter(phone, "New Loan Amount", "100000");
                    screen = phone.Tap(phone.Find("Calculate"));
                    Assert.Contains("== ErnstQuestionsPage2", screen);
                    phone.Date(After(screen, "Select Closing Date"), DateTime.Today.AddDays(40));
                    Stop(server);
                    server = null;
                    screen = phone.Tap(phone.Find("Continue"));
                    Assert.DoesNotContain("still busy", screen);
                    Assert.Contains("== HomeEquityInfoPage", screen);
                }
            }
            finally
            {
                // Stops a server still running when an assertion failed before its Stop.
                if (server != null)
                    Stop(server);
            }
        }

        [Fact]
        public void HomeEquityMessages()
        {
            using (var phone = Open("Home Equity"))
            {
                string screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("label: Please enter a valid Zip Code", screen);
                Assert.Equal(2, Count(screen, "label: Please enter a valid Amount"));

                // 99999 is not accepted as a zip, so once the amounts are valid only the zip
                // message remains.
                Enter(phone, "Zip Code", "99999");
                Enter(phone, "Value of Your Home", "400000");
                Enter(phone, "New Loan Amount", "100000");
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== HomeEquityInfoPage", screen);
                Assert.DoesNotContain("Please enter a valid Amount", screen);
                Assert.Contains("label: Please enter a valid Zip Code", screen);

                Enter(phone, "Zip Code", "27601");
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.DoesNotContain("Please enter a valid", screen);
                Assert.Contains("We do not currently service this geographic area", screen);

                // An FHA search is retried as Conv/ARM, which finds no company either.
                phone.Alert("OK");
                phone.Tap(phone.Find("FHA"));
                screen = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("We do not currently service this geographic area", screen);
            }
        }
    }
}

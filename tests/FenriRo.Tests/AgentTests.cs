/*
 * Drives a simulated phone through the consumer profile to check a closing company's detail page,
 * its star ratings and the rate-and-review form, reading each screen back as text and asserting on
 * its lines. Each test reaches a company through a seller estimate or through LenderSearch, which
 * comes in from the fee-detail tests by a static import, and disposes its phone when the using
 * block ends. One test runs its own host and restarts, then stops, it mid-flow to make server
 * calls fail. Stars counts the gold star images in the run of star lines under a given line.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Hosting;
using Xunit;
using static FenriRo.Tests.FeeDetailTests;
using static FenriRo.Tests.Phones;

namespace FenriRo.Tests
{
    /// <summary>The agent's company details (J15) and rating and reviewing a company (J23).</summary>
    public class AgentTests
    {
        [Fact]
        public void AgentDetailShowsTheCompanyWithItsRatingsFromTheServer()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                // Agent Detail is tapped on the seller results this estimate leaves on screen,
                // which is also the page Back returns to at the end.
                SellerEstimate(phone, "33130");
                var s = phone.Tap(phone.Find("Agent Detail"));
                Assert.Contains("== GetMoreDetailsPage", s);
                Assert.Contains("label: Sunshine Closing - Miami", s);
                // The line read after the company name must be a streamed image rather than a
                // named image file like the star icons.
                Assert.StartsWith("image: stream", LineAfter(s, "label: Sunshine Closing - Miami"));
                // Four gold stars sit in the star run under See More Ratings; Stars stops at the
                // first line without a star image, so stars inside review rows further down are
                // not counted.
                Assert.Equal(4, Stars(s, "button: + See More Ratings"));
                foreach (var text in new[] { "label: 305-555-0200", "label: 1395 Brickell Ave, Miami, FL 33131", "label: miami@sunshineclosing.example",
                    "label: https://sunshineclosing.example", "label: Florida title agency with offices in Miami and Orlando.",
                    "label: English, Spanish, Haitian Creole", "label: 2006", "label: Hours", "label: 10:00 AM - 2:00 PM" })
                    Assert.Contains(text, s);
                // Collapsed, the ratings list shows no review rows, so the reviewer's row appears
                // only once See More is tapped.
                Assert.DoesNotContain("row: label: Luis P.", s);
                // From an estimate's results the page only goes back.
                Assert.DoesNotContain("button: Fee Detail", s);

                s = phone.Tap(phone.Find("+ See More Ratings"));
                Assert.Contains("button: - See Less Ratings", s);
                // Expanding turns the button into See Less; Single fails if the reviewer's row
                // shows more or fewer than once.
                var review = s.Split('\n').Single(l => l.Contains("row: label: Luis P."));
                // Rated 8 of 10: four stars.
                Assert.Equal(4, review.Split(new[] { "stargold.png" }, StringSplitOptions.None).Length - 1);
                Assert.Contains("label: Closed on time in Miami.", review);

                s = phone.Tap(phone.Find("button: Back"));
                Assert.Contains("== SellerResultsPage", s);
            }
        }

        [Fact]
        public void AVirtualCompanyFromTheSearchListComesToYouAndGoesOnToItsFees()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = LenderSearch(phone, "Purchase with a Loan", "300000", "240000");
                // Tapping inside the virtual company's row in the search list opens that company's
                // details page.
                s = phone.Tap(After(s, "row: label: National Mobile Closers", 1, true));
                Assert.Contains("label: National Mobile Closers", s);
                // A virtual company has no street address, so the line after the Address label
                // carries the come-to-you text instead.
                Assert.Equal("label: Virtual Service We Come To You!", LineAfter(s, "label: Address :"));
                // No reviews: no rating.
                Assert.DoesNotContain("Overall Rating", s);

                // Opened from the search list, the page offers Fee Detail, which opens the fee
                // sheet for the same company.
                s = phone.Tap(phone.Find("button: Fee Detail"));
                Assert.Contains("== FeeDetailPage", s);
                Assert.Contains("label: National Mobile Closers", s);
            }
        }

        [Fact]
        public void AReviewIsPostedAndTheCompanysRatingChanges()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = LenderSearch(phone, "Purchase with a Loan", "300000", "240000");
                // The form is for the Miami company, the same one whose rating the test reads back
                // after posting.
                s = phone.Tap(phone.Find("Rate & Review"));
                Assert.Contains("== RateAndReviewPage", s);
                Assert.Contains("label: Sunshine Closing - Miami", s);
                phone.Type(phone.Find("first name"), "Jane");
                phone.Type(phone.Find("last name"), "Buyer");
                phone.Type(phone.Find("email"), "jane.buyer@example.com");
                phone.Type(phone.Find("editor"), "Slow replies.");
                // Tapping the first white star gives a one-star rating, counted as 2 of 10 in the
                // average below; exactly one gold star must then show.
                s = phone.Tap(phone.Find("image starwhite.png"));
                Assert.Equal(1, s.Split(new[] { "image stargold.png" }, StringSplitOptions.None).Length - 1);

                // With every field filled, Submit posts the review and shows a thank-you; Close
                // goes back to the search results.
                s = phone.Tap(phone.Find("Submit"));
                Assert.Contains("label: Thank you for your review!", s);
                s = phone.Tap(phone.Find("Close"));
                Assert.Contains("== SearchResultsPage", s);

                // 8 and 2 of 10: the average of 5 shows two stars.
                s = phone.Tap(phone.Find("Company Details"));
                // The 5 of 10 average is 2.5 stars, and the run shows 2 gold stars rather than 3.
                Assert.Equal(2, Stars(s, "button: + See More Ratings"));
                s = phone.Tap(phone.Find("+ See More Ratings"));
                // The new review is the first row after expanding, ahead of the earlier review,
                // and the reviewer shows as first name and last initial.
                var review = s.Split('\n').First(l => l.Contains("row: "));
                Assert.Contains("label: Jane B.", review);
                Assert.Contains("label: Slow replies.", review);
                Assert.Equal(1, review.Split(new[] { "stargold.png" }, StringSplitOptions.None).Length - 1);
            }
        }

        [Fact]
        public void EachMissingReviewFieldHasItsMessage()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                LenderSearch(phone, "Purchase with a Loan", "300000", "240000");
                phone.Tap(phone.Find("Rate & Review"));
                // Submitting the empty form lists one message per missing field, five in all, with
                // the rating counted as a field.
                var s = phone.Tap(phone.Find("Submit"));
                foreach (var text in new[] { "Please enter a first name", "Please enter a last name", "Please enter an email address",
                    "Please enter a review", "Please give a rating" })
                    Assert.Contains("label: " + text, s);

                phone.Type(phone.Find("first name"), "Jane");
                // An address with no domain part fails the format check, so its message changes
                // from missing to invalid while the filled first name and the rating lose theirs.
                phone.Type(phone.Find("email"), "jane.buyer");
                phone.Tap(phone.Find("image starwhite.png"));
                s = phone.Tap(phone.Find("Submit"));
                Assert.Contains("label: Invalid email address", s);
                Assert.Contains("label: Please enter a last name", s);
                Assert.Contains("label: Please enter a review", s);
                Assert.DoesNotContain("Please enter a first name", s);
                Assert.DoesNotContain("Please give a rating", s);
                // While any message remains nothing is posted, so no thank-you appears.
                Assert.DoesNotContain("Thank you", s);
            }
        }

        [Fact]
        public void CompanyDetailsOrAReviewTheServerCannotTakeSaySo()
        {
            // The phone is started with --no-server and works against this host, so the test can
            // restart or stop it while the phone keeps its own state.
            IHost server = Server();
            try
            {
                using (var phone = Phones.Start("--profile", "consumer", "--no-server"))
                {
                    LenderSearch(phone, "Purchase with a Loan", "300000", "240000");
                    // After the restart the host no longer knows the company token from the
                    // earlier search, and loading details fails with the server's message in an
                    // alert.
                    server = Restart(server);
                    var s = phone.Tap(phone.Find("Company Details"));
                    Assert.Contains("-- alert: \"Message\" --", s);
                    Assert.Contains("The company details could not be loaded. Unknown company token", s);
                    // Dismissing the alert leaves the search results in place instead of opening
                    // the details page.
                    s = phone.Alert("OK");
                    Assert.Contains("== SearchResultsPage", s);

                    // With the server down a review is not taken.
                    Stop(server);
                    phone.Tap(phone.Find("Rate & Review"));
                    phone.Type(phone.Find("first name"), "Jane");
                    phone.Type(phone.Find("last name"), "Buyer");
                    phone.Type(phone.Find("email"), "jane.buyer@example.com");
                    phone.Type(phone.Find("editor"), "Slow replies.");
                    phone.Tap(phone.Find("image starwhite.png"));
                    s = phone.Tap(phone.Find("Submit"));
                    // With the host stopped the post fails, and the form shows an error label
                    // instead of the thank-you.
                    Assert.Contains("label: Error submitting review", s);
                    Assert.DoesNotContain("Thank you", s);
                }
            }
            finally
            {
                // Restart hands back a new host, so disposing the variable reaches whichever
                // instance is current, even when an assertion throws before Stop.
                server.Dispose();
            }
        }

        [Fact]
        public void AFlatFeeCommissionStaysAfterShoppingForAnotherAgent()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                // The estimate stops before Calculate so the commission can first be switched to a
                // flat fee.
                var s = SellerEstimate(phone, "33130", calculate: false);
                phone.Tap(phone.Find("Flat Fee"));
                // The commission field is found on the estimate form screen captured before Flat
                // Fee was tapped.
                phone.Type(After(s, "Real Estate Commission"), "9000");
                phone.Tap(phone.Find("Calculate"));
                // The first Shop opens the shop page and the second opens the search list of other
                // companies.
                s = phone.Tap(phone.Find("button: Shop"));
                s = phone.Tap(phone.Find("button: Shop"));
                phone.Tap(After(s, "row: label: National Mobile Closers", 4, true));
                s = phone.Tap(phone.Find("Show Me The Money!"));
                // The $9,000 flat fee entered on the estimate survives taking another company's
                // fees instead of falling back to a percent of the price.
                Assert.Equal("label: $9,000.00", LineAfter(s, "label: Commission"));
            }
        }

        /// <summary>The gold stars in the lines after the first line that contains the text, up to the next other line.</summary>
        static int Stars(string screen, string text)
        {
            var lines = screen.Split('\n');
            // FindIndex gives -1 when no line contains the text, so Skip(0) then starts the count
            // at the first line of the screen.
            int i = Array.FindIndex(lines, l => l.Contains(text));
            // TakeWhile ends the run at the first line with no star image, so four gold lines
            // followed by one white line give 4.
            return lines.Skip(i + 1).TakeWhile(l => l.Contains("image: star")).Count(l => l.Contains("stargold.png"));
        }
    }
}

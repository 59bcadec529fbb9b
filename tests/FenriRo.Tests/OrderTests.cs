/*
 * Drives the app on a stub phone through placing an order, from a seller estimate or a buyer's fee
 * detail through the time to order page, the people helping page, the double check and the
 * thank-you page. Each test starts its own phone with fresh storage and reads each screen as text.
 * It finds fields by the label before them through the Phones helpers. A field's number is looked
 * up on a screen read before typing, so the tests rely on numbers not shifting while text is
 * typed. FillFirstPerson fills the four person fields that Continue checks on the time to order
 * page.
 */
using Stubs.Phone;
using Xunit;
using static FenriRo.Tests.Phones;

namespace FenriRo.Tests
{
    /// <summary>Placing an order (J18): time to order, people helping you, double check, thank you.</summary>
    public class OrderTests
    {
        [Fact]
        public void OrderFromSellerEstimateGoesOnAfterAddressWarningAndShowsTheServersOrderId()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                // The property address is one the app cannot verify, which is what brings up the
                // warning at the first Continue below.
                var s = SellerEstimate(phone, "22201", address: "Nowhere Lane");
                // The results page's cash at closing, e.g. "$179,096.23"; the double check's net proceeds must match it.
                var cash = LineAfter(s, "label: Cash At Closing").Substring("label: $".Length);
                // cash holds only the figure: Substring drops the 8 characters of "label: $", so
                // "label: $179,096.23" leaves "179,096.23", which the double check must contain
                // somewhere.
                s = phone.Tap(phone.Find("button: Order"));
                Assert.Contains("== TimeToOrderPage", s);
                // The phone number is typed as bare digits; the double check shows 7035551234 as
                // 703-555-1234.
                s = FillFirstPerson(phone, s, "Sam", "Seller", "sam@example.com", "7035551234");
                // Consumer is the customer type; with none chosen, Continue shows "Please choose a
                // customer type" (see the next test).
                phone.Tap(phone.Find("Consumer"));

                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("== TimeToOrderPage", s);
                Assert.Contains("We cannot verify your address. Hit Continue to proceed.", s);
                // The address warning stops only the first Continue; a second one goes on with the
                // address as typed.
                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("== PeopleHelpingPage", s);
                Assert.Contains("button: Continue {bg #D6E4F0, text #FFFFFF, font Helvetica-Light} (disabled)", s);

                s = phone.Tap(phone.Find("Terms and Conditions"));
                Assert.Contains("== TermsAndConditionsPage", s);
                Assert.Contains("web: html", s);
                phone.Tap(phone.Find("button: Back"));
                s = phone.Tap(phone.Find("I agree"));
                Assert.DoesNotContain("(disabled)", s);

                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("== DoubleCheckPage", s);
                foreach (var text in new[] { "from Potomac Settlement - Arlington", "SELLER Information:", "Sam Seller", "703-555-1234",
                    "sam@example.com", "Closing Agent:", "2200 Clarendon Blvd", "Property Information:", "Nowhere Lane Arlington, VA 22201",
                    "label: Selling", "Buyer Total:", "Seller Total:", "Seller Net Proceeds:", cash, "Placing an order is FREE!" })
                    Assert.Contains(text, s);
                // No buyer was entered on this seller's order, so there is no buyer section.
                Assert.DoesNotContain("BUYER Information:", s);

                s = phone.Tap(phone.Find("Place Order"));
                Assert.Contains("== ThankYouPage", s);
                Assert.Contains("THANK YOU FOR YOUR SUBMISSION!", s);
                // The thank-you page shows the order id and the contact of the company the
                // estimate came from, the Arlington office named on the double check.
                Assert.Contains("You're Order ID is: 1001", s);
                Assert.Contains("Email : arlington@potomacsettlement.example Phone : 703-555-0500", s);

                s = phone.Tap(phone.Find("Get Started on Another Search"));
                Assert.Contains("== MainPage", s);
                // Log holds the lines the phone wrote during the whole run; none may start with
                // CRASH.
                Assert.DoesNotContain(phone.Log, l => l.StartsWith("CRASH"));
            }
        }

        [Fact]
        public void TimeToOrderShowsEachFieldMessageAndAddsAndRemovesPeople()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                // No address is given here, so the address is the first thing the time to order
                // page finds missing.
                SellerEstimate(phone, "22201");
                var s = phone.Tap(phone.Find("button: Order"));

                // With the address empty only its message shows; the customer type and person
                // fields are not reported yet.
                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("Please enter an address", s);
                Assert.DoesNotContain("Please choose a customer type", s);

                phone.Type(After(s, "PROPERTY DETAILS"), "1200 N Main St");
                // Once the address validates, the missing customer type and every empty person
                // field are reported at once.
                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("== TimeToOrderPage", s);
                foreach (var text in new[] { "Your property has been validated!", "Please choose a customer type", "Please enter a first name",
                    "Please enter a last name", "Please enter an email", "Please enter a phone number", "Correct the above errors to continue" })
                    Assert.Contains(text, s);

                // sam@ has nothing after the @ and 55512 has only five digits, so these fields
                // change from missing to invalid while the filled names lose their messages.
                s = FillFirstPerson(phone, s, "Sam", "Seller", "sam@", "55512");
                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("Invalid email address", s);
                Assert.Contains("Invalid phone number", s);
                Assert.DoesNotContain("Please enter a first name", s);

                s = phone.Tap(phone.Find("+ ADD MORE SELLER(S)"));
                Assert.Contains("label: 2 Information", s);
                // Remove takes away only the added second person; the first person's form stays.
                s = phone.Tap(phone.Find("Remove"));
                Assert.DoesNotContain("label: 2 Information", s);

                // On a seller's order only the sellers are checked; an empty buyer form does not stop it.
                FillFirstPerson(phone, s, "Sam", "Seller", "sam@example.com", "7035551234");
                phone.Tap(phone.Find("Consumer"));
                s = phone.Tap(phone.Find("+ ADD MORE BUYER(S)"));
                Assert.Contains("label: BUYER", s);
                // A unit number after a hash mark is part of a valid street address.
                phone.Type(After(s, "PROPERTY DETAILS"), "1200 N Main St #5");
                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("== PeopleHelpingPage", s);
            }
        }

        [Fact]
        public void PeopleHelpingRequiresTheContactTheCustomerTypeNames()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                SellerEstimate(phone, "22201", address: "1200 N Main St");
                var s = phone.Tap(phone.Find("button: Order"));
                FillFirstPerson(phone, s, "Sam", "Seller", "sam@example.com", "7035551234");

                // For each customer type, Continue with its contact left empty must stay on the
                // people helping page and report every required contact field; Back then returns
                // to the time to order page for the next type.
                foreach (var (type, section) in new[] { ("Realtor", "Are You Using A Realtor?"), ("Lender", "Are You Getting A Loan?"),
                    ("Mortgage Broker Other Parties", "Other Information") })
                {
                    phone.Tap(phone.Find(type));
                    s = phone.Tap(phone.Find("Continue"));
                    Assert.Contains("== PeopleHelpingPage", s);
                    // Only the other parties' type shows the Other Information section; Realtor
                    // and Lender must not.
                    Assert.Equal(type == "Mortgage Broker Other Parties", s.Contains("Other Information"));
                    phone.Tap(phone.Find("I agree"));
                    s = phone.Tap(phone.Find("Continue"));
                    Assert.Contains("== PeopleHelpingPage", s);
                    // The first field after the section heading must be its required company name
                    // entry, which is the field the typing below counts from.
                    int entry = After(s, section);
                    Assert.Contains($"[{entry}] entry \"Company Name (required)\"", s);
                    foreach (var text in new[] { "Company Name is Required.", "First Name is Required.", "Last Name is Required.",
                        "Email Address is required.", "Phone is required." })
                        Assert.Contains(text, s);
                    phone.Tap(phone.Find("button: Back"));
                }

                // The other parties' contact, filled in, goes on to the double check.
                s = phone.Tap(phone.Find("Continue"));
                phone.Tap(phone.Find("Other Information"));
                s = phone.Tap(phone.Find("I agree"));
                int company = After(s, "Other Information");
                // The six fields after the section run in order: company, first name, last name,
                // email, phone and a note; the double check joins the names as "Ann Other" and
                // shows 7035559999 as 703-555-9999.
                phone.Type(company, "Broker Co");
                phone.Type(company + 1, "Ann");
                phone.Type(company + 2, "Other");
                phone.Type(company + 3, "ann@broker.example");
                phone.Type(company + 4, "7035559999");
                phone.Type(company + 5, "Call after 5pm");
                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("== DoubleCheckPage", s);
                foreach (var text in new[] { "Other Information:", "Broker Co", "Ann Other", "703-555-9999", "Call after 5pm" })
                    Assert.Contains(text, s);
            }
        }

        [Fact]
        public void OrderFromFeeDetailAsksToSignInOrGoOnAsGuest()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = phone.Screen();
                // The buyer side of the calculator; only the price and zip are typed before
                // Calculate.
                s = phone.Tap(phone.Find("Buyer"));
                phone.Type(After(s, "Sales Price"), "300000");
                phone.Type(After(s, "Zip Code"), "33130");
                s = phone.Tap(phone.Find("Calculate"));
                Assert.Contains("== BuyerResultsPage", s);
                phone.Tap(phone.Find("Closing Fee Detail"));

                // From the fee detail, Order first asks whether to sign in or go on as a guest.
                s = phone.Tap(phone.Find("button: Order"));
                Assert.Contains("-- alert: \"Place Order\" --", s);
                Assert.Contains("buttons: [Sign In] [Continue as Guest]", s);
                s = phone.Alert("Continue as Guest");
                Assert.Contains("== TimeToOrderPage", s);
                // Going on as a guest opens the buyer's form, whose address and person fields are
                // checked as on the seller's side.
                Assert.Contains("label: BUYER DETAILS", s);
                phone.Type(After(s, "PROPERTY DETAILS"), "100 Biscayne Blvd");
                s = phone.Tap(phone.Find("Continue"));
                Assert.Contains("Your property has been validated!", s);
                Assert.Contains("Please enter a first name", s);

                // Back returns to the fee detail, where Order asks again; this time the sign-in
                // path must also end on the time to order page.
                phone.Tap(phone.Find("button: Back"));
                phone.Tap(phone.Find("button: Order"));
                s = phone.Alert("Sign In");
                Assert.Contains("== LoginPage", s);
                phone.Type(phone.Find("\"Email\""), "jane.buyer@example.com");
                phone.Type(phone.Find("\"Password\""), "Closing#2026");
                s = phone.Tap(phone.Find("LOGIN"));
                Assert.Contains("== TimeToOrderPage", s);
                Assert.DoesNotContain(phone.Log, l => l.StartsWith("CRASH"));
            }
        }

        [Fact]
        public void ThankYouGivesTheContactOfTheCompanyOrderedFromTheSearchList()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                var s = FeeDetailTests.LenderSearch(phone, "Purchase with a Loan", "300000", "240000");
                // The tap counts any numbered line, not only fields, and lands on the third one
                // after the Miami company's row in the list.
                phone.Tap(After(s, "row: label: Sunshine Closing - Miami", 3, true));
                phone.Tap(phone.Find("button: Order"));
                s = phone.Alert("Continue as Guest");
                phone.Type(After(s, "PROPERTY DETAILS"), "100 Biscayne Blvd");
                s = FillFirstPerson(phone, s, "Bo", "Buyer", "bo@example.com", "3055551234");
                phone.Tap(phone.Find("Consumer"));
                phone.Tap(phone.Find("Continue"));
                phone.Tap(phone.Find("I agree"));
                phone.Tap(phone.Find("Continue"));
                s = phone.Tap(phone.Find("Place Order"));
                Assert.Contains("== ThankYouPage", s);
                // The contact must be the Miami company's, the one chosen from the list.
                Assert.Contains("Email : miami@sunshineclosing.example Phone : 305-555-0200", s);
            }
        }

        /// <summary>Fills the first person's form on the time to order page.</summary>
        static string FillFirstPerson(PhoneDriver phone, string s, string first, string last, string email, string number)
        {
            // All four lookups use the screen passed in, so the field numbers must not change as
            // each is typed; the screen after the phone number is returned for the next step.
            phone.Type(After(s, "First Name"), first);
            phone.Type(After(s, "Last Name"), last);
            phone.Type(After(s, "Email"), email);
            return phone.Type(After(s, "Phone"), number);
        }
    }
}

/*
 * Opens the side menu on consumer and title-agent phones and checks which items appear, which icon
 * variant each uses and what choosing them does. Items that leave the app are checked only through
 * the phone log, whose OPEN lines must match the expected list exactly and in order; items that
 * stay in the app show a page that Close leaves. Choose opens the menu, taps an item and returns
 * the screen that follows.
 */
using System.Linq;
using Stubs.Phone;
using Xunit;

namespace FenriRo.Tests
{
    public class MenuTests
    {
        static string Choose(PhoneDriver phone, string item)
        {
            phone.Menu();
            return phone.Tap(phone.Find(item));
        }

        [Fact]
        public void ConsumerMenuOpensStoreLinkLearnMoreHelpAndSocialPages()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                string menu = phone.Menu();
                Assert.Contains("image: starwhite.png | label: Rate Us", menu);
                Assert.DoesNotContain("Contact us", menu);
                Assert.DoesNotContain("Logout", menu);

                Choose(phone, "Rate Us");
                string learnMore = Choose(phone, "Learn More");
                Assert.Contains("== LearnMorePage", learnMore);
                Assert.Contains("label: learn more", learnMore);
                // Learn More is a page inside the app and adds nothing to the log, so the five
                // OPEN lines come from Rate Us, Help and the three social items.
                Assert.Contains("== MainPage", phone.Tap(phone.Find("Close")));
                foreach (var item in new[] { "Help", "Facebook", "Twitter", "LinkedIn" })
                    Choose(phone, item);

                Assert.Equal(new[]
                {
                    "OPEN market://details?id=com.fenriro.app",
                    "OPEN https://help.example/",
                    "OPEN https://facebook.example/company",
                    "OPEN https://twitter.example/company",
                    "OPEN https://linkedin.example/company"
                }, phone.Log.ToArray());
            }
        }

        [Fact]
        public void TitleAgentMenuContactsCallsRatesAndLogsOut()
        {
            using (var phone = Phones.Start("--profile", "agent"))
            {
                phone.Screen();
                phone.Tap(phone.Find("Continue as a guest"));
                string menu = phone.Menu();
                // The menu text is dark, so the icons are their dark variants.
                Assert.Contains("image: helpblack.png | label: Contact us", menu);
                Assert.Contains("image: phoneblack.png | label: Call us", menu);
                Assert.Contains("image: starblack.png | label: Rate Us", menu);
                Assert.Contains("image: logoutblack.png | label: Logout", menu);

                string contact = phone.Tap(phone.Find("Contact us"));
                Assert.Contains("== ContactUsPage", contact);
                Assert.Contains("label: 10300 Eaton Pl, Suite 200 Fairfax, VA 22030", contact);
                // Tapping the number and the address on the contact page opens a dialer link and a
                // maps query, the first two log entries.
                phone.Tap(phone.Find("703-555-0100"));
                phone.Tap(phone.Find("10300 Eaton Pl"));
                Assert.Contains("== MainPage", phone.Tap(phone.Find("Close")));
                // Call us from the menu dials the same number as the contact page.
                Choose(phone, "Call us");
                Choose(phone, "Rate Us");
                Assert.Equal(new[]
                {
                    "OPEN tel:+1-703-555-0100",
                    "OPEN http://maps.google.com/?q=10300%20Eaton%20Pl%2C%20Suite%20200%2C%20Fairfax%2C%20VA%2022030",
                    "OPEN tel:+1-703-555-0100",
                    "OPEN market://details?id=com.fenriro.app"
                }, phone.Log.ToArray());

                // Logout returns to the login page, where guest access is offered again.
                string login = Choose(phone, "Logout");
                Assert.Contains("== LoginPage", login);
                Assert.Contains("button: Continue as a guest", login);
            }
        }

        [Fact]
        public void ClosedMenuGivesBackOnlyTheBackButtonThePageHad()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                Phones.SellerEstimate(phone, "33130");
                phone.Tap(phone.Find("Closing Fee Detail"));
                phone.Menu();
                // Back with the menu open closes it and leaves the page's own back image as it
                // was: present on the fee sheet, absent on the edit page.
                string screen = phone.Back();
                Assert.Contains("== FeeDetailPage", screen);
                Assert.Contains("image: back.png", screen);

                Assert.DoesNotContain("image: back.png", phone.Tap(phone.Find("Edit Fees")));
                phone.Menu();
                screen = phone.Back();
                Assert.Contains("== FeeDetailEditPage", screen);
                Assert.DoesNotContain("image: back.png", screen);
            }
        }

        [Fact]
        public void TitleAgentWithoutLoginHasNoLogoutAndLightMenuKeepsPlainIcons()
        {
            using (var phone = Phones.Start("--profile", "agent-nologin"))
            {
                Assert.Contains("== MainPage", phone.Screen());
                string menu = phone.Menu();
                Assert.Contains("image: help.png | label: Contact us", menu);
                Assert.Contains("image: phone.png | label: Call us", menu);
                // Without login there is no Logout, and the light menu keeps the plain icons, with
                // the white star for Rate Us.
                Assert.Contains("image: starwhite.png | label: Rate Us", menu);
                Assert.DoesNotContain("Logout", menu);
            }
        }
    }
}

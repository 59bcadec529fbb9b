/*
 * Launches phones with and without a customization file, and with a zero company setting, and
 * checks the colours, logo and button styles the first screen shows. Buttons print their style in
 * braces after their label, so CustomButton is the full style each main-page button must carry
 * when the file is used. One test hands the storage folder of a first launch to a second one to
 * show the defaults are not kept.
 */
using Stubs.Phone;
using Xunit;

namespace FenriRo.Tests
{
    public class BrandingTests
    {
        /// <summary>
        /// Background, text and border colours plus bold, in the order the screen prints a button's
        /// style.
        /// </summary>
        const string CustomButton = "{bg #1F4E79, text #FFFFFF, border #0F2A44, bold}";

        [Fact]
        public void CustomizationFileGivesLogoInsteadOfWelcomeHomeAndItsColours()
        {
            using (var phone = Phones.Start("--profile", "consumer", "--customization", "on"))
            {
                string screen = phone.Screen();
                Assert.Contains("== MainPage", screen);
                Assert.Contains("background: #EAF1F8", screen);
                // The logo takes the place of the Welcome Home label as a 469-byte streamed image.
                Assert.Contains("image: stream (469 bytes)", screen);
                Assert.DoesNotContain("Welcome Home", screen);
                foreach (var button in new[] { "Seller", "Buyer", "Refinance", "Home Equity", "Lender" })
                    Assert.Contains("button: " + button + " " + CustomButton, screen);
            }
        }

        [Fact]
        public void WithoutCustomizationFileDefaultsShowAndTheFileIsFetchedAgainNextLaunch()
        {
            string storage;
            using (var phone = Phones.Start("--profile", "consumer", "--customization", "off"))
            {
                string screen = phone.Screen();
                Assert.Contains("label: Welcome Home", screen);
                Assert.DoesNotContain("image:", screen);
                Assert.DoesNotContain("background:", screen);
                Assert.Contains("button: Seller {bold}", screen);
                // The storage path is read before the phone is disposed, so the second launch can
                // start on the same saved data.
                storage = phone.Storage;
            }
            // The defaults are not cached, so once the file is there the next launch uses it.
            using (var phone = PhoneDriver.Start("--profile", "consumer", "--customization", "on", "--storage", storage))
            {
                string screen = phone.Screen();
                Assert.DoesNotContain("Welcome Home", screen);
                Assert.Contains("button: Seller " + CustomButton, screen);
            }
        }

        [Fact]
        public void CompanyZeroInTheSettingsGivesTheDefaultFenriRoBranding()
        {
            using (var phone = Phones.Start("--profile", "agent", "--setting", "CompanyID=0"))
            {
                string screen = phone.Screen();
                Assert.Contains("== LoginPage", screen);
                Assert.Contains("label: FenriRo", screen);
                // With company 0 none of the agent company's branding shows.
                Assert.DoesNotContain("Blue Ridge Title", screen);
                // White title bar with dark text, default purple buttons.
                Assert.Contains("image: backblack.png", screen);
                Assert.Contains("button: LOGIN {bg #72279B", screen);
            }
        }
    }
}

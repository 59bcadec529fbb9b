using Stubs.Phone;
using Xunit;

namespace FenriRo.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchShowsLoadingPageThenMainScreen()
        {
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                Assert.Contains("Loading app information", phone.LaunchScreen);
                string screen = phone.Screen();
                Assert.Contains("== MainPage", screen);
                foreach (var button in new[] { "Seller", "Buyer", "Refinance", "Home Equity", "Lender" })
                    Assert.Contains("button: " + button, screen);
            }
        }

        [Fact]
        public void SecondLaunchStartsFromTheCachedSettingsAndRefreshesThemForTheNext()
        {
            string storage;
            using (var phone = Phones.Start("--profile", "consumer"))
            {
                phone.Screen();
                storage = phone.Storage;
            }
            // Offline, the cached settings start the app and stay for the next launch.
            using (var phone = PhoneDriver.Start("--no-server", "--storage", storage))
            {
                Assert.Contains("== MainPage", phone.Screen());
                Assert.True(phone.IsRunning);
            }
            // The server now makes a title agent's app that needs a login: the cached consumer
            // settings still decide this launch, and the refreshed ones the next.
            using (var phone = PhoneDriver.Start("--profile", "agent", "--storage", storage))
                Assert.Contains("== MainPage", phone.Screen());
            using (var phone = PhoneDriver.Start("--profile", "agent", "--storage", storage))
                Assert.Contains("== LoginPage", phone.Screen());
        }
    }
}

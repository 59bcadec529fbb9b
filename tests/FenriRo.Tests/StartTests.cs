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
    }
}

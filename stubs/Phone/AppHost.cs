// The two things the phone starts besides itself: the app's activity, as Android's launcher does,
// and the company server stand-in in this process.
using Android.App;
using Microsoft.Extensions.Hosting;

namespace Stubs.Phone
{
    static class AppHost
    {
        public static Activity CreateMainActivity() => new FenriRo.Droid.Core.MainActivity();

        public static IHost StartServer(string[] args) => Stubs.Server.CompanyServer.Start(args);
    }
}

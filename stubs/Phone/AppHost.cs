// Part of the phone stand-in, which stands in for an Android phone (see README).
// The two things the phone starts besides itself: the app's activity, as Android's launcher does,
// and the company server stand-in in this process; and the app's settings file as the installed
// build has it.
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Microsoft.Extensions.Hosting;

namespace Stubs.Phone
{
    static class AppHost
    {
        /// <summary>
        /// The settings file of the installed build: the one shipped with the app, with the given
        /// values in place of its own, as a build for another company would have them.
        /// </summary>
        public static void InstallSettings(IDictionary<string, string> values)
        {
            FenriRo.App.Configuration = new FenriRo.Configuration();
            var file = (Dictionary<string, string>)typeof(FenriRo.Configuration)
                .GetField("values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(FenriRo.App.Configuration);
            foreach (var value in values)
                file[value.Key] = value.Value;
        }

        public static Activity CreateMainActivity() => new FenriRo.Droid.Core.MainActivity();

        public static IHost StartServer(string[] args) => Stubs.Server.CompanyServer.Start(args);
    }
}

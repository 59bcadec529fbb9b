using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Hosting;
using Stubs.Phone;
using Stubs.Server;
using Xunit;

// One phone (and one server on its port) at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenriRo.Tests
{
    /// <summary>Starts the app on the phone as the README's start command does, with app storage of the test's own; reads its screens.</summary>
    static class Phones
    {
        static readonly string[] Fields = { "entry", "editor", "picker", "date", "switch", "check" };

        public static PhoneDriver Start(params string[] args)
        {
            string storage = Path.Combine(Path.GetTempPath(), "fenriro-tests", Guid.NewGuid().ToString("N"));
            var all = new string[args.Length + 3];
            args.CopyTo(all, 0);
            all[args.Length] = "--storage";
            all[args.Length + 1] = storage;
            all[args.Length + 2] = "--fresh";
            return PhoneDriver.Start(all);
        }

        /// <summary>
        /// Taps Seller on the main screen and types the sales price, the mortgage payoff (unless null), the zip code and
        /// the property address (if any); then, with calculate, taps Calculate and expects the results. Returns the last screen.
        /// </summary>
        internal static string SellerEstimate(PhoneDriver phone, string zip, string price = "400000", string payoff = "200000",
            string address = null, bool calculate = true)
        {
            phone.Screen();
            var s = phone.Tap(phone.Find("Seller"));
            phone.Type(After(s, "Sales Price"), price);
            if (payoff != null)
                phone.Type(After(s, "Mortgage Payoff"), payoff);
            var typed = phone.Type(After(s, "Zip Code"), zip);
            if (!string.IsNullOrEmpty(address))
                typed = phone.Type(After(s, "Property Address"), address);
            if (!calculate)
                return typed;
            s = phone.Tap(phone.Find("Calculate"));
            Assert.Contains("== SellerResultsPage", s);
            return s;
        }

        /// <summary>
        /// The number of the nth field (entry, editor, picker, date, switch or check box; with anyKind, of the nth numbered
        /// line) after the line "label: TEXT" on the screen, or if there is none, after the first line that contains the text.
        /// </summary>
        internal static int After(string screen, string text, int nth = 1, bool anyKind = false)
        {
            var lines = screen.Split('\n');
            for (int j = Label(lines, text) + 1, seen = 0; j > 0 && j < lines.Length; j++)
            {
                var line = lines[j].TrimStart();
                if (line.StartsWith("[") && (anyKind || Fields.Any(line.Substring(line.IndexOf(']') + 2).StartsWith)) && ++seen == nth)
                    return int.Parse(line.Substring(1, line.IndexOf(']') - 1));
            }
            throw new InvalidOperationException($"no number {nth} after \"{text}\" on:\n{screen}");
        }

        /// <summary>The line (number dropped) the given count of lines after the label or line with the text (found as in After).</summary>
        internal static string LineAfter(string screen, string text, int count = 1)
        {
            var lines = screen.Split('\n');
            int i = Label(lines, text);
            if (i < 0 || i + count >= lines.Length)
                throw new InvalidOperationException($"nothing {count} lines after \"{text}\" on:\n{screen}");
            var line = lines[i + count].Trim();
            return line.StartsWith("[") ? line.Substring(line.IndexOf(']') + 2) : line;
        }

        /// <summary>Taps Share on a results page; returns the picture file the phone was handed.</summary>
        static string Share(PhoneDriver phone)
        {
            phone.Tap(phone.Find("toolbar: Share"));
            string share = phone.Log.Last(l => l.StartsWith("SHARE "));
            return share.Substring("SHARE ".Length, share.LastIndexOf(' ') - "SHARE ".Length);
        }

        /// <summary>The picture stays for the app it was shared to (that app may read it later) until the next share.</summary>
        internal static void ShareTwice(PhoneDriver phone)
        {
            string first = Share(phone);
            Assert.True(File.Exists(first), first);
            string second = Share(phone);
            Assert.True(File.Exists(second), second);
            Assert.False(File.Exists(first), first);
            File.Delete(second);
        }

        /// <summary>A server stand-in of the test's own, for a phone started with --no-server.</summary>
        internal static IHost Server() => CompanyServer.Start(new[] { "--profile", "consumer" });

        /// <summary>Stops the test's own server (if any), as when the phone goes offline.</summary>
        internal static void Stop(IHost server)
        {
            server?.StopAsync().GetAwaiter().GetResult();
            server?.Dispose();
        }

        /// <summary>Stops the server and starts a new one, which has lost the searches and estimates of the old.</summary>
        internal static IHost Restart(IHost server)
        {
            Stop(server);
            return Server();
        }

        static int Label(string[] lines, string text)
        {
            int i = Array.FindIndex(lines, l => l.Trim() == "label: " + text);
            return i >= 0 ? i : Array.FindIndex(lines, l => l.Contains(text));
        }
    }
}

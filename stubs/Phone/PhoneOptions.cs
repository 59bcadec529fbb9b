// Part of the phone stand-in, which stands in for an Android phone (see README).
// How the phone starts: its own switches, and the rest passed on to the server stand-in.
using System;
using System.Collections.Generic;
using System.IO;

namespace Stubs.Phone
{
    public sealed class PhoneOptions
    {
        public const string DefaultServerUrl = "http://127.0.0.1:5080";

        /// <summary>Start with empty app storage, as after a fresh install.</summary>
        public bool Fresh { get; set; }

        /// <summary>Do not start the server stand-in (one runs already).</summary>
        public bool NoServer { get; set; }

        /// <summary>The app's storage folder; by default phone-storage beside the phone's program.</summary>
        public string Storage { get; set; } = Path.Combine(AppContext.BaseDirectory, "phone-storage");

        /// <summary>How long the app must stay quiet before the phone takes it as idle.</summary>
        public int QuietMilliseconds { get; set; } = 700;

        /// <summary>How long the phone waits for the app to become idle before it shows the screen anyway.</summary>
        public int TimeoutMilliseconds { get; set; } = 30000;

        /// <summary>
        /// --setting KEY=VALUE: the app as built with that value in its settings file (e.g.
        /// CompanyID=0 for the app of no company).
        /// </summary>
        public Dictionary<string, string> AppSettings { get; } = new Dictionary<string, string>();

        /// <summary>Passed to the server stand-in: --profile consumer|agent|agent-nologin|lender, --customization on|off, --urls URL.</summary>
        public List<string> ServerArgs { get; } = new List<string>();

        /// <summary>The server's address (its --urls), where the app's S3 requests go too.</summary>
        public string ServerUrl
        {
            get
            {
                int i = ServerArgs.IndexOf("--urls");
                return i >= 0 && i + 1 < ServerArgs.Count ? ServerArgs[i + 1] : DefaultServerUrl;
            }
        }

        public static PhoneOptions Parse(params string[] args)
        {
            var options = new PhoneOptions();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--fresh": options.Fresh = true; break;
                    case "--no-server": options.NoServer = true; break;
                    case "--storage": options.Storage = Path.GetFullPath(Value(args, ref i)); break;
                    case "--quiet-ms": options.QuietMilliseconds = int.Parse(Value(args, ref i)); break;
                    case "--timeout-ms": options.TimeoutMilliseconds = int.Parse(Value(args, ref i)); break;
                    case "--setting":
                        var setting = Value(args, ref i).Split(new[] { '=' }, 2);
                        if (setting.Length != 2)
                            throw new ArgumentException("--setting needs KEY=VALUE");
                        options.AppSettings[setting[0]] = setting[1];
                        break;
                    default:
                        options.ServerArgs.Add(args[i]);
                        if (args[i].StartsWith("--") && i + 1 < args.Length && !args[i + 1].StartsWith("--"))
                            options.ServerArgs.Add(args[++i]);
                        break;
                }
            }
            return options;
        }

        static string Value(string[] args, ref int i)
        {
            if (i + 1 >= args.Length)
                throw new ArgumentException($"{args[i]} needs a value");
            return args[++i];
        }
    }
}

// Stand-in for Android's Context and Intent (Android.Content): what the app and the package
// stand-ins hand to the phone (open, dial, e-mail, share) arrives here as an Intent.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";

        public Intent(string action, string data = null)
        {
            Action = action;
            Data = data;
        }

        public string Action { get; }
        public string Data { get; }
        public IDictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }
    }

    public class Context
    {
        /// <summary>Raised for every intent the app starts; the phone prints it.</summary>
        public static event EventHandler<Intent> ActivityStarted;

        /// <summary>The app's private storage folder; the phone sets it before it starts the app.</summary>
        public static string AppStorage { get; set; }

        /// <summary>The app's files folder (on the phone: the app storage folder itself).</summary>
        public Java.IO.File FilesDir
        {
            get
            {
                System.IO.Directory.CreateDirectory(AppStorage);
                return new Java.IO.File(AppStorage);
            }
        }

        public virtual void StartActivity(Intent intent) => ActivityStarted?.Invoke(this, intent);
    }
}

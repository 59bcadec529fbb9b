// Stand-in for Xamarin.Essentials' Email and EmailMessage: composing hands the phone a mailto:
// intent with the subject and body on the current activity.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            var intent = new Intent(Intent.ActionSendto, "mailto:" + string.Join(",", message.To))
                .PutExtra(Intent.ExtraSubject, message.Subject)
                .PutExtra(Intent.ExtraText, message.Body);
            Platform.CurrentActivity.StartActivity(intent);
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; }
    }
}

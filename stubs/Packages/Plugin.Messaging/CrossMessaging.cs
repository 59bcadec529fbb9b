// Stand-in for Xam.Plugins.Messaging (Plugin.Messaging): only the phone dialer. Dialing hands
// the phone a tel: intent on the current activity, as the Android plugin does.
using Android.Content;
using Plugin.CurrentActivity;

namespace Plugin.Messaging
{
    public interface IMessaging
    {
        IPhoneCallTask PhoneDialer { get; }
    }

    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }

        void MakePhoneCall(string number);
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new MessagingImplementation();
    }

    internal class MessagingImplementation : IMessaging
    {
        public IPhoneCallTask PhoneDialer { get; } = new PhoneCallTask();
    }

    internal class PhoneCallTask : IPhoneCallTask
    {
        public bool CanMakePhoneCall => CrossCurrentActivity.Current.Activity != null;

        public void MakePhoneCall(string number)
        {
            CrossCurrentActivity.Current.Activity.StartActivity(new Intent(Intent.ActionDial, "tel:" + number));
        }
    }
}

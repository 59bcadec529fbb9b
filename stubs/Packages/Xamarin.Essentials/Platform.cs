// Stand-in for Xamarin.Essentials' Platform and FeatureNotSupportedException: the activity that
// Share and Email start their intents on; without one the feature is not supported.
using System;
using Android.App;
using Plugin.CurrentActivity;

namespace Xamarin.Essentials
{
    internal static class Platform
    {
        internal static Activity CurrentActivity =>
            CrossCurrentActivity.Current.Activity ?? throw new FeatureNotSupportedException("No activity is running to start the intent on.");
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}

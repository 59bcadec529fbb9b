using Android.Content;
using FenriRo.Interfaces;
using Plugin.CurrentActivity;

namespace FenriRo.Droid.Core
{
    /// <summary>
    /// "Rate Us": opens the app's page in the store with a VIEW intent on the store's own link
    /// (market://...), which the store app handles. The http link would serve a phone without
    /// the store app; the Apple id is for iOS.
    /// </summary>
    public class AppLinkServiceDroid : IAppLinkService
    {
        public void OpenStoreLink(string storeLinkPath, string httpStoreLinkPath, string appleId)
        {
            CrossCurrentActivity.Current.Activity.StartActivity(new Intent(Intent.ActionView, storeLinkPath));
        }
    }
}

/*
 * Forwards the shared IHudDisplay calls to the AndroidHUD singleton, using the activity the
 * CurrentActivity plugin reports. The assembly attribute registers it with the Xamarin.Forms
 * dependency service.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidHUD;
using Plugin.CurrentActivity;
using FenriRo.Droid.Core;
using Xamarin.Forms;

[assembly: Dependency(typeof(HudDisplay))]
namespace FenriRo.Droid.Core
{
    public class HudDisplay : IHudDisplay
    {
        public void Show(string message, MaskType maskType,int progress=-1)
        {
            // The HUD call is posted to the UI thread, so Show and Dismiss return before it
            // appears or closes.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The enum cast maps by underlying value, so both MaskType enums must keep
                // matching numbers.
                AndHUD.Shared.Show(CrossCurrentActivity.Current.Activity, message, progress, (AndroidHUD.MaskType)maskType);
            });
        }

        public void Dismiss()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AndHUD.Shared.Dismiss(CrossCurrentActivity.Current.Activity);
            });
        }

        public void ShowToast(string message, bool showToastCentered = true, double timeoutMs = 1000)
        {
            // The default 1000 ms becomes one second. The mask is always black, and this runs on
            // the caller's thread.
            AndHUD.Shared.ShowToast(CrossCurrentActivity.Current.Activity, message, AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(timeoutMs / 1000.0), showToastCentered);
        }

        public void ShowToast(string message, MaskType maskType, bool showToastCentered = true, double timeoutMs = 1000)
        {
            AndHUD.Shared.ShowToast(CrossCurrentActivity.Current.Activity, message, (AndroidHUD.MaskType)maskType, TimeSpan.FromSeconds(timeoutMs / 1000.0), showToastCentered);
        }
    }
}

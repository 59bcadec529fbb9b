using Android.OS;
using FenriRo.Interfaces;
using Plugin.CurrentActivity;
using Xamarin.Forms.Platform.Android;

namespace FenriRo.Droid.Core
{
    /// <summary>
    /// The app's start: Forms and the current-activity plugin are set up before the app is
    /// created, since App's constructor already asks DependencyService for the platform classes.
    /// Those register themselves with [assembly: Dependency]; the store-link service has a static
    /// slot of its own.
    /// </summary>
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            AppLinkService.AppLink = new AppLinkServiceDroid();

            LoadApplication(new App());
        }
    }
}

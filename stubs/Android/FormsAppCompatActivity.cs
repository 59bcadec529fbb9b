// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a
// Xamarin.Forms application. LoadApplication hands the app to the platform (see Platform.cs);
// the back key goes to the app's pages before the activity finishes.
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>The platform that shows the loaded application; null until LoadApplication.</summary>
        public Platform Platform { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            Platform?.Dispose();
            Platform = new Platform(this, application);
        }

        public override void OnBackPressed()
        {
            if (Platform != null && Platform.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }
}

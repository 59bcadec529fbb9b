/*
 * Starts the app on an authentication loading page inside a navigation stack and forwards version
 * queries to a global device service.
 */
using FenriRo;
using FenriRo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application, IApp
    {
        public App()
        {
            InitializeComponent();
            SetMainPage();
        }

        public void SetMainPage()
        {
            // Each call discards the current navigation stack and starts over.
            MainPage = new NavigationPage(new AuthLoadingPage());
        }

        public string GetAppVersion()
        {
            return Global.DeviceControlServive.GetAppVersion();
        }
    }
}

/*
 * A Xamarin.Forms content page whose layout is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            // Builds the XAML-declared content; without this call the page stays empty.
            InitializeComponent();
        }
    }
}

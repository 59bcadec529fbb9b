/*
 * Shows a page whose PdfJsWebView, declared in XAML, loads the URL passed to the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfJsPage : ContentPage
    {
        public PdfJsPage(string url)
        {
            InitializeComponent();
            PdfJsWebView.Uri = url;
        }
    }
}

using Xamarin.Forms;

namespace FenriRo.Controls
{
    /// <summary>
    /// Web view for a PDF given by its address or saved file path. Setting Uri loads it; a
    /// platform renderer may show it through PDF.js instead.
    /// </summary>
    public class PdfJsWebView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(PdfJsWebView), null,
                propertyChanged: OnUriChanged);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        static void OnUriChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var webView = (PdfJsWebView)bindable;
            var uri = (string)newValue;
            webView.Source = string.IsNullOrEmpty(uri) ? null : new UrlWebViewSource { Url = uri };
        }
    }
}

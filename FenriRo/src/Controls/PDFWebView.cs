using Xamarin.Forms;

namespace FenriRo.Controls
{
    /// <summary>
    /// iOS viewer for the PDF that IPDF.SavePDF has just stored; PDFView adds it with no settings,
    /// so what it shows comes from its platform renderer, which opens that saved file.
    /// </summary>
    public class PDFWebView : WebView
    {
    }
}

/*
 * Downloads one of three document kinds for a vendor token, saves the bytes as a PDF through the
 * platform's IPDF service, and then shows it in a web view that fills the page. The constructor
 * starts LoadData without awaiting it, so the page appears first while the loading indicator
 * covers the fetch.
 */
using System;
using System.Threading.Tasks;
using FenriRo.Controls;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo 
{
    public class PDFView : Pages.Base.BaseContentPage
    {
        public PDFView(string documentType, Guid vendorToken) : base(false, true, false)
        {
            Content = MasterLayout;

            LoadData(documentType, vendorToken);
        }

        public async Task LoadData(string documentType, Guid vendorToken)
        {
            await StartLoadingPage();
            string filePath;
            // The loading page stops however the download or the save ends.
            try
            {
                JsonPayload<byte[]> file = new JsonPayload<byte[]>();
                // Only these three strings are matched. Any other document type leaves file as the
                // fresh payload built above, and its Payload still goes to SavePDF.
                if (documentType == "Loan Estimate")
                {
                    file = await SearchControl.GetLoanEstimate(vendorToken.ToString());
                }
                else if (documentType == "Closing Disclosure")
                {
                    file = await SearchControl.GetClosingDisclosure(vendorToken.ToString());
                }
                else if (documentType == "Fee Estimate")
                {
                    file = await SearchControl.DownloadDocuments(vendorToken.ToString(), "FeeEstimate");
                }

                filePath = DependencyService.Get<IPDF>().SavePDF(file.Payload);
            }
            finally
            {
                // The finally covers only the fetch and the save, so the loader stops even when
                // one of them throws. That exception then stays in the Task returned from
                // LoadData, because the constructor does not await it.
                await StopLoadingPage();
            }

            // On iOS, PDFWebView is added without the saved path. Other platforms pass filePath to
            // PdfJsWebView. In both cases the constraints size the view to the parent's full width
            // and height.
            if (Device.RuntimePlatform == Device.iOS)
            {
                MainLayout.Children.Add(new PDFWebView(),
                  Constraint.Constant(0),
                  Constraint.Constant(0),
                  Constraint.RelativeToParent(p => p.Width),
                  Constraint.RelativeToParent(p => p.Height));
                Content = MasterLayout;
            }

            else
            {
                PdfJsWebView pdfView = new FenriRo.Controls.PdfJsWebView() { Uri = filePath };

                MainLayout.Children.Add(pdfView,
                 Constraint.Constant(0),
                 Constraint.Constant(0),
                 Constraint.RelativeToParent(p => p.Width),
                 Constraint.RelativeToParent(p => p.Height));

                Content = MasterLayout;
            }
        }

    }
}

/*
 * Platform hook that saves PDF bytes, returning a string, and that opens a PDF.
 */
namespace FenriRo
{
    public interface IPDF
    {
        string SavePDF(byte[] bytes);

        void OpenPDF();
    }
}

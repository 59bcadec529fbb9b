/*
 * Root page contract: reset to a page by index, and present it.
 */
namespace FenriRo
{
    public interface IRootPage
    {
        void ResetPage(int index);

        void Present();
    }
}

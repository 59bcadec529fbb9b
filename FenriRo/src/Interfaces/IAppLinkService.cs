/*
 * Opens an app store link, given a store path, an HTTP store path and an Apple ID.
 */
namespace FenriRo.Interfaces
{
    public interface IAppLinkService
    {
        void OpenStoreLink(string storeLinkPath, string httpStoreLinkPath, string appleId);
    }
}

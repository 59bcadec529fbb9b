using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;

namespace FenriRo.Pages.Base
{
    /// <summary>
    /// Standalone loading overlay. Unlike BaseContentPage, it refuses to push a second popup and
    /// pops only the top one.
    /// </summary>
    public class BaseLoadingPage
    {
        private readonly CustomLoadingPage _customLoadingPage;

        public BaseLoadingPage()
        {
            _customLoadingPage = new CustomLoadingPage();
        }
        /// <summary>
        /// This method start the overlayed loading page. As long as it's called,
        /// UI interaction for current page and underlying pages are disabled.
        /// </summary>
        public async Task StartLoadingPage()
        {
            // Does nothing when any popup is already open, so at most one loading page is pushed.
            if (_customLoadingPage.IsVisible || PopupNavigation.Instance.PopupStack.Any())
                return;

            _customLoadingPage.StartLoading();
            await PopupNavigation.Instance.PushAsync(_customLoadingPage);
        }

        /// <summary>
        /// This method will stop the loading popup page and UI Interaction would be enabled.
        /// </summary>
        public async Task StopLoadingPage()
        {
            // A stop without a visible overlay or without any popup open does nothing.
            if (!_customLoadingPage.IsVisible || PopupNavigation.Instance.PopupStack.Any() == false)
                return;
            
            _customLoadingPage.StopLoading();
            await PopupNavigation.Instance.PopAsync();
        }

        public bool OnBackButtonPressed(bool baseValue)
        {
            // Blocks back while any popup is open, not only the loading page; otherwise the
            // caller's own result is used.
            if (_customLoadingPage.IsVisible || PopupNavigation.Instance.PopupStack.Any())
            {
                return true;
            }

            return baseValue;
        }
    }
}

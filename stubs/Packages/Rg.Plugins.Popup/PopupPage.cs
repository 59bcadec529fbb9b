// Stand-in for Rg.Plugins.Popup's PopupPage (Rg.Plugins.Popup.Pages): a page shown over the
// current one through PopupNavigation.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public PopupPage()
        {
            // Half-transparent black over the page below.
            BackgroundColor = Color.FromHex("#80000000");
        }

        /// <summary>Animation run when the popup is pushed or popped with animate = true.</summary>
        public ScaleAnimation Animation { get; set; }

        /// <summary>Called by PopupNavigation when an animated pop begins.</summary>
        internal void SendDisappearingAnimationBegin() => OnDisappearingAnimationBegin();

        protected virtual void OnDisappearingAnimationBegin()
        {
            Animation?.Disappearing(Content);
        }

        /// <summary>
        /// A tap outside the content closes the popup when this returns true (the default).
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}

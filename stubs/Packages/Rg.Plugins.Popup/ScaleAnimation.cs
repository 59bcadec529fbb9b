// Stand-in for Rg.Plugins.Popup's ScaleAnimation (Rg.Plugins.Popup.Animations). The phone draws
// no frames, so the animation goes straight to its end state.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        /// <summary>Scale of the content once the popup has closed.</summary>
        public double ScaleOut { get; set; } = 0.8;

        internal void Appearing(View content)
        {
            if (content != null)
                content.Scale = 1;
        }

        internal void Disappearing(View content)
        {
            if (content != null)
                content.Scale = ScaleOut;
        }
    }
}

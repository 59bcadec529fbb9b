/*
 * Defines mask styles and a display contract to show a message with a mask and an optional
 * progress value, dismiss it, or show a toast with a timeout.
 */
namespace FenriRo
{
    public enum MaskType
    {
        None = 1,
        Clear = 2,
        Black = 3,
        Gradient = 4
    }

    public interface IHudDisplay
    {
        void Show(string message, MaskType maskType, int progress = -1);
        void Dismiss();
        void ShowToast(string message, bool showToastCentered = true, double timeoutMs = 1000);
        void ShowToast(string message, MaskType maskType, bool showToastCentered = true, double timeoutMs = 1000);
    }
}

using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// Static access to the platform's ITCEntryFunctions; does nothing when no platform registered one.
    /// </summary>
    public static class TCEntryFunctions
    {
        public static void CloseKeyboard()
        {
            DependencyService.Get<ITCEntryFunctions>()?.CloseKeyboard();
        }
    }
}

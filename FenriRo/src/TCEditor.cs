using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// The app's multi-line text box. Callers set only what Editor already has (placeholder,
    /// colours, size), so it adds nothing of its own.
    /// </summary>
    public class TCEditor : Editor
    {
    }
}

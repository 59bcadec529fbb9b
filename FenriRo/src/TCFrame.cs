using Xamarin.Forms;

namespace FenriRo
{
    /// <summary>
    /// The app's frame. Callers set only what Frame already has (corner radius, shadow, padding,
    /// content), so it adds nothing of its own.
    /// </summary>
    public class TCFrame : Frame
    {
    }
}

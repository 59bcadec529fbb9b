/*
 * Single hook that is told the new orientation as a string.
 */
namespace FenriRo.Pages
{
    public interface ILearnMorePage
    {
        void OrientationChanged(string orientation);
    }
}

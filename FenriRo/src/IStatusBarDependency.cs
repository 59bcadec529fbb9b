/*
 * Platform hook that hides or shows the status bar according to a flag.
 */
namespace FenriRo
{
    public interface IStatusBarDependency
    {
        void Set(bool statusBarHidden);
    }
}

/*
 * Single hook that closes the on-screen keyboard.
 */
namespace FenriRo
{
    public interface ITCEntryFunctions
    {
        void CloseKeyboard();
    }
}

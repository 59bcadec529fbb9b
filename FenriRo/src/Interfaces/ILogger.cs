/*
 * Minimal logging contract that takes one message string.
 */
namespace FenriRo.Interfaces
{
    public interface ILogger
    {
        void Log(string message);
    }
}

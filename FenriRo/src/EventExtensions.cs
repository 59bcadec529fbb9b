/*
 * Raises an event only when a handler is attached. Invoke wraps a bare value in a new
 * EventArgs<T>, while TryInvoke passes given args through.
 */
namespace FenriRo
{
    using System;

    public static class EventExtensions
    {
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            var theHandler = handler;
            if (theHandler != null)
            {
                // A new args object is allocated on each call with subscribers.
                theHandler(sender, new EventArgs<T>(value));
            }
        }

        public static bool TryInvoke<T>(this EventHandler<T> handler, object sender, T args)
            where T : EventArgs
        {
            var theHandler = handler;
            if (theHandler != null)
            {
                theHandler(sender, args);
                // True means the delegate ran; false means there were no subscribers, not that a
                // handler failed.
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}

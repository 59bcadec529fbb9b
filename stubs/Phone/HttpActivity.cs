// Part of the phone stand-in, which stands in for an Android phone (see README).
// Counts the HTTP requests in flight in this process (the app's, through HttpClient), from the
// runtime's System.Net.Http events, so the phone does not take the app as idle while it waits for
// the server.
using System.Diagnostics.Tracing;
using System.Threading;

namespace Stubs.Phone
{
    sealed class HttpActivity : EventListener
    {
        int _inFlight;

        public int InFlight => Volatile.Read(ref _inFlight);

        protected override void OnEventSourceCreated(EventSource eventSource)
        {
            if (eventSource.Name == "System.Net.Http")
                EnableEvents(eventSource, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs eventData)
        {
            if (eventData.EventName == "RequestStart")
                Interlocked.Increment(ref _inFlight);
            else if (eventData.EventName == "RequestStop")
                Interlocked.Decrement(ref _inFlight);
        }
    }
}

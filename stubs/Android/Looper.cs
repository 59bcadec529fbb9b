// Stand-in for Android.OS.Looper, MessageQueue and Handler: the app's main (UI) thread. The phone
// runs Loop() on a thread of its own; Handler.Post queues work on it, as Xamarin.Forms'
// BeginInvokeOnMainThread does on Android, and the thread's SynchronizationContext posts here too,
// so awaits on the UI thread come back to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        static Looper s_mainLooper;
        [ThreadStatic] static Looper t_myLooper;

        Looper()
        {
            Thread = Thread.CurrentThread;
            Queue = new MessageQueue();
        }

        public static Looper MainLooper => s_mainLooper;

        public MessageQueue Queue { get; }

        public Thread Thread { get; }

        /// <summary>Raised on the main thread for an exception nothing caught there; the looper then stops, as the app dies.</summary>
        public static event EventHandler<Exception> UncaughtException;

        public static Looper MyLooper() => t_myLooper;

        public static void PrepareMainLooper()
        {
            // Android throws if the main looper was already prepared, while a second call here
            // silently replaces it.
            t_myLooper = s_mainLooper = new Looper();
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(new Handler(s_mainLooper)));
        }

        public static void Loop()
        {
            var looper = t_myLooper ?? throw new InvalidOperationException("No Looper; Looper.Prepare() wasn't called on this thread.");
            // On Android an exception from a message leaves loop() and ends the process; here it
            // leaves Loop() only when nothing is subscribed to UncaughtException.
            try
            {
                looper.Queue.Run();
            }
            catch (Exception e) when (UncaughtException != null)
            {
                UncaughtException(looper, e);
            }
        }

        public void Quit() => Queue.Quit();

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Handler _handler;

            public LooperSynchronizationContext(Handler handler) => _handler = handler;

            public override void Post(SendOrPostCallback d, object state) => _handler.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (MyLooper() == _handler.Looper)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    _handler.Post(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                    if (error != null)
                        throw error;
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public sealed class MessageQueue
    {
        public interface IIdleHandler
        {
            /// <summary>Called when the queue runs out of messages; return false to be removed.</summary>
            bool QueueIdle();
        }

        readonly object _lock = new object();
        readonly List<(long When, long Seq, Action Action)> _messages = new List<(long, long, Action)>();
        readonly List<IIdleHandler> _idleHandlers = new List<IIdleHandler>();
        readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        long _seq;
        bool _busy = true;
        bool _quit;

        internal MessageQueue()
        {
        }

        /// <summary>True when nothing runs on the thread and no message is due now.</summary>
        public bool IsIdle
        {
            get
            {
                // Android's isIdle looks only at whether a message is due now, but this also gives
                // false while a message or idle handler is running.
                lock (_lock)
                    return !_busy && !HasDueMessage();
            }
        }

        public void AddIdleHandler(IIdleHandler handler)
        {
            lock (_lock)
                _idleHandlers.Add(handler);
        }

        public void RemoveIdleHandler(IIdleHandler handler)
        {
            lock (_lock)
                _idleHandlers.Remove(handler);
        }

        internal long Now => _clock.ElapsedMilliseconds;

        internal bool Enqueue(Action action, long when)
        {
            lock (_lock)
            {
                if (_quit)
                    return false;
                var message = (when, _seq++, action);
                int i = _messages.FindIndex(m => m.When > when);
                _messages.Insert(i < 0 ? _messages.Count : i, message);
                Monitor.PulseAll(_lock);
                return true;
            }
        }

        internal void Quit()
        {
            lock (_lock)
            {
                _quit = true;
                Monitor.PulseAll(_lock);
            }
        }

        bool HasDueMessage() => _messages.Count > 0 && _messages[0].When <= Now;

        internal void Run()
        {
            bool idleHandlersRan = false;
            while (true)
            {
                Action next = null;
                IIdleHandler[] idleHandlers = null;
                lock (_lock)
                {
                    while (next == null && idleHandlers == null)
                    {
                        if (_quit)
                        {
                            _busy = false;
                            return;
                        }
                        if (HasDueMessage())
                        {
                            next = _messages[0].Action;
                            _messages.RemoveAt(0);
                            _busy = true;
                            idleHandlersRan = false;
                        }
                        else if (!idleHandlersRan)
                        {
                            idleHandlers = _idleHandlers.ToArray();
                            idleHandlersRan = true;
                            _busy = true;
                        }
                        else
                        {
                            _busy = false;
                            int wait = _messages.Count > 0 ? (int)Math.Max(1, _messages[0].When - Now) : Timeout.Infinite;
                            Monitor.Wait(_lock, wait);
                        }
                    }
                }
                if (next != null)
                {
                    next();
                    continue;
                }
                foreach (var handler in idleHandlers)
                {
                    if (!handler.QueueIdle())
                        RemoveIdleHandler(handler);
                }
            }
        }
    }

    public class Handler
    {
        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action) => Looper.Queue.Enqueue(action, Looper.Queue.Now);

        public bool PostDelayed(Action action, long delayMillis) => Looper.Queue.Enqueue(action, Looper.Queue.Now + delayMillis);
    }
}

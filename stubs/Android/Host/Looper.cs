// Stand-in for Android's main looper: the one UI thread, a single-threaded SynchronizationContext the host pumps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Android.Host
{
    internal sealed class Looper : SynchronizationContext
    {
        private const int SETTLE_MS = 200;
        private const int LIMIT_MS = 60000;

        private class Message
        {
            public long Due;
            public long Sequence;
            public SendOrPostCallback Callback;
            public object State;
        }

        private readonly object _Lock = new object();
        private readonly List<Message> _Queue = new List<Message>();
        private readonly Stopwatch _Clock = Stopwatch.StartNew();
        private long _Sequence;
        private int _Operations;
        private Thread _Thread;

        public long Now => _Clock.ElapsedMilliseconds;

        public bool IsUiThread => Thread.CurrentThread == _Thread;

        /// <summary>Makes the calling thread the UI thread.</summary>
        public void Install()
        {
            _Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            HttpWatch.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => PostAt(Now, d, state);

        public void PostAt(long due, SendOrPostCallback d, object state)
        {
            lock (_Lock)
            {
                _Queue.Add(new Message { Due = due, Sequence = _Sequence++, Callback = d, State = state });
                Monitor.PulseAll(_Lock);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
            }
        }

        /// <summary>
        /// Gives back this same instance, whereas the base SynchronizationContext returns a new
        /// one.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        // async void methods and WebClient's asynchronous operations announce themselves here.
        public override void OperationStarted() => Interlocked.Increment(ref _Operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _Operations);

        public void RunOnUiThread(Action action)
        {
            if (IsUiThread)
            {
                action();
            }
            else
            {
                Post(_ => action(), null);
            }
        }

        private bool Busy => Volatile.Read(ref _Operations) > 0 || HttpWatch.InFlight > 0;

        /// <summary>Takes the next due message, waiting up to waitMs for one.</summary>
        private Message Next(long waitMs)
        {
            lock (_Lock)
            {
                var deadline = Now + waitMs;
                while (true)
                {
                    var now = Now;
                    var next = _Queue.Where(m => m.Due <= now).OrderBy(m => m.Due).ThenBy(m => m.Sequence).FirstOrDefault();
                    if (next != null)
                    {
                        _Queue.Remove(next);
                        return next;
                    }
                    var remaining = deadline - now;
                    if (remaining <= 0)
                    {
                        return null;
                    }
                    var untilDue = _Queue.Count > 0 ? _Queue.Min(m => m.Due) - now : remaining;
                    Monitor.Wait(_Lock, (int)Math.Max(1, Math.Min(remaining, untilDue)));
                }
            }
        }

        private bool Step(long waitMs)
        {
            var message = Next(waitMs);
            if (message != null)
            {
                message.Callback(message.State);
                return true;
            }
            // With no message due, a layout pass runs in its place; on Android, layout passes come
            // from Choreographer frames rather than from the message queue.
            return Phone.Layout();
        }

        /// <summary>Runs messages and layout passes until nothing is due, no asynchronous work is pending and a short while passed.</summary>
        public void RunUntilQuiet()
        {
            // Unlike Android's main Looper, which loops for the life of the process, this run ends
            // once 200 ms pass with nothing due or pending, or after 60 seconds in all.
            var end = Now + LIMIT_MS;
            var quietSince = -1L;
            while (Now < end)
            {
                if (Step(0) || Busy)
                {
                    quietSince = -1;
                    if (Busy)
                    {
                        Step(10);
                    }
                    continue;
                }
                if (quietSince < 0)
                {
                    quietSince = Now;
                }
                if (Now - quietSince >= SETTLE_MS)
                {
                    return;
                }
                Step(10);
            }
        }

        /// <summary>Runs the UI thread for a while, delayed messages included.</summary>
        public void RunFor(long ms)
        {
            var end = Now + ms;
            while (Now < end)
            {
                Step(end - Now);
            }
            RunUntilQuiet();
        }
    }

    /// <summary>Counts HTTP requests in flight (HttpClient's diagnostic events), so the host knows a reply is coming.</summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int _InFlight;
        private static bool _Started;

        public static int InFlight => Volatile.Read(ref _InFlight);

        public static void Start()
        {
            if (!_Started)
            {
                _Started = true;
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, (Predicate<string>)(name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response"));
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.Request")
            {
                Interlocked.Increment(ref _InFlight);
            }
            else if (value.Key == "System.Net.Http.Response")
            {
                Interlocked.Decrement(ref _InFlight);
            }
        }

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }
    }
}

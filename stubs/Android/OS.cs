// Stand-in for Mono.Android's Android.OS: the main looper (the main thread's queue that every
// callback of the app runs on), Handler, Bundle, Build.VERSION, SystemClock and IBinder.
// Nothing runs by itself: the host program drives the main thread with Looper.MainLooper.RunPending()
// and RunFor(span), which run what was posted (Post, Handler.Post, await continuations through the
// SynchronizationContext installed on the main thread, Device.BeginInvokeOnMainThread) and the
// timed work that has come due (Device.StartTimer ticks, alarms, video completions), in wall-clock
// time. An exception thrown by queued work comes out of RunPending/RunFor, as a crash would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    /// <summary>Saved state handed to OnCreate (always null here: nothing is restored).</summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        Q = 29,
        R = 30,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone runs Android 13 (API 33).</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class SystemClock
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        /// <summary>Milliseconds since the process started (the phone booted with the app).</summary>
        public static long ElapsedRealtime() => Clock.ElapsedMilliseconds;

        /// <summary>Same clock as ElapsedRealtime: the phone never sleeps here.</summary>
        public static long UptimeMillis() => Clock.ElapsedMilliseconds;
    }

    /// <summary>A token naming a window (View.WindowToken).</summary>
    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>Posts work to a looper's queue.</summary>
    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        public bool Post(Java.Lang.IRunnable r)
        {
            if (r == null)
                throw new ArgumentNullException(nameof(r));
            _looper.Post(r.Run);
            return true;
        }

        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }
    }

    /// <summary>
    /// A thread's message queue. Only the main looper exists. Its thread is the one that started an
    /// activity (Instrumentation.StartActivitySync), called Forms.Init, or last ran the queue
    /// (RunPending/RunFor); that thread gets a SynchronizationContext posting here, so await
    /// continuations come back to it.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly object _gate = new object();
        private readonly List<Entry> _queue = new List<Entry>();
        private readonly List<Action> _afterRun = new List<Action>();
        private long _sequence;
        private Thread _thread;
        private int _depth;

        private Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>Queues the action to run on the main thread, after what is already queued.</summary>
        public void Post(Action action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            Enqueue(action, SystemClock.UptimeMillis(), immediate: true, token: null);
        }

        /// <summary>
        /// Runs everything queued now, and what that work queues in turn, on the calling thread (which
        /// becomes the main thread). Returns true when anything ran.
        /// </summary>
        public bool RunPending()
        {
            BindToCurrentThread();
            _depth++;
            try
            {
                // Timed work counts when it is due by now; what comes due while this runs waits for
                // the next call, so a timer that keeps re-arming cannot keep this from returning.
                var now = SystemClock.UptimeMillis();
                var ran = false;
                while (true)
                {
                    ran |= Drain(now);
                    RunAfterRun();
                    if (!HasRunnable(now))
                        break;
                }
                return ran;
            }
            finally
            {
                _depth--;
            }
        }

        /// <summary>
        /// Keeps running queued work and timed work as it comes due until the span has passed,
        /// sleeping in small steps while there is nothing to do.
        /// </summary>
        public void RunFor(TimeSpan span)
        {
            var end = SystemClock.UptimeMillis() + (long)Math.Max(0, span.TotalMilliseconds);
            while (true)
            {
                RunPending();
                var now = SystemClock.UptimeMillis();
                if (now >= end)
                    break;
                long wait;
                lock (_gate)
                {
                    wait = Math.Min(end - now, 10);
                    var next = NextDue();
                    if (next.HasValue)
                        wait = Math.Min(wait, Math.Max(0, next.Value - now));
                    if (wait > 0)
                        Monitor.Wait(_gate, TimeSpan.FromMilliseconds(wait));
                }
            }
        }

        /// <summary>True on the main thread.</summary>
        internal bool IsCurrentThread => _thread == Thread.CurrentThread;

        internal bool HasThread => _thread != null;

        /// <summary>Makes the calling thread the main thread and gives it the posting SynchronizationContext.</summary>
        internal void BindToCurrentThread()
        {
            if (_thread != Thread.CurrentThread && _depth > 0)
                throw new InvalidOperationException("The main looper is already running on another thread.");
            _thread = Thread.CurrentThread;
            if (!(SynchronizationContext.Current is LooperSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
        }

        /// <summary>Queues the action to run once the uptime clock reaches the time; token lets it be removed.</summary>
        internal void PostAtTime(Action action, long uptimeMillis, object token = null)
        {
            Enqueue(action, uptimeMillis, immediate: false, token: token);
        }

        internal void PostDelayed(Action action, long delayMillis, object token = null)
        {
            Enqueue(action, SystemClock.UptimeMillis() + Math.Max(0, delayMillis), immediate: false, token: token);
        }

        /// <summary>Removes the queued work posted with this token.</summary>
        internal void RemoveCallbacks(object token)
        {
            if (token == null)
                return;
            lock (_gate)
                _queue.RemoveAll(e => ReferenceEquals(e.Token, token));
        }

        /// <summary>Work run on the main thread after each run of the queue (the Forms platform's page tracking).</summary>
        internal void AddAfterRun(Action action)
        {
            lock (_gate)
                _afterRun.Add(action);
        }

        internal void RemoveAfterRun(Action action)
        {
            lock (_gate)
                _afterRun.Remove(action);
        }

        private void Enqueue(Action action, long due, bool immediate, object token)
        {
            lock (_gate)
            {
                var entry = new Entry(due, _sequence++, immediate, action, token);
                var index = _queue.Count;
                while (index > 0 && Compare(_queue[index - 1], entry) > 0)
                    index--;
                _queue.Insert(index, entry);
                Monitor.PulseAll(_gate);
            }
        }

        private static int Compare(Entry a, Entry b)
        {
            var byDue = a.Due.CompareTo(b.Due);
            return byDue != 0 ? byDue : a.Sequence.CompareTo(b.Sequence);
        }

        private bool Drain(long now)
        {
            var ran = false;
            while (true)
            {
                Entry next = null;
                lock (_gate)
                {
                    for (var i = 0; i < _queue.Count; i++)
                    {
                        if (_queue[i].Immediate || _queue[i].Due <= now)
                        {
                            next = _queue[i];
                            _queue.RemoveAt(i);
                            break;
                        }
                    }
                }
                if (next == null)
                    return ran;
                ran = true;
                next.Action();
            }
        }

        private bool HasRunnable(long now)
        {
            lock (_gate)
                return _queue.Exists(e => e.Immediate || e.Due <= now);
        }

        private long? NextDue()
        {
            if (_queue.Count == 0)
                return null;
            var first = _queue[0].Due;
            foreach (var entry in _queue)
            {
                if (entry.Immediate)
                    return SystemClock.UptimeMillis();
                first = Math.Min(first, entry.Due);
            }
            return first;
        }

        private void RunAfterRun()
        {
            Action[] hooks;
            lock (_gate)
                hooks = _afterRun.ToArray();
            foreach (var hook in hooks)
                hook();
        }

        private sealed class Entry
        {
            public Entry(long due, long sequence, bool immediate, Action action, object token)
            {
                Due = due;
                Sequence = sequence;
                Immediate = immediate;
                Action = action;
                Token = token;
            }

            public long Due { get; }
            public long Sequence { get; }
            public bool Immediate { get; }
            public Action Action { get; }
            public object Token { get; }
        }
    }

    /// <summary>The main thread's SynchronizationContext: posts to the main looper.</summary>
    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper _looper;

        public LooperSynchronizationContext(Looper looper)
        {
            _looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _looper.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_looper.IsCurrentThread)
            {
                d(state);
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                System.Exception error = null;
                _looper.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (System.Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}

// Headless host: the app's UI thread.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The app's UI thread, one thread that runs posted work in order, as a phone's main thread
    /// does; it also tells when the app has gone quiet.
    /// </summary>
    sealed class UiThread : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<(Action Work, bool Quiet)> queue = new BlockingCollection<(Action, bool)>();
        readonly Action<Exception> crashed;
        readonly Thread thread;
        int pending;
        long lastActivity;

        public UiThread(Action<Exception> crashed)
        {
            this.crashed = crashed;
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            Enqueue(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() =>
            {
                d(state);
                return 0;
            });
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public void Enqueue(Action work)
        {
            Add(work, false);
        }

        /// <summary>
        /// Runs the function on the UI thread and waits for its result; exceptions come back to the
        /// caller. Quiet work (the host's own reading of the screen) doesn't count as app activity.
        /// </summary>
        public T Invoke<T>(Func<T> func, bool quiet = false)
        {
            if (IsCurrent)
            {
                return func();
            }
            var done = new TaskCompletionSource<T>();
            Add(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            }, quiet);
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// True when no work is queued or running, no HTTP call is under way and nothing happened
        /// for the given time.
        /// </summary>
        public bool IsIdle(TimeSpan quietFor)
        {
            return Volatile.Read(ref pending) == 0 && HttpTracker.InFlight == 0
                && Stopwatch.GetTimestamp() - Math.Max(Interlocked.Read(ref lastActivity), HttpTracker.LastActivity) >= quietFor.TotalSeconds * Stopwatch.Frequency;
        }

        /// <summary>
        /// Waits until the app is idle (see IsIdle) or the limit has passed; false on the limit.
        /// </summary>
        public bool WaitIdle(TimeSpan quietFor, TimeSpan limit)
        {
            var until = DateTime.UtcNow + limit;
            while (!IsIdle(quietFor))
            {
                if (DateTime.UtcNow > until)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }

        void Add(Action work, bool quiet)
        {
            Interlocked.Increment(ref pending);
            if (!quiet)
            {
                Touch();
            }
            try
            {
                queue.Add((work, quiet));
            }
            catch (InvalidOperationException)
            {
                // The host has stopped: timers still firing post into a closed queue.
                Interlocked.Decrement(ref pending);
            }
        }

        void Touch()
        {
            Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var item in queue.GetConsumingEnumerable())
            {
                try
                {
                    item.Work();
                }
                catch (Exception ex)
                {
                    crashed(ex);
                }
                finally
                {
                    if (!item.Quiet)
                    {
                        Touch();
                    }
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        public void Dispose()
        {
            queue.CompleteAdding();
            if (!IsCurrent)
            {
                thread.Join(TimeSpan.FromSeconds(5));
            }
        }
    }
}

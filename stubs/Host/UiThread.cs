// Part of the stand-in for the Android host: the one UI thread, with a SynchronizationContext so
// that `await` in the app comes back to it, and a wait until the app is idle.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Math.Host
{
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object, bool)> _queue = new BlockingCollection<(SendOrPostCallback, object, bool)>();
        readonly Thread _thread;
        int _operations;
        int _queued;
        volatile bool _busy;
        long _lastWork = Environment.TickCount64;

        public UiThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsOnThread => Thread.CurrentThread == _thread;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state, isWork) in _queue.GetConsumingEnumerable())
            {
                _busy = isWork;
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
                finally
                {
                    if (isWork)
                    {
                        _lastWork = Environment.TickCount64;
                        Interlocked.Decrement(ref _queued);
                        _busy = false;
                    }
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _queued);
            _queue.Add((d, state, true));
        }

        /// <summary>
        /// The animation ticks, which don't keep the app from being idle.
        /// </summary>
        public void PostTick(Action tick) => _queue.Add((_ => tick(), null, false));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsOnThread)
                d(state);
            else
                Invoke(() => d(state));
        }

        /// <summary>
        /// async void methods (commands among them) count as work until they end.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public T Invoke<T>(Func<T> func)
        {
            if (IsOnThread) return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null) throw error;
            return result;
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>
        /// Waits until nothing is queued, no async work is running (or it waits for the user), and
        /// the thread has been quiet for a moment; at most timeoutMs.
        /// </summary>
        public void WaitIdle(Func<bool> waitingForUser, int timeoutMs = 20000)
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < timeoutMs)
            {
                if (Volatile.Read(ref _queued) == 0 && !_busy && Environment.TickCount64 - _lastWork > 50
                    && (Volatile.Read(ref _operations) <= 0 || waitingForUser()))
                    return;
                Thread.Sleep(5);
            }
        }
    }
}

// Part of the stand-in for the Android host: the one UI thread, with a SynchronizationContext so
// that `await` in the app comes back to it, and a wait until the app is idle.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Math.Host
{
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _thread;
        int _operations;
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
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                _busy = true;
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
                    _lastWork = Environment.TickCount64;
                    _busy = false;
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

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
                if (_queue.Count == 0 && !_busy && Environment.TickCount64 - _lastWork > 50
                    && (Volatile.Read(ref _operations) <= 0 || waitingForUser()))
                    return;
                Thread.Sleep(5);
            }
        }
    }
}

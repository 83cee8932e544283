// Stands in for the Android UI thread: one thread that runs queued work in order, with its own SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace JalvaVio.App.Host.Headless
{
    public sealed class MainThread
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly List<Exception> _errors = new List<Exception>();
        readonly Thread _thread;

        public MainThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "Main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public void Post(Action action) => _queue.Add(action);

        public int Pending => _queue.Count;

        // Exceptions of queued work (an async void handler, a timer) are kept; TakeErrors hands them on.
        public Exception[] TakeErrors()
        {
            lock (_errors)
            {
                var errors = _errors.ToArray();
                _errors.Clear();
                return errors;
            }
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    // Unlike the Android UI thread, where an unhandled exception ends the app,
                    // this loop logs it, keeps it and goes on with the next queued item.
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Unhandled on the main thread: " + e);
                    lock (_errors)
                        _errors.Add(e);
                }
            }
        }

        sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            readonly MainThread _owner;

            public MainThreadSynchronizationContext(MainThread owner) => _owner = owner;

            public override void Post(SendOrPostCallback d, object state) => _owner.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_owner.IsCurrent)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    _owner.Post(() =>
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
}

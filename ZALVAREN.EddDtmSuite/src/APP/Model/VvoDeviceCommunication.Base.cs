using System;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The device jobs of the connected device. One job talks to the device at a time: each
    /// takes a CommunicationToken, which waits for the job before it and gives the new job its
    /// own cancellation.
    /// </summary>
    public partial class VvoDeviceCommunication
    {
        public enum WriteDateTimeSelection
        {
            Date,
            Time,
            DateTime,
            Both
        }

        private IVvoCommunication vvoStack;
        private CancellationTokenSource cancelActivity = new CancellationTokenSource();
        private readonly SemaphoreSlim waitForActivity = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The stack all jobs talk through.
        /// </summary>
        public IVvoCommunication VvoStack => vvoStack;

        /// <summary>
        /// Address of the device behind its Bluetooth device; empty for the Bluetooth device
        /// itself.
        /// </summary>
        public byte[] Subaddress { get; set; } = new byte[0];

        public Action<ProgressInformation> OnProgress { get; set; }

        public VvoDeviceCommunication Initialize(IVvoCommunication stack)
        {
            vvoStack = stack;
            return this;
        }

        /// <summary>
        /// Cancels the job that runs now.
        /// </summary>
        public void CancelActivity()
        {
            cancelActivity?.Cancel();
        }

        /// <summary>
        /// Held while one job talks to the device. Taking it waits until the job before has
        /// ended, then replaces the cancellation source, so a job cancelled before does not
        /// cancel this one.
        /// </summary>
        public sealed class CommunicationToken : IDisposable
        {
            private static int _waitingTasks;
            private readonly SemaphoreSlim _activity;
            private bool _disposed;

            /// <summary>
            /// Jobs waiting for their turn; background polling pauses while there are any.
            /// </summary>
            public static int WaitingTasks => _waitingTasks;

            public string Name { get; }

            public CommunicationToken(ref CancellationTokenSource cancelActivity, SemaphoreSlim activity, string name = "")
            {
                Name = name;
                _activity = activity;
                Interlocked.Increment(ref _waitingTasks);
                try
                {
                    _activity.Wait();
                }
                finally
                {
                    Interlocked.Decrement(ref _waitingTasks);
                }
                cancelActivity = new CancellationTokenSource();
            }

            public static void ResetCounter()
            {
                Interlocked.Exchange(ref _waitingTasks, 0);
            }

            public void Dispose()
            {
                if (_disposed)
                    return;
                _disposed = true;
                _activity.Release();
            }
        }
    }
}

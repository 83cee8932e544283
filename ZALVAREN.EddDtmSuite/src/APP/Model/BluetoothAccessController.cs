using System;
using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Controller für den Zugriff auf den Bluetooth-Adapter.
    /// Dieser ist aufgrund eines Anwedefehlers in den Bluetooth-Libraries immer nur für einen einzigen Zugriff nutzbar.
    /// Diese Klasse stellt sicher, dass es immer nur für emnen einzigen laufenden Kommunikations-Vorgang genutzt wird.
    /// Natürlich sollte dieser Vorgang auch immer abortbar sein, falls notwendig.
    /// </summary>
    public class BluetoothAccessController : IDisposable
    {
        private System.Threading.EventWaitHandle activitySignal;
        private object lockObject;
        private bool isActive;
        private BluetoothActivity activeActivity = null;

        public BluetoothAccessController()
        {
            //ausgeschaltet am Beginn
            activitySignal = new System.Threading.AutoResetEvent(false);
            lockObject = new object();
            IsActive = false;
        }

        public string ActiveActivityName
        {
            get
            {
                if( activeActivity == null) return null;
                return activeActivity.Label;
            }
        }

        /// <summary>
        /// Returns false after timeout milliseconds without a completion signal; other callers stay
        /// blocked on the lock meanwhile.
        /// </summary>
        internal bool WaitForAccess(BluetoothActivity activity, int timeout)
        {
            bool result = false;
            lock (lockObject) //es darf nur ein Prozess gleichzeitig sein.
            {
                // activeActivity is never reset to null, so only the very first call takes this
                // branch; later calls pass through the signal left set by the finished activity.
                if( activeActivity == null) //keine Aktivität vorhanden
                {
                    IsActive = true;
                    activeActivity = activity;

                    //gegen den Signalling Handle wird der Code vom Bluetooth-Task signalisierd!!
                    activeActivity.SinalCompletion =()=> { IsActive = false; activitySignal.Set(); };
                    result = true;
                }
                else  //es gibt eine Activität
                {
                    //warten, bis andere aktivität aktivität freigibt.
                    if (activitySignal.WaitOne(timeout))
                    {
                        // aktivität vorhanden, erstmal locken
                        IsActive = true;
                        // Detach the previous activity's callback so a late completion from it
                        // cannot set the signal again or clear IsActive for the new activity.
                        activeActivity.SinalCompletion = null;  //nur ein Signal
                        activeActivity = activity;

                        //gegen den Signalling Handle wird der Code vom Bluetooth-Task signalisierd!!
                        activeActivity.SinalCompletion = () => { IsActive = false; activitySignal.Set(); };
                        result = true;
                    }
                    else
                    {
                        // hoffnungslos, Timeout ohne Aktivität. Bluetooth hängt oder steckt fest.
                        result = false;
                    }
                }
            }
            return result;
        }


        public bool IsActive
        { 
            get { return isActive; }
            private set { isActive = value; }
        }

        public bool CheckIfNewActivityIsAllowed()
        {
            bool result = true;
            // Allowed when nothing has run yet, the last activity has completed, or its
            // cancellation was requested.
            if( activeActivity != null && IsActive)
            {
                result = activeActivity.CancelSource.IsCancellationRequested;
            }
            return result;
        }

        internal void CancelActiveOperation()
        { 
            // Only requests cancellation; access is released once the activity calls its
            // completion callback.
            if (activeActivity != null) 
                activeActivity.CancelSource.Cancel();
        }

        public void Dispose()
        {
            try
            {
                activitySignal.Dispose();
            }
            catch
            { }
        }

    }
}

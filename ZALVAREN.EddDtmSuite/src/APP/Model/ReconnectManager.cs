/*
 * Runs a blocking, one-at-a-time reconnect of a single Bluetooth device. Reconnect loops
 * connecting to ActiveBtDeviceAddress, then checks and authenticates the device through the
 * DoDeviceCheckAndAuthentication delegate. After an authentication failure it can ask the UI for a
 * new PIN through NewBlePinUiRequest. The running flag, the cancellation source and the two
 * auto-reset events are changed under a lock on the instance. Cancel, OnSleep and OnResume can be
 * called from other threads while Reconnect runs; Cancel and OnSleep cancel the source and signal
 * the events so a pending PIN wait ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP.Model {
    /// <summary>
    /// Manage the reconnect to a blreooth device when lost.
    /// </summary>
    public class ReconnectManager {
        public enum ReconnectResult { ok, failed, cancelled }

        public enum DeviceCheckResult { ok, wrongDevice, failedAuthentication, communicationProblems }

        /// <summary>
        /// Cancel source to stop reconnects
        /// </summary>
        private CancellationTokenSource cancel;

        /// <summary>
        /// Wait time returned by the last device check; it is passed to the PIN prompt.
        /// </summary>
        private long authenticationWaitTime;

        /// <summary>
        /// Reconnect manager is running
        /// </summary>
        private bool ReconnectRunning { get; set; }

        /// <summary>
        /// Reconnect requested
        /// </summary>
        private bool ReconnectRequested { get; set; }

        /// <summary>
        /// Must be set before Reconnect or Cancel, since both use it without a null check.
        /// </summary>
        public IBluetoothAdapter BluetoothAdapter { get; set; }

        /// <summary>
        /// Connection Data (BD-Address) of the to be reconnected device.
        /// </summary>
        public BtAddress ActiveBtDeviceAddress { get; set; }

        /// <summary>
        /// Delay in ms to set the connection. This time is waited after a device advertised (seen)
        /// and before trying the connection. It gives the device time to listen to the connection call.
        /// 
        /// There might be problems to connect to a device immediately after BLE-Advertising.
        /// </summary>
        public int WaitTimeForNewConnection { get; set; }

        /// <summary>
        /// Call a function in the Sensor-Gui-Model to check the device (serialnumber, devicetype) and do the
        /// authentication of the connection.
        /// </summary>
        public Func<CancellationToken, string, (DeviceCheckResult, long)> DoDeviceCheckAndAuthentication { get; set; }

        public int ReconnectIteration { get; set; }
        public DeviceCheckResult LastDeviceCheckResult {
            get; private set;
        }

        /// <summary>
        /// Receives a callback that delivers the entered PIN and the last authentication wait time;
        /// returning false means no prompt was shown, and the reconnect is then cancelled.
        /// </summary>
        public Func<Action<string>, long, bool> NewBlePinUiRequest { get; set; }

        /// <summary>
        /// Default delay is 1000 ms.
        /// </summary>
        public ReconnectManager() {
            WaitTimeForNewConnection = 1000;
        }

        private AutoResetEvent waitForDevice = new AutoResetEvent(false);

        /// <summary>
        /// Signaled by the PIN callback, Cancel or OnSleep; it starts unsignaled and is reset at
        /// each Reconnect start.
        /// </summary>
        private AutoResetEvent waitForPin = new AutoResetEvent(false);

        public ReconnectResult Reconnect() {
            LastDeviceCheckResult = DeviceCheckResult.ok;

            bool alreadyRunning;
            // Only one reconnect runs at a time: a second caller gets failed at once instead of
            // waiting. Resetting the events drops signals left over from an earlier Cancel or
            // OnSleep.
            lock (this) {
                alreadyRunning = ReconnectRunning;
                if (!alreadyRunning) {
                    ReconnectRunning = true;
                    cancel = new CancellationTokenSource();
                    waitForDevice.Reset();
                    waitForPin.Reset();
                }
            }

            if (alreadyRunning) {
                return ReconnectResult.failed;
            }

            var result = ReconnectResult.failed;

            // An already connected device only needs the check and authentication, so the connect
            // loop is skipped.
            if (BluetoothAdapter.IsConnected()) {
                result = DoAuthentication(null);
                goto End;
            }

            ReconnectRequested = CheckIfRequested();

            while (ReconnectRequested) {                
                ReconnectRequested = CheckIfRequested();

                if (ReconnectRequested) {
                    // The 100 ms pause throttles retries when Connect fails; the loop blocks the
                    // calling thread throughout.
                    Task.Delay(100).Wait(); 

                    if (ActiveBtDeviceAddress != null) {

                        var ncRes = BluetoothAdapter.Connect(ActiveBtDeviceAddress, true);
                        if (ncRes) {
                            // After a successful connect the device gets 500 ms before the check
                            // and authentication run.
                            Task.Delay(500).Wait();
                            result = DoAuthentication(null);
                            // The PIN prompt is offered only when authentication itself failed,
                            // nothing has cancelled, and a UI hook is set.
                            if (result == ReconnectResult.failed && !cancel.IsCancellationRequested && LastDeviceCheckResult == DeviceCheckResult.failedAuthentication && NewBlePinUiRequest != null) {

                                string newPin = null;

                                do {
                                    // The callback may run on another thread; it stores the PIN
                                    // before signaling so the waiting loop reads the new value.
                                    if (NewBlePinUiRequest((string p) => {
                                        newPin = p;
                                        waitForPin.Set();
                                    }, authenticationWaitTime)) {

                                        // The wait is 600 × 1000 ms, so a prompt unanswered for 10
                                        // minutes cancels the reconnect and the result becomes
                                        // cancelled.
                                        if (!waitForPin.WaitOne(600 * 1000)) { //10min
                                            cancel.Cancel();
                                            break;
                                        }

                                        // A wake caused by Cancel or OnSleep shows up here as a
                                        // cancelled token.
                                        if (cancel.IsCancellationRequested) {
                                            break;
                                        }
                                        // A null or empty PIN counts as the user aborting.
                                        if (string.IsNullOrEmpty(newPin)) {
                                            cancel.Cancel();
                                            break;
                                        }

                                        result = DoAuthentication(newPin);
                                    } else {
                                        cancel.Cancel();
                                    }
                                } while (!cancel.IsCancellationRequested && result == ReconnectResult.failed && BluetoothAdapter.IsConnected() && LastDeviceCheckResult == DeviceCheckResult.failedAuthentication);
                            }

                            // A failed check has cleared the address, so this usually ends the
                            // loop; after a successful authentication the adapter is connected,
                            // which ends it too.
                            ReconnectRequested = CheckIfRequested();
                        } else {
                            ReconnectRequested = CheckIfRequested();
                        }
                    }
                }
            }
        // Any cancellation, including a PIN timeout or an empty PIN, overrides the result reached
        // so far.
        End:
            if (cancel.IsCancellationRequested)
                result = ReconnectResult.cancelled;

            lock (this) {
                // With the source cleared, a later Cancel or OnSleep skips cancelling it.
                cancel = null;
                ReconnectRunning = false;
            }

            return result;
        }

        private ReconnectResult DoAuthentication(string pin) {
            var result = ReconnectResult.failed;

            if (DoDeviceCheckAndAuthentication != null) {
                // Uses cancel.Token, so this may only run inside Reconnect while the source
                // exists.
                var (checkResult, waitTime) = DoDeviceCheckAndAuthentication(cancel.Token, pin);
                authenticationWaitTime = waitTime;
                if (checkResult == DeviceCheckResult.ok) {
                    result = ReconnectResult.ok;
                }  else if (checkResult == DeviceCheckResult.failedAuthentication) {
                    // Clearing the address stops further connect attempts, because
                    // CheckIfRequested then returns false.
                    ActiveBtDeviceAddress = null;
                    result = ReconnectResult.failed;
                } else if (checkResult == DeviceCheckResult.wrongDevice) {
                    ActiveBtDeviceAddress = null;
                    result = ReconnectResult.failed;
                } else {
                    result = ReconnectResult.failed;
                }
                LastDeviceCheckResult = checkResult;
            }

            return result;
        }

        /// <summary>
        /// Called when a device is seen by the bluetooth device
        /// (see RebootToVvo and ChangeFromBleToEcm in MainModel)
        /// </summary>
        /// <param name="d">Device</param>
        /// <param name="name"></param>
        /// <param name="advertising"></param>
        private void OnDeviceDiscovered(string d, string name, IList<byte[]> advertising) {
            // The event is set when the advertising data reports BluetoothConnectable true. It is
            // also set when parsing throws, since connectable then stays false.
            if (ActiveBtDeviceAddress != null && d == ActiveBtDeviceAddress.DeviceId) {

                var connectable = false;
                try {
                    var mgmt = new AdvertisingInformationManagement(advertising);
                    connectable = !mgmt.BluetoothConnectable;
                } catch (Exception) {

                }
      
                if (!connectable) {
                    waitForDevice.Set();
                }
            }
        }


        /// <summary>
        /// If a reconnect is pending, cancel it.
        /// </summary>
        public void Cancel() {

            // The disconnect runs before the lock, so a connection still in progress is dropped as
            // well.
            if (BluetoothAdapter.IsConnected() || BluetoothAdapter.IsConnectInProgress()) {
                BluetoothAdapter.Disconnect("TryReconnect Cancel");
            }

            lock (this) {
                // A null address ends the Reconnect loop, and setting waitForPin releases a
                // pending PIN wait.
                ActiveBtDeviceAddress = null;
                waitForPin.Set();
                waitForDevice.Set();
                if (cancel != null)
                    cancel.Cancel();
            }

        }

        /// <summary>
        /// Unlike Cancel, this keeps the address and the connection and only stops the current wait
        /// and attempt.
        /// </summary>
        public void OnSleep() {
            lock (this) {
                waitForDevice.Set();
                waitForPin.Set();
                if (cancel != null)
                    cancel.Cancel();
            }
        }

        public void OnResume()
        {
            lock (this)
            {
                // Replaces a source cancelled by OnSleep, so later checks see an uncancelled one.
                cancel = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Check if reconnect was requested
        /// </summary>
        /// <returns></returns>
        private bool CheckIfRequested() {

            // Reconnect continues only while nothing has cancelled, an address is set and the
            // adapter is not yet connected.
            if (cancel != null && cancel.IsCancellationRequested) {
                return false;
            }

            if (ActiveBtDeviceAddress == null) {
                return false;
            }

            if (BluetoothAdapter.IsConnected()) {
                return false;
            }

            return true;
        }

    }
}

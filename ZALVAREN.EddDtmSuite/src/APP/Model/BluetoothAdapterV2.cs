/*
 * Wraps a Bluetooth LE adapter to scan for named devices, keep one manager object per distinct
 * device name, connect to one of them and pass request bytes through its Vvo channel. Discovery
 * events from the adapter fill a lock-guarded device list. Connect and
 * ReadDeviceInformationFromService look devices up in that list by identifier, so a scan must come
 * before them. ConnectToDevice repeats connect requests until the device is connected, time runs
 * out or the token is cancelled, then discovers services and can open the Vvo channel; only when
 * Vvo opens does it store the device as connectedDevice. Communicate, the encryption members and
 * the information reads all go through connectedDevice, which Disconnect and Initialize clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Robotics.Mobile.Core.Bluetooth.LE;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Base for one unit of Bluetooth work, carrying a cancellation source, a label and an optional
    /// completion callback.
    /// </summary>
    public class BluetoothActivity
    {
        public Action SinalCompletion { get; set; }
        public System.Threading.CancellationTokenSource CancelSource { get; set; }
        /// <summary>
        /// Does nothing when SinalCompletion is null, so an activity with no listener can still be
        /// completed.
        /// </summary>
        public virtual void Complete()
        {
            if (SinalCompletion != null)
            {
                SinalCompletion();
            }
        }
        public string Label { get; set; }
    }
    public class ScanActivity : BluetoothActivity
    {
        public Action FinishedCallback { get; set; }
        public Action UpateCallback { get; set; }
        public VvoGatewayDevice Parent { get; set; }
        /// <summary>
        /// Raises the base completion signal first and then FinishedCallback, so a SinalCompletion
        /// listener always runs before the finish callback.
        /// </summary>
        public override void Complete()
        {
            base.Complete();
            if (FinishedCallback != null) FinishedCallback();
        }
    }
    public class ParameterActivity : BluetoothActivity
    {
    }
}
//===========================================================================
// BluetoothAdapterV2.cs
//
// The bluetooth adapter connects to a bluetooth device
//
//===========================================================================
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class BluetoothAdapterV2 : IBluetoothAdapter
    {
        /// <summary>
        /// Guards devices, which OnDeviceDiscovered writes from adapter event callbacks while
        /// Devices and ClearScanList read or clear it.
        /// </summary>
        private readonly object _lockObject = new object();
        private IAdapter adapter;
        /// <summary>
        /// Target of Communicate and the encryption and information members; only ConnectToDevice
        /// sets it, after Vvo opens, and Disconnect and Initialize clear it.
        /// </summary>
        private BleDeviceManager connectedDevice;
        private IAppEventLogger logger;
        private List<BleDeviceManager> devices { get; set; }
        public int ConnectTimeout { get; set; }
        public bool IsAndroid { get; set; }
        /// <summary>
        /// Copies the list under the lock, so callers can enumerate the result while discovery
        /// keeps adding devices.
        /// </summary>
        public BleDeviceManager[] Devices
        {
            get
            {
                lock (_lockObject)
                {
                    return devices.ToArray();
                }
            }
        }

        /// <summary>
        /// Each Vvo connection asks this delegate when it checks a response, so a later change
        /// takes effect; when it is null every response counts as complete.
        /// </summary>
        public Func<byte[], bool> CheckIfCommunicationIsComplete { get; set; }
        public Action<bool> ConnectionStateChanged { get; set; }
        /// <summary>
        /// Needs both an available radio and the Bluetooth permissions reported by the info
        /// service; false when there is no adapter.
        /// </summary>
        public bool IsBluetoothAvailable
        {
            get
            {
                if (adapter != null)
                {
                    return adapter.IsBluetoothAvailable && Ioc.Current.GetInstance<IInfoService>().HasBluetoothPermissions;
                }
                return false;
            }
        }
        /// <summary>
        /// Passed inverted as the third argument of StartScanningForDevices; DoScan clears it after
        /// a scan and ClearScanList sets it again.
        /// </summary>
        private bool isFirstScan = true;
        public bool IsVvoEncryptionAvailable
        {
            get
            {
                if (connectedDevice != null && connectedDevice.VvoConnection != null)
                {
                    return connectedDevice.VvoConnection.IsVvoEncryptionAvailable;
                }
                return false;
            }
        }
        internal void SelectVvoCharacteristic(BluetoothVvoDeviceConnection.VvoCharacteristicsSelector selector)
        {
            if (connectedDevice != null && connectedDevice.VvoConnection != null)
            {
                connectedDevice.VvoConnection.SelectVvoCharacteristics(selector);
            }
        }
        public BluetoothVvoDeviceConnection.VvoCharacteristicsSelector SelectedVvoCharacteristic
        {
            get
            {
                if (connectedDevice != null && connectedDevice.VvoConnection != null)
                {
                    return connectedDevice.VvoConnection.SelectedVvoCharacteristic;
                }
                // With no Vvo connection this reports BleEncryption as a default value.
                return BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.BleEncryption;
            }
        }
        public bool SwitchToBleEncryption()
        {
            if (connectedDevice != null && connectedDevice.VvoConnection != null)
            {
                return connectedDevice.SwitchToBleEncryption();
            }
            return false;
        }
        public bool AutoConnect { get; set; }

        private readonly int defaultScanTime = 10000;
        /// <summary>
        /// Keeps DoScan blocked until the adapter raises ScanTimeoutElapsed.
        /// </summary>
        private ManualResetEvent scanWait = new ManualResetEvent(false);

        public event Action<string, string, int, IList<byte[]>> DeviceDiscovered;
        /// <summary>
        /// -1 selects the 10000 ms default; any other value passes through unchanged, and the call
        /// blocks until the scan ends.
        /// </summary>
        public void Scan(CancellationToken cancel, int scanTime = -1)
        {
            if (scanTime == -1) scanTime = defaultScanTime;
            DoScan(cancel, scanTime);
        }

        public void Initialize()
        {
            connectedDevice = null;
        }
        public bool Connect(BtAddress address, bool enableVvo = false)
        {
            // The fresh token is never cancelled, so only ConnectTimeout or the device itself ends
            // the attempt.
            return Connect(address, new CancellationTokenSource().Token, enableVvo);
        }
        public bool Connect(BtAddress address, CancellationToken cancel, bool enableVvo, bool vvoEncryptionAllowed = true)
        {
            // Only devices found by an earlier scan can be connected; an unknown address returns
            // false without any connect attempt.
            var toConnect = Devices.FirstOrDefault(d => d.Device.Identifier == address.DeviceId);
            if (toConnect == null) return false;
            toConnect.VvoEncryptionAllowed = vvoEncryptionAllowed;
            ConnectToDevice(toConnect, cancel, enableVvo);
            // Returns the device's IsConnected after the attempt rather than the value
            // ConnectToDevice returned.
            return toConnect.IsConnected;
        }
        private bool ConnectToDevice(BleDeviceManager device, CancellationToken cancel, bool enableVvo)
        {
            // Lets a cancellation or a state change wake the retry loop at once instead of waiting
            // out the full ConnectTimeout.
            AutoResetEvent wait = new AutoResetEvent(false);
            cancel.Register(() =>
            {
                device.DisconnectRequest();
                wait.Set();
            });
            // Replaces any handler set on this device before, and passes each state change on to
            // this adapter's ConnectionStateChanged.
            device.ConnectionStateChanged = dev =>
            {
                wait.Set();
                ConnectionStateChanged?.Invoke(dev.IsConnected);
            };
            // With the default 10000 ms, a first wait that times out uses the whole budget, so the
            // loop usually sends one request unless a state change wakes it early.
            DateTime endTime = DateTime.UtcNow.AddMilliseconds(ConnectTimeout);
            do
            {
                logger.Log($"ConnectRequest {device.Address} {device.Name} {device.ConnectionStateInfo}", "BluetoothAdapterV2");
                device.ConnectRequest();
                wait.WaitOne(ConnectTimeout);
            } while (device.ConnectionRequested && !device.IsConnected && endTime > DateTime.UtcNow && !cancel.IsCancellationRequested);
            logger.Log($"Connect Result {device.IsConnected} {device.Name} Cancel:{cancel.IsCancellationRequested}", "BluetoothAdapterV2");
            // Both failure and a cancellation that arrives after connecting end in a disconnect
            // request, so no half-open link is kept.
            if (!device.IsConnected || cancel.IsCancellationRequested)
            {
                device.DisconnectRequest();
                return false;
            }
            // Service discovery runs first because the Vvo channel is opened on the discovered
            // services. Without enableVvo the device stays connected but connectedDevice is not
            // set, so Communicate still returns NoConnection.
            var result = device.DiscoverServices();
            if (result && enableVvo && device.IsConnected)
            {
                result = device.EnableVvo();
                if (result)
                {
                    // Forwards to the adapter-level delegate at call time rather than capturing
                    // its current value.
                    device.VvoConnection.CheckIfCommunicationIsComplete = bytes =>
                    {
                        if (CheckIfCommunicationIsComplete != null)
                            return CheckIfCommunicationIsComplete(bytes);
                        return true;
                    };
                    connectedDevice = device;
                }
                else
                {
                    logger.Log($"Open Vvo Channel failed", "BluetoothAdapterV2");
                }
            }
            // Covers both failed service discovery and a failed Vvo opening, and disconnects in
            // either case.
            if (!result)
            {
                device.DisconnectRequest();
                return false;
            }
            return device.IsConnected;
        }
        public bool ReadDeviceInformation()
        {
            if (connectedDevice == null) return false;
            return connectedDevice.ReadDeviceInformation();
        }
        public BluetoothDeviceInformation ReadDeviceInformationFromService(BtAddress address, CancellationToken cancel)
        {
            logger.Log("ReadDeviceInformationFromService", "BluetoothAdapterV2");
            var device = Devices.FirstOrDefault(d => d.Device.Identifier == address.DeviceId);
            if (device == null) return null;
            // Connects without Vvo, so connectedDevice is left as it was; this method does not
            // disconnect after reading.
            var result = ConnectToDevice(device, cancel, false);
            if (result)
            {
                device.ReadDeviceInformation();
                return device.DeviceInformation;
            }
            return null;
        }
        public void RemoveBonding(BtAddress address)
        {
            // Does nothing on other platforms. Errors from the bonding calls are logged and not
            // thrown.
            if (IsAndroid)
            {
                logger.Log("RemoveBinding " + address.DeviceId, "BluetoothAdapterV2");
                var device = Devices.FirstOrDefault(d => d.Device.Identifier == address.DeviceId);
                if (device == null) return;
                try
                {
                    if (device.Device.IsBonded)
                    {
                        device.RemoveBonding();
                    }
                }
                catch (Exception ex)
                {
                    logger.Log("RemoveBinding error " + ex.Message, "BluetoothAdapterV2");
                }
            }
        }
        public void ClearCache(BleDeviceManager dev)
        {
            dev.ClearCache();
        }
        public bool IsScanning()
        {
            return adapter.IsScanning;
        }
        public bool Disconnect(string reason = "")
        {
            logger.Log("Disconnect Reason:" + reason, "BluetoothAdapterV2");
            // Sends a disconnect to every connected device in the list, not only connectedDevice,
            // and always returns true.
            foreach (var device in Devices)
            {
                if (device.IsConnected)
                {
                    device.DisconnectRequest();
                }
            }
            connectedDevice = null;
            return true;
        }
        public bool IsConnected()
        {
            if (connectedDevice != null)
                return connectedDevice.IsConnected;
            return false;
        }
        public CommunicationExecutionResultState Communicate(byte[] requestBytes, out byte[] responseBytes)
        {
            responseBytes = null;
            // Missing connection, device, Vvo channel or services all return NoConnection before
            // the request itself is checked.
            if (connectedDevice == null)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            if (connectedDevice.Device == null)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            if (connectedDevice.VvoConnection == null)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            if (connectedDevice.Device.Services == null)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            if (requestBytes == null)
            {
                // A null request throws ArgumentNullException and an empty one throws
                // ArgumentOutOfRangeException; a device that is no longer connected is only
                // checked after these.
                throw new ArgumentNullException("No Request Data");
            }
            if (requestBytes.Length == 0)
            {
                throw new ArgumentOutOfRangeException("No Request Data");
            }
            if (!connectedDevice.IsConnected)
            {
                return CommunicationExecutionResultState.NoConnection;
            }
            var result = CommunicationExecutionResultState.NoOrIncompleteResponse;
            result = connectedDevice.VvoConnection.Communicate(requestBytes, out responseBytes);
            return result;
        }

        public BluetoothDeviceInformation GetDeviceInformation()
        {
            if (connectedDevice == null) return null;
            if (connectedDevice.VvoConnection == null) return null;
            return connectedDevice.VvoConnection.GetDeviceInformation();
        }

        public bool IsConnectInProgress()
        {
            if (connectedDevice == null) return false;
            return connectedDevice.ConnectionRequested;
        }
        /// <summary>
        /// Sets ConnectTimeout to 10000 ms and subscribes to discovery here, so devices are
        /// collected from every scan started on this adapter.
        /// </summary>
        public BluetoothAdapterV2(IAdapter adapter)
        {
            this.adapter = adapter;
            this.adapter.Initialize();
            devices = new List<BleDeviceManager>();
            ConnectTimeout = 10000;
            this.adapter.DeviceDiscovered += OnDeviceDiscovered;
            logger = Ioc.Current.GetInstance<IAppEventLogger>();
        }
        public bool DisConnect(BleDeviceManager deviceToDisconnect)
        {
            // Matches by identifier, so a different manager object for the same device still finds
            // the listed one.
            var toDisconnect = Devices.FirstOrDefault(d => d.Device.Identifier == deviceToDisconnect.Device.Identifier);
            if (toDisconnect == null) return false;
            toDisconnect.DisconnectRequest();
            return true;
        }

        public void DoScan(CancellationToken cancel, int scanTime)
        {
            // Only one scan may run at a time.
            if (adapter.IsScanning)
            {
                throw new InvalidOperationException("Nested calls for scan are not allowed");
            }
            // Subscribes to the timeout only for this scan and removes the handler once the wait
            // ends.
            adapter.ScanTimeoutElapsed += ScanTimeoutElapsed;
            // Reset before starting, so a signal left over from an earlier scan does not release
            // the wait at once.
            scanWait.Reset();
            adapter.StartScanningForDevices(scanTime, cancel, !isFirstScan);
            scanWait.WaitOne();
            isFirstScan = false;
            adapter.ScanTimeoutElapsed -= ScanTimeoutElapsed;
        }

        private void ScanTimeoutElapsed(object sender, EventArgs e)
        {
            scanWait.Set();
        }

        /// <summary>
        /// Keeps the first manager for each accepted name and raises DeviceDiscovered outside the
        /// lock for every accepted advertisement, repeats included.
        /// </summary>
        private void OnDeviceDiscovered(object sender, DeviceDiscoveredEventArgs e)
        {
            string name = BleDeviceManager.GetBleDeviceName(e.Device);
            if (CheckForVvoDevice(name))
            {
                lock (_lockObject)
                {
                    // Deduplicates by name, not identifier: of two devices with the same name,
                    // only the first seen gets a manager.
                    if (devices.Find(d => d.Name == name) == null)
                    {
                        var newDevice = new BleDeviceManager(e.Device, adapter) { IsAndroid = IsAndroid };
                        devices.Add(newDevice);
                    }
                }
                DeviceDiscovered?.Invoke(e.Device.Identifier, name, e.Device.Rssi,
                                         e.Device.HasAdvertisingInformation ? e.Device.AdvertisingInformation : null);
            }
        }

        /// <summary>
        /// Accepts any name that is not null, empty or whitespace: "  " gives false, "X1" gives
        /// true.
        /// </summary>
        public static bool CheckForVvoDevice(string s)
        {
            if (s == null) return false;
            s = s.Trim();
            if (String.IsNullOrWhiteSpace(s)) return false;
            return true;
        }

        public bool StartVvoEncryption(DeviceDataModel deviceModel, byte[] hashTemp, CancellationToken cancel)
        {
            if (connectedDevice == null || connectedDevice.VvoConnection == null) return false;
            var result = connectedDevice.VvoConnection.StartVvoEncryption(deviceModel, hashTemp, cancel);
            // A failed start disconnects every device and clears connectedDevice.
            if (!result) Disconnect("StartVvoEncryption failed");
            return result;
        }
        /// <summary>
        /// Releases each manager before emptying the list, and sets isFirstScan so the next scan
        /// passes false as its third argument.
        /// </summary>
        public void ClearScanList()
        {
            lock (_lockObject)
            {
                foreach (var device in devices)
                {
                    device.Release();
                }
                devices.Clear();
                isFirstScan = true;
            }
        }
    }
}

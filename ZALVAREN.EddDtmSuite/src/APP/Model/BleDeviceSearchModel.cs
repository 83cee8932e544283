using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Logging;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class BleDeviceSearchModel
    {
        private bool scanEnabled;
        private IBluetoothAdapter bluetoothAdapter;
        private BluetoothAccessController bluetoothAccessController;

        private List<ScannedVvoDevice> foundDevices;
        private bool isReleased;
        private bool isBluetoothAvailable;
        private string[] enumMeasurementValueText;
        private IKeyRingStorage keyRingStorage;

        private System.Text.RegularExpressions.Regex _manufacturerIdRegex;

        /// <summary>
        /// Gets list of scanned VVO Devices. List contains found devices to be connected and already connected devices
        /// </summary>
        public static List<VvoDevice> VvoDeviceList 
        {
            get
            {
                return _vvoDeviceList;
            }
        }

        /// <summary>
        /// Sets static variable to initialize so dynamic parameter sets are used in simulation mode or not
        /// </summary>
        /// <param name="isSimulationMode">Dynamic Parameters are generated instead of communication</param>
        public static void Initialize(bool isSimulationMode)
        {
            // The device list is static and shared by all instances; switching between simulation
            // and real mode clears it so entries from the two modes never mix.
            if( _vvoDeviceList == null )
            {
                _vvoDeviceList = new List<VvoDevice>();
                _isSimulationData = isSimulationMode ;
            }
            else
            {
                if( isSimulationMode != _isSimulationData )
                {
                    _vvoDeviceList.Clear();
                }
                _isSimulationData = isSimulationMode;
            }
        }


        /// <summary>
        /// Event Function to be called if device scan itself is finished
        /// </summary>
        public System.Action<bool> UpateCallback {get;set;} = null;
        
        private const int initialScanCycleTime = 3000;
        private const int standardScanCycleTime = 5000;
        private int scanCycleTime = 3000;

        private int scanTimeoutSeconds = 300;
        private int unreachableTimeoutSeconds = 30;

        private const int maxTime4OldAdvertisingDevices = 30;
        private Dictionary<string, DateTime> oldAdvertisingDeviceWaitTime;

        private bool _initialScan = true;
        private bool _processOldDevices = false;
        private DateTime initialScanStartTime;

        // used to cancel scan operations
        private CancellationTokenSource cancel;
        // used to cancel single scan requests
        private CancellationTokenSource cancelScanRequest = null;
        // used to cancel connect request when scanning for bluetooth devices
        private CancellationTokenSource cancelConnect = null;

        private bool isScanning;

        /// <summary>
        /// Event Function to be called for unknown error messages
        /// </summary>
        public System.Action<string, string> OnErrorMessage { get; set; } = null;

        /// <summary>
        /// Event Function to be called if bluetooth is not activated or device doesn't support bluetooth
        /// </summary>
        public System.Action OnBluetoothNotAvailable { get; set; } = null;

        // used for access control to bluetoot device management
        private object _foundDevicesLockObject = new object();

        private Dictionary<string, AdvertisingEncryptionData> encryptionDataCache = null;

        private bool isDeviceIdentEnabled { get; set; }

        /// <summary>
        /// Gets or Sets if Device Identification via BLE connection is allowed.
        /// This value is set to false when the DTM is shutdown or switched to other mode.
        /// </summary>
        public bool IsDeviceIdentEnabled
        {
            get
            {
                return isDeviceIdentEnabled;
            }
            set
            {
                // Only a change to false cancels running operations; setting the same value again
                // has no effect.
                bool changed = (value != isDeviceIdentEnabled);
                isDeviceIdentEnabled = value;
                if (!value && changed)
                {
                    // current active operations have to stop
                    cancelConnect?.Cancel();
                    cancelScanRequest?.Cancel();
                }
            }
        }

        /// <summary>
        /// Encryption data for advertising devices
        /// </summary>
        internal class AdvertisingEncryptionData
        {
            /// <summary>
            /// serial number of device
            /// </summary>
            public string Serialnumber { get; set; }
            /// <summary>
            /// AESKey from device
            /// </summary>
            public byte[] AesKey { get; set; }
            /// <summary>
            /// initial counter from device scan
            /// </summary>
            public long InitialCounter { get; set; }
            /// <summary>
            /// Time when initial counter was read
            /// </summary>
            public DateTime InitialCounterTime { get; set; }
            /// <summary>
            /// actual counter used to decode advertising message encryption
            /// </summary>
            public long ActualCounter { get; set; }
            /// <summary>
            /// current state of encryption data
            /// </summary>
            public AdvertisingEncryptionDataStates State { get; set; }
            /// <summary>
            /// true if update key fails due to wrong pin or missing pin
            /// </summary>
            public bool Block { get; set; }

            /// <summary>
            /// Gets or sets time when next attempt should be initiated in case of missing pin or of connection problems.
            /// </summary>
            public DateTime NextCheck { get; set; } = DateTime.UtcNow.AddSeconds(15);

        }

        /// <summary>
        /// Possible values of AdvertisingEncryptionDataStates
        /// </summary>
        public enum AdvertisingEncryptionDataStates
        {
            /// <summary>
            /// initial state
            /// </summary>
            undefined,
            /// <summary>
            /// encoded messages could be decoded successfuly
            /// </summary>
            keyValid,
            /// <summary>
            /// encoded messages couldn't be decoded
            /// </summary>
            keyInvalid,
            /// <summary>
            /// externally stored key successfully set in device
            /// </summary>
            newKeyCreated
        }

        /// <summary>
        /// Update encryption data of device
        /// </summary>
        /// <param name="snr">serial number of device</param>
        /// <param name="aesKey">AESKey from device</param>
        /// <param name="counter">initial counter from device</param>
        public void UpdateAdvertisingEncryptionData(string snr, byte[] aesKey, long counter)
        {
            // Locks the cache itself, the same object EvalDynamicValues locks, so key updates from
            // an authentication callback and decoding from the scan loop do not interleave.
            lock (encryptionDataCache)
            {
                if (encryptionDataCache.ContainsKey(snr))
                {
                    // Replacing the key also resets both counters to the new value, so the replay
                    // guard starts fresh for the new key; an existing Block flag is left as it is.
                    AdvertisingEncryptionData addData = encryptionDataCache[snr];
                    addData.AesKey = aesKey;
                    addData.State = AdvertisingEncryptionDataStates.newKeyCreated;
                    addData.InitialCounter = counter;
                    addData.ActualCounter = counter;
                    addData.InitialCounterTime= DateTime.UtcNow;
                }
                else
                {
                    // ActualCounter is left at its default 0 here, so only InitialCounter
                    // constrains the first accepted frame.
                    encryptionDataCache.Add(snr, new AdvertisingEncryptionData()
                    {
                        Serialnumber = snr,
                        AesKey = aesKey,
                        State = AdvertisingEncryptionDataStates.newKeyCreated,
                        InitialCounter = counter,
                        InitialCounterTime= DateTime.UtcNow
                    }) ;
                }
            }
        }

        /// <summary>
        /// Gets flag if Bluetooth is available on device
        /// </summary>
        public bool IsBluetoothAvailable
        {
            get
            {
                return bluetoothAdapter.IsBluetoothAvailable;
            }
        }

        /// <summary>
        /// gets flag if scan process is running
        /// </summary>
        public bool IsScanRunning
        {
            get
            {
                return bluetoothAccessController.IsActive;
            }
        }

        /// <summary>
        /// gets or sets function to create DeviceIdentification object. This method is initialized by DTMService.
        /// </summary>
        public Func<string, DeviceIdentification> CreateDeviceIdentificationFactory { get; set; }

        /// <summary>
        /// BleDeviceSearchModel Constructor
        /// </summary>
        /// <param name="bluetoothAdapter">Objct witch provides Bluetooth Communication </param>
        /// <param name="bluetoothAccessController">Bluetooth stack specific Access controller</param>
        public BleDeviceSearchModel(IBluetoothAdapter bluetoothAdapter, BluetoothAccessController bluetoothAccessController)
        {
            _logger = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IAppEventLogger>();
            _branchConfiguration = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;
            _manufacturerIdRegex = _branchConfiguration.ManufacturerId.ToRegex();
            _logger.Log($"ManufacturerId: {_manufacturerIdRegex}", "BleDeviceSearchModel");

            if (encryptionDataCache == null)
            {
                encryptionDataCache = new Dictionary<string, AdvertisingEncryptionData>();
            }

            if (TextManager.Dictionary != null)
            {
                enumMeasurementValueText = new string[] { TextManager.Dictionary.Text("AuthorA_sId_160504_140722"), // "Dry"
                                  TextManager.Dictionary.Text("AuthorA_sId_160504_140715"), // "Wet"
                                  TextManager.Dictionary.Text("AuthorB_sId_190213_152925"),  // Solid
                                  TextManager.Dictionary.Text("AuthorB_sId_190213_153156"),  // Liquids
                                  TextManager.Dictionary.Text("AuthorB_sId_190213_153021"),  // Powder
                                  " " // None
                                };
            }
            oldAdvertisingDeviceWaitTime = new Dictionary<string, DateTime>();
            this.keyRingStorage = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IKeyRingStorage>();
            this.bluetoothAccessController = bluetoothAccessController;

            if (_vvoDeviceList == null) _vvoDeviceList = new List<VvoDevice>();
            if (bluetoothAdapter == null) throw new ArgumentException("Bluetooth Adapter reference is null");

            if (hartUnits == null)
            {
                hartUnits = new UnitList(UnitList.Table.HartV1);
                // unit could be changed by a DTM with the parameter "Value Pressure Unit" from mBar to mH2O.
                hartUnits.SetUserDefinedUnit(243, "mH2O");

                paUnits = new UnitList(UnitList.Table.PaV1);
                // unit could be changed by a DTM with the parameter "Value Pressure Unit" from mBar to mH2O.
                paUnits.SetUserDefinedUnit(32771, "mH2O");
            }

            foundDevices = new List<ScannedVvoDevice>();

            this.bluetoothAdapter = bluetoothAdapter;

            // Events are counted even while scanning is disabled; only enabled, filter-passing
            // events update the found list.
            this.bluetoothAdapter.DeviceDiscovered += (d, name, rssi, advertisingInfo) =>
            {
                TotalNumberOfAdvertizingEvents += 1;
                if (scanEnabled && CheckDeviceFilter(name))
                {
                    lock (_foundDevicesLockObject)
                    {
                        // Devices are matched by advertised name here, but later by Bluetooth
                        // address, so two devices with the same name share one entry within a
                        // cycle.
                        ScannedVvoDevice existing = foundDevices.FirstOrDefault(device => device.Serialnumber == name);
                        if (existing == null)
                        {
                            // The advertising info is copied to an array so later changes to the
                            // adapter's collection do not affect the stored entry.
                            foundDevices.Add(new ScannedVvoDevice(advertisingInfo == null ? null : advertisingInfo.ToArray(), name, new BtAddress(d)) { Rssi = rssi });
                        }
                        else
                        {
                            // An event without advertising data keeps the data from an earlier
                            // event for the same device.
                            if (advertisingInfo != null)
                            {
                                existing.AdvertisingInfo = advertisingInfo.ToArray();
                            }
                            existing.Rssi = rssi;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Gets or sets Filter criteria to be used when scanning. Devices with a numeric name are only processed if the name equals this number. The creteria is ignored if empty.
        /// </summary>
        public string DeviceFilter { get; set; }

        /// <summary>
        /// Event function to be called if scanning process is finished
        /// </summary>
        public System.Action FinishedCallback { get; private set; } = null;

        /// <summary>
        /// Counter ot advertising events since last scan reset
        /// Used for performance analysis
        /// </summary>
        public int TotalNumberOfAdvertizingEvents { get; private set; } = 0;

        /// <summary>
        /// Starts scan process as long as provided flag stays true.
        /// ScannedVvoDevice list gets cleared after StartScan is called.
        /// The entery exist or grow up according to the scanned devices in the area.
        /// After an found device becomes out of range, items stays in the list. UpdateCallback is called always
        /// when the list is up to date.
        /// The Property "DeviceAccessible" specifies if the device is able to be used.
        /// </summary>
        /// <param name="deviceListupdateCallback">Mandatory Event Method witch will be call after every 5 seconds</param>
        /// <param name="finishedCallback">Event function to be called if scanning process is finished</param>
        public bool StartScan(Action<bool> deviceListupdateCallback, System.Action finishedCallback = null)
        {
            if (deviceListupdateCallback == null) throw new ArgumentException("deviceListupdateCallback reference is null");

            if (isReleased)
            {
                _logger.Log("StartScan in state released", "BleDeviceSearchModel");
                return false;
            }
            UpateCallback = deviceListupdateCallback;
            this.FinishedCallback = finishedCallback;

            // A busy Bluetooth controller blocks the scan except on tablets, where scanning starts
            // anyway.
            if (!bluetoothAccessController.CheckIfNewActivityIsAllowed())
            {
                if (Xamarin.Forms.Device.Idiom != Xamarin.Forms.TargetIdiom.Tablet)
                {
                    return false;
                }
            }


            // return if scan already has started to update parameters only
            if (isScanning) return true;

            lock (_foundDevicesLockObject)
            {
                foundDevices.Clear();
            }

            // start scanning thread
            Task.Factory.StartNew(DoScan);

            return true;
        }

        /// <summary>
        /// Clears the list of found devices and restarts with an initial scan.
        /// This should only be done after special actions like connect and authentication.
        /// </summary>
        public void ResetScan()
        {
            // Cancelling and clearing under the device list lock keeps the scan loop from adding
            // devices between the clear and the restart of the initial scan.
            lock (_vvoDeviceListLockObject)
            {
                cancel?.Cancel();
                _vvoDeviceList.Clear();

                bluetoothAdapter.ClearScanList();
                _initialScan = true;
                _processOldDevices = false;
            }
        }

        /// <summary>
        /// Reset Time Stamps of all VVO Devices after a BLE Connection Timeout.
        /// </summary>
        public void ResetTimeStamps()
        {
            DateTime now = DateTime.Now;
            lock (_vvoDeviceListLockObject)
            {
                foreach (VvoDevice dev in _vvoDeviceList)
                {
                    if (dev.ScanFlag)
                    {
                        dev.LastScanTime = now;
                    }
                }
            }
        }

        /// <summary>
        /// Update Tag value of found device
        /// </summary>
        /// <param name="serialNumber">Serialnumber, identifies device</param>
        /// <param name="btAddress">Bluetooth Address, identifies device</param>
        /// <param name="tag">Tag of found device</param>
        public void UpdateTag(string serialNumber, string btAddress, string tag)
        {
            lock (_vvoDeviceListLockObject)
            {
                foreach (var device in _vvoDeviceList)
                {
                    if ((device.SerialNumber == serialNumber) && (device.BluetoothAddress.DeviceId == btAddress))
                    {
                        device.DeviceTag = tag;
                    }
                }
            }
        }

        /// <summary>
        /// Gets List of Found Devices
        /// </summary>
        /// <returns>List of Found Devices</returns>
        public IEnumerable<VvoDevice> GetVvoDevices()
        {
            VvoDevice[] devices;

            lock (_vvoDeviceListLockObject)
            {
                devices = _vvoDeviceList.ToArray();
            }

            return (devices);
        }

        private bool CheckDeviceFilter(string name)
        {
            // An empty name or an empty filter lets every device through.
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(DeviceFilter))
            {
                return true;
            }

            // Non-numeric names always pass; numeric names must equal the filter, and a
            // non-numeric filter compares against 0.
            if (int.TryParse(name, out int nameNumber))
            {
                int.TryParse(DeviceFilter, out int filterNumber);
                return nameNumber == filterNumber;
            }

            return true;
        }

        /// <summary>
        /// Set isReleased flag to true. After becoming released scan process will not be started anymore.
        /// </summary>
        public void Release()
        {
            if (cancel != null)
                cancel.Cancel();

            isReleased = true;
        }

        /// <summary>
        /// Stops current scan process
        /// </summary>
        public void StopScan()
        {
            if (cancel != null)
                cancel.Cancel();

            scanEnabled = false;

            // just to be sure all current bluetooth device discovery processes stop
            cancelScanRequest?.Cancel();
            cancelConnect?.Cancel();
        }

        private IAppEventLogger _logger;
        private BranchConfiguration _branchConfiguration;

        private static List<VvoDevice> _vvoDeviceList = null;
        private static bool _isSimulationData = false;
        private static object _vvoDeviceListLockObject = new object();

        private void DoScan( )
        {
            isScanning = true;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            cancel = new CancellationTokenSource();

            if (bluetoothAdapter.IsBluetoothAvailable == false)
            {
                Task.Run(() =>
                {
                    OnBluetoothNotAvailable?.Invoke();
                });
                isScanning = false;
                isBluetoothAvailable = false;
                return;
            }
            else
            {
                isBluetoothAvailable = true;
            }

            if (cancel.IsCancellationRequested)
            {
                isScanning = false;
                return;
            }

            if( _initialScan )
            {
                initialScanStartTime = DateTime.UtcNow;
            }

            bool wasAutoConnetionEnabled = bluetoothAdapter.AutoConnect;

            try
            {
                // Loops only while the initial scan is running; once _initialScan turns false the
                // method ends after the current cycle and the caller must start a new scan.
                do // just in case if one cycle is accidentally quite short like e.g. 500ms
                {

                    // Cancels any scan still running from a previous request and gives the adapter
                    // 200 ms to stop before a new one is started.
                    if (bluetoothAdapter.IsScanning())
                    {
                        cancelScanRequest?.Cancel();
                        Task.Delay(200).Wait();
                    }

                    if (!bluetoothAdapter.IsBluetoothAvailable && isBluetoothAvailable)
                    {
                        Task.Run(() =>
                        {
                            OnBluetoothNotAvailable?.Invoke();
                        });
                    }
                    isBluetoothAvailable = bluetoothAdapter.IsBluetoothAvailable;

                    // Losing Bluetooth mid-loop throws so that the outer catch logs it and the
                    // finally block releases the access controller and reports completion.
                    if (!isBluetoothAvailable)
                    {
                        isBluetoothAvailable = false;
                        Task.Delay(100).Wait();

                        _logger.Log("Bluetooth is not available", "BleDeviceSearchModel");
                        throw new Exception("Bluetooth is not available.");
                    }

                    cancelScanRequest = new CancellationTokenSource();
                    lock (_foundDevicesLockObject)
                    {
                        // The found list is cleared per cycle, so it always reflects only what
                        // advertised during the last scan window.
                        foundDevices.Clear();
                    }

                    try
                    {
                        scanEnabled = true;
                        bluetoothAdapter.Scan(cancelScanRequest.Token, scanCycleTime);
                    }
                    catch (Exception ex)
                    {
                        _logger.Log("scan error:" + ex.Message, "BleDeviceSearchModel", ex);
                        OnErrorMessage?.Invoke("Error during Scan", ex.Message);
                        throw;
                    }
                    cancelScanRequest.Cancel();
                    // Only the first cycle uses the shorter 3000 ms window; every later cycle uses
                    // 5000 ms, including after a ResetScan.
                    scanCycleTime = standardScanCycleTime;

                    _logger.Log($" {foundDevices.Count} advertising devices found", "BleDeviceSearchModel");

                    int numberOfAdvertisingDevices = 0;
                    VvoDevice existing = null;

                    if (!cancel.IsCancellationRequested && !isReleased)
                    {

                        List<ScannedVvoDevice> OldAdvertisingDevices = new List<ScannedVvoDevice>();
                        foreach (ScannedVvoDevice foundDevice in foundDevices)
                        {
                            lock (_vvoDeviceListLockObject)
                            {
                                existing = _vvoDeviceList.FirstOrDefault(d => d.BluetoothAddress.DeviceId == foundDevice.BluetoothAddress.DeviceId);
                            }

                            // Devices without advertising data use the older format and need a
                            // connection to be identified.
                            if (foundDevice.AdvertisingInfo == null)
                            {
                                // probably an old device, but we have seen it before
                                if (existing != null)
                                {
                                    UpdateTimeStamps(existing);
                                }
                                else
                                {
                                    if (!OldAdvertisingDevices.Any(d => d.Serialnumber == foundDevice.Serialnumber))
                                    {
                                        OldAdvertisingDevices.Add(foundDevice);
                                    }
                                }
                            }
                            else
                            {
                                numberOfAdvertisingDevices++;
                                // new advertising format
                                ProcessNewAdvertisingDevice(existing, foundDevice);
                            }
                        }

                        if (OldAdvertisingDevices.Count > 0) _logger.Log($"{OldAdvertisingDevices.Count} old advertising format found", "BleDeviceSearchModel");

                        // In the FullLabeler environment old-format devices are never connected
                        // to.
                        if( _branchConfiguration.EnvironmentType == EnvironmentType.FullLabeler )
                        {
                            // Don't connect to old mplici devices which causes timeouts without background advertising
                            OldAdvertisingDevices.Clear();
                        }

                        // Identification by connection is attempted only within 30 seconds of this
                        // point; devices reached later in the list are skipped until the next
                        // cycle.
                        DateTime deviceIdentificationDeadline = DateTime.UtcNow.AddSeconds(maxTime4OldAdvertisingDevices);

                        if (String.IsNullOrEmpty(DeviceDataModel.FeatureScanFilter))
                        {
                            // newly connected devices with old advertising format are creating a gateway device with one entry
                            if (_processOldDevices)
                            {
                                foreach (ScannedVvoDevice foundDevice in OldAdvertisingDevices)
                                {
                                    if (cancel.IsCancellationRequested)
                                    {
                                        break;
                                    }

                                    cancelConnect = new CancellationTokenSource();

                                    lock (_vvoDeviceListLockObject)
                                    {
                                        existing = _vvoDeviceList.Where(d => d.BluetoothAddress.DeviceId == foundDevice.BluetoothAddress.DeviceId).FirstOrDefault();
                                    }
                                    if (existing != null)
                                    {
                                        UpdateTimeStamps(existing);
                                        existing.Rssi = foundDevice.Rssi;
                                    }
                                    else
                                    {
                                        if (deviceIdentificationDeadline < DateTime.UtcNow)
                                        {
                                            continue;
                                        }

                                        // Check BLE Device Idetification is Enabled
                                        if (IsDeviceIdentEnabled)
                                        {
                                            // Check if device fails already last attempt with this serial number
                                            if (oldAdvertisingDeviceWaitTime.ContainsKey(foundDevice.Serialnumber))
                                            {
                                                // wait for next scan on failure
                                                if (oldAdvertisingDeviceWaitTime[foundDevice.Serialnumber] > DateTime.UtcNow)
                                                {
                                                    // skip creating device card
                                                    continue;
                                                }
                                            }

                                            // read device identification via
                                            if (!ReadBleDeviceIdentFromService(foundDevice))
                                            {
                                                // creation of devicecard failed. (disconnect, auth service connection failed)
                                                if (oldAdvertisingDeviceWaitTime.ContainsKey(foundDevice.Serialnumber))
                                                {
                                                    // wait for next 60 secs scan on failure
                                                    oldAdvertisingDeviceWaitTime[foundDevice.Serialnumber] = DateTime.UtcNow.AddSeconds(60);
                                                }
                                                else
                                                {
                                                    // wait for next 60s scan on failure
                                                    oldAdvertisingDeviceWaitTime.Add(foundDevice.Serialnumber, DateTime.UtcNow.AddSeconds(60));
                                                }
                                            }
                                        }

                                    }
                                }
                            }

                            // The initial scan is ended after 15 seconds, or immediately if only
                            // old-format devices were seen, so old devices get processed instead
                            // of waiting indefinitely.
                            if (_initialScan && OldAdvertisingDevices.Count > 0)
                            {
                                // Don't wait endless for the old devices to be reachable. Continue with scan after 15s maximum. Also do this, if no old devices
                                // are reachable.
                                if (DateTime.UtcNow > initialScanStartTime.AddSeconds(15) || numberOfAdvertisingDevices == 0)
                                {
                                    _initialScan = false;
                                }
                            }
                            // skip old devices during initial scan 
                            _processOldDevices = !_initialScan;

                        }

                        // Update Time Stamps from devices in list
                        foreach (ScannedVvoDevice foundDevice in foundDevices)
                        {
                            lock (_vvoDeviceListLockObject)
                            {
                                existing = _vvoDeviceList.FirstOrDefault(d => d.BluetoothAddress.DeviceId == foundDevice.BluetoothAddress.DeviceId);
                            }

                            if (existing != null)
                            {
                                UpdateTimeStamps(existing);
                            }
                        }


                        lock (_vvoDeviceListLockObject)
                        {
                            String connectedUUID = null;

                            if (DeviceDataModel.DeviceModel != null)
                            {
                                connectedUUID = DeviceDataModel.DeviceModel.ConnectedBluetoothDevice?.DeviceId;
                            }

                            List<VvoDevice> cleanupDevices = new List<VvoDevice>();
                            foreach (VvoDevice dev in _vvoDeviceList)
                            {
                                DateTime now = DateTime.Now;

                                // After 30 seconds without being seen, a device is kept but shown
                                // with the minimum RSSI.
                                if (((now.Subtract(dev.LastScanTime).TotalSeconds) > unreachableTimeoutSeconds) &&
                                    !foundDevices.Any(d => d.BluetoothAddress.DeviceId == dev.BluetoothAddress.DeviceId))
                                {
                                    // we haven't found the device, so we say it has a very low rssi
                                    // we will look gray in the app, but we don't remove it
                                    dev.Rssi = int.MinValue;
                                }

                                // After 300 seconds without being seen, a device is removed,
                                // except the one the device model is currently connected to.
                                if (((now.Subtract(dev.LastScanTime).TotalSeconds) > scanTimeoutSeconds) &&
                                    dev.BluetoothAddress.DeviceId != connectedUUID)
                                {
                                    cleanupDevices.Add(dev);
                                }
                            }

                            foreach (var d in cleanupDevices)
                            {
                                _vvoDeviceList.Remove(d);
                            }

                            if (_vvoDeviceList.Count > 0)
                            {
                                // This per-device elapsed time is computed but not used.
                                long ms = stopwatch.ElapsedMilliseconds / _vvoDeviceList.Count;
                            }
                        }

                        UpateCallback?.Invoke(true);

                        // do only for pa tool
                        if (Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration.BranchId == 0)
                        {
                            UpdateAdvertisingKeys();
                        }
                    }

                } while( _initialScan && !cancel.IsCancellationRequested && !isReleased );
            }
            catch (Exception ex)
            {
                _logger.Log("Scanning Exception", "BleDeviceSearchModel", ex);
            }
            finally
            {
                cancelScanRequest?.Cancel();
                cancelConnect?.Cancel();

                // The access controller is released on every exit path, including failures, so
                // other Bluetooth activities can start.
                bluetoothAccessController.CancelActiveOperation();

                isScanning = false;

                // A released model gets no finished notification, since its owner has already let
                // it go.
                if (!isReleased)
                {
                    this.FinishedCallback?.Invoke();
                }
            }
        }

        /// <summary>
        /// Do key data check und update advertising keys
        /// Only active when Device Ident is enabled
        /// Scan is stopped during check to reconnect
        /// </summary>
        private void UpdateAdvertisingKeys()
        {
            // Key renewal requires an active scan, real hardware and permission to connect; any of
            // these missing skips the whole pass.
            if (cancel.IsCancellationRequested || DeviceDataModel.IsSimulation || !IsDeviceIdentEnabled)
            {
                return;
            }

            cancelConnect = new CancellationTokenSource();

            foreach (var encryptionData in encryptionDataCache.Values)
            {
                // Only entries with an invalid key, not blocked, and past their NextCheck time are
                // candidates; the break at the end limits the work to the first such entry per
                // scan cycle.
                if (encryptionData != null && encryptionData.State == AdvertisingEncryptionDataStates.keyInvalid && keyRingStorage != null &&
                    !encryptionData.Block && encryptionData.NextCheck < DateTime.UtcNow)
                {
                    // Looked up without taking the device list lock, unlike the other reads of
                    // this list.
                    VvoDevice device = _vvoDeviceList.FirstOrDefault(d => d.SerialNumber == encryptionData.Serialnumber);

                    ZALVAREN.APP.ServiceInterface.BluetoothAuthentication group = keyRingStorage.ReadBluetoothAuthentication(encryptionData.Serialnumber);

                    if (group != null && device != null)
                    {
                        if (IsDeviceIdentEnabled && device.DeviceAccessible)
                        {
                            _logger.Log($"adven UpdateAdvertisingKeys {encryptionData.Serialnumber} ", "BleDeviceSearchModel");

                            // device has been added, do authentication as if this is an support device connection
                            DeviceDataModel.PrepareForBleCommunication(keyRingStorage, null,
                                ((snr, address, tag) => UpdateTag(snr, address, tag)),
                                ((snr, aesKey, counter) => UpdateAdvertisingEncryptionData(snr, aesKey, counter)));

                            // NOTE !!! This is the only point where status data to part name should be initialized for BLE because
                            //          via DeviceIdentification service part name and device status are mixed up.
                            DeviceDataModel.DeviceModel.VvoCommunication.Subaddress = new byte[0];

                            DeviceDataModel.DeviceModel.LoadParameterDefinitionsForDeviceType(null, null);
                            DeviceDataModel.DtmId = device.DtmId;

                            bool isConnected = false;
                            try
                            {
                                // Connection errors are swallowed and treated like a failed
                                // connect, which schedules a retry 30 seconds later.
                                isConnected = bluetoothAdapter.Connect(device.BluetoothAddress, cancelConnect.Token, true, true);
                            }
                            catch (Exception)
                            { }

                            if (isConnected)
                            {
                                if (!cancelConnect.IsCancellationRequested)
                                {
                                    if (DeviceDataModel.DeviceModel.AuthenticateReadWaitTime(out long waitTime, out bool nextAccessPossible, cancelConnect.Token, out int serviceErrorCode))
                                    {
                                        // Authentication proceeds only when the device reports
                                        // access possible with no wait; otherwise retry is
                                        // postponed by 30 seconds plus the reported wait.
                                        if (nextAccessPossible && waitTime == 0)
                                        {
                                            // A stored PIN that does not parse as an unsigned
                                            // integer blocks the entry permanently, like a missing
                                            // PIN.
                                            if (uint.TryParse(group.Pin, out uint pin))
                                            {
                                                if (!cancelConnect.IsCancellationRequested)
                                                {
                                                    isConnected = DeviceDataModel.DeviceModel.Authenticate(pin, cancelConnect.Token, out AuthenticationResult authenticationResult, out AuthenticationResultReason reason, serviceErrorCode, device.SerialNumber, out bool hasAes);

                                                    if (isConnected && authenticationResult == AuthenticationResult.Success)
                                                    {
                                                        encryptionData.State = AdvertisingEncryptionDataStates.newKeyCreated;
                                                    }
                                                    else
                                                    {
                                                        // problem with authentication
                                                        if (authenticationResult == AuthenticationResult.WrongPin || !hasAes)
                                                        {
                                                            // refresh key fails due to wrong pin or firmware without AES KEY
                                                            encryptionData.Block = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // refresh key fails due to missing pin
                                                encryptionData.Block = true;
                                            }
                                        }
                                        else
                                        {
                                            // refresh key fails because next access is possible only in waitTime
                                            encryptionData.NextCheck = DateTime.UtcNow.AddSeconds(30 + waitTime);
                                            // When the device reports that no further access is
                                            // possible at all, the entry is blocked in addition to
                                            // being postponed.
                                            if (!nextAccessPossible)
                                                encryptionData.Block = true;
                                        }
                                    }
                                }

                                // Disconnect runs after every successful connect, whether or not
                                // authentication was attempted or succeeded.
                                bluetoothAdapter.Disconnect($"UpdateAdvertisingKeys Snr:{encryptionData.Serialnumber}");
                            }
                            else
                            {
                                // refresh key fails due to connection problems
                                encryptionData.NextCheck = DateTime.UtcNow.AddSeconds(30);
                            }
                        }
                    }
                    else
                    {
                        // No stored PIN for a device that is present blocks the entry; if the
                        // device itself is absent nothing changes and it is retried later.
                        if (group == null && device != null)
                        {
                            // refresh key fails because no pin is set at all
                            encryptionData.Block = true;
                        }
                    }

                    // refresh only one key per scan cycle
                    break;
                }
            }
        }

        /// <summary>
        /// Read Device Indentification from DTMBLEService and add VvoDevice to list of found devices with sending updat notification to model.
        /// </summary>
        /// <param name="foundDevice">device with already made discovery and connection parameters</param>
        /// <returns></returns>
        private bool ReadBleDeviceIdentFromService(ScannedVvoDevice foundDevice)
        {
            BluetoothDeviceInformation deviceInformation = null;
            bool result = false;
            try
            {
                // Assumes the adapter is a BluetoothAdapterV2; any failure, including a failed
                // cast, yields no device information and a false result.
                deviceInformation = ((BluetoothAdapterV2)bluetoothAdapter).ReadDeviceInformationFromService(foundDevice.BluetoothAddress, cancelConnect.Token);
            }
            catch (Exception)
            {
            }


            if (deviceInformation != null && !cancel.IsCancellationRequested)
            {

                BleDeviceIdentification deviceIdentification = new BleDeviceIdentification();

                VvoDevice newDevice = deviceIdentification.Identify(cancelConnect.Token, deviceInformation);

                if (newDevice != null)
                {
                    newDevice.BluetoothAddress = foundDevice.BluetoothAddress;
                    newDevice.LastScanTime = DateTime.Now;
                    newDevice.ScanFlag = true;
                    newDevice.Rssi = foundDevice.Rssi;

                    lock (_vvoDeviceListLockObject)
                    {
                        _vvoDeviceList.Add(newDevice);
                    }

                    UpateCallback(false);
                    result = true;
                }
            }
            // Disconnect is called even when reading the information failed, so no half-open
            // connection remains.
            bluetoothAdapter.Disconnect("ReadBleDeviceIdentFromService");

            return result;
        }

        private void ProcessNewAdvertisingDevice(VvoDevice existing, ScannedVvoDevice foundDevice)
        {
            AdvertisingInformationManagement advertisingInfo = null;
            try
            {
                advertisingInfo = new AdvertisingInformationManagement(foundDevice.AdvertisingInfo);
            }
            catch (Exception)
            {
            }


            if (advertisingInfo != null && advertisingInfo.IsAdvertisingInformationComplete)
            {
                if (_initialScan)
                {
                    // stop initial scan after first new advertising device is found
                    _initialScan = false;
                }

                // For gateway sub-devices the numeric serial from the sub-device is used as both
                // serial forms; for single devices the advertised name is the ASCII serial.
                String _DtmId, _serialNumber, _serialNumberAscii;

                if (existing != null)
                {
                    // Update Values for existing devices
                    if (existing.IsConnectable != advertisingInfo.BluetoothConnectable)
                    {
                        existing.IsConnectable = advertisingInfo.BluetoothConnectable;
                    }

                    if (advertisingInfo.DtmIdFromSubDevice != null)
                    {
                        _DtmId = advertisingInfo.DtmIdFromSubDevice.ToString();
                        _serialNumber = advertisingInfo.SerialnumberFromSubDevice.ToString();
                        _serialNumberAscii = _serialNumber;
                    }
                    else
                    {
                        // single adapter, use device values
                        _DtmId = advertisingInfo.DtmIdFromDeviceWithBluetooth.ToString();
                        _serialNumberAscii = foundDevice.Serialnumber;

                        if( advertisingInfo.NumericSerialnumber != null )
                        {
                            _serialNumber = advertisingInfo.NumericSerialnumber.ToString();
                        }
                        else
                        {
                            _serialNumber = foundDevice.Serialnumber;
                        }
                    }

                    // do not interprete ascii serial numbers for external devices
                    existing.SerialNumber = _serialNumber;
                    existing.SerialNumberAscii = _serialNumberAscii;

                    existing.DeviceName = advertisingInfo.DeviceName;
                    existing.DeviceTag = advertisingInfo.DeviceTag;
                    existing.DtmId = _DtmId;

                    existing.UpdateRssi(new RssiMeasurement { Rssi = foundDevice.Rssi, Timestamp = DateTime.Now });
                    UpdateTimeStamps(existing);
                    EvalDynamicValues(existing, advertisingInfo);
                }
                else
                {
                    // Create new Devices
                    List<byte> subAddress = new List<byte>();

                    if (advertisingInfo.DtmIdFromSubDevice != null)
                    {
                        _DtmId = advertisingInfo.DtmIdFromSubDevice.ToString();
                        _serialNumber = advertisingInfo.SerialnumberFromSubDevice.ToString();
                        _serialNumberAscii = _serialNumber;
                        subAddress.Add(0);
                    }
                    else
                    {
                        // single adapter, use device values
                        _DtmId = advertisingInfo.DtmIdFromDeviceWithBluetooth.ToString();
                        _serialNumberAscii = foundDevice.Serialnumber;
                        if (advertisingInfo.NumericSerialnumber != null)
                        {
                            _serialNumber = advertisingInfo.NumericSerialnumber.ToString();
                        }
                        else
                        {
                            _serialNumber = foundDevice.Serialnumber;
                        }
                    }


                    VvoDevice newDevice;

                    // These DTM ids become gateway devices; a five-digit id starting with 7 is
                    // also treated as a gateway.
                    if ( DeviceDataModel.IsPlicsmobile2(_DtmId) || 
                        DeviceDataModel.IsMetV2WithHart(_DtmId) || 
                        (_DtmId.Length == 5 && _DtmId.StartsWith("7"))        // fieldheater uses 5 digits 76xxx
                        )
                    {
                        // do not interprete ascii serial numbers on gateway devices (maybe old advertising format could result in Ascii
                        newDevice = new VvoGatewayDevice(advertisingInfo.DeviceName, _serialNumber, advertisingInfo.DeviceTag, _DtmId) 
                        {   BluetoothDeviceSerialNumber = foundDevice.Serialnumber, IsConnectable = advertisingInfo.BluetoothConnectable, 
                            BluetoothDeviceDtmId = advertisingInfo.DtmIdFromDeviceWithBluetooth.ToString(), SerialNumberAscii = _serialNumberAscii };
                    }
                    else
                    {
                        newDevice = new VvoDevice(advertisingInfo.DeviceName, _serialNumber, advertisingInfo.DeviceTag, _DtmId) 
                        {   BluetoothDeviceSerialNumber = foundDevice.Serialnumber, IsConnectable = advertisingInfo.BluetoothConnectable, 
                            BluetoothDeviceDtmId = advertisingInfo.DtmIdFromDeviceWithBluetooth.ToString(), SerialNumberAscii = _serialNumberAscii };
                    }


                    newDevice.VvoSubaddress = subAddress.ToArray();

                    newDevice.BluetoothAddress = foundDevice.BluetoothAddress;
                    newDevice.Rssi = foundDevice.Rssi;
                    newDevice.LastScanTime = DateTime.Now;
                    newDevice.ScanFlag = true;

                    // The manufacturer id of the sub-device takes precedence over that of the
                    // Bluetooth device when both exist.
                    bool manufacturerIdMatch = advertisingInfo.ManufacturerIdFromSubdevice == null ?
                        _manufacturerIdRegex.Match(advertisingInfo.ManufacturerIdFromDeviceWithBluetooth.ToString()).Success :
                        _manufacturerIdRegex.Match(advertisingInfo.ManufacturerIdFromSubdevice.ToString()).Success;

                    // In the FullLabeler environment a mismatching manufacturer may still be
                    // accepted when name and id match a configured additional device.
                    if( _branchConfiguration.EnvironmentType == EnvironmentType.FullLabeler &&
                        _branchConfiguration.FullLabelerData.AdditionalDevices != null && !manufacturerIdMatch )
                    {
                        manufacturerIdMatch = _branchConfiguration.FullLabelerData.AdditionalDevices.Any(d => d.DeviceName == advertisingInfo.DeviceName &&
                            d.ManufacturerId.Match(advertisingInfo.ManufacturerIdFromSubdevice == null ? advertisingInfo.ManufacturerIdFromDeviceWithBluetooth.ToString() :
                            advertisingInfo.ManufacturerIdFromSubdevice.ToString()));
                    }

                    // ignore device with wrong manufacturer id in branch configuration
                    if (manufacturerIdMatch)
                    {
                        if (!String.IsNullOrEmpty(DeviceDataModel.FeatureScanFilter))
                        {
                            // Supports scanning only these devices with tag containing the filter keyword
                            if( !newDevice.DeviceTag.ToLowerInvariant().Contains(DeviceDataModel.FeatureScanFilter) && !newDevice.SerialNumberAscii.Contains(DeviceDataModel.FeatureScanFilter) )
                            {
                                return;
                            }
                        }

                        EvalDynamicValues(newDevice, advertisingInfo);

                        lock (_vvoDeviceListLockObject)
                        {
                            _vvoDeviceList.Add(newDevice);
                        }

                        _logger.Log($"New Device added Addr:{newDevice.BluetoothAddress} Snr:{newDevice.SerialNumber} Name:{newDevice.DeviceName}", "BleDeviceSearchModel");
                    }
                }
            }
        }

        private void EvalDynamicValues(VvoDevice existing, AdvertisingInformationManagement advertisingInfo)
        {
            byte[] encryptedData = advertisingInfo.EncrypedFloatMeasurementData != null ? advertisingInfo.EncrypedFloatMeasurementData : advertisingInfo.EncrypedEnumMeasurementData;

            bool hasFloatMeasurementData = advertisingInfo.EncrypedFloatMeasurementData != null;
            bool hasEnumMeasurementData = advertisingInfo.EncrypedEnumMeasurementData != null;

            // Fewer than 16 bytes of payload, or a device flagged out of range, clears the exposed
            // values without touching the key cache.
            if (encryptedData != null && encryptedData.Length >= 16 && existing.IsOutOfRange == false)
            {
                bool alreadyAdded = true;

                lock (encryptionDataCache)
                {
                    alreadyAdded = encryptionDataCache.ContainsKey(existing.SerialNumber);
                }

                try
                {
                    // The key ring is read only the first time a serial number is seen; later
                    // passes reuse the cached entry even if it holds no key.
                    if (alreadyAdded == false && keyRingStorage != null)
                    {
                        // check if key for device is already stored in key ring storage
                        byte[] aesKey = keyRingStorage.ReadAdvertisingKey(existing.SerialNumber);
                        long counter = 0;
                        // A stored key of any length other than 16 is treated as absent, and the
                        // counter is then left at 0.
                        if (aesKey != null && aesKey.Length == 16)
                        {
                            counter = keyRingStorage.ReadAdvertisingCounter(existing.SerialNumber);
                        }
                        else
                        {
                            aesKey = null;
                        }

                        lock (encryptionDataCache)
                        {
                            // Checked again under the lock because another thread may have added
                            // the entry between the first check and the key ring reads.
                            if (!encryptionDataCache.ContainsKey(existing.SerialNumber))
                            {
                                encryptionDataCache.Add(existing.SerialNumber, new AdvertisingEncryptionData
                                {
                                    Serialnumber = existing.SerialNumber,
                                    AesKey = aesKey,
                                    InitialCounter = counter,
                                    InitialCounterTime = DateTime.UtcNow
                                });
                            }
                        }
                    }
                }
                catch (Exception)
                { }

                AdvertisingEncryptionData key = null;
                lock (encryptionDataCache)
                {
                    if (encryptionDataCache.ContainsKey(existing.SerialNumber))
                    {
                        key = encryptionDataCache[existing.SerialNumber];
                    }
                }

                if (key != null && key.AesKey != null && key.AesKey.Length == 16)
                {
                    try
                    {
                        // Decrypts only the first 16 bytes (one AES block) with an all-zero IV
                        // supplied as a new 16-byte array; any bytes past 16 are ignored, which is
                        // why shorter payloads are rejected earlier.
                        byte[] bleData = DeviceDataModel.DecodeAes(key.AesKey, new byte[16], encryptedData.Take(16).ToArray());

                        // check encrypted data integrity
                        if (VvoStack.CheckVvoCRC(bleData))
                        {
                            // The first three decrypted bytes form a little-endian 24-bit message
                            // counter, e.g. bytes 0x10, 0x27, 0x00 give 0x10 + 0x27*0x100 = 10000.
                            int hh = 0x00;
                            hh += bleData[0];
                            hh += (bleData[1] * 0x100);
                            hh += (bleData[2] * 0x10000);

                            // do not accept too old values
                            if (hh < (key.InitialCounter - 2) || hh < (key.ActualCounter - 2))
                            {
                                existing.ExposedNamurState = null;
                                existing.ExposedPv = "";
                                return;
                            }

                            // Only counters that pass the age check advance ActualCounter, so a
                            // rejected old frame never lowers the threshold for later frames.
                            key.ActualCounter = hh;

                            uint namurState = bleData[3];

                            // A NAMUR state of 4 clears the measured value but still publishes the
                            // state and marks the key valid below.
                            if (namurState == 4)
                            {
                                existing.ExposedPv = null;
                            }
                            else if (hasFloatMeasurementData)
                            {
                                int process_value_type = bleData[4];
                                int device_type = bleData[7];
                                // Unit code is big-endian over bytes 8 and 9, e.g. 0x00, 0xF3 give
                                // 243, which is the code remapped to "mH2O" in the HART table.
                                int unitCode = bleData[8] * 0x100 + bleData[9];
                                float pvFloat = ByteArray.BytesToFloatVVO2(bleData, 10);
                                int pvDigits = bleData[14];
                                // Digit count is capped at 6 before formatting; larger values from
                                // the device are clamped rather than rejected.
                                if (pvDigits > 6)
                                {
                                    pvDigits = 6;
                                }

                                String unit = "";

                                // Device types 1 and 2 take the PA unit table; every other type
                                // falls back to the HART table.
                                if (device_type == 1 || device_type == 2)
                                {
                                    unit = paUnits.Unit(unitCode);
                                }
                                else
                                {
                                    unit = hartUnits.Unit(unitCode);
                                }

                                existing.ExposedPv = DocumentationUtil.FormattedValue(pvFloat, pvDigits) + unit;

                            }
                            else if (hasEnumMeasurementData)
                            {
                                long pvEnumValue = ByteArray.BytesToLongVVO2(bleData, 4, 4, false);
                                // Only indexes inside the localized text table are shown;
                                // out-of-range enum values leave ExposedPv unchanged from its
                                // previous content.
                                if (pvEnumValue >= 0 && pvEnumValue < enumMeasurementValueText.Length)
                                {
                                    existing.ExposedPv = enumMeasurementValueText[pvEnumValue];
                                }
                            }

                            existing.ExposedNamurState = namurState;

                            key.State = AdvertisingEncryptionDataStates.keyValid;
                            key.Block = false;
                        }
                        else
                        {
                            existing.ExposedNamurState = null;
                            existing.ExposedPv = null;

                            key.State = AdvertisingEncryptionDataStates.keyInvalid;
                        }
                    }
                    catch (Exception)
                    {
                        existing.ExposedNamurState = null;
                        existing.ExposedPv = null;

                        // An exception while decoding resets the state to undefined rather than
                        // keyInvalid, so this device is not picked up for key renewal on that
                        // pass.
                        key.State = AdvertisingEncryptionDataStates.undefined;
                    }
                }
                else
                {
                    existing.ExposedNamurState = null;
                    existing.ExposedPv = null;

                    if (key != null)
                    {
                        // A cache entry without a usable key is marked keyInvalid so that
                        // UpdateAdvertisingKeys can try to provision one from a stored PIN.
                        key.State = AdvertisingEncryptionDataStates.keyInvalid;
                    }
                }
            }
            else
            {
                existing.ExposedNamurState = null;
                existing.ExposedPv = null;
            }
        }

        private void UpdateTimeStamps(VvoDevice existing)
        {
            if( existing.ScanFlag == false )
            {
                // A device not marked by a scan gets its timestamp pushed back by twice the scan
                // timeout, e.g. 600 s, once it is more than 20 s old, so the next cleanup removes
                // it.
                if (DateTime.Now.Subtract(existing.LastScanTime).TotalSeconds > 20)
                {
                    existing.LastScanTime = DateTime.Now.Subtract(new TimeSpan(0, 0, scanTimeoutSeconds * 2));
                }
            }
            else
            {
                existing.LastScanTime = DateTime.Now;
            }
        }

        private static UnitList hartUnits = null;
        private static UnitList paUnits = null;

        internal class ScannedVvoDevice
        {
            public byte[][] AdvertisingInfo { get; set; }

            public String Serialnumber { get; private set; }
            public BtAddress BluetoothAddress { get; private set; }
            public int Rssi { get; set; }

            public ScannedVvoDevice(byte[][] advertisingInfo, String device, BtAddress addr)
            {
                Serialnumber = device;

                AdvertisingInfo = advertisingInfo;

                BluetoothAddress = addr;
            }
        }
    }
}

/*
 * Simulates a Bluetooth adapter over a list of SimuBtDevice entries, so the app can scan, connect
 * and exchange bytes without radio hardware. SimuDevices must be filled, usually through
 * InitializeTestData, before Scan or Connect use it. Scan hands off to the replaceable DoScan
 * delegate, which by default keeps reporting every simulated device through DeviceDiscovered until
 * the scan time runs out or the token is cancelled. Connect stores the matching simulated device
 * in ConnectedDevice, which then drives IsConnected and GetDeviceInformation. Communicate gets its
 * answers only from CommunicationResultCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    public class BluetoothAdapterMock : IBluetoothAdapter
    {
        /// <summary>
        /// Device ids connected with enableVvo. The list is only added to, and Initialize empties
        /// it again.
        /// </summary>
        private List<string> _pairedDevices;

        public Action<bool> ConnectionStateChanged { get; set; }

        public event Action<string, string, int, IList<byte[]>> DeviceDiscovered;
  
        /// <summary>
        /// Pause in milliseconds before each device report when SimulateScanTime is on.
        /// </summary>
        private int _scanDelayTime = 200;

        public SimuBtDevice ConnectedDevice { get; private set; }
        public bool SimulateScanTime { get; set; }
        private bool _readDeviceInformation = false;
       
        /// <summary>
        /// Default scan length in milliseconds, used when Scan gets no positive requested time.
        /// </summary>
        public int ScanTime = 60000;
        private int scanCycleCount = 0;
        /// <summary>
        /// Nothing in this class signals this event, so each WaitOne simply waits out its timeout.
        /// </summary>
        private EventWaitHandle scanWait = new AutoResetEvent(false);

        public Func<byte[], MockCommunicationExecutionResult> CommunicationResultCallback { get; set; }

        public Action<CancellationToken, int> DoScan { get; set; }

        /// <summary>
        /// Receives the address, the enableVvo flag and the device-information flag. Returning
        /// false makes Connect fail after a simulated 500 ms timeout.
        /// </summary>
        public Func<BtAddress, bool, bool, bool> ConnectTestCallback { get; set; } // connect success
  
        public BluetoothAdapterMock()
        {
            Initialize();
        }

        /// <summary>
        /// Resets pairing, restores AutoDoScan as the scan routine, clears the scanning flag and
        /// drops every DeviceDiscovered subscriber. SimuDevices and the current connection are left
        /// as they are.
        /// </summary>
        public void Initialize()
        {
            _pairedDevices = new List<string>();

            DoScan = AutoDoScan;
            IsScanningFlag = false;

            DeviceDiscovered = null;
        }

        public bool IsConnected()
        {
            return ConnectedDevice != null;
        }

        public bool IsConnectInProgress()
        {
            return false;
        }

        public bool IsVvoEncryptionAvailable => false;

        public bool StartVvoEncryption(DeviceDataModel deviceModel, byte[] hashTemp, CancellationToken cancel)
        {
            return true;
        }
        
        public bool IsScanning()
        {
            return IsScanningFlag;
        }

        public bool IsScanningFlag { get; set; }

        /// <summary>
        /// Runs synchronously on the caller's thread. A call while IsScanningFlag is set returns at
        /// once without scanning, and a replacement DoScan has to set and clear the flag itself.
        /// </summary>
        public void Scan(CancellationToken cancel, int requestedScanTime = -1)
        {         
            if (!IsScanningFlag)
            {        
                DoScan(cancel, requestedScanTime);
            }
        }

        public BluetoothVvoDeviceConnection.VvoCharacteristicsSelector SelectedVvoCharacteristic =>
            BluetoothVvoDeviceConnection.VvoCharacteristicsSelector.BleEncryption;

        public List<SimuBtDevice> SimuDevices { get; set; }
        
        /// <summary>
        /// Fills the shared demo data and takes its device list, which later scans and connects
        /// search.
        /// </summary>
        public void InitializeTestData(string name = null)
        {
            DemoDevices.InitializeTestData(name);
            SimuDevices = DemoDevices.SimuDevices;
        }

        public void AutoDoScan(CancellationToken cancel, int requestedScanTime = -1)
        {
            IsScanningFlag = true;
            scanCycleCount++;

            // Example: a requestedScanTime of -1 falls back to ScanTime, so the scan ends 60000 ms
            // from now; a value of 5000 ends it after 5 s.
            var scanToTime = DateTime.Now.AddMilliseconds(requestedScanTime > 0 ? requestedScanTime : ScanTime);

            // Each pass reports every device once. With SimulateScanTime on and three devices, a
            // pass takes about 600 ms, so a 60 s scan repeats roughly 100 times.
            do
            {
                for (int i = 0; i < SimuDevices.Count; i++)
                {
                    if (SimulateScanTime)
                    {
                        scanWait.WaitOne(_scanDelayTime);
                    }

                    // Leaves only the inner loop; the outer condition checks the same token and
                    // ends the scan.
                    if (cancel.IsCancellationRequested)
                    {
                        break;
                    }

                    var dev = SimuDevices[i].BluetoothDevice;

                    if (DeviceDiscovered != null)
                    {
                        // Advertising data is rebuilt before each report. The device id is passed
                        // for both string arguments, with a fixed signal value of -10.
                        SimuDevices[i].CreateAdvertisingInfo();
                        DeviceDiscovered(dev.Address.DeviceId, dev.Address.DeviceId, -10,
                            SimuDevices[i].AdvertisingBytes);
                    }
                }
            } while (!cancel.IsCancellationRequested && DateTime.Now.CompareTo(scanToTime) < 0);

            IsScanningFlag = false;
        }

        /// <summary>
        /// Reports a single device outside a scan, with no advertising data.
        /// </summary>
        public void SendDeviceDiscovered(string device)
        {
            DeviceDiscovered?.Invoke(device, device, -10, null);
        }

        public bool Connect(BtAddress address, CancellationToken cancel, bool enableVvo, bool vvoEncryptionAllowed = true)
        {
            return Connect(address, enableVvo);
        }

        public bool Connect(BtAddress address, bool enableVvo = false)
        {
            // A second Connect without a Disconnect in between is rejected rather than replacing
            // the current device.
            if (ConnectedDevice != null) throw new InvalidOperationException("Illegal try to Connect with already existing connection");

            if (ConnectTestCallback != null)
            {
                if (!ConnectTestCallback(address, enableVvo, _readDeviceInformation))
                {
                    // simulate timeout
                    Task.Delay(500).Wait();
                    return false;
                }
            }

            // An address that matches no simulated device leaves ConnectedDevice null, so Connect
            // reports and returns false. The callback-failure path returns before this point and
            // raises no state change.
            ConnectedDevice = SimuDevices.Where(d => d.BluetoothDevice.Address.IsEqual(address)).FirstOrDefault();

            // Pairing is recorded even when the lookup found no device.
            if (enableVvo)
            {
                if (!_pairedDevices.Contains(address.DeviceId))
                {
                    _pairedDevices.Add(address.DeviceId);
                }
            }

            ConnectionStateChanged?.Invoke(ConnectedDevice != null);

            return ConnectedDevice != null;
        }

        public bool Disconnect(string reason = "")
        {
            bool bRet = (ConnectedDevice != null);
            ConnectedDevice = null;
            // Raised even when nothing was connected; the return value tells whether a connection
            // existed.
            ConnectionStateChanged?.Invoke(false);
            return bRet;
        }    

        public CommunicationExecutionResultState Communicate(byte[] requestBytes, out byte[] responseBytes)
        {
            responseBytes = null;
            // Without a callback, every request gets no response and responseBytes stays null.
            if (CommunicationResultCallback != null)
            {
                // get response from mock data
                MockCommunicationExecutionResult result =  CommunicationResultCallback(requestBytes); 
                responseBytes = result.Bytes;
                return result.State;
            }
            else
            {
                return CommunicationExecutionResultState.NoOrIncompleteResponse;
            }
        }

         
        public BluetoothDeviceInformation GetDeviceInformation()
        {
            if (ConnectedDevice == null)
                return null;
            else
            {

                // By default the Bluetooth module gets a fixed DtmID and takes the simulated
                // module's short name as its serial number.
                BluetoothDeviceInformation info = new BluetoothDeviceInformation()
                {
                    DeviceName = ConnectedDevice.FrontDevice.VvoData["DeviceName"].ToString(),
                    DeviceTag = ConnectedDevice.FrontDevice.DeviceTag,
                    BluetoothModulVersion = "1.0",
                    BluetoothDevice = new DeviceIdentify()
                    {
                        DtmID = "160765",
                        SerialNumber = ConnectedDevice.BluetoothDevice.ShortName
                    },
                    ConnectedDevice = new DeviceIdentify()
                    {
                        DtmID = ConnectedDevice.FrontDevice.DtmId,
                        SerialNumber = ConnectedDevice.FrontDevice.SerialNumber
                    }
                };


                // For these device types the Bluetooth identity is overwritten with the front
                // device's DtmId and serial number, so both identities match.
                if (DeviceDataModel.IsPlicsmobile2(ConnectedDevice.FrontDevice.DtmId) ||
                    DeviceDataModel.IsMetV2(ConnectedDevice.FrontDevice.DtmId))
                {
                    info.BluetoothDevice.DtmID = ConnectedDevice.FrontDevice.DtmId; 
                    info.BluetoothDevice.SerialNumber = ConnectedDevice.FrontDevice.SerialNumber; 
                }


                return info;
            }
        }

        public bool IsBluetoothAvailable => true;

        private void Wait(int scanTime)
        {
            Task.Delay(scanTime).Wait();
        }

        public void ClearScanList()
        {
        }

        public Func<byte[], bool> CheckIfCommunicationIsComplete { get; set; }

        public bool AutoConnect { get; set; }

    }

    /// <summary>
    /// Pairs the state and the response bytes that CommunicationResultCallback returns for one
    /// request. Communicate passes both straight to its caller.
    /// </summary>
    public class MockCommunicationExecutionResult
    {
        public CommunicationExecutionResultState State;
        public byte[] Bytes;
    }
}

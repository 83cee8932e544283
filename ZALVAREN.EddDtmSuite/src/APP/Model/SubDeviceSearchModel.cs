using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP.Model {
    /// <summary>
    /// Specializes the generic device search to subdevices
    /// </summary>
    public class SubDeviceSearchModel {
        /// <summary>
        /// Also used as the lock for every read and change of the tree of devices and sub-devices.
        /// </summary>
        private List<VvoDevice> vvoDeviceList;
        public Func<String, DeviceIdentification> CreateDeviceIdentificationFactory { get;  set; } //For testing, one could use this hook to overwrite the standard function
        public bool IsUsedInParametrization { get; set; }
        private bool scanIsRunning;

        public bool IsScanRunning { get { return scanIsRunning; } }

        private ScanActivity scanActivity;

        public SubDeviceSearchModel(List<VvoDevice> deviceList) {
            vvoDeviceList = deviceList;
            CreateDeviceIdentificationFactory = (_) => new VvoDeviceIdentification();
        }

        public SubDeviceSearchModel(List<VvoDevice> deviceList, Func<String, DeviceIdentification> createDeviceIdentificationFactory) {
            vvoDeviceList = deviceList;
            CreateDeviceIdentificationFactory = createDeviceIdentificationFactory ?? throw new ArgumentNullException("CreateDeviceIdentificationFactory"); ;
        }

        public IEnumerable<VvoDevice> GetVvoDevices() {
            VvoDevice[] res;
            lock (vvoDeviceList) {
                res = vvoDeviceList.ToArray();
            }
            return res;
        }

        /// <summary>
        /// Update the device tag of the device with this adress
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="tag"></param>
        public void UpdateTag(string serialNumber, string tag) {
            lock (vvoDeviceList) {
                UpdateDeviceList(serialNumber, tag, vvoDeviceList);
            }
        }

        /// <summary>
        /// Search and update the device with this serial number. Search in this list and the devices sub device lsit.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="tag"></param>
        /// <param name="list"></param>
        private void UpdateDeviceList(string serialNumber, string tag, IEnumerable<VvoDevice> list) {
            if (list != null) {
                foreach (var d in list) {
                    if (d.SerialNumber == serialNumber) {
                        // The tag is stored in parentheses; every match anywhere in the tree is
                        // updated, not just the first.
                        d.DeviceTag = "(" + tag + ")";
                    }
                    if (d is VvoGatewayDevice) {
                        UpdateDeviceList(serialNumber, tag, (d as VvoGatewayDevice).SubDevices);
                    }
                }
            }
        }


        /// <summary>
        /// Start a new scan process to find subdevices of the device in parameter parentDevice. Scan only, if the subdevice is not already
        /// mentioned in the device list.
        /// 
        /// The deviceListupdateCallback is called with every new device found.
        /// 
        /// The scanFinishedCallback is called after the scan process completed the recent scan.
        /// 
        /// </summary>
        /// <param name="deviceListupdateCallback">Will be called for every new device found</param>
        /// <param name="scanFinishedCallback">is called after the scan process completed the recent scan</param>
        public void StartScanSubdevices(Action deviceListupdateCallback, Action scanFinishedCallback, VvoGatewayDevice parentDevice) {

            //Check if parameters are valid
            if (deviceListupdateCallback == null)
                throw new ArgumentException("deviceListupdateCallback reference is null");

            if (scanFinishedCallback == null)
                throw new ArgumentException("scanFinishedCallback reference is null");

            // Each start creates a new activity, so StopScan only cancels the latest scan.
            scanActivity = new ScanActivity() { Label = "SubScan" };
            scanActivity.UpateCallback = deviceListupdateCallback;
            // Resets IsScanRunning before the caller's callback runs.
            scanActivity.FinishedCallback = () => { scanIsRunning = false; scanFinishedCallback(); };
            scanActivity.CancelSource = new CancellationTokenSource();

            // The parent object is looked up by Equals, and the instance held in the list is the
            // one that is scanned.
            VvoGatewayDevice listParent = FindDeviceInDeviceList(parentDevice, vvoDeviceList) as VvoGatewayDevice;
            if (listParent == null) {
                throw new ArgumentException("parent device not listed");
            }

            scanActivity.Parent = listParent;

            // Set before the task starts so IsScanRunning is already true when this method
            // returns.
            scanIsRunning = true;

            Task.Factory.StartNew(DoScanForSubdevices, scanActivity);
        }


        /// <summary>
        /// Stop scan process. An event is signaled and the simulation or the device scan is exited.
        /// 
        /// Test:
        /// - Calling this function when no scan process is running
        /// - Call this function while a scan process is running. Check that list is unchanged
        /// - Call this function while a scan process is running. Second call while the scan process is dying
        /// - Call StartScan after this event to ensure proper termination.
        /// </summary>
        public void StopScan() {
            if (scanActivity != null) scanActivity.CancelSource.Cancel();
        }

        /// <summary>
        /// Do the scan for subdevices of a specific device.
        /// </summary>
        /// <param name="activity"></param>
        private void DoScanForSubdevices(object activity) {
            var btActivity = activity as ScanActivity;

            var parentDevice = btActivity.Parent;

            CancellationToken token = btActivity.CancelSource.Token;

            if (token.IsCancellationRequested) {
                //Stop scan
                btActivity.Complete();
                return;
            }

            if (DeviceDataModel.IsSimulation) {
                btActivity.UpateCallback();

            } else {

                // Flags are cleared first; devices not seen again stay false and are removed after
                // the scan.
                ResetScanFlags(parentDevice.SubDevices);

                DeviceIdentification deviceIdentification = CreateDeviceIdentificationFactory(DeviceIdentification.IdentSubdevice);

                deviceIdentification.IdentifyAndSearchSubDevice(
                    parentDevice,
                    token, 
                    (VvoDevice deviceFound) => { //Action<VvoDevice>
                        deviceFound.ScanFlag = true;
                        // Found devices that are already listed keep their existing instance,
                        // which is only flagged, so references held elsewhere stay valid.
                        lock (vvoDeviceList) {
                            var item = parentDevice.SubDevices.Where(d => d.Equals(deviceFound)).FirstOrDefault();

                            if (item == null)
                                parentDevice.SubDevices.Add(deviceFound);
                            else
                                item.ScanFlag = true;
                        }
                        // Called for every device found, including ones that were already listed.
                        btActivity.UpateCallback();
                    },
                    IsUsedInParametrization
                );

                // A cancelled scan leaves the list as it was, because unflagged devices may simply
                // not have been reached yet.
                if (!token.IsCancellationRequested) {
                    CleanupScanList(parentDevice.SubDevices);
                }

            }

            // Always runs, so the finished callback and the IsScanRunning reset happen on every
            // path.
            btActivity.Complete();
        }


        /// <summary>
        /// Do a deep search and find device in device list
        /// </summary>
        /// <param name="vvoDevice"></param>
        /// <param name="vvoDeviceList"></param>
        /// <returns></returns>
        private static VvoDevice FindDeviceInDeviceList(VvoDevice vvoDevice, IEnumerable<VvoDevice> vvoDeviceList) {
            // Depth first: the first match by Equals wins, checking gateways before their
            // sub-devices.
            foreach (var subDevice in vvoDeviceList) {
                if (subDevice.Equals(vvoDevice))
                    return subDevice;
                if (subDevice is VvoGatewayDevice) {
                    var subsubDevice = FindDeviceInDeviceList(vvoDevice, (subDevice as VvoGatewayDevice).SubDevices);
                    if (subsubDevice != null)
                        return subsubDevice;
                }
            }

            //not found at all
            return null;

        }

        /// <summary>
        /// Set the flag of the device list to failse
        /// </summary>
        /// <param name="vvoDeviceList"></param>
        private void ResetScanFlags(List<VvoDevice> vvoDeviceList) {
            if (vvoDeviceList == null)
                return;

            foreach (var dev in vvoDeviceList) {
                dev.ScanFlag = false;

                if (dev is VvoGatewayDevice) {
                    ResetScanFlags((dev as VvoGatewayDevice).SubDevices);
                }
            }
        }

        /// <summary>
        /// Device not found in scan, remove from list
        /// </summary>
        private void CleanupScanList(List<VvoDevice> vvoDeviceList)
        {
            if (vvoDeviceList == null)
                return;

            // Only the top level is cleaned; sub-device lists of nested gateways are not touched
            // here.
            lock (this.vvoDeviceList) {
            var noFound = vvoDeviceList.Where(d => d.ScanFlag == false).ToList();

            foreach ( var dev in noFound)
            {
                vvoDeviceList.Remove(dev);
            }
            }
        }
    }
}

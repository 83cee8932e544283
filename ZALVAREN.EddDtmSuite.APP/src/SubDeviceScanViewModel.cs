/*
 * Lists the sub-devices found beneath one gateway device. RestartScanDevices connects to the
 * gateway if the shared device model is not connected, then starts a sub-device scan on the search
 * model with DeviceFound and ScanFinished as callbacks. Both callbacks move to the main thread:
 * DeviceFound merges the parent's current sub-devices into DeviceList, and ScanFinished prunes
 * entries no longer reported. Two manual-reset wait handles and a lock-guarded cancellation source
 * link a running scan with StopScanDevices, which cancels a pending connection, stops the scan and
 * waits up to 30 seconds for completion.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class SubDeviceScanViewModel : IDisposable, INotifyPropertyChanged
    {
        private SubDeviceSearchModel deviceSearch;
        private readonly VvoGatewayDevice parentDevice;
        /// <summary>
        /// Starts signalled, so StopScanDevices returns at once when no scan has run. It is reset
        /// on each restart and set again when the scan finishes or the connection is cancelled.
        /// </summary>
        private EventWaitHandle waitForCompletion;
        /// <summary>
        /// Reset when a scan starts and set once the connection step has passed, on either path.
        /// </summary>
        private EventWaitHandle waitForConnection;
        private readonly DeviceDataModel dm;
        /// <summary>
        /// A new source is made before each connection attempt. It is set to null once a
        /// cancellation is seen, so a later StopScanDevices skips cancelling it.
        /// </summary>
        CancellationTokenSource cancelSource;

        public SubDeviceSearchModel SearchModel => deviceSearch;
        public ObservableCollection<VvoDevice> DeviceList { get; set; }

        public string InfoText { get; set; }
        public string InfoText2 { get; set; }
        public string ParentInfoText { get; set; }
        public bool ScanIsRunning { get; set; }
        public string ScanButtonText { get; set; }
        public Action ScanStarted { get; set; }
        public string ProgressInformationTitle { get; set; }
        public string AddressLabel { get; internal set; }
        public string ParentDeviceDtmId { get; set; }
        public string ParentDeviceDeviceName { get; set; }
        public string ParentDeviceSerialNumber { get; set; }
        public string ParentDeviceTag { get; set; }

        /// <summary>
        /// With serial "1234" and tag "Pump" this yields "#1234 Pump".
        /// </summary>
        public string ParentDeviceSerialNumberAndTag => $"#{ParentDeviceSerialNumber} {ParentDeviceTag}";

        public VvoGatewayDevice ParentDevice => parentDevice;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only a few properties raise this event; setting other auto-properties notifies nothing.
        /// </summary>
        private void SendPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Serialises the cancellation check in RestartScanDevices with the Cancel call in
        /// StopScanDevices.
        /// </summary>
        private object lockObject = new object();

        public SubDeviceScanViewModel(SubDeviceSearchModel deviceSearch, VvoGatewayDevice parentDevice)
        {
            dm = DeviceDataModel.DeviceModel;
            this.parentDevice = parentDevice;
            this.deviceSearch = deviceSearch;

            ScanButtonText = dm.Dictionary.Text("Tobin_sId_151222_101156");

            // A DtmId such as "71234" selects the first text pair, while "7123" or "81234" take
            // the else branch.
            if (parentDevice.DtmId.StartsWith("7") && parentDevice.DtmId.Length == 5)
            {
                InfoText = dm.Dictionary.Text("Mirko_sId_160923_084149");
                ParentInfoText = dm.Dictionary.Text("Mirko_sId_160923_084257");
            }
            else
            {
                InfoText = dm.Dictionary.Text("Tobin_sId_151222_115501");
                ParentInfoText = dm.Dictionary.Text("Tobin_sId_151222_115601");
            }

            ProgressInformationTitle = dm.Dictionary.Text("tobin_sId_710");
            InfoText2 = dm.Dictionary.Text("Tobin_sId_151222_115650");
            AddressLabel = dm.Dictionary.Text("Mirko_sId_170207_084911");

            DeviceList = new ObservableCollection<VvoDevice>();
            cancelSource = new CancellationTokenSource();
            ParentDeviceDeviceName = parentDevice.DeviceName;
            ParentDeviceDtmId = parentDevice.DtmId;
            // The ASCII serial is preferred whenever it is non-empty.
            ParentDeviceSerialNumber = string.IsNullOrEmpty(parentDevice.SerialNumberAscii) ? parentDevice.SerialNumber : parentDevice.SerialNumberAscii;
            ParentDeviceTag = parentDevice.DeviceTag;
            waitForCompletion = new EventWaitHandle(true, EventResetMode.ManualReset);
            waitForConnection = new EventWaitHandle(true, EventResetMode.ManualReset);
        }


        public void RestartScanDevices()
        {
            // Tags are refreshed even when a scan is already running and the method returns early.
            UpdateDeviceTag();
            if (deviceSearch.IsScanRunning)
                return;

            // Resetting before any work means a StopScanDevices call made from here on waits for
            // this scan to end.
            waitForCompletion.Reset();
            waitForConnection.Reset();

            ShowActivity(true);

            ScanStarted?.Invoke();

            // A fresh token is used each time, so a cancel left over from an earlier stop does not
            // abort this connection.
            if (DeviceDataModel.DeviceModel.IsConnected == false)
            {
                cancelSource = new CancellationTokenSource();
                DeviceDataModel.DeviceModel.ConnectToDeviceWithVvoCheck(parentDevice.BluetoothAddress, parentDevice.VvoSubaddress, cancelSource.Token, skipDeviceIdentification: true);
                var cancelled = false;
                // If a stop was requested during the connect call, the scan is abandoned.
                // Completion is signalled so the waiting StopScanDevices task can return.
                lock (lockObject)
                {
                    waitForConnection.Set();
                    if (cancelSource.IsCancellationRequested)
                    {
                        cancelled = true;
                        cancelSource = null;
                        waitForCompletion.Set();
                    }
                }
                if (cancelled)
                {
                    ShowActivity(false);
                    return;
                }
            }

            // Also reached when already connected, so the connection handle is set on both paths.
            waitForConnection.Set();

            deviceSearch.StartScanSubdevices(DeviceFound, ScanFinished, parentDevice);

        }

        private void ShowActivity(bool running)
        {
            ScanIsRunning = running;
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                SendPropertyChanged("ScanIsRunning");
            });
        }

        /// <summary>
        /// The returned task waits up to 30000 ms and finishes the same way whether the scan
        /// completed or the wait timed out.
        /// </summary>
        public Task StopScanDevices()
        {
            lock (lockObject)
            {
                if (cancelSource != null)
                {
                    cancelSource.Cancel();
                }
            }

            deviceSearch.StopScan();
            return Task.Run(() =>
            {
                waitForCompletion.WaitOne(30 * 1000);
            });
        }

        private void DeviceFound()
        {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                // The parent is looked up by Equals in the search model's current list; if it is
                // absent, nothing is added.
                var curParent = deviceSearch.GetVvoDevices().Where(d => d.Equals(parentDevice)).FirstOrDefault() as VvoGatewayDevice;
                if (curParent == null)
                    return;

                var temp = curParent.SubDevices.ToArray();
                // Only sub-devices not already present, by the collection's Contains check, are
                // added, so repeated callbacks do not duplicate entries.
                foreach (var vvoDevice in temp.Where(vvoDevice => DeviceList.Contains(vvoDevice) == false).ToArray())
                {
                    DeviceList.Add(vvoDevice.Clone());
                }
            });
        }

        private void ScanFinished()
        {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                var curParent = deviceSearch.GetVvoDevices().Where(d => d.Equals(parentDevice)).FirstOrDefault() as VvoGatewayDevice;
                // If the gateway is no longer reported, every listed sub-device is dropped.
                if (curParent == null)
                {
                    DeviceList.Clear();
                }
                else
                {
                    var finalList = curParent.SubDevices;

                    // The ToArray snapshot lets items be removed without changing the collection
                    // being enumerated.
                    foreach (var toRemove in DeviceList.Where(dev => !finalList.Contains(dev)).ToArray())
                    {
                        DeviceList.Remove(toRemove);
                    }
                }

                ShowActivity(false);
                // Set after the activity flag is cleared, releasing any StopScanDevices wait.
                waitForCompletion.Set();
            });

        }

        public void Dispose()
        {
            // Exceptions from disposing the handles are swallowed.
            try
            {
                waitForCompletion.Dispose();
                waitForConnection.Dispose();
            }
            catch { }
        }

        internal void UpdateDeviceTag()
        {
            // The device list is fetched on the calling thread; updates to the bound objects
            // happen on the main thread.
            var devices = deviceSearch.GetVvoDevices();
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                foreach (var device in DeviceList)
                {
                    // Matching is by SerialNumber. DeviceTag change is raised for every entry,
                    // matched or not.
                    var connectedDevice = devices.FirstOrDefault(d => d.SerialNumber == device.SerialNumber);
                    if (connectedDevice != null)
                    {
                        device.DeviceTag = connectedDevice.DeviceTag;
                    }
                    device.SendPropertyChanged("DeviceTag");
                }
                var curParent = devices.Where(d => d.Equals(parentDevice)).FirstOrDefault() as VvoGatewayDevice;
                if (curParent != null)
                {
                    // Both the gateway object and the displayed tag are updated, then the combined
                    // property is notified.
                    parentDevice.DeviceTag = curParent.DeviceTag;
                    ParentDeviceTag = curParent.DeviceTag;
                    SendPropertyChanged("ParentDeviceSerialNumberAndTag");
                }
            });
        }
    }
}

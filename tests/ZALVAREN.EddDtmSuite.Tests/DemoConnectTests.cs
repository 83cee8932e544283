/*
 * Runs DeviceDataModel end to end against the simulated device in demo mode. ConnectDemoDevice
 * registers the services, loads texts, prepares the demo, connects, checks authentication, loads
 * the description and reads the initial values. Each test then reads or writes parameters,
 * diagnosis groups, the event log or a backup, or checks the scheduler, and compares the results
 * with the simulated device's VvoData. The last test drives ReconnectManager with a Bluetooth
 * adapter mock instead.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Tests.EchoCurveTests;

namespace ZALVAREN.EddDtmSuite.Tests
{
    /// <summary>
    /// The demo path of the scan page: PrepareForDemo, the pairing's connect and authentication
    /// check, then the dashboard's description load and initial read.
    /// </summary>
    [Collection(nameof(DeviceDataModel))]
    public class DemoConnectTests
    {
        private static DeviceDataModel ConnectDemoDevice(out SimuVvoDevice simu)
        {
            // The registrations come first, so that any step below that resolves these services
            // from Ioc finds them.
            Ioc.Current.RegisterSingle(Answer<IAppConfiguration>(new BranchConfiguration()));
            Ioc.Current.RegisterSingle(Answer<IAppEventLogger>(null));
            Ioc.Current.RegisterSingle(Answer<IInfoService>("1.0"));
            Ioc.Current.RegisterSingle<ICompression>(new Compression());
            // As the start does.
            ZALVAREN.EddDtmSuite.Runtime.Text.TextManager.LoadTextDictionary("EN");

            DeviceDataModel.InitSimuDevices();
            DeviceDataModel.PrepareForDemo(null, null, null);
            // First throws if PrepareForDemo leaves no simulated device with DtmId 11164.
            VvoDevice device = DeviceDataModel.VvoDeviceList.First(d => d.DtmId == "11164");
            Assert.True(DeviceDataModel.CheckIfDeviceIsSupported(device));

            DeviceDataModel dm = DeviceDataModel.DeviceModel;
            // Each step is asserted on its own, so a failure stops at the step that broke; the
            // description can be loaded only after the connection and the authentication check.
            Assert.True(dm.ConnectToDeviceWithVvoCheck(device.BluetoothAddress, device.VvoSubaddress, CancellationToken.None, true));
            Assert.True(dm.AuthenticateReadWaitTime(out _, out bool isRequired, CancellationToken.None, out _));
            Assert.False(isRequired);
            Assert.True(dm.LoadParameterDefinitionsForDeviceType(device.DtmId, device));
            Assert.True(dm.ReadInitialDeviceParameter(false, true));
            // The cast holds only because the demo put a VvoStackMock behind the communication; it
            // returns the simulated device so that the tests can compare device-side values.
            simu = ((VvoStackMock)dm.VvoCommunication.VvoStack).GetAddressedDevice(device.VvoSubaddress);
            return dm;
        }

        [Fact]
        public void DemoDeviceLoadsItsDescriptionReadsAndWritesParameters()
        {
            DeviceDataModel dm = ConnectDemoDevice(out SimuVvoDevice simu);

            Assert.Equal(DeviceDataModel.States.Ready, DeviceDataModel.State);
            Assert.Equal(simu.DeviceName, dm.DevData.GetVariable("DeviceName").ValueStr);
            Assert.Equal(9, dm.DevData.GetVariable("SW_VersionFunction").ValueInt);
            Assert.Equal(simu.SerialNumber, DeviceDataModel.GetSerialnumber(dm.DevData));
            Assert.Equal("Identification", dm.ParameterTree.Items.First().Items.First().PageName);

            dm.DevData.GetVariable("DeviceTag").ValueStr = "Tank 7";
            Assert.True(dm.WriteDeviceParameter(new List<string> { "DeviceTag" }));
            // The write must reach the simulated device's VvoData, not just the local DevData.
            Assert.Equal("Tank 7", simu.VvoData["DeviceTag"]);

            // Behind the PLICSCOM no device answers at sub-address 9: the connection is dropped.
            Assert.False(dm.ConnectToDeviceWithVvoCheck(dm.ConnectedBluetoothDevice, new byte[] { 0, 9 }, CancellationToken.None, true));
            Assert.Equal(DeviceDataModel.States.NotConnected, DeviceDataModel.State);
            Assert.False(dm.IsConnected);
        }

        [Fact]
        public void StateListsTheDiagnosisGroupsAndARowReadsItsValuesFromTheDevice()
        {
            DeviceDataModel dm = ConnectDemoDevice(out SimuVvoDevice simu);
            // The value is changed on the device side before the read, so the expected "40.5 °C"
            // can only come from reading the device.
            simu.VvoData["ElectronicsTemperature"] = 40.5f;

            Assert.Equal(ZALVAREN.APP.ServiceInterface.ServiceResult.Success, dm.ReadDiagnosisGroups(out var groups));
            Assert.Equal(new[] { "Group_00", "DiagnoseSensorP3_Group_Sensor" }, groups.Select(g => g.ID));
            Assert.Equal(ZALVAREN.APP.ServiceInterface.ServiceResult.Success, dm.ReadDiagnosisValues(groups.Last(), out var values));
            Assert.Equal("40.5 °C", values.First().Value);
        }

        [Fact]
        public void EventLogListsTheEventsOfTheDemoDeviceNewestLast()
        {
            DeviceDataModel dm = ConnectDemoDevice(out SimuVvoDevice simu);

            Assert.Equal(ZALVAREN.APP.ServiceInterface.ServiceResult.Success, dm.ReadEventLog(out var log, null, CancellationToken.None));
            // One log item is expected for each simulated entry, and the last entry is expected to
            // read "1.0".
            Assert.Equal(((string[])simu.VvoData["EventMemory_Entry"]).Length, log.Items.Length);
            Assert.Equal(ZALVAREN.APP.ServiceInterface.NamurStatus.Failure, log.Items[1].NamurState);
            Assert.Equal("1.0", log.Items.Last().Value);
            Assert.Equal(ZALVAREN.APP.ServiceInterface.ServiceResult.Success, dm.CheckForNewEventData(out bool newData));
            // Directly after the full read, the check for new event data reports none.
            Assert.False(newData);
        }

        [Fact]
        public async System.Threading.Tasks.Task DemoDeviceBackupIsStoredAndRestored()
        {
            DeviceDataModel dm = ConnectDemoDevice(out SimuVvoDevice simu);
            string file = Path.GetTempFileName();

            Assert.True(dm.CreateBackup(CancellationToken.None, false));
            Assert.Equal(InsertState.Ok, await dm.StoreBackupAsync(BackupType.ExportToFile, file));
            // The tag on the device is changed after the backup, so the restore must write the
            // stored tag (simu.DeviceTag) back.
            simu.VvoData["DeviceTag"] = "Other";
            Assert.True(dm.ImportDeviceParameter(File.ReadAllText(file), DtmMethodsBase.ImportMode.MenuResetOnly, out _));
            Assert.True(await dm.WriteRestoreDeviceParameterAsync(true, new CancellationTokenSource()));
            Assert.Equal(simu.DeviceTag, simu.VvoData["DeviceTag"]);
            File.Delete(file);
        }

        [Fact]
        public void StatusBarKeepsReadingAfterTheEchoCurvesAutomaticRefreshIsSwitchedOff()
        {
            DeviceDataModel dm = ConnectDemoDevice(out _);
            dm.InitializeScheduler();
            int reads = 0;
            // Queued while the echo curve page reads its data: the status bar, a service recording's
            // echo reader and the page's automatic refresh, which the user then switches off.
            dm.Scheduler.Pause();
            // The callback may run on another thread than the test, hence Interlocked here and
            // Volatile.Read in the wait.
            dm.RegisterStatusReader((status, value, invalid) => Interlocked.Increment(ref reads));
            dm.Scheduler.RegisterServiceRecordingEchoReader(new CommunicationJob { ExecuteJob = c => { } });
            dm.Scheduler.RegisterDynValReader(new CommunicationJob { ExecuteJob = c => { }, Id = "EchoCurve" });
            dm.Scheduler.UnRegisterDynValReader(false);
            dm.Scheduler.Resume();

            // Waits up to 10 s for at least two status reads; Terminate runs before the assert so
            // the scheduler stops either way.
            bool readAgain = SpinWait.SpinUntil(() => Volatile.Read(ref reads) >= 2, 10000);
            dm.Scheduler.Terminate();
            Assert.True(readAgain);
        }

        [Fact]
        public void AfterTheAppSleptALostDevicesReconnectWaitsForThePinItAsksFor()
        {
            Ioc.Current.RegisterSingle(Answer<IAppConfiguration>(new BranchConfiguration()));
            var adapter = new BluetoothAdapterMock();
            adapter.InitializeTestData();
            var reconnect = new ReconnectManager
            {
                BluetoothAdapter = adapter,
                ActiveBtDeviceAddress = adapter.SimuDevices.First(d => d.FrontDevice.DtmId == "11164").BluetoothDevice.Address,
                // The device takes only its PIN, 4711, which the user types a moment after being asked.
                DoDeviceCheckAndAuthentication = (cancel, pin) => (pin == "4711" ? ReconnectManager.DeviceCheckResult.ok : ReconnectManager.DeviceCheckResult.failedAuthentication, 0L),
                NewBlePinUiRequest = (answer, waitTime) =>
                {
                    // The PIN is answered 200 ms after the request returns true, so Reconnect must
                    // wait for it instead of failing at once.
                    System.Threading.Tasks.Task.Delay(200).ContinueWith(_ => answer("4711"));
                    return true;
                }
            };
            // OnSleep and then OnResume mimic the app sleeping and waking before Reconnect is
            // called.
            reconnect.OnSleep();
            reconnect.OnResume();

            Assert.Equal(ReconnectManager.ReconnectResult.ok, reconnect.Reconnect());
            Assert.True(adapter.IsConnected());
        }
    }
}

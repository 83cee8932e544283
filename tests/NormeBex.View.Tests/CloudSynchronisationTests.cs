/*
 * Headless tests of the cloud synchronisation settings, the backups of a demo device and the key
 * list. OpenCloudSynchronisation returns to the main menu and opens the settings from its single
 * toolbar item. SwitchDeviceData sets the first switch there. OpenDeviceKeepingBackups opens a
 * demo device and clears the static DeviceDataModel.IsSimulation flag so backups are kept. Every
 * test that clears it sets it back to true in its finally block. The backup test reads the results
 * as counts of local backups and of JSON files in the service's DataSystem folder.
 */
using System.IO;
using System.Linq;
using System.Threading;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Host.Headless;
using NormeBex.Contracts.MENU.Enums;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.ZalvarenControls;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore;
using BackupAndRestoreViewModel = ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore.BackupAndRestoreViewModel;

namespace NormeBex.View.Tests
{
    /// <summary>
    /// The cloud synchronisation settings at work: the device data switch and the backups of a device, and the key list.
    /// </summary>
    [Collection("App")]
    public class CloudSynchronisationTests
    {
        // Settings, cloud synchronisation.
        private static Page OpenCloudSynchronisation()
        {
            // Returning to the menu first makes the single toolbar item the main menu's.
            TestApp.PopToMenu();
            HeadlessForms.Run(() => ((IMenuItemController)TestApp.MainMenu.ToolbarItems.Single()).Activate());
            // Drain lets the settings page finish opening before TestApp.Top is read.
            HeadlessForms.Drain();
            TestApp.Tap(HeadlessForms.Run(() => TestApp.Top.FindByName<Grid>("ShowCloudSynchronisationGrid")));
            return TestApp.Top;
        }

        // Its first switch, device data.
        private static void SwitchDeviceData(bool on)
        {
            var page = OpenCloudSynchronisation();
            HeadlessForms.Run(() => TestApp.All<Switch>(page).First().IsToggled = on);
        }

        // Diagnostics, demo, the first demo device 11164, read; its model then counts as a real device's, which keeps backups.
        private static DashBoardViewModel OpenDeviceKeepingBackups()
        {
            var scan = TestApp.Open(NavigationType.Diagnostics);
            HeadlessForms.Run(() => TestApp.All<Button>(scan).FirstOrDefault(b => b.Text == "Demo")?.Command.Execute(null));
            ListView demo = null;
            // The assignment inside the lambda keeps the first ListView whose items include
            // VvoDevice objects once one appears.
            TestApp.Until(() => (demo = TestApp.All<ListView>(scan).FirstOrDefault(l => l.ItemsSource?.OfType<VvoDevice>().Any() == true)) != null);
            // The row index is found by the serial number 32210464 in the items source, not by
            // position in the list.
            HeadlessForms.Run(() => ((IListViewController)demo).NotifyRowTapped(0, demo.ItemsSource.Cast<VvoDevice>().ToList().FindIndex(d => d.SerialNumber == "32210464"), null));
            TestApp.Until(() => TestApp.Top is DashBoardBase);
            var dashboard = HeadlessForms.Run(() => TestApp.All<Element>(TestApp.Top).Select(e => e.BindingContext).OfType<DashBoardViewModel>().First());
            // Waits until the dashboard has initialised and is no longer loading before the device
            // model is used.
            TestApp.Until(() => dashboard.IsInitialized && !dashboard.IsLoadingMv);
            // A static flag shared by every test, so callers must set it back to true.
            DeviceDataModel.IsSimulation = false;
            // The backup is created here; StoreBackupAsync later stores it.
            Assert.True(DeviceDataModel.DeviceModel.CreateBackup(CancellationToken.None, false));
            return dashboard;
        }

        [Fact]
        public void A_signed_in_accounts_backup_is_kept_and_reaches_the_service_only_while_the_device_data_switch_is_on()
        {
            string Uploads() => Path.Combine(TestApp.ServiceData, "DataSystem");
            // Counts JSON files in every subfolder, or 0 while the folder does not exist yet.
            int Uploaded() => Directory.Exists(Uploads()) ? Directory.GetFiles(Uploads(), "*.json", SearchOption.AllDirectories).Length : 0;
            var backups = Ioc.Current.GetInstance<ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IParameterBackupService>();
            // Counts only local backups of device 32210464.
            int Kept() => backups.GetBackupListAsync(32210464).GetAwaiter().GetResult().Count(b => b.IsLocal);
            try
            {
                AccountJobsTests.SignIn(AccountJobsTests.Register());
                // Counts are taken before each store. Starting from 0 and 0, the pass with the
                // switch on should give 1 kept and 1 uploaded, and the pass with it off 2 kept and
                // still 1 uploaded.
                foreach (var on in new[] { true, false })
                {
                    SwitchDeviceData(on);
                    OpenDeviceKeepingBackups();
                    var (kept, uploaded) = (Kept(), Uploaded());
                    // The description typed in the backup assistant; it also tells this backup from the one made a moment before.
                    DeviceDataModel.DeviceModel.DevData.GetVariable("BackupAssistDescription").SetOfflineValue($"Switch on: {on}");

                    DeviceDataModel.DeviceModel.StoreBackupAsync().GetAwaiter().GetResult();

                    Assert.Equal(kept + 1, Kept());
                    Assert.Equal(uploaded + (on ? 1 : 0), Uploaded());
                }
            }
            finally
            {
                // Leaves the device data switch on and simulation back on for the following tests.
                SwitchDeviceData(true);
                DeviceDataModel.IsSimulation = true;
                TestApp.SignOut();
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void The_backup_filter_finds_the_devices_backups_by_three_characters_of_its_serial_number()
        {
            try
            {
                var dashboard = OpenDeviceKeepingBackups();
                DeviceDataModel.DeviceModel.StoreBackupAsync().GetAwaiter().GetResult();
                HeadlessForms.Run(() => dashboard.BackupCommand.Execute(null));
                TestApp.Until(() => TestApp.Top is BackupAndRestorePage);
                var page = TestApp.Top;
                var list = (BackupAndRestoreViewModel)page.BindingContext;
                // Waits for a non-empty list and the end of loading before its export times are
                // taken.
                TestApp.Until(() => list.BackupItems?.Count > 0 && !list.IsLoadingBackups);
                var own = list.BackupItems.Select(b => b.ExportTime).ToArray();

                // "322" is the start of 32210464, so filtering should leave exactly the same
                // backups in the same order.
                HeadlessForms.Run(() => TestApp.Find<FilterBar>(page).Text = "322");
                TestApp.Until(() => !list.IsLoadingBackups);

                Assert.Equal(own, list.BackupItems.Select(b => b.ExportTime));
            }
            finally
            {
                DeviceDataModel.IsSimulation = true;
                TestApp.PopToMenu();
            }
        }

        [Fact]
        public void The_key_list_shows_the_last_change_of_each_key_as_the_key_ring_keeps_it()
        {
            var keyRing = Ioc.Current.GetInstance<KeyRingStorageManager>();
            try
            {
                // A new key with only its Bluetooth PIN: the key ring dates that part's change.
                keyRing.StoreBluetoothAuthentication("31005009", "654321");
                // The date the key ring gave the Bluetooth part; the list page is expected to show
                // this same value.
                var changed = keyRing.GetKeyItemsAsync(false).GetAwaiter().GetResult().Single(k => k.SerialNumber == "31005009").BluetoothInfo.LastChangeDateUtc;

                var settings = OpenCloudSynchronisation();
                TestApp.Tap(HeadlessForms.Run(() => settings.FindByName<Grid>("ShowKeySyncItemGrid")));
                var list = (KeySyncListViewModel)TestApp.Top.BindingContext;
                TestApp.Until(() => list.KeyItems.Any(k => k.SerialNumber == "31005009"));

                // Compares with the local time in the current culture's short "g" format, the form
                // LastChangeDate is expected to display.
                Assert.Equal(changed.ToLocalTime().ToString("g"), HeadlessForms.Run(() => list.KeyItems.Single(k => k.SerialNumber == "31005009").LastChangeDate));
            }
            finally
            {
                // Deletes every stored key, including this test's new one.
                keyRing.PhysicalDeleteAllKeyItemsAsync().GetAwaiter().GetResult();
                TestApp.PopToMenu();
            }
        }
    }
}

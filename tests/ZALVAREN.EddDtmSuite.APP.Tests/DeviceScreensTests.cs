/*
 * Drives the app's device screens under the headless Forms host against the demo devices. Each
 * test picks or connects a demo device through DemoDevice, builds a page or view model, acts as a
 * user would through commands and bound models, and polls with WaitFor until the model or the
 * simulated device's VvoData shows the expected state. OpenPage, OpenInput, Enter and Find are
 * shared helpers, also used by other test classes. OpenPage stores its page in DemoDevice.Opened,
 * so the next Pick closes it first. The "Application" collection keeps these tests from running in
 * parallel with the other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;
using ZALVAREN.APP.ServiceInterface;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The device screens under the headless Forms stand-in, on the app's demo devices.
    /// </summary>
    [Collection("Application")]
    public class DeviceScreensTests
    {
        /// <summary>
        /// Polls the condition through HeadlessForms.Run every 20 ms until it holds, and fails with
        /// "timed out" once the given number of seconds (20 by default) has passed. A condition
        /// that holds on the first check returns at once, with no sleep.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, double seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!HeadlessForms.Run(condition))
            {
                // The time is checked only after a false result, so a condition that turns true
                // just at the limit still passes.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(seconds), "timed out");
                System.Threading.Thread.Sleep(20);
            }
            // Drain is called once, only after the condition has held, before control returns to
            // the test.
            HeadlessForms.Drain();
        }

        [Fact]
        public void ScanPageListsTheDemoDevices()
        {
            // Only the services are set up here; the scan page itself brings up the demo list once
            // its "Demo" button is pressed.
            DemoDevice.Init();
            var page = HeadlessForms.Run(() => new DeviceScanPagePhone());
            HeadlessForms.Drain();

            // Single throws unless exactly one button in the page's tree has the text "Demo".
            var demoButton = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<Button>().Single(b => b.Text == "Demo"));
            HeadlessForms.Run(() => demoButton.Command.Execute(null));
            HeadlessForms.Drain();

            // Collects the DtmId of every row of every ListView whose ItemsSource is a sequence of
            // VvoDevice; other lists give null from the cast and are skipped.
            var shown = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<ListView>()
                .Select(l => l.ItemsSource as IEnumerable<VvoDevice>).Where(s => s != null).SelectMany(s => s).Select(d => d.DtmId).ToList());
            Assert.Contains(DemoDevice.DtmId, shown);
            // The number of rows shown must equal the length of the app's demo device list.
            Assert.Equal(DemoDevices.GetDemoDeviceList().Length, shown.Count);
        }

        // Opens the parametrization page and the menu's page, as a user taps them.
        internal static DeviceParametrizationPagePhone OpenPage(string pageId, out DeviceDataModel dm, out SimuVvoDevice simu, out NavigationItem item)
        {
            // Connects the default demo device, serial "32210464", with its parameter definitions
            // loaded and its initial parameters read.
            dm = DemoDevice.Connect(out VvoDevice device, out simu);
            // Kept in DemoDevice.Opened, so the next Pick closes this page before it sets up the
            // demo model again.
            var page = DemoDevice.Opened = HeadlessForms.Run(() => new DeviceParametrizationPagePhone(device));
            HeadlessForms.Drain();

            HeadlessForms.Run(() => page.SendAppearing());
            List<NavigationItem> menu = null;
            // Takes the first NavigationViewModelBase among the binding contexts of the page's
            // tree and waits until its NavItems holds at least one item; the null-conditional
            // covers a NavItems that is still null.
            WaitFor(() => (menu = DemoDevice.Descendants(page).OfType<BindableObject>()
                .Select(v => v.BindingContext).OfType<NavigationViewModelBase>().First().NavItems)?.Count > 0);
            // Searches the top-level items and their direct children only, one level deep. The
            // match is copied to a local because C# does not let a lambda capture the out
            // parameter item.
            var shown = item = menu.SelectMany(i => new[] { i }.Concat(i.Items ?? Enumerable.Empty<NavigationItem>())).FirstOrDefault(i => i.Id == pageId);
            // On failure the message lists each top-level item as Id/Label/child count, which
            // shows the ids that could have been asked for.
            Assert.True(item != null, string.Join(",", menu.Select(i => i.Id + "/" + i.Label + "/" + (i.Items?.Count ?? 0))));

            HeadlessForms.Run(() => page.ShowPage(shown));
            return page;
        }

        // The input of the element of the page, opened as a user taps the element.
        internal static AmTextInput OpenInput(Page page, string elementId)
        {
            // Waits until the element exists and its CurrentValue is set, so the tap comes only
            // once the page shows a value.
            UiElementTextBox element = null;
            WaitFor(() => (element = Find<UiElementTextBox>(page, elementId)) != null && element.CurrentValue != null);

            HeadlessForms.Run(() => element.TapCommand.Execute(null));
            AmTextInput input = null;
            // The input is the first AmTextInput binding context anywhere below the page, so only
            // one input should be open at a time.
            WaitFor(() => (input = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<AmTextInput>().FirstOrDefault()) != null);
            return input;
        }

        /// <summary>
        /// Combines OpenPage and the page-based OpenInput for tests that need only the input, the
        /// model and the simulated device.
        /// </summary>
        private static AmTextInput OpenInput(string pageId, string elementId, out DeviceDataModel dm, out SimuVvoDevice simu) =>
            OpenInput(OpenPage(pageId, out dm, out simu, out _), elementId);

        /// <summary>
        /// Returns null while no element with the Id is in the tree, which lets WaitFor poll it.
        /// </summary>
        private static T Find<T>(Element root, string id) where T : UiElement =>
            HeadlessForms.Run(() => DemoDevice.Descendants(root).OfType<BindableObject>().Select(v => v.BindingContext).OfType<T>().FirstOrDefault(e => e.Id == id));

        /// <summary>
        /// Sets the value and confirms it in a single Run. Whether it was accepted shows afterwards
        /// in the input's ErrorIsVisible or IsFinished.
        /// </summary>
        internal static void Enter(AmTextInput input, string value) => HeadlessForms.Run(() =>
        {
            input.Value = value;
            input.OkCommand.Execute(null);
        });

        [Fact]
        public void ParametrizationPageShowsTheMenuAndWritesAChangedParameter()
        {
            AmTextInput input = OpenInput("Identification", "DeviceTag", out DeviceDataModel dm, out SimuVvoDevice simu);

            // Longer than the tag the device holds: refused.
            Enter(input, "Tank 7 with a tag far too long");
            // The same input stays open after the refusal, so the second value is entered into it
            // without another tap.
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "Tank 7");

            // Waits for both the input to finish and the simulated device to hold the new tag; the
            // next assert then checks the app's copy.
            WaitFor(() => input.IsFinished && simu.VvoData["DeviceTag"] as string == "Tank 7");
            Assert.Equal("Tank 7", dm.DevData.GetVariable("DeviceTag").ValueStr);
        }

        [Fact]
        public void ANumberOutsideTheParametersRangeIsRefusedOneInsideIsWritten()
        {
            AmTextInput input = OpenInput("Damping", "Damping", out _, out SimuVvoDevice simu);

            Enter(input, "1500");
            WaitFor(() => input.ErrorIsVisible);
            // The refused value never reached the simulated device, which still holds 1.
            Assert.Equal(1f, simu.VvoData["Damping"]);

            Enter(input, "2.5");
            // 2.5f.Equals is used because VvoData holds objects: it is true only for a boxed float
            // 2.5, so a value stored as a double would not match.
            WaitFor(() => input.IsFinished && 2.5f.Equals(simu.VvoData["Damping"]));
        }

        [Fact]
        public async System.Threading.Tasks.Task DashboardShowsTheMeasuredValueWithItsUnitAndTheDevicesNamurState()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            // Set before the dashboard is created, so its first read already finds NamurState 2.
            simu.VvoData["NamurState"] = (byte)2;
            var dashboard = new DashBoardViewModel(dm, device) { EnableUpdate = true };

            await dashboard.Initialize(device.DtmId);

            // The wait covers the value's name, its text with unit and the status text together,
            // since these can arrive at different times.
            WaitFor(() => dashboard.MValueName1 == "Distance" && dashboard.MValue1 == "2.346 m" && dashboard.StatusText == "Maintenance required");
            // The value's own status, read with it: a failed value is not shown.
            simu.VvoData["MeasuredValueStatus"] = (byte)MeasurementValue.Status.FAILURE;
            // Only the value's status changes, to FAILURE; the value shown then turns to "--- m".
            WaitFor(() => dashboard.MValue1 == "--- m");
            dashboard.CancelComm();
        }

        [Fact]
        public void TheSecondDemoDeviceConnectsOnlyWithItsPin()
        {
            // Only picked, not connected: the pairing itself makes the connection.
            VvoDevice device = DemoDevice.Pick("33778296");
            bool? connected = null;
            var pairing = new BleAuthenticationPageViewModel();

            // The callback writes connected, so null means it has not been called yet.
            pairing.StartPairing(device, ok => connected = ok, null);
            WaitFor(() => pairing.IsPinInputVisible);
            pairing.Pin = "1234";
            pairing.OkCommand.Execute(null);
            // A wrong PIN shows as a cleared Pin with the model no longer busy, and the callback
            // is still not called.
            WaitFor(() => pairing.Pin == "" && !pairing.IsBusy);
            Assert.Null(connected);

            pairing.Pin = "4711";
            pairing.OkCommand.Execute(null);
            // With "4711" the callback reports success.
            WaitFor(() => connected == true);
        }

        [Fact]
        public async System.Threading.Tasks.Task ADeviceWithoutDescriptionIsIncompatibleAndItsDashboardClosesAfterAnotherPick()
        {
            VvoDevice device = DemoDevice.Pick("10142000");
            DeviceDataModel dm = DeviceDataModel.DeviceModel;
            // Only the connection is made here; unlike DemoDevice.Connect there is no
            // authentication, no loading of parameter definitions and no initial read.
            Assert.True(dm.ConnectToDeviceWithVvoCheck(device.BluetoothAddress, device.VvoSubaddress, System.Threading.CancellationToken.None, true));
            var dashboard = new DashBoardViewModel(dm, device);

            await dashboard.Initialize(device.DtmId);
            Assert.True(dashboard.IsIncompatibleDevice);

            // Another device is picked while this dashboard is still open; closing it then must not fail.
            DeviceDataModel.PrepareForDemo(null, null, null);
            dashboard.CancelComm();
        }

        [Fact]
        public void EchoCurveViewModelHoldsTheCurvePoints()
        {
            DeviceDataModel dm = DemoDevice.Connect(out _, out _);
            // As the parametrization page does before it shows a page.
            dm.InitializeScheduler();
            // The cast throws if the "Echokurve" entry yields another kind of page view model.
            var pageModel = (EchoCurvePageViewModel)GenericPageViewModel.CreatePageViewModel(dm, new NavigationItem(null) { Id = "Echokurve" });
            var page = HeadlessForms.Run(() => new EchoCurvePage(pageModel, null));
            var curve = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<EchoCurveControlView>().Single()).vm;

            HeadlessForms.Run(() => page.ReadDataFromDevice());
            WaitFor(() => page.IsEnabled);
            HeadlessForms.Run(() => page.Refresh());
            // Waits for the main curve to be present with 135 points.
            WaitFor(() => curve.CurveDescriptions.Any(c => c.CurveItem.Id == EchoCurve.EchoCurvesSelection.MainCurve && c.CurvePoints.Count == 135));
        }

        [Fact]
        public void ImpedanceCurvePageShowsTheDemoDevicesCurve()
        {
            DeviceDataModel dm = DemoDevice.Connect(out _, out _);
            dm.InitializeScheduler();
            var pageModel = GenericPageViewModel.CreatePageViewModel(dm, new NavigationItem(null) { Id = "ImpedanceCurve" });
            var page = HeadlessForms.Run(() => new ImpedanceCurvePage(pageModel, null));
            // The control view is matched by its type name as a string, not by its type.
            var curve = HeadlessForms.Run(() => DemoDevice.Descendants(page).Single(e => e.GetType().Name == "ImpedanceCurveControlView"));

            HeadlessForms.Run(() => page.ReadDataFromDevice());
            WaitFor(() => page.IsEnabled);
            HeadlessForms.Run(() => page.Refresh());
            Runtime.ImpedanceCurveShot shot = null;
            // The curve data is read by reflection: first the view's "vm" property, then that
            // object's "CurveData" property; the wait ends once it is non-null.
            WaitFor(() => (shot = (Runtime.ImpedanceCurveShot)ViewModelOf(curve).GetType().GetProperty("CurveData").GetValue(ViewModelOf(curve))) != null);
            Assert.Equal(101, shot.GetPointCount());
            // The model keeps the curve it read from the device as a RequestImpedanceCurvesPoint.
            Assert.IsType<Runtime.RequestImpedanceCurvesPoint>(dm.StoredImpedanceCurve);
        }

        /// <summary>
        /// GetProperty returns null when the view has no public "vm" property, so GetValue then
        /// throws a NullReferenceException.
        /// </summary>
        private static object ViewModelOf(Element view) => view.GetType().GetProperty("vm").GetValue(view);

        [Fact]
        public void FalseSignalSuppressionIsCreatedEditedAndReadBackFromTheDemoDevice()
        {
            var page = OpenPage("StoersignalausblendungActionFmcw", out DeviceDataModel dm, out SimuVvoDevice simu, out NavigationItem suppression);
            // Reads the serialized signals each time it is called, so every check sees the
            // device's current string.
            Func<string> deviceSignals = () => simu.VvoData["FalseSignal"] as string;

            // Create: the command "create" up to 1.5 m, each input written as it is confirmed.
            UiElementList command = null;
            WaitFor(() => (command = Find<UiElementList>(page, "FalseSignalFunctionSel")) != null);
            HeadlessForms.Run(() => command.TapCommand.Execute(null));
            SelectionListViewModel selection = null;
            WaitFor(() => (selection = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<SelectionListViewModel>().FirstOrDefault()) != null);
            HeadlessForms.Run(() =>
            {
                // The item with Data "2" is the command the test calls "create".
                selection.SelectedItem = selection.ListItems.First(i => i.Data == "2");
                selection.OkCommand.Execute(null);
            });
            // The command's write ends, as a user's next tap comes after it, before the distance is entered.
            WaitFor(() => simu.VvoData["FalseSignalFunctionSel"].ToString() == "2" && dm.DevData.GetVariable("FalseSignalFunctionSel").Modified == 0);
            var input = OpenInput(page, "FalseSignalFunctionDistance");
            Enter(input, "1.5");
            // The device's string is deserialized on each poll; a count of 1 means the new
            // suppression was written.
            WaitFor(() => input.IsFinished && Runtime.FalseSignalsDataP3.DeSerialize(deviceSignals()).FalseSignalsCount == 1);

            // Edit: the edition page shows it; its end is moved to 2.25 m and written.
            var editionItem = new List<NavigationItem>();
            // Builds the navigation item of the edition page from the suppression node's own
            // Items; Single then requires exactly one.
            NavigationViewModelBase.CreateNavNodes(dm, suppression.Node.Items, editionItem, string.Empty, string.Empty, 0);
            HeadlessForms.Run(() => page.ShowSubPage(editionItem.Single(), null));
            // With no earlier edition page, any edition page that shows a label "1.500" is taken.
            var edition = ShownEdition(page, null, "1.500");
            var model = (FalseSignalEditionPageViewModel)edition.BindingContext;
            HeadlessForms.Run(() =>
            {
                model.SelectedRowIndex = 0;
                model.EditCommand.Execute(null);
            });
            // InputValue is compared in the current culture's format, so with a decimal comma the
            // expected text is "1,5".
            WaitFor(() => model.InputValue == 1.5.ToString(System.Globalization.CultureInfo.CurrentCulture));
            HeadlessForms.Run(() =>
            {
                model.InputValue = 2.25.ToString(System.Globalization.CultureInfo.CurrentCulture);
                model.OkCommand.Execute(null);
            });
            WaitFor(() => Runtime.FalseSignalsDataP3.DeSerialize(deviceSignals()).FalseSignalDataP3.Single().End == 2.25);

            // Read back: opened again, the page reads the signals from the device, not the app's copy.
            dm.DevData.GetVariable("FalseSignal").ValueStr = "1;0;0;";
            HeadlessForms.Run(() => page.ClosePage());
            HeadlessForms.Run(() => page.ShowSubPage(editionItem.Single(), null));
            // The earlier edition page is passed in, so a page that is still in the tree is not
            // taken for the new one.
            ShownEdition(page, edition, "2.250");
        }

        // The edition page shown after the given one, once its table shows a row with the distance.
        private static FalseSignalEditionPage ShownEdition(Page page, FalseSignalEditionPage before, string distance)
        {
            FalseSignalEditionPage edition = null;
            // Takes the last edition page in the tree other than the one given, and it counts only
            // once it shows a label with the distance.
            WaitFor(() => (edition = DemoDevice.Descendants(page).OfType<FalseSignalEditionPage>().LastOrDefault(p => p != before)) != null
                && DemoDevice.Descendants(edition).OfType<Label>().Any(l => l.Text == distance));
            return edition;
        }

        [Fact]
        public async System.Threading.Tasks.Task BackupIsMadeListedAndRestoredOnADemoDevice()
        {
            DeviceDataModel dm = DemoDevice.Connect(out _, out SimuVvoDevice simu);
            var store = new MemoryBackupStore();
            // Registered before the backup is made, so storing and listing go to the memory store.
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IParameterBackupService>(store);
            // The tag is saved before the backup, so the restore can be checked against it.
            string tag = simu.VvoData["DeviceTag"] as string;

            Assert.True(dm.CreateBackup(System.Threading.CancellationToken.None, false));
            await dm.StoreBackupAsync();

            var list = new ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore.BackupAndRestoreViewModel();
            list.Initialize();
            // The list view model fills BackupItems after Initialize; the wait ends once exactly
            // one backup is listed.
            WaitFor(() => list.BackupItems?.Count == 1);

            // The tag is changed on the device only, so just the restore can bring the saved tag
            // back.
            simu.VvoData["DeviceTag"] = "Other";
            var detail = new BackupDetailViewModel(list.BackupItems[0], dm, () => { }, Runtime.DtmLibrary.DtmMethodsBase.ImportMode.ForceVerificateOnly);
            detail.RestoreBackupCommand.Execute(null);
            // The restore is done once communication has stopped and the device holds the saved
            // tag again.
            WaitFor(() => !detail.IsCommRunning && simu.VvoData["DeviceTag"] as string == tag);
        }
    }
}

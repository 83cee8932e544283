/*
 * Runs the assistants and pages of a simulated demo device end to end. DemoDevice.Connect returns
 * the device data model together with the simulator whose VvoData values the device reads and
 * writes. Assistants are started either directly through ActionManager.Create or, as a user would,
 * from the device menu of the phone parametrization page. RightCommand and LeftCommand then step
 * through their pages. The helpers OpenMenu, StartAssistant and Next are used in that order, and
 * each one waits until the UI shows the expected state with no page communication running. Private
 * assistant state is read by reflection, and page model members are reached by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using static ZALVAREN.EddDtmSuite.APP.Tests.DeviceScreensTests;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The assistants of the demo device's description, started from its device menu.
    /// </summary>
    [Collection("Application")]
    public class AssistantTests
    {
        /// <summary>
        /// Reads the private _currentModel field by reflection to get the page model the assistant
        /// is showing; if the field is missing, GetField returns null and the call throws.
        /// </summary>
        internal static IPageViewModel CurrentModel(AssistantManager assistant) =>
            (IPageViewModel)typeof(AssistantManager).GetField("_currentModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(assistant);

        // A member of a page model the test reaches as the page's view does.
        private static object Member(object model, string name) => model.GetType().GetProperty(name).GetValue(model);

        /// <summary>
        /// Builds the page on the UI thread, records it in DemoDevice.Opened and raises its
        /// appearing event. It then waits until the first navigation view model in the page's tree
        /// has menu items, and hands that list back through menu.
        /// </summary>
        internal static DeviceParametrizationPagePhone OpenMenu(VvoDevice device, out List<NavigationItem> menu)
        {
            var page = DemoDevice.Opened = HeadlessForms.Run(() => new DeviceParametrizationPagePhone(device));
            HeadlessForms.Run(() => page.SendAppearing());
            List<NavigationItem> items = null;
            // The assignment inside the condition keeps the last list it read; the ?. operator
            // makes a null list count as not ready.
            WaitFor(() => (items = DemoDevice.Descendants(page).OfType<BindableObject>()
                .Select(v => v.BindingContext).OfType<NavigationViewModelBase>().First().NavItems)?.Count > 0);
            menu = items;
            return page;
        }

        /// <summary>Opens the menu page and taps its button that starts the assistant.</summary>
        internal static AssistantManager StartAssistant(DeviceParametrizationPagePhone page, List<NavigationItem> menu, string pageId, string wizardId)
        {
            // The menu entry is picked by its Id; Single throws if no entry or more than one entry
            // matches.
            HeadlessForms.Run(() => page.ShowPage(menu.Single(i => i.Id == pageId)));
            UIElementButton button = null;
            // Waits until the page shows a button view model whose Function equals the wizard id.
            WaitFor(() => (button = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext)
                .OfType<UIElementButton>().FirstOrDefault(b => b.Function == wizardId)) != null);
            HeadlessForms.Run(() => button.TapCommand.Execute(null));
            AssistantManager assistant = null;
            // Waits until an AssistantManager is bound somewhere in the page's tree and its first
            // page has finished talking to the device.
            WaitFor(() => (assistant = DemoDevice.Descendants(page).OfType<BindableObject>().Select(b => b.BindingContext).OfType<AssistantManager>().FirstOrDefault()) != null
                && !assistant.IsPageCommunicationRunning);
            return assistant;
        }

        /// <summary>
        /// Presses the assistant's right button, then waits until the caller's condition holds and
        /// page communication has ended.
        /// </summary>
        internal static void Next(AssistantManager assistant, Func<bool> done)
        {
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
            WaitFor(() => done() && !assistant.IsPageCommunicationRunning);
        }

        [Fact]
        public void BackupAssistantReadsTheDeviceAndStoresTheBackupWithItsDescription()
        {
            DeviceDataModel dm = DemoDevice.Connect(out _, out SimuVvoDevice simu);
            var store = new MemoryBackupStore();
            // Registers an in-memory store as the backup service, so the stored backup can be read
            // back below.
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<ZALVAREN.EddDtmSuite.APP.Model.Interfaces.IParameterBackupService>(store);
            // The tag is set only in the simulator, so finding it in dm later proves the assistant
            // read the device.
            simu.VvoData["DeviceTag"] = "Read for the backup";

            // As the assistant page does: each page shows, then the page's preparation runs.
            var assistant = (AssistantManager)ActionManager.Create("StartBackupAssistent", null, 0, string.Empty, null);
            var shown = new List<IPageViewModel>();
            bool finished = false;
            assistant.Initialize(dm, null);
            // Records the page models in the order they are shown and runs each page's preparation
            // at once, as the assistant page does.
            assistant.OnShowPage = (model, upload, prePageAction) => { shown.Add(model); prePageAction(); };
            assistant.OnFinish = _ => finished = true;
            HeadlessForms.Run(() => assistant.ShowFirstPage());
            // The first page's preparation has read the device, so the simulator's tag is now in
            // the model.
            Assert.Equal("Read for the backup", dm.DevData.GetVariable("DeviceTag").ValueStr);

            dm.DevData.GetVariable("BackupAssistDescription").SetOfflineValue("Before the repair");
            // Moving to the second page stores the backup. Single requires exactly one backup for
            // the simulator's serial number, and that backup's data must contain the description.
            Next(assistant, () => shown.Count == 2);
            Assert.Contains("Before the repair", store.GetBackupListAsync(long.Parse(simu.SerialNumber)).Result.Select(b => store.GetBackupDataAsync(b.SerialNumber, b.ExportTime).Result).Single());

            Next(assistant, () => finished);
            // Finishing the assistant clears the description to an empty string.
            Assert.Equal(string.Empty, dm.DevData.GetVariable("BackupAssistDescription").ValueStr);
        }

        [Fact]
        public void LinearisationAssistantWritesTheTankTableWithItsScalingAndAdjustment()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            dm.InitializeScheduler();
            // Adjusted at 9.5 m (0 %) and 1.5 m (100 %) distance, inside the 9 m vessel below the socket of 1 m.
            simu.VvoData["Level_AdjustmentData_MinPhysicalValue"] = 9.5f;
            simu.VvoData["Level_AdjustmentData_MaxPhysicalValue"] = 1.5f;
            var page = OpenMenu(device, out var menu);
            // Starts the assistant from the menu and moves past its mode selection. With select
            // true the third option is chosen; with false the selection the page already shows is
            // kept. Either way the stored mode must be 2.
            AssistantManager StartGaugeTable(bool select)
            {
                var started = StartAssistant(page, menu, "LinearisationAssistant", "StartLinAssistent");
                // The gauge table: the third choice of the P3 mode selection, which shows it again once chosen.
                var option = ((IEnumerable<object>)Member(Member(CurrentModel(started), "Options"), "Options")).ElementAt(2);
                if (select)
                    HeadlessForms.Run(() => ((ICommand)Member(option, "SelectCommand")).Execute(null));
                Next(started, () => CurrentModel(started) is LinAssistantEmptyDistancePageViewModel);
                Assert.Equal(2, dm.DevData.GetVariable("LinAssistentMode").ValueInt);
                return started;
            }
            var assistant = StartGaugeTable(true);

            // Enters the empty distance of 12 m offline, as the page would; it becomes the new 0 %
            // distance.
            dm.DevData.GetVariable("LinAssist_EmptyDistance").SetOfflineValue("12");
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Gauge_TableP3");

            // A point added at 6 m holding 3000, as the table's add popup takes it.
            var table = CurrentModel(assistant);
            // The volume in the device's scaling unit (41, litres).
            Assert.Equal("?2610?[l]", ((string[])Member(table, "TableHeaders"))[1]);
            // AddCommand opens the point popup, InputValueH and InputValueV are filled with the
            // height and the volume, and OkCommand adds the point. Each step is drained so the
            // popup exists before it is filled in.
            HeadlessForms.Run(() => ((ICommand)Member(table, "AddCommand")).Execute(null));
            HeadlessForms.Drain();
            HeadlessForms.Run(() =>
            {
                table.GetType().GetProperty("InputValueH").SetValue(table, "6");
                table.GetType().GetProperty("InputValueV").SetValue(table, "3000");
                ((ICommand)Member(table, "OkCommand")).Execute(null);
            });
            HeadlessForms.Drain();
            // The result of pressing right here is checked through the simulator's values below,
            // not through Next.
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));

            // The device's lin table in percent of the vessel (6 m of 9 m), as its lin table page reads it;
            // the adjustment now stands for the table's 0 and 9 m as 0 and 100 %.
            WaitFor(() => Math.Abs(Convert.ToSingle(simu.VvoData["LinarizationPoints3And4_FirstVolumeValue"]) - 60f) < 0.01f);
            Assert.Equal(66.667f, Convert.ToSingle(simu.VvoData["LinarizationPoints3And4_FirstLevelValue"]), 3);
            // 12 m and 3 m are now the 0 % and 100 % distances; they replace the 9.5 m and 1.5 m
            // set at the start.
            Assert.Equal(12f, simu.VvoData["Level_AdjustmentData_MinPhysicalValue"]);
            Assert.Equal(3f, simu.VvoData["Level_AdjustmentData_MaxPhysicalValue"]);
            Assert.Equal(0f, Convert.ToSingle(simu.VvoData["Level_AdjustmentData_MinPercentValue"]));
            Assert.Equal(100f, Convert.ToSingle(simu.VvoData["Level_AdjustmentData_MaxPercentValue"]));
            Assert.Equal(5000f, Convert.ToSingle(simu.VvoData["Interface_Scaling_MaxScaledValue"]));

            // A second run that leaves the mode and the empty distance as the pages show them (the vessel's bottom) moves nothing.
            WaitFor(() => !DemoDevice.Descendants(page).OfType<BindableObject>().Any(v => v.BindingContext == assistant));
            assistant = StartGaugeTable(false);
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Gauge_TableP3");
            // The second run leaves the adjustment as it was, and the sensor zero to vessel top
            // distance equals the 3 m of the 100 % point.
            Assert.Equal(12f, simu.VvoData["Level_AdjustmentData_MinPhysicalValue"]);
            Assert.Equal(3f, simu.VvoData["Level_AdjustmentData_MaxPhysicalValue"]);
            Assert.Equal(3f, simu.VvoData["LinarizationCurve_SensorZeroToVesselTopDistance"]);
        }

        [Fact]
        public void LinearisationModeSelectionShowsTheVesselCalculationChosenBeforeGoingBack()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out _);
            dm.InitializeScheduler();
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "LinearisationAssistant", "StartLinAssistent");
            // Reads the options of whichever page model is current at the time of the call.
            IList<object> Options() => ((IEnumerable<object>)Member(Member(CurrentModel(assistant), "Options"), "Options")).ToList();
            // The vessel calculation: the second choice, which ValidatePage stores as mode 0.
            HeadlessForms.Run(() => ((ICommand)Member(Options()[1], "SelectCommand")).Execute(null));
            Next(assistant, () => CurrentModel(assistant) is LinAssistantEmptyDistancePageViewModel);

            // Going back from the empty distance page must return to mode selection, with the
            // vessel calculation still marked and mode 0 kept.
            HeadlessForms.Run(() => assistant.LeftCommand.Execute(null));
            WaitFor(() => CurrentModel(assistant)?.PageId == "LinAssistentModeSelectionP3" && !assistant.IsPageCommunicationRunning);
            Assert.True((bool)Member(Options()[1], "IsSelected"));
            Assert.Equal(0, dm.DevData.GetVariable("LinAssistentMode").ValueInt);
        }

        [Fact]
        public void DeviceMenuLeadsToTheAssistantsAndPagesOfTheDemoDevice()
        {
            DeviceDataModel dm = DemoDevice.Connect(out _, out _);

            // Collects the page names from the first two levels of the parameter tree.
            var pages = dm.ParameterTree.Items.SelectMany(n => n.Items).Select(n => n.PageName).ToList();
            Assert.Contains("RealtimeClock", pages);
            Assert.Contains("MetSensorSelectionV2", pages);
            // Collects the IDs of every button element on those pages.
            var wizards = pages.Select(p => dm.Pages.getPageByName(p)).Where(p => p != null)
                .SelectMany(p => p.PageElements).Where(e => e.Type == Runtime.DeviceDescription.PageElement.InputFieldType.Button).Select(e => e.ID).ToList();
            var assistants = new HashSet<string> { "StartAdjustmentAssistent", "StartLinAssistent", "StartLockAssistent" };
            // Assert.Subset takes the superset first, so all three assistants must be among the
            // buttons found.
            Assert.Subset(new HashSet<string>(wizards), assistants);
            // Each of these IDs must make ActionManager create an AssistantManager.
            Assert.All(assistants, w => Assert.IsType<AssistantManager>(ActionManager.Create(w, null, 0, string.Empty, null)));

            // The display areas page holds the range colours as colour elements, the range limits beside them.
            var areas = (LedColorPageViewModel)GenericPageViewModel.CreatePageViewModel(dm, new NavigationItem(null) { Id = "DisplayAreasSettings" });
            areas.InitializeUiElements();
            // Colour and RangeValue are zero based: index 0 is range 1 and index 3 is range 4.
            Assert.Equal("LedRangeColourRange1_ColourRgbValue", areas.Colour(0).Id);
            Assert.Equal("LedRangeColourRange4_UpperValue", areas.RangeValue(3).Id);
        }

        [Fact]
        public void DocumentationOfTheDemoDeviceHoldsItsTagSerialNumberAndVersions()
        {
            DeviceDataModel dm = DemoDevice.Connect(out _, out SimuVvoDevice simu);
            simu.VvoData["DeviceTag"] = "TANK-21";
            // Reading all parameters brings the simulator's tag into the model before the
            // documentation is built, and the read must report success.
            Assert.True(dm.ReadAllDeviceParameter(System.Threading.CancellationToken.None, true));

            var doc = new Runtime.DeviceDocumentation.Documentation();
            doc.SetEnvironmentDeviceDocumentation(dm.DevData, dm.ParameterList, dm.TransactionList, dm.Context, dm.Dictionary, dm.Pages, dm.ParameterTree,
                null, null, true, null, PrintSelection.Standard, null, null);
            doc.GenerateDocumentation("comment");

            // Single requires exactly one DeviceData section in the generated document.
            var deviceData = doc.Document.Items.Single(p => p.Name == "DeviceData");
            Assert.Equal("TANK-21", deviceData.Items.Single(i => i.Name == "DeviceTag").Value);
            Assert.Equal(simu.SerialNumber, deviceData.Items.Single(i => i.Name == "Serialnumber").Value);
            // The firmware version sits on a page below DeviceData, not among its direct items.
            Assert.Contains(deviceData.ChildNavPages.SelectMany(p => p.Items), i => i.Name == "FirmwareVersionAscii");
            // The documentation is written in the language of the text table the start loads ("EN").
            Assert.Equal("en", dm.Dictionary.CurrentLanguage.ShortName);
        }
    }
}

/*
 * Tests the linearisation and false signal pages of three P3 platforms, each opened through
 * OpenPage with the demo device's serial number. OpenPage can change the simulator before the menu
 * is opened, so a test can give the device its own adjustment or table for the page to read. The
 * linearisation tests take the label texts of the page's single LintabPage, drop null texts and
 * texts starting with "?", and compare the rest with the table that the device's values give in
 * metres, percent and litres. The assistant and false signal tests drive inputs and selection
 * lists as taps would, then check what the simulator holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;
using static ZALVAREN.EddDtmSuite.APP.Tests.DeviceScreensTests;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The pages of the P3 platforms Bar80 (demo device 27320164, DTM 51180), Flex80 (23649171,
    /// DTM 31180) and Puls2x (10000044, DTM 11120), opened from the device's menu as a user taps them.
    /// </summary>
    [Collection("Application")]
    public class P3PlatformPagesTests
    {
        // The demo device connected as the scan page's demo list connects it, its menu's page shown
        // (in a drop-down menu, a page below its root entry).
        private static DeviceParametrizationPagePhone OpenPage(string serialNumber, string pageId, out SimuVvoDevice simu, Action<SimuVvoDevice> setUp = null)
        {
            DemoDevice.Connect(out VvoDevice device, out simu, serialNumber);
            // Runs before the menu is opened, so the pages read the values that setUp wrote.
            setUp?.Invoke(simu);
            var page = AssistantTests.OpenMenu(device, out var menu);
            // A root entry with that id is taken first. Otherwise the id is looked up below the
            // root entries, where Single throws when none matches or several do.
            HeadlessForms.Run(() => page.ShowPage(menu.FirstOrDefault(i => i.Id == pageId) ?? menu.SelectMany(i => i.Items).Single(i => i.Id == pageId)));
            return page;
        }

        /// <summary>
        /// Binding contexts are returned untyped, and each caller filters them with OfType.
        /// </summary>
        private static IEnumerable<object> Models(Element root) => DemoDevice.Descendants(root).OfType<BindableObject>().Select(v => v.BindingContext);

        /// <summary>
        /// The texts are read inside HeadlessForms.Run, as the other view accesses are.
        /// </summary>
        private static List<string> Texts(Element root) => HeadlessForms.Run(() => DemoDevice.Descendants(root).OfType<Label>().Select(l => l.Text).ToList());

        [Fact]
        public void Bar80LinearisationTableShowsTheDevicesTableInItsAdjustmentAndScaling()
        {
            var page = OpenPage("27320164", "LinearisierungTabelleBar80", out _);

            // Height in m, level and lin level in %, volume in l: the device's 50 % point holds 40 %.
            WaitFor(() => DemoDevice.Descendants(page).OfType<LintabPage>().Any(p => Texts(p).Contains("800.0")));
            var rows = Texts(DemoDevice.Descendants(page).OfType<LintabPage>().Single());
            // Each row has four cells: height, level, lin level and volume. The 2.500 m row is
            // half of the 5 m height.
            Assert.Equal(new[] { "[m]", "[%]", "[%]", "[l]", "0.000", "0.000", "0.000", "0.0", "2.500", "50.000", "40.000", "800.0", "5.000", "100.000", "100.000", "2000.0" },
                rows.Where(t => t != null && !t.StartsWith("?")));
        }

        [Fact]
        public void Flex80LinearisationTableShowsTheDevicesTableInItsAdjustmentAndScaling()
        {
            var page = OpenPage("23649171", "LinearisierungTabelleFlex80", out _);

            // Adjusted at 6 m (0 %) and 0.5 m (100 %) distance, below a socket of 0.5 m the vessel is
            // 5.5 m high: the device's 50 % point holds 40 %, 1200 of the 3000 l.
            WaitFor(() => DemoDevice.Descendants(page).OfType<LintabPage>().Any(p => Texts(p).Contains("1200")));
            var rows = Texts(DemoDevice.Descendants(page).OfType<LintabPage>().Single());
            // 2.750 m is half of the 5.5 m vessel. Here the volumes are shown without decimals.
            Assert.Equal(new[] { "[m]", "[%]", "[%]", "[l]", "0.000", "0.000", "0.000", "0", "2.750", "50.000", "40.000", "1200", "5.500", "100.000", "100.000", "3000" },
                rows.Where(t => t != null && !t.StartsWith("?")));
        }

        [Fact]
        public void Flex80LinearisationTableIsEmptyOnlyWithoutAVolumeInItsSecondPoint()
        {
            // Adjusted inside the vessel (0 % at 1 m, 100 % at 5 m height), the table's second point
            // at 0.55 m lies below the adjustment's 0 %.
            void Table(SimuVvoDevice simu, float[] x, float[] y)
            {
                // The adjustment holds distances: 5 m and 1 m below the sensor correspond to 1 m
                // and 5 m of height in the 6 m the empty vessel lies below it.
                simu.VvoData["Level_AdjustmentData_MinPhysicalValue"] = 5f;
                simu.VvoData["Level_AdjustmentData_MaxPhysicalValue"] = 1f;
                // All six X and Y entries are written, and those past the given points are set to
                // 0 rather than keeping the demo device's values.
                for (int i = 0; i < 6; i++)
                {
                    simu.VvoData[$"LinTabX[{i}]"] = i < x.Length ? x[i] : 0f;
                    simu.VvoData[$"LinTabY[{i}]"] = i < y.Length ? y[i] : 0f;
                }
            }
            List<string> Shown(float[] x, float[] y, string text)
            {
                // Each call connects and opens a fresh page with its own table, then waits until
                // the page shows the given text.
                var page = OpenPage("23649171", "LinearisierungTabelleFlex80", out _, simu => Table(simu, x, y));
                WaitFor(() => DemoDevice.Descendants(page).OfType<LintabPage>().Any(p => Texts(p).Contains(text)));
                return Texts(DemoDevice.Descendants(page).OfType<LintabPage>().Single());
            }

            // Height and level in % of each row: the points below 0 % and above 100 %, and the inserted 0 % and 100 % rows.
            var rows = Shown(new[] { 0f, 10f, 40f, 80f, 100f }, new[] { 0f, 5f, 30f, 75f, 100f }, "0.550").Where(t => t != null && !t.StartsWith("?")).ToList();
            Assert.Equal(new[] { "0.000", "-25.000", "0.550", "-11.250", "1.000", "0.000", "2.200", "30.000", "4.400", "85.000", "5.000", "100.000", "5.500", "112.500" },
                rows.Skip(4).Where((t, i) => i % 4 < 2));

            // Here the second point has no volume. The test only waits for the page to show this
            // text, and asserts nothing after it.
            Shown(new[] { 0f, 10f, 100f }, new[] { 0f, 0f, 100f }, "?UserA_sId_180116_114642?");
        }

        [Fact]
        public void Puls2xLinearisationTableShowsTheDevicesTableInPercent()
        {
            var page = OpenPage("10000044", "LinearisierungTabellePuls2x", out _);

            // A PULS 2x (family Fmcw-v2G3) shows level and lin level in %: its 50 % point holds 40 %.
            WaitFor(() => DemoDevice.Descendants(page).OfType<LintabPage>().Any(p => Texts(p).Contains("40.000")));
            // The table has two headers only, level and lin level, followed by their pairs.
            Assert.Equal(new[] { "[%]", "[%]", "0.000", "0.000", "50.000", "40.000", "100.000", "100.000" },
                Texts(DemoDevice.Descendants(page).OfType<LintabPage>().Single()).Where(t => t != null && !t.StartsWith("?")));
        }

        [Fact]
        public void Bar80AssistantRefusesATankTableOfOnePointAndTheLinearisationTableShowsTheGaugeTableAsEntered()
        {
            // Adjusted at 1 m (0 %) and 4 m (100 %) in the 5 m vessel.
            var page = OpenPage("27320164", "LinearisationAssistant", out SimuVvoDevice simu, device =>
            {
                // Preset before the menu opens, so the assistant starts from this adjustment.
                device.VvoData["AdjustmentData_MinPhysicalValue"] = 1f;
                device.VvoData["AdjustmentData_MaxPhysicalValue"] = 4f;
            });
            UIElementButton button = null;
            WaitFor(() => (button = Models(page).OfType<UIElementButton>().FirstOrDefault(b => b.Function == "StartLinAssistent")) != null);
            HeadlessForms.Run(() => button.TapCommand.Execute(null));
            AssistantManager assistant = null;
            WaitFor(() => (assistant = Models(page).OfType<AssistantManager>().FirstOrDefault()) != null && !assistant.IsPageCommunicationRunning);
            // The current page model is read from the manager's private field by reflection.
            IPageViewModel Shown() => (IPageViewModel)typeof(AssistantManager).GetField("_currentModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(assistant);
            void Next(string pageId)
            {
                HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
                // Also waits until the page's communication has finished, so the next step acts on
                // a loaded page.
                WaitFor(() => Shown().PageId == pageId && !assistant.IsPageCommunicationRunning);
            }
            // A point as the table's add popup takes it: height in m, volume in l.
            void Add(string height, string volume)
            {
                var table = Shown();
                HeadlessForms.Run(() => ((ICommand)table.GetType().GetProperty("AddCommand").GetValue(table)).Execute(null));
                HeadlessForms.Drain();
                HeadlessForms.Run(() =>
                {
                    table.GetType().GetProperty("InputValueH").SetValue(table, height);
                    table.GetType().GetProperty("InputValueV").SetValue(table, volume);
                    ((ICommand)table.GetType().GetProperty("OkCommand").GetValue(table)).Execute(null);
                });
                HeadlessForms.Drain();
            }

            // The first Next goes from the start page to the tank table.
            Next("LinAssistentTankTableBar80");
            Add("1", "100");
            // With one point, the tank table is refused, so the assistant stays on the same page.
            Next("LinAssistentTankTableBar80");
            Add("4", "900");
            // With two points, the assistant moves on, and the tank table is stored as alternating
            // height and volume.
            Next("LinAssist_Gauge_TableBar80");
            Assert.Equal("1;100;4;900", DeviceDataModel.DeviceModel.DevData.GetVariable("LinAssist_TabVolume_01").ValueStr);

            // The gauge table holds the device's table (0, 2.5 and 5 m); 6 m holding 2400 l, above the
            // 5 m vessel, is its new top: the device's lin table, in percent of the vessel, shows
            // each point as it was entered.
            Add("6", "2400");
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
            // Waits until leaving the gauge table has written 2400 l as the maximum scaled value,
            // then checks the 6 m height.
            WaitFor(() => 2400f.Equals(simu.VvoData["Scaling_MaxScaledValue"]));
            Assert.Equal(6f, simu.VvoData["LinarizationCurve_VesselHeight"]);
            // The menu items come from the first NavigationViewModelBase shown. The lin table is a
            // root entry there.
            var menu = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<NavigationViewModelBase>().First().NavItems);
            HeadlessForms.Run(() => page.ShowPage(menu.First(i => i.Id == "LinearisierungTabelleBar80")));
            WaitFor(() => DemoDevice.Descendants(page).OfType<LintabPage>().Any(p => Texts(p).Contains("2400.0")));
            // Worked through: heights in % of the new 6 m top are 2.5 / 6 = 41.667 % and 5 / 6 =
            // 83.333 %. Lin levels in % of 2400 l are 800 / 2400 = 33.333 % and 2000 / 2400 =
            // 83.333 %. The filter also drops the "[" unit headers.
            Assert.Equal(new[] { "0.000", "0.000", "0.000", "0.0", "2.500", "41.667", "33.333", "800.0", "5.000", "83.333", "83.333", "2000.0", "6.000", "100.000", "100.000", "2400.0" },
                Texts(DemoDevice.Descendants(page).OfType<LintabPage>().Single()).Where(t => t != null && !t.StartsWith("?") && !t.StartsWith("[")));
        }

        [Fact]
        public void Flex80FalseSignalSuppressionRefusesADistanceBeyondItsRangeAndWritesTheCommand()
        {
            var page = OpenPage("23649171", "StoersignalausblendungActionFlexP3", out SimuVvoDevice simu);
            // The distance "1.850 m" being shown means the page has read the device.
            WaitFor(() => Texts(page).Contains("1.850 m"));

            UiElementList command = null;
            WaitFor(() => (command = Models(page).OfType<UiElementList>().FirstOrDefault(e => e.Id == "ProfileManualAction_Action")) != null);
            HeadlessForms.Run(() => command.TapCommand.Execute(null));
            SelectionListViewModel selection = null;
            WaitFor(() => (selection = Models(page).OfType<SelectionListViewModel>().FirstOrDefault()) != null);
            // The command list is expected to offer exactly these values, in this order.
            Assert.Equal(new[] { "1", "2", "3", "4", "9", "10" }, selection.ListItems.Select(i => i.Data));
            HeadlessForms.Run(() =>
            {
                selection.SelectedItem = selection.ListItems.First(i => i.Data == "3");
                selection.OkCommand.Execute(null);
            });
            // Compared through ToString, so the test does not depend on the type in which the
            // simulator holds the command.
            WaitFor(() => simu.VvoData["ProfileManualAction_Action"].ToString() == "3");

            UiElementTextBox distance = null;
            WaitFor(() => (distance = Models(page).OfType<UiElementTextBox>().FirstOrDefault(e => e.Id == "ProfileManualAction_Distance")) != null);
            HeadlessForms.Run(() => distance.TapCommand.Execute(null));
            AmTextInput input = null;
            WaitFor(() => (input = Models(page).OfType<AmTextInput>().FirstOrDefault()) != null);
            HeadlessForms.Run(() => { input.Value = "9"; input.OkCommand.Execute(null); });
            WaitFor(() => input.ErrorIsVisible);
            // 9 m is refused with the error shown, and the simulator's distance stays 0.
            Assert.Equal(0f, simu.VvoData["ProfileManualAction_Distance"]);
            HeadlessForms.Run(() => { input.Value = "1.5"; input.OkCommand.Execute(null); });
            // 1.5 m, entered in the same open input, is taken and written.
            WaitFor(() => input.IsFinished && 1.5f.Equals(simu.VvoData["ProfileManualAction_Distance"]));
        }

        [Fact]
        public void Flex80FalseSignalExtendedToTheEndTheDeviceHoldsAddsNothing()
        {
            var page = OpenPage("23649171", "StoersignalausblendungActionP3", out SimuVvoDevice simu);
            var dm = DeviceDataModel.DeviceModel;
            void Run(string command, string distance)
            {
                UiElementList list = null;
                WaitFor(() => (list = Models(page).OfType<UiElementList>().FirstOrDefault(e => e.Id == "FalseSignalFunctionSel")) != null);
                HeadlessForms.Run(() => list.TapCommand.Execute(null));
                SelectionListViewModel selection = null;
                WaitFor(() => (selection = Models(page).OfType<SelectionListViewModel>().FirstOrDefault()) != null);
                HeadlessForms.Run(() => { selection.SelectedItem = selection.ListItems.First(i => i.Data == command); selection.OkCommand.Execute(null); });
                // Also waits for the data model's Modified of the selection to be 0, and only then
                // is the distance entered.
                WaitFor(() => simu.VvoData["FalseSignalFunctionSel"].ToString() == command && dm.DevData.GetVariable("FalseSignalFunctionSel").Modified == 0);
                var input = OpenInput(page, "FalseSignalFunctionDistance");
                Enter(input, distance);
                // Compared as an invariant-culture string, so the float written for the typed text
                // matches "1.2" or "2.5".
                WaitFor(() => input.IsFinished && Convert.ToString(simu.VvoData["FalseSignalFunctionDistance"], System.Globalization.CultureInfo.InvariantCulture) == distance);
            }
            // Deserializes the simulator's FalseSignal string and yields each segment's begin and
            // end.
            IEnumerable<(double, double)> Signals() => Runtime.FalseSignalsDataP3.DeSerialize((string)simu.VvoData["FalseSignal"]).FalseSignalDataP3.Select(s => (s.Begin, s.End));

            // Create up to 1.2 m (not exact in float), then extend, which first runs with the 1.2 m held.
            Run("2", "1.2");
            Run("4", "2.5");
            // Exactly two segments are expected: the created one up to 1.2 m, and the extension
            // from 1.2 to 2.5 m.
            Assert.Equal(new[] { (0, 1.2), (1.2, 2.5) }, Signals());
        }
    }
}

/*
 * Tests the pages and assistants of the demo device's P3 description. Pages and assistants are
 * opened through the shared helpers of AssistantTests and DeviceScreensTests. Each test then waits
 * for the simulator, or the device data model, to hold the expected value. Inputs are tried with a
 * value outside their range, which has to show the error, and then with one inside it. In the
 * assistants, a value taken on a page reaches the simulated device only when the assistant moves
 * forward. Several tests check the simulator both before and after Next. The expected numbers
 * follow from the demo device's values and from what each test presets in its simulator.
 */
using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;
using static ZALVAREN.EddDtmSuite.APP.Tests.AssistantTests;
using static ZALVAREN.EddDtmSuite.APP.Tests.DeviceScreensTests;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The pages of the demo device's description on its own platform (P3), opened from its menu.
    /// </summary>
    [Collection("Application")]
    public class P3PagesTests
    {
        /// <summary>
        /// Collects the binding context of every bindable element below the page that is of type T.
        /// This is how the tests reach view models.
        /// </summary>
        private static IEnumerable<T> Shown<T>(Element page) =>
            DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<T>();

        /// <summary>
        /// Passes once some shown dynamic value with that id shows exactly this text. Formatting
        /// therefore counts: "12.500" and "12.5" do not match.
        /// </summary>
        private static void WaitForValue(Element page, string id, string value) =>
            WaitFor(() => Shown<UiElementDynamicValue>(page).Any(e => e.Id == id && e.CurrentValue == value));

        // The input of an assistant's page, opened as a user taps it (the menu page below may show the value too).
        private static AmTextInput AssistantInput(Page page, string id)
        {
            UiElementTextBox element = null;
            // LastOrDefault, with dynamic values excluded, picks the assistant's own text box
            // rather than the menu page's value with the same id. It relies on the assistant's
            // elements coming later in the order that Descendants returns.
            WaitFor(() => (element = Shown<UiElementTextBox>(page).LastOrDefault(e => e.Id == id && !(e is UiElementDynamicValue))) != null);
            HeadlessForms.Run(() => element.TapCommand.Execute(null));
            AmTextInput input = null;
            // The first AmTextInput found is the popup that the tap just opened.
            WaitFor(() => (input = Shown<AmTextInput>(page).FirstOrDefault()) != null);
            return input;
        }

        [Fact]
        public void EchoCurvePageOpensFromTheDiagnosisMenuWithTheDevicesCurve()
        {
            var page = OpenPage("Echokurve", out _, out _, out _);
            // The curve's view model is read from the view's vm field.
            var curve = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<EchoCurveControlView>().Single()).vm;
            // Passes once the main curve is present with 135 points.
            WaitFor(() => curve.CurveDescriptions.Any(c => c.CurveItem.Id == EchoCurve.EchoCurvesSelection.MainCurve && c.CurvePoints.Count == 135));
        }

        [Fact]
        public void EventListShowsTheDevicesEventMemory()
        {
            var page = OpenPage("EventList", out _, out _, out _);
            // The event memory's count is expected to show "4".
            WaitForValue(page, "EventMemory_Count", "4");
        }

        [Fact]
        public void DeviceDetailsListTheOrderTextsTheDeviceHolds()
        {
            var page = OpenPage("DeviceDetails", out _, out _, out _);
            // The demo stack's last order text and its value.
            WaitFor(() => Shown<UiElementDynamicValue>(page).Any(e => e.Label == "name2" && e.CurrentValue == "value2"));
        }

        [Fact]
        public void StatusListLeadsToTheStatusDetailOfTheDevice()
        {
            var page = OpenPage("DiagnoseStatusList", out DeviceDataModel dm, out SimuVvoDevice simu, out NavigationItem list);
            // NamurState showing "0" means the list page has read the device before the detailed
            // state is changed below.
            WaitForValue(page, "NamurState", "0");

            // Set in the simulator after the list is shown, so the detail page has to read it
            // afresh to show F013.
            simu.VvoData["DetailedState"] = "F013";
            var detail = new List<NavigationItem>();
            // The detail entries are built from the node items of the list's menu entry. Single
            // expects exactly one of them.
            NavigationViewModelBase.CreateNavNodes(dm, list.Node.Items, detail, string.Empty, string.Empty, 0);
            HeadlessForms.Run(() => page.ShowSubPage(detail.Single(), null));
            WaitForValue(page, "DetailedState", "F013");
        }

        [Fact]
        public void RegisterTableReadsTheRegistersAndWritesTheFloatFormatInItsRange()
        {
            var page = OpenPage("DiagnoseSensorP3_Group_RegisterTable", out _, out SimuVvoDevice simu, out _);
            var table = HeadlessForms.Run(() => Shown<ModbusRegisterDiagnoseViewModel>(page).First());
            simu.VvoData["ModbusRegisterSet3_Pv"] = 7.5f;
            // The read command runs after the simulator holds 7.5, so the row below reflects the
            // new register value.
            HeadlessForms.Run(() => table.ReadCommand.Execute(null));
            // Row 2, column 1 is expected to show the register with three decimals. The
            // null-conditional keeps the wait going while the row is missing.
            WaitFor(() => table.GetDataRow(2)?[1] == "7.500");

            var input = OpenInput(page, "FloatingPointFormat_FloatingPointFormatCode");
            // 4 lies outside the format code's range and shows the error. 3 is then entered in the
            // same open input.
            Enter(input, "4");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "3");
            // The simulator holds the code as a byte, so Equals is called with (byte)3. An int 3
            // would not be equal.
            WaitFor(() => input.IsFinished && simu.VvoData["FloatingPointFormat_FloatingPointFormatCode"].Equals((byte)3));
        }

        [Fact]
        public void ApplicationAssistantWritesEachPagesInputInItsRangeAndSumsThemUp()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            // Preset as a byte before the menu opens, so the assistant's first page shows 5.
            simu.VvoData["Application_ApplicationTypeLiquids"] = (byte)5;
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "ApplicationAssistant", "StartApplicationAssistent");
            // The as casts make the condition false until the current model is the application
            // page and its element is a text box.
            WaitFor(() => ((CurrentModel(assistant) as ApplicationAssiApplicationViewModel)?.UieApp as UiElementTextBox)?.CurrentValue == "5");

            // Taken on the page, written when the page is left forward.
            var input = OpenInput(page, "Application_ApplicationTypeLiquids");
            // 13 is refused with the error shown. 3 is then taken in the same input.
            Enter(input, "13");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "3");
            WaitFor(() => input.IsFinished);
            // The input has finished, but the simulator still holds 5, because nothing is written
            // before the page is left.
            Assert.Equal((byte)5, simu.VvoData["Application_ApplicationTypeLiquids"]);
            Next(assistant, () => CurrentModel(assistant)?.PageId == "ApplicationAssiApplication2");
            // Moving forward writes the taken value, so the simulator now holds 3.
            Assert.Equal((byte)3, simu.VvoData["Application_ApplicationTypeLiquids"]);

            input = OpenInput(page, "Application_VesselHeight_MeasureEnd");
            Enter(input, "12.5");
            WaitFor(() => input.IsFinished);
            Next(assistant, () => CurrentModel(assistant)?.PageId == "ApplicationAssiFinal");
            // The height is written as the float 12.5. The menu page below shows it with three
            // decimals.
            Assert.Equal(12.5f, simu.VvoData["Application_VesselHeight_MeasureEnd"]);
            WaitForValue(page, "Application_VesselHeight_MeasureEnd", "12.500");
        }

        [Fact]
        public void LinearisationCalculationTakesTheVesselAndWritesItsCalculatedTableAndTheSensorDistanceOfItsEmptyDistance()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "LinearisationAssistant", "StartLinCalcAssistent");
            // Each Next is given the page it waits for, and the test goes on only once that page
            // is current.
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Calc_VesselType");

            var input = AssistantInput(page, "LinAssist_VesselType");
            // Vessel type 4 is refused and 2 is taken.
            Enter(input, "4");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "2");
            WaitFor(() => input.IsFinished);
            foreach (var next in new[] { "LinAssist_Calc_VesselSize", "LinAssist_Calc_UpperEnd", "LinAssist_Calc_LowerEnd", "LinAssist_FadingOut" })
                Next(assistant, () => CurrentModel(assistant)?.PageId == next);
            Next(assistant, () => CurrentModel(assistant) is LinAssistantEmptyDistancePageViewModel);

            // The lying vessel of 2 m across, below the sensor's 1 m.
            Assert.Equal(3.0, dm.DevData.GetVariable("LinAssist_EmptyDistance").ValueDbl, 3);
            input = AssistantInput(page, "LinAssist_EmptyDistance");
            Enter(input, "11");
            WaitFor(() => input.IsFinished);
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Calc_Table");
            // After the empty distance of 11 m is entered and the table page is reached, the
            // simulator holds 2 m for the sensor's distance to the vessel top.
            Assert.Equal(2f, simu.VvoData["LinarizationCurve_SensorZeroToVesselTopDistance"]);
            // Its calculated points, in % of level and volume: a quarter of its height holds a fifth of its volume.
            var cells = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<TableText>().Select(t => t.Text).ToList());
            // The table has two header cells, then 33 rows with one level cell and one volume cell
            // each.
            Assert.Equal(2 + 33 * 2, cells.Count);
            // Skipping the 2 headers and 8 rows of 2 cells reaches point 9. It shows 25.000 % of
            // level holding 19.550 % of volume.
            Assert.Equal(new[] { "25.000", "19.550" }, cells.Skip(2 + 8 * 2).Take(2));
            Next(assistant, () => CurrentModel(assistant)?.PageId == "SummaryAssist");
            // Written to the device only when the summary is reached, and compared to two
            // decimals.
            Assert.Equal(19.55f, (float)simu.VvoData["LinarizationPoints9And10_FirstVolumeValue"], 2);
            WaitForValue(page, "LinarizationCurve_SensorZeroToVesselTopDistance", "2.0");
        }

        [Fact]
        public void LyingVesselsEmptyDistanceStaysAsTypedAndMovesTheDevicesAdjustmentWhenLeft()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "LinearisationAssistant", "StartLinCalcHorizontalAssistent");
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Calc_VesselType");
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Calc_VesselSize");
            Next(assistant, () => CurrentModel(assistant) is LinAssistantEmptyDistancePageViewModel);

            // A socket of 1.5 m above the 9 m vessel: 10.5 m to its bottom, 0.5 m less than entered.
            var input = AssistantInput(page, "LinAssist_SocketLength");
            Enter(input, "1.5");
            WaitFor(() => input.IsFinished);
            input = AssistantInput(page, "LinAssist_EmptyDistance");
            Enter(input, "11");
            WaitFor(() => input.IsFinished);
            // UpdateView refreshes the page from its data, so the assertion below sees the value
            // held afterwards: 11, as typed.
            HeadlessForms.Run(() => CurrentModel(assistant).UpdateView());
            HeadlessForms.Drain();
            // Compared to three decimals.
            Assert.Equal(11.0, dm.DevData.GetVariable("LinAssist_EmptyDistance").ValueDbl, 3);

            Next(assistant, () => CurrentModel(assistant)?.PageId == "SummaryAssist");
            // The two adjustment values written on leaving, 9.5 and 0.5, lie 9 m apart, which is
            // the vessel's height.
            Assert.Equal(9.5f, simu.VvoData["Level_AdjustmentData_MinPhysicalValue"]);
            Assert.Equal(0.5f, simu.VvoData["Level_AdjustmentData_MaxPhysicalValue"]);
            WaitForValue(page, "Level_AdjustmentData_MinPhysicalValue", "9.5");
        }

        [Fact]
        public void FadingOutRangeOfTheLinearisationCalculationBecomesTheAdjustmentThatItsCalculatedTableSpans()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            // Adjusted at 9.5 m (0 %) and 2 m (100 %) distance, below the socket of 1 m in the 9 m vessel.
            simu.VvoData["Level_AdjustmentData_MinPhysicalValue"] = 9.5f;
            simu.VvoData["Level_AdjustmentData_MaxPhysicalValue"] = 2f;
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "LinearisationAssistant", "StartLinCalcAssistent");
            foreach (var next in new[] { "LinAssist_Calc_VesselType", "LinAssist_Calc_VesselSize", "LinAssist_Calc_UpperEnd", "LinAssist_Calc_LowerEnd", "LinAssist_FadingOut" })
                Next(assistant, () => CurrentModel(assistant)?.PageId == next);

            // The page shows the ranges of the adjustment: 1 m faded out at the top, 0.5 m at the bottom.
            WaitFor(() => Shown<UiElementTextBox>(page).Any(e => e.Id == "LinAssist_FadingOutH1" && e.CurrentValue == "1.0")
                && Shown<UiElementTextBox>(page).Any(e => e.Id == "LinAssist_FadingOutH2" && e.CurrentValue == "0.5"));
            var input = AssistantInput(page, "LinAssist_FadingOutH2");
            // -1 is refused for the bottom range and 2 is taken.
            Enter(input, "-1");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "2");
            WaitFor(() => input.IsFinished);
            Next(assistant, () => CurrentModel(assistant) is LinAssistantEmptyDistancePageViewModel);

            // 0 % is now 2 m above the bottom, 8 m below the sensor; 100 % stays 2 m below it.
            Assert.Equal(8f, simu.VvoData["Level_AdjustmentData_MinPhysicalValue"]);
            Assert.Equal(2f, simu.VvoData["Level_AdjustmentData_MaxPhysicalValue"]);

            // The calculated table spans them: in % of the 9 m vessel, its quarter (point 9) at 3.5 m, its last (the 33rd) at 8 m.
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Calc_Table");
            Next(assistant, () => CurrentModel(assistant)?.PageId == "SummaryAssist");
            // Worked through: point 9 at 3.5 m is 3.5 / 9 = 38.889 % of the vessel. The last point
            // at 8 m is 8 / 9 = 88.889 %. Both are compared to three decimals.
            Assert.Equal(38.889f, (float)simu.VvoData["LinarizationPoints9And10_FirstLevelValue"], 3);
            Assert.Equal(88.889f, (float)simu.VvoData["LinarizationPoints33_FirstLevelValue"], 3);
        }

        [Fact]
        public void BearingTableOfTheFlowLinearisationIsKeptInTheAssistant()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "LinearisationAssistant", "StartLinFlowAssistent");
            // The empty distance page comes before the bearing table in this assistant.
            Next(assistant, () => CurrentModel(assistant) is LinAssistantEmptyDistancePageViewModel);
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Bearing_Table");

            // Two points.
            var table = CurrentModel(assistant);
            AddPoint(table, "3", "1500");
            AddPoint(table, "6", "3000");
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
            // The stored table alternates height and volume, separated by semicolons.
            WaitFor(() => dm.DevData.GetVariable("LinAssist_TabVolume_01").ValueStr == "3;1500;6;3000");
            // The simulator's value is checked only after the table has been stored.
            Assert.Equal(100f, simu.VvoData["LinarizationPoints3And4_FirstVolumeValue"]);
        }

        [Fact]
        public void BearingTablePointWithItsVolumeLeftEmptyIsAddedWithoutVolume()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out _);
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "LinearisationAssistant", "StartLinFlowAssistent");
            Next(assistant, () => CurrentModel(assistant) is LinAssistantEmptyDistancePageViewModel);
            Next(assistant, () => CurrentModel(assistant)?.PageId == "LinAssist_Bearing_Table");

            // Two points of no volume: refused, the assistant stays on the table; a third with a volume is taken.
            var table = CurrentModel(assistant);
            // The stored table from before any point is added, to show that the refused table
            // leaves it unchanged.
            string kept = dm.DevData.GetVariable("LinAssist_TabVolume_01").ValueStr;
            AddPoint(table, "3", "");
            AddPoint(table, "6", "");
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
            HeadlessForms.Drain();
            // Assert.Same shows the assistant stayed on the same page model and did not move
            // forward.
            Assert.Same(table, CurrentModel(assistant));
            Assert.Equal(kept, dm.DevData.GetVariable("LinAssist_TabVolume_01").ValueStr);
            AddPoint(table, "9", "3000");
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
            // Volumes left empty are stored as 0, and the third point keeps its 3000.
            WaitFor(() => dm.DevData.GetVariable("LinAssist_TabVolume_01").ValueStr == "3;0;6;0;9;3000");
        }

        // A point as the table's add popup takes it: height and volume as typed.
        private static void AddPoint(IPageViewModel table, string height, string volume)
        {
            // The table's type is not used here, so its commands and input fields are reached by
            // reflection, by property name.
            HeadlessForms.Run(() => ((System.Windows.Input.ICommand)table.GetType().GetProperty("AddCommand").GetValue(table)).Execute(null));
            // Drained so the add popup is open before its fields are set. The last drain lets it
            // close before the next point.
            HeadlessForms.Drain();
            HeadlessForms.Run(() =>
            {
                table.GetType().GetProperty("InputValueH").SetValue(table, height);
                table.GetType().GetProperty("InputValueV").SetValue(table, volume);
                ((System.Windows.Input.ICommand)table.GetType().GetProperty("OkCommand").GetValue(table)).Execute(null);
            });
            HeadlessForms.Drain();
        }
    }
}

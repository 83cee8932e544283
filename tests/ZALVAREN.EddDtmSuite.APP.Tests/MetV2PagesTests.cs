/*
 * Tests the MET-V2 pages of the demo device through the headless app. Each test connects the
 * device and opens one page from its menu, then drives the page's view models as a tap would. It
 * then waits until the simulated device holds the written value. Open has to run first in each
 * test, because it sets the simulator that Device reads. Enter and Element find inputs and
 * elements by the type of their binding context, not by their controls. A value outside a page's
 * range is expected to be refused with the input's error shown, and a value inside it is expected
 * to be written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// The MET-V2 pages of the demo device with DTM id 162860 (serial 10000046), opened from its device menu.
    /// </summary>
    [Collection("Application")]
    public class MetV2PagesTests
    {
        /// <summary>
        /// Set by each call of Open to the simulator of the device just connected. Device reads
        /// from it, so it stays null until Open has run in the test.
        /// </summary>
        private SimuVvoDevice simu;

        // The parametrization page of the demo device with the menu's page shown, as a user taps it.
        private DeviceParametrizationPagePhone Open(string pageId)
        {
            DemoDevice.Connect(out VvoDevice device, out simu, "10000046");
            var page = AssistantTests.OpenMenu(device, out var menu);
            // The page id is looked up only among the entries below the menu's root entries.
            // Single throws when no entry has that id, or when more than one does.
            HeadlessForms.Run(() => page.ShowPage(menu.SelectMany(i => i.Items).Single(i => i.Id == pageId)));
            return page;
        }

        /// <summary>
        /// Collects the binding context of every element below root that is of type T. This is how
        /// the tests reach the view models behind the views that are shown.
        /// </summary>
        private static IEnumerable<T> Models<T>(Element root) => DemoDevice.Descendants(root).Select(v => v.BindingContext).OfType<T>();

        /// <summary>
        /// Read with the invariant culture, so a written -12.5 compares as "-12.5" whatever decimal
        /// separator the machine uses.
        /// </summary>
        private string Device(string id) => Convert.ToString(simu.VvoData[id], System.Globalization.CultureInfo.InvariantCulture);

        // Enters the value in the input that the tap opens; true when it is taken, false when refused.
        private static bool Enter(Page page, Action tap, string value)
        {
            // An input closes its popup after it has finished; the next one opens once it is closed.
            var popups = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<ViewStack>().Single());
            // Without this wait, the tap could open an input while the previous popup is still
            // shown. The first AmTextInput found below would then be the old one.
            WaitFor(() => !popups.IsPopupVisible);
            HeadlessForms.Run(tap);
            AmTextInput input = null;
            // Takes the first input found below the page, so only one input may be open at a time.
            WaitFor(() => (input = Models<AmTextInput>(page).FirstOrDefault()) != null);
            HeadlessForms.Run(() =>
            {
                input.Value = value;
                input.OkCommand.Execute(null);
            });
            // The input either shows its error, when the value is refused, or finishes. Waiting
            // for either one keeps the result from being read before the input has decided.
            WaitFor(() => input.ErrorIsVisible || input.IsFinished);
            // A refused input stays open. Cancelling it closes its popup, so the next Enter's wait
            // for a closed popup can end.
            if (input.ErrorIsVisible)
                HeadlessForms.Run(() => input.CancelCommand.Execute(null));
            HeadlessForms.Drain();
            return !input.ErrorIsVisible;
        }

        // The element once it shows the value read from the device.
        private static UiElementTextBox Element(Page page, string id, string shown)
        {
            UiElementTextBox element = null;
            // While the element is not yet shown, the null-conditional makes the condition false.
            // The wait therefore covers both the element appearing and its value being read from
            // the device.
            WaitFor(() => (element = Models<UiElementTextBox>(page).FirstOrDefault(e => e.Id == id))?.CurrentValue == shown);
            return element;
        }

        [Fact]
        public void OutputsListShowsTheRelayThresholdsAndWritesOneInsideTheRange()
        {
            var page = Open("OutputsMetV2");
            var lower = Element(page, "AbLowerThreshold", "20.0");

            // 150 lies outside the lower threshold's range and is refused. -12.5 lies inside it
            // and is taken, after which the device holds it as "-12.5".
            Assert.False(Enter(page, () => lower.TapCommand.Execute(null), "150"));
            Assert.True(Enter(page, () => lower.TapCommand.Execute(null), "-12.5"));
            WaitFor(() => Device("AbLowerThreshold") == "-12.5");
        }

        [Fact]
        public void TrendStatusWritesTheStopConditionWithItsBreakAndItsThreshold()
        {
            var page = Open("DeviceTrendStatusMetV2");
            Element(page, "TrendCount", "1250");

            // Switching the stop condition on also writes the device's stop condition break.
            UiElementList enabled = Models<UiElementList>(page).First(e => e.Id == "TrendStopConditionEnabled");
            // Tapping the list opens a selection whose items carry the device values in Data. The
            // item with Data "1" is the one chosen here.
            HeadlessForms.Run(() => enabled.TapCommand.Execute(null));
            SelectionListViewModel selection = null;
            WaitFor(() => (selection = Models<SelectionListViewModel>(page).FirstOrDefault()) != null);
            HeadlessForms.Run(() =>
            {
                selection.SelectedItem = selection.ListItems.Single(i => i.Data == "1");
                selection.OkCommand.Execute(null);
            });
            // Both variables are waited for, because the break is expected to be written along
            // with the enabled flag.
            WaitFor(() => Device("TrendStopConditionEnabled") == "1" && Device("TrendStopConditionBreak") == "1");

            var threshold = Element(page, "TrendStopConditionThreshold", "100.0");
            // The threshold is shown as 100.0 before any edit. -5 is refused and 90 is taken.
            Assert.False(Enter(page, () => threshold.TapCommand.Execute(null), "-5"));
            Assert.True(Enter(page, () => threshold.TapCommand.Execute(null), "90"));
            WaitFor(() => Device("TrendStopConditionThreshold") == "90");
        }

        [Fact]
        public void DisplayRangesShowTheDeviceLimitsAndWriteOneInsideTheRange()
        {
            var page = Open("DisplayOperatingStatusMetV2");
            LedColorPageViewModel model = null;
            // The null-conditional keeps the wait going until the model exists. Range3Value
            // showing "75.0 %" means the page has read the device's ranges before any edit.
            WaitFor(() => (model = Models<LedColorPageViewModel>(page).FirstOrDefault())?.Range3Value == "75.0 %");

            Assert.False(Enter(page, () => model.EditRange2ValueCommand.Execute(null), "120"));
            Assert.True(Enter(page, () => model.EditRange2ValueCommand.Execute(null), "55"));
            // The device holds the value as it was typed, "55". The page shows it with one decimal
            // and its unit, "55.0 %".
            WaitFor(() => Device("ColourSelectionUpperValueRange2") == "55" && model.Range2Value == "55.0 %");
        }

        [Fact]
        public void ClockShowsTheDeviceTimeAndWritesADateAndTheTimeFormat()
        {
            // As the start registers it: the page shows the date in the phone's format.
            Zalvaren.App.Core.Ioc.Ioc.Current.RegisterSingle<Zalvaren.App.Core.Localization.ILocalize>(new JalvaVio.App.Host.Start.HostLocalize());
            var page = Open("RealtimeClockMet");
            RealTimeClockViewModel clock = null;
            // The time showing "09:30" means the clock has been read before anything is changed.
            WaitFor(() => (clock = Models<RealTimeClockViewModel>(page).FirstOrDefault())?.SensorTimeText == "09:30");

            // The date label is the one whose text equals SensorDateText and that has a gesture
            // recognizer. Its first recognizer holds the tap command that opens the date edit.
            var date = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<Label>().First(l => l.Text == clock.SensorDateText && l.GestureRecognizers.Count > 0));
            HeadlessForms.Run(() => ((TapGestureRecognizer)date.GestureRecognizers[0]).Command.Execute(null));
            HeadlessForms.Run(() =>
            {
                // The new DateTime has midnight as its time, yet the test expects the device's
                // hour to stay 9. So only the date parts of the edit are expected to reach the
                // device.
                clock.EditDateTime = new DateTime(2025, 12, 24);
                clock.OkCommand.Execute(null);
            });
            WaitFor(() => Device("RTC_Year") == "2025" && Device("RTC_Month") == "12" && Device("RTC_Day") == "24" && Device("RTC_Hour") == "9");

            // The page holds a single switch. Turning it off is expected to write TimeFormat 1,
            // after which the time is shown as "09:30 AM".
            HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<Switch>().Single().IsToggled = false);
            WaitFor(() => Device("TimeFormat") == "1" && clock.SensorTimeText == "09:30 AM");
        }

        [Fact]
        public void LinearisationTableOpensOnTheFunctionBlockAndShowsItsTable()
        {
            var page = Open("LinearisierungTabelleMetV2");

            // The table of function block 1, lin table block 128: level and lin level in %.
            WaitFor(() => DemoDevice.Descendants(page).OfType<LintabPage>().Any(p => HeadlessForms.Run(() => DemoDevice.Descendants(p).OfType<Label>().Any(l => l.Text == "30.000"))));
            // The labels are read from the page's single LintabPage. Null texts and texts starting
            // with "?" are dropped before comparing. What remains is the two unit headers, then
            // level and lin level pairs for the 0, 50 and 100 % points.
            var rows = HeadlessForms.Run(() => DemoDevice.Descendants(DemoDevice.Descendants(page).OfType<LintabPage>().Single()).OfType<Label>().Select(l => l.Text).ToList());
            Assert.Equal(new[] { "[%]", "[%]", "0.000", "0.000", "50.000", "30.000", "100.000", "100.000" }, rows.Where(t => t != null && !t.StartsWith("?")));
        }

        [Fact]
        public void TankTableRefusesASinglePointAndKeepsTheTableForTheFunctionBlock()
        {
            var page = Open("LinearisationAssistant");
            UIElementButton start = null;
            // The assistant is started from the page's button whose Function is
            // "StartLinAssistent".
            WaitFor(() => (start = Models<UIElementButton>(page).FirstOrDefault(b => b.Function == "StartLinAssistent")) != null);
            HeadlessForms.Run(() => start.TapCommand.Execute(null));
            AssistantManager assistant = null;
            // The wait also needs IsPageCommunicationRunning to be false, so the first page has
            // finished its device communication before its model is taken.
            WaitFor(() => (assistant = Models<AssistantManager>(page).FirstOrDefault()) != null && !assistant.IsPageCommunicationRunning);
            var table = AssistantTests.CurrentModel(assistant);
            // The model is checked by its type name. Its members are reached below by reflection,
            // by property name.
            Assert.Equal("LinAssistentTankTableViewModelMetV2", table.GetType().Name);
            Assert.Equal(new[] { "?78?[m]", "?2610?[l]" }, (string[])table.GetType().GetProperty("TableHeaders").GetValue(table));

            // Points as the table's add popup takes them: height and volume.
            void Add(string height, string volume)
            {
                // Each step is drained, so the add popup is open before its fields are set and
                // closed before the next point is added.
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
            Add("0.5", "0");
            // With only the 0.5 m point in it, the table does not validate.
            Assert.False(((IWizardPageViewModel)table).ValidatePage());
            Add("4.5", "3000");

            // A last row tapped and deleted: the new last row is selected, and Edit shows its point.
            Add("6", "4000");
            // Alerts sent through MessagingCenter under Page.AlertSignalName are collected, with
            // the list as subscriber, so that the delete's question can be answered below.
            var alerts = new List<Xamarin.Forms.Internals.AlertArguments>();
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(alerts, Page.AlertSignalName, (_, alert) => alerts.Add(alert));
            try
            {
                // Shown as the platform shows it, so that its question is sent.
                HeadlessForms.Run(() => typeof(VisualElement).GetProperty(nameof(VisualElement.IsPlatformEnabled)).SetValue(page, true));
                // Row 2 is the third row, which is the 6 m point just added.
                HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<GridTable>().Single().SelectionChanged(2, 0));
                HeadlessForms.Run(() => ((ICommand)table.GetType().GetProperty("DelCommand").GetValue(table)).Execute(null));
                WaitFor(() => alerts.Count == 1);
                // SetResult(true) answers the question with yes, so the row is deleted.
                HeadlessForms.Run(() => alerts[0].SetResult(true));
                HeadlessForms.Drain();
                HeadlessForms.Run(() => ((ICommand)table.GetType().GetProperty("EditCommand").GetValue(table)).Execute(null));
                // The expected text is formatted in the current culture, as the table formats it.
                // After the 6 m row is deleted, the selected last row is the 4.5 m point.
                Assert.Equal((4.5).ToString("0.00"), table.GetType().GetProperty("InputValueH").GetValue(table));
                HeadlessForms.Drain();
                HeadlessForms.Run(() => ((ICommand)table.GetType().GetProperty("CancelCommand").GetValue(table)).Execute(null));
                HeadlessForms.Drain();
            }
            finally
            {
                // Unsubscribing in finally stops the list from collecting alerts even when an
                // assertion above fails.
                MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(alerts, Page.AlertSignalName);
            }
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));

            // Kept for the function block, and the function block's unit group (level) is written.
            WaitFor(() => Device("FbScalingUnitGroupSel") == "3");
            // The stored table alternates height and volume, separated by semicolons. The deleted
            // 6 m point is not in it.
            Assert.Equal("0.5;0;4.5;3000", DeviceDataModel.DeviceModel.DevData.GetVariable("LinAssist_TabVolume_00").ValueStr);
        }
    }
}

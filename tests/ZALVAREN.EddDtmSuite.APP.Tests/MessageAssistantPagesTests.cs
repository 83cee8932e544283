/*
 * Runs the message assistant of the demo device with serial "20140008", started from its menu with
 * the assistant helpers of AssistantTests and the page helpers of DeviceScreensTests. Start
 * connects the device, opens the menu page, starts the assistant and, by default, moves on to the
 * measured-value trigger page. Each test then acts on the current page's inputs and lists, moves
 * the assistant on with Next or its right command, and checks what the simulated device holds in
 * VvoData.
 */
using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;
using static ZALVAREN.EddDtmSuite.APP.Tests.AssistantTests;
using static ZALVAREN.EddDtmSuite.APP.Tests.DeviceScreensTests;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The message assistant's pages of the PM2 demo device (DTM id 160763), started from its menu:
    /// the measuring point selection, then the VIS triggers.
    /// </summary>
    [Collection("Application")]
    public class MessageAssistantPagesTests
    {
        private static AssistantManager Start(out Page page, out SimuVvoDevice simu, bool toTriggers = true)
        {
            DemoDevice.Connect(out VvoDevice device, out simu, "20140008");
            DeviceParametrizationPagePhone menuPage = OpenMenu(device, out var menu);
            page = menuPage;
            // The assistant is looked for among the children of the top-level menu items; the
            // top-level items themselves are not searched.
            var assistant = StartAssistant(menuPage, menu.SelectMany(i => i.Items).ToList(), "MessageAssistant", "StartMessageAssistent");
            // With toTriggers false the assistant stays on its first page, the measuring point
            // selection.
            if (toTriggers)
                Next(assistant, () => CurrentModel(assistant)?.PageId == "MessageAssistantMeasuredTriggerVis");
            return assistant;
        }

        [Fact]
        public void MeasuringPointSelectionListsTheActiveTrendsMeasuringPointsAndTogglesTheirBitsOfTheMessage()
        {
            var assistant = Start(out Page page, out SimuVvoDevice simu, false);
            var model = (MessageAssistantFbSelectionViewModel)CurrentModel(assistant);
            // The items are filled after the page is shown, so the test waits for them before
            // reading labels and selections.
            WaitFor(() => model.Items.Count > 0);
            // Trends 0 and 1 record measuring points 1 and 2; trend 2's measuring point is not active, trend 3 is off.
            // The message sends trend 0.
            Assert.Equal(new[] { "Tank 1", "Tank 2" }, model.Items.Select(i => i.Label));
            Assert.Equal(new[] { true, false }, model.Items.Select(i => i.IsSelected));

            // Tapped in the page's list: the second is selected, the first no more.
            var list = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<ListView>().Single(l => l.ItemsSource == model.Items));
            // The rows are tapped in section 0: row 1 is selected first, then tapping row 0 clears
            // its selection, which gives false, true.
            HeadlessForms.Run(() => ((IListViewController)list).NotifyRowTapped(0, 1, null));
            HeadlessForms.Run(() => ((IListViewController)list).NotifyRowTapped(0, 0, null));
            Assert.Equal(new[] { false, true }, model.Items.Select(i => i.IsSelected));

            Next(assistant, () => CurrentModel(assistant)?.PageId == "MessageAssistantMeasuredTriggerVis");
            // The selection reaches the simulated device only after the assistant has moved on;
            // the taps alone do not write it.
            Assert.Equal(new byte[] { 2, 0 }, simu.VvoData["MbPbAssignment"]);
        }

        [Fact]
        public void MeasuredTriggerTakesTheThresholdInItsRangeAndTheSendingInterval()
        {
            var assistant = Start(out Page page, out SimuVvoDevice simu);
            var input = OpenInput(page, "CbThreshold");
            // The input opens showing the threshold the device holds, "80.0"; the refused "150"
            // leaves it open for the next entry.
            Assert.Equal("80.0", input.Value);
            Enter(input, "150");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "75.5");
            WaitFor(() => input.IsFinished);

            // The minimum sending interval, picked from its list (5 min as the device holds it).
            UiElementList interval = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<UiElementList>().First(e => e.Id == "MbMinTimeIntervall");
            // The list item's Data holds the interval as text, "300" here, which the comment calls
            // 5 min.
            Assert.Equal("300", interval.SelectedItem.Data);
            HeadlessForms.Run(() => interval.TapCommand.Execute(null));
            SelectionListViewModel selection = null;
            WaitFor(() => (selection = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<SelectionListViewModel>().FirstOrDefault()) != null);
            HeadlessForms.Run(() =>
            {
                // Single requires exactly one list item with Data "600".
                selection.SelectedItem = selection.ListItems.Single(i => i.Data == "600");
                selection.OkCommand.Execute(null);
            });

            Next(assistant, () => CurrentModel(assistant)?.PageId == "MessageAssistantMeasuredTriggerAccuVis");
            // Both values are written only as the assistant moves on. The typed expectations
            // matter: the boxed values must be a float 75.5 and a uint 600 to be equal.
            Assert.Equal(75.5f, simu.VvoData["CbThreshold"]);
            Assert.Equal((uint)600, simu.VvoData["MbMinTimeIntervall"]);
        }

        [Fact]
        public void BatteryTriggerOfADeviceWithABatteryTakesItsThresholdInPercent()
        {
            var assistant = Start(out Page page, out SimuVvoDevice simu);
            Next(assistant, () => CurrentModel(assistant)?.PageId == "MessageAssistantMeasuredTriggerAccuVis");

            var input = OpenInput(page, "MbThreshold");
            // Offered as the device reports a battery (its capacity above 0).
            Assert.True(DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<UiElementTextBox>().First(e => e.Id == "MbThreshold").Visible);
            // "20" is the threshold the device holds; "101" is refused, and "35" is accepted in
            // the same input.
            Assert.Equal("20", input.Value);
            Enter(input, "101");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "35");
            WaitFor(() => input.IsFinished);
            // The right command moves the assistant on, and only then does the simulated device
            // hold 35 as a byte.
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
            WaitFor(() => simu.VvoData["MbThreshold"].Equals((byte)35));
        }
    }
}

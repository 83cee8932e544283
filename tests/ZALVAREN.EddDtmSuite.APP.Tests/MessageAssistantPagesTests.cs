using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using static ZALVAREN.EddDtmSuite.APP.Tests.AssistantTests;
using static ZALVAREN.EddDtmSuite.APP.Tests.DeviceScreensTests;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The message assistant's VIS trigger pages of the PM2 demo device (DTM id 160763), started from its menu.
    /// </summary>
    [Collection("Application")]
    public class MessageAssistantPagesTests
    {
        private static AssistantManager Start(out Page page, out SimuVvoDevice simu)
        {
            DemoDevice.Connect(out VvoDevice device, out simu, "20140008");
            DeviceParametrizationPagePhone menuPage = OpenMenu(device, out var menu);
            page = menuPage;
            return StartAssistant(menuPage, menu.SelectMany(i => i.Items).ToList(), "MessageAssistant", "StartMessageAssistent");
        }

        [Fact]
        public void MeasuredTriggerTakesTheThresholdInItsRangeAndTheSendingInterval()
        {
            var assistant = Start(out Page page, out SimuVvoDevice simu);
            var input = OpenInput(page, "CbThreshold");
            Assert.Equal("80.0", input.Value);
            Enter(input, "150");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "75.5");
            WaitFor(() => input.IsFinished);

            // The minimum sending interval, picked from its list (5 min as the device holds it).
            UiElementList interval = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<UiElementList>().First(e => e.Id == "MbMinTimeIntervall");
            Assert.Equal("300", interval.SelectedItem.Data);
            HeadlessForms.Run(() => interval.TapCommand.Execute(null));
            SelectionListViewModel selection = null;
            WaitFor(() => (selection = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<SelectionListViewModel>().FirstOrDefault()) != null);
            HeadlessForms.Run(() =>
            {
                selection.SelectedItem = selection.ListItems.Single(i => i.Data == "600");
                selection.OkCommand.Execute(null);
            });

            Next(assistant, () => CurrentModel(assistant)?.PageId == "MessageAssistantMeasuredTriggerAccuVis");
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
            Assert.Equal("20", input.Value);
            Enter(input, "101");
            WaitFor(() => input.ErrorIsVisible);
            Enter(input, "35");
            WaitFor(() => input.IsFinished);
            HeadlessForms.Run(() => assistant.RightCommand.Execute(null));
            WaitFor(() => simu.VvoData["MbThreshold"].Equals((byte)35));
        }
    }
}

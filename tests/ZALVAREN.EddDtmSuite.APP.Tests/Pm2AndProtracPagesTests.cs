using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;
using static ZALVAREN.EddDtmSuite.APP.Tests.DeviceScreensTests;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The pages of the PM2 (DTM id 160763) and the Protrac (71203) demo devices,
    /// opened from their menus.
    /// </summary>
    [Collection("Application")]
    public class Pm2AndProtracPagesTests
    {
        // The demo device's menu page as a user taps it, once the page view that the page factory builds for it shows.
        private static Page OpenPage<T>(string serialNumber, string pageId, out SimuVvoDevice simu) where T : View
        {
            DemoDevice.Connect(out VvoDevice device, out simu, serialNumber);
            var page = AssistantTests.OpenMenu(device, out var menu);
            HeadlessForms.Run(() => page.ShowPage(menu.SelectMany(i => i.Items).Single(i => i.Id == pageId)));
            WaitFor(() => DemoDevice.Descendants(page).OfType<T>().Any());
            return page;
        }

        // The element of the page, once it shows the value read from the device.
        private static UiElementTextBox Element(Page view, string id)
        {
            UiElementTextBox element = null;
            WaitFor(() => (element = DemoDevice.Descendants(view).OfType<BindableObject>().Select(v => v.BindingContext)
                .OfType<UiElementTextBox>().FirstOrDefault(e => e.Id == id)) != null && !string.IsNullOrEmpty(element.CurrentValue));
            return element;
        }

        // Taps the element and enters the refused value, then the taken one, in its input.
        private static void EnterRefusedThenTaken(Page view, string id, string refused, string taken, SimuVvoDevice simu)
        {
            var element = Element(view, id);
            object before = simu.VvoData[id];
            HeadlessForms.Run(() => element.TapCommand.Execute(null));
            AmTextInput input = null;
            WaitFor(() => (input = DemoDevice.Descendants(view).OfType<BindableObject>().Select(v => v.BindingContext).OfType<AmTextInput>().FirstOrDefault()) != null);

            HeadlessForms.Run(() => { input.Value = refused; input.OkCommand.Execute(null); });
            WaitFor(() => input.ErrorIsVisible);
            Assert.Equal(before, simu.VvoData[id]);

            HeadlessForms.Run(() => { input.Value = taken; input.OkCommand.Execute(null); });
            WaitFor(() => input.IsFinished && System.Convert.ToString(simu.VvoData[id], System.Globalization.CultureInfo.InvariantCulture) == taken);
        }

        // The cells of the page's table, row by row below its two header rows.
        private static List<string[]> Rows(Page view, int columns) =>
            DemoDevice.Descendants(view).OfType<TableText>().Select(t => t.Text).Skip(2 * columns).Chunk(columns).ToList();

        private static T Shown<T>(Page view) =>
            DemoDevice.Descendants(view).OfType<BindableObject>().Select(v => v.BindingContext).OfType<T>().FirstOrDefault();

        [Fact]
        public void ProtracLinearisationPageListsDrawsAndAddsAPointWithItsCollectedCountRate()
        {
            var view = OpenPage<ProtracLinTabView>("26216080", "AdjLinearization", out _);
            var vm = HeadlessForms.Run(() => Shown<ProtracLintabViewModel>(view));

            // The demo device's level table: five points, the fourth inactive; the curve draws the active ones.
            WaitFor(() => Rows(view, 4).Count == 5);
            var rows = HeadlessForms.Run(() => Rows(view, 4));
            Assert.Equal(new[] { "1000", "1603", "4860", "7860", "10200" }, rows.Select(r => r[1]));
            Assert.Equal(new[] { "✓", "✓", "✓", "", "✓" }, rows.Select(r => r[0]));
            Assert.Equal(new System.DateTime(2016, 2, 12, 12, 55, 11).ToString("g"), rows[0][3]);
            Assert.Equal(new[] { 1000d, 1603, 4860, 10200 }, vm.CurveModel.LinearizationPoints.Select(p => p.X));

            // The new point's count rate is collected on the device (its run of about 20 s), then its process value is taken.
            HeadlessForms.Run(() => vm.AddCommand.Execute(null));
            WaitFor(() => Shown<AmGetCountRate>(view) != null);
            WaitFor(() => DemoDevice.Descendants(view).OfType<CustomRenderer.VvoEntry>().Any(e => e.BindingContext == vm), 40);
            HeadlessForms.Run(() => { vm.InputValue = "ten"; vm.OkCommand.Execute(null); });
            WaitFor(() => vm.HelpText == "?Roland_sId_151222_132627?");
            Assert.Equal(5, HeadlessForms.Run(() => Rows(view, 4).Count));

            HeadlessForms.Run(() => { vm.InputValue = (42.5).ToString(); vm.OkCommand.Execute(null); });
            WaitFor(() => Rows(view, 4).Count == 6);
            Assert.Equal(new[] { "✓", "1676", (42.5).ToString("0.00") }, HeadlessForms.Run(() => Rows(view, 4))[5].Take(3));
            Assert.Equal(new[] { 1676d, 42.5 }, new[] { vm.CurveModel.LinearizationPoints.Last().X, vm.CurveModel.LinearizationPoints.Last().Y });
        }

        [Fact]
        public void StandardisationCountRateIsCollectedOnTheDeviceAndNotStoredWhenCancelled()
        {
            DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu, "26216080");
            var page = AssistantTests.OpenMenu(device, out var menu);
            HeadlessForms.Run(() => page.ShowPage(menu.SelectMany(i => i.Items).Single(i => i.Id == "Standardization")));
            UIElementButton button = null;
            WaitFor(() => (button = Shown<UIElementButton>(page)) != null);

            // Cancelled while the device collects: the run ends and nothing is stored.
            HeadlessForms.Run(() => button.TapCommand.Execute(null));
            AmGetCountRate collection = null;
            WaitFor(() => (collection = Shown<AmGetCountRate>(page)) != null);
            HeadlessForms.Run(() => collection.CancelCommand.Execute(null));
            WaitFor(() => collection.IsFinished && Shown<AmGetCountRate>(page) == null);
            Assert.Equal(0f, simu.VvoData["StandardizationPulseRate"]);

            // Run to its end: the rate the device collected is written.
            HeadlessForms.Run(() => button.TapCommand.Execute(null));
            WaitFor(() => Equals(simu.VvoData["StandardizationPulseRate"], 1676f), 40);
        }

        [Fact]
        public void Pm2MeasuringPointPageTakesATagOfItsLength()
        {
            var view = OpenPage<GenericListPage>("20140008", "PlicsMobile2MstPageApp", out SimuVvoDevice simu);

            Assert.Equal("Tank 1", Element(view, "FbTag").CurrentValue);
            EnterRefusedThenTaken(view, "FbTag", "A tag far too long for it", "Tank 2", simu);
        }

        [Fact]
        public void Pm2SensorSelectionTakesASensorAddressUpTo15()
        {
            var view = OpenPage<SensorSelectionPagePM>("20140008", "SensorSelectionPagePM", out SimuVvoDevice simu);

            Assert.Equal("10/20/30", Element(view, "FbSensorCommunicationStatistics").CurrentValue);
            EnterRefusedThenTaken(view, "FbSensorAddress", "16", "3", simu);
        }
    }
}

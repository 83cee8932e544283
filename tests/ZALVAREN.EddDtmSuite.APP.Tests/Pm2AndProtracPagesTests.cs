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

        [Fact]
        public void ProtracLinearisationPageShowsTheLinTableAndTakesAnOutputValueInItsRange()
        {
            var view = OpenPage<ProtracLinTabView>("26216080", "AdjLinearization", out SimuVvoDevice simu);

            // The points of the level lin table that the device holds, and the adjustment's output range.
            Assert.Equal("5", Element(view, "LevelCalibrationPoints").CurrentValue);
            Assert.Equal("100.0", Element(view, "LevelAdjustOutMax").CurrentValue);
            EnterRefusedThenTaken(view, "LevelAdjustOutMax", "150", "80", simu);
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

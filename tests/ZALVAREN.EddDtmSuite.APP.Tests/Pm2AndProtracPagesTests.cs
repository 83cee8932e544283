/*
 * Each test connects a simulated demo device by serial number, opens its menu, shows one page or
 * assistant, and drives it the way a user would. Work that touches views or view models runs
 * inside HeadlessForms.Run. WaitFor then polls the visual tree until the expected state appears.
 * The helpers find view models by walking the page's descendants and reading their BindingContext.
 * Results are checked against the simulator's VvoData store, which shows what actually reached the
 * device.
 */
using System;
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
            // The simulator comes back as an out parameter so that callers can compare its stored
            // values with what the page shows.
            DemoDevice.Connect(out VvoDevice device, out simu, serialNumber);
            var page = AssistantTests.OpenMenu(device, out var menu);
            // Single throws if the id is missing from every menu group or appears twice, so a
            // wrong page id fails at once.
            HeadlessForms.Run(() => page.ShowPage(menu.SelectMany(i => i.Items).Single(i => i.Id == pageId)));
            // The page is built asynchronously, so waiting for a descendant of type T proves the
            // factory produced the expected view.
            WaitFor(() => DemoDevice.Descendants(page).OfType<T>().Any());
            return page;
        }

        // The element of the page, once it shows the value read from the device.
        private static UiElementTextBox Element(Page view, string id)
        {
            UiElementTextBox element = null;
            // The lambda assigns the element as it searches. The extra check on CurrentValue keeps
            // callers from reading the element before the device's value has arrived.
            WaitFor(() => (element = DemoDevice.Descendants(view).OfType<BindableObject>().Select(v => v.BindingContext)
                .OfType<UiElementTextBox>().FirstOrDefault(e => e.Id == id)) != null && !string.IsNullOrEmpty(element.CurrentValue));
            return element;
        }

        // Taps the element and enters the refused value, then the taken one, in its input.
        private static void EnterRefusedThenTaken(Page view, string id, string refused, string taken, SimuVvoDevice simu)
        {
            var element = Element(view, id);
            // This value is taken as a snapshot so the test can later prove that the refused entry
            // never reached the simulator.
            object before = simu.VvoData[id];
            HeadlessForms.Run(() => element.TapCommand.Execute(null));
            AmTextInput input = null;
            // Tapping the element opens a text input dialog, which is found through its bound view
            // model.
            WaitFor(() => (input = DemoDevice.Descendants(view).OfType<BindableObject>().Select(v => v.BindingContext).OfType<AmTextInput>().FirstOrDefault()) != null);

            HeadlessForms.Run(() => { input.Value = refused; input.OkCommand.Execute(null); });
            WaitFor(() => input.ErrorIsVisible);
            // A refused value shows an error in the dialog and leaves the stored value exactly as
            // it was.
            Assert.Equal(before, simu.VvoData[id]);

            HeadlessForms.Run(() => { input.Value = taken; input.OkCommand.Execute(null); });
            // The stored value may be a number, so it is formatted with the invariant culture
            // before comparing. For example, an address stored as 3 becomes "3".
            WaitFor(() => input.IsFinished && System.Convert.ToString(simu.VvoData[id], System.Globalization.CultureInfo.InvariantCulture) == taken);
        }

        // The cells of the page's table, row by row below its two header rows.
        private static List<string[]> Rows(Page view, int columns) =>
            DemoDevice.Descendants(view).OfType<TableText>().Select(t => t.Text).Skip(2 * columns).Chunk(columns).ToList();

        /// <summary>
        /// Returns null when nothing of type T is bound. Tests use that null to tell when a dialog
        /// has closed.
        /// </summary>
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
            // The inactive point has a blank in the first column. The curve below is built from
            // the four active X values only.
            Assert.Equal(new[] { "✓", "✓", "✓", "", "✓" }, rows.Select(r => r[0]));
            Assert.Equal(new System.DateTime(2016, 2, 12, 12, 55, 11).ToString("g"), rows[0][3]);
            Assert.Equal(new[] { 1000d, 1603, 4860, 10200 }, vm.CurveModel.LinearizationPoints.Select(p => p.X));

            // The new point's count rate is collected on the device (its run of about 20 s), then its process value is taken.
            HeadlessForms.Run(() => vm.AddCommand.Execute(null));
            // Adding a point first opens the count rate collection on the device.
            WaitFor(() => Shown<AmGetCountRate>(view) != null);
            // The process value entry only appears after the collection run has finished, hence
            // the 40 timeout.
            WaitFor(() => DemoDevice.Descendants(view).OfType<CustomRenderer.VvoEntry>().Any(e => e.BindingContext == vm), 40);
            // Text that is not a number changes the help text and adds no row.
            HeadlessForms.Run(() => { vm.InputValue = "ten"; vm.OkCommand.Execute(null); });
            WaitFor(() => vm.HelpText == "?Roland_sId_151222_132627?");
            Assert.Equal(5, HeadlessForms.Run(() => Rows(view, 4).Count));

            // The number is formatted in the current culture, like the row check below, so the
            // test holds in any culture.
            HeadlessForms.Run(() => { vm.InputValue = (42.5).ToString(); vm.OkCommand.Execute(null); });
            WaitFor(() => Rows(view, 4).Count == 6);
            // The new sixth row carries the count rate collected by the simulator and the value
            // entered, shown with two decimals.
            Assert.Equal(new[] { "✓", "1676", (42.5).ToString("0.00") }, HeadlessForms.Run(() => Rows(view, 4))[5].Take(3));
            Assert.Equal(new[] { 1676d, 42.5 }, new[] { vm.CurveModel.LinearizationPoints.Last().X, vm.CurveModel.LinearizationPoints.Last().Y });
        }

        [Fact]
        public void StandardisationCountRateIsCollectedOnTheDeviceAndNotStoredWhenCancelled()
        {
            DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu, "26216080");
            var page = AssistantTests.OpenMenu(device, out var menu);
            // The standardisation page shows a button rather than a known page view type, so it is
            // opened here directly instead of through OpenPage.
            HeadlessForms.Run(() => page.ShowPage(menu.SelectMany(i => i.Items).Single(i => i.Id == "Standardization")));
            UIElementButton button = null;
            WaitFor(() => (button = Shown<UIElementButton>(page)) != null);

            // Cancelled while the device collects: the run ends and nothing is stored.
            HeadlessForms.Run(() => button.TapCommand.Execute(null));
            AmGetCountRate collection = null;
            WaitFor(() => (collection = Shown<AmGetCountRate>(page)) != null);
            HeadlessForms.Run(() => collection.CancelCommand.Execute(null));
            // Cancelling must both finish the collection and remove its dialog from the page.
            WaitFor(() => collection.IsFinished && Shown<AmGetCountRate>(page) == null);
            // The stored rate keeps its initial 0 because the cancelled run wrote nothing.
            Assert.Equal(0f, simu.VvoData["StandardizationPulseRate"]);

            // Run to its end: the rate the device collected is written.
            HeadlessForms.Run(() => button.TapCommand.Execute(null));
            // The second tap runs to the end uncancelled, and the collected rate is then written
            // to the device.
            WaitFor(() => Equals(simu.VvoData["StandardizationPulseRate"], 1676f), 40);
        }

        [Fact]
        public void Pm2MeasuringPointPageTakesATagOfItsLength()
        {
            var view = OpenPage<GenericListPage>("20140008", "PlicsMobile2MstPageApp", out SimuVvoDevice simu);

            Assert.Equal("Tank 1", Element(view, "FbTag").CurrentValue);
            // A tag longer than the parameter allows is refused. A short tag is written.
            EnterRefusedThenTaken(view, "FbTag", "A tag far too long for it", "Tank 2", simu);
        }

        [Fact]
        public void Pm2ProviderListShowsTheProvidersTheScanFindsAndAFailedScanAsInfo()
        {
            var view = OpenPage<ProviderListSelectionPM2Page>("20140008", "ProviderListSelectionPM2", out SimuVvoDevice simu);
            var list = HeadlessForms.Run(() => DemoDevice.Descendants(view).OfType<ListView>().Single(l => l.BindingContext is ProviderListSelectionPM2ViewModel));
            var model = (ProviderListSelectionPM2ViewModel)list.BindingContext;
            var messages = new List<string>();
            var show = model.InfoMessage;
            // The original handler is wrapped so that each message is counted and still shown.
            model.InfoMessage = (title, message) => { messages.Add(message); show(title, message); };
            // Provider items are read through reflection, since only their property names are used
            // here.
            object Member(object item, string name) => item.GetType().GetProperty(name).GetValue(item);
            List<object> Providers() => list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

            // The providers in reach, as the scan on opening found them; the second one tapped.
            WaitFor(() => Providers().Count == 3);
            Assert.Equal(new object[] { "NORD-NET", "SUEDFUNK", "MITTE MOBIL" }, Providers().Select(p => Member(p, "Label")));
            // Taps row 1 of section 0, which is the second provider.
            HeadlessForms.Run(() => ((IListViewController)list).NotifyRowTapped(0, 1, null));
            Assert.Equal(new object[] { false, true, false }, Providers().Select(p => Member(p, "IsSelected")));

            // Without a SIM card the device's scan ends in an error, which the page tells.
            simu.VvoData["SimCardAvailable"] = (byte)0;
            HeadlessForms.Run(() => list.RefreshCommand.Execute(null));
            // A failed scan yields exactly one info message, an empty list, and a finished
            // refresh.
            WaitFor(() => messages.Count == 1 && Providers().Count == 0 && !list.IsRefreshing);
        }

        [Fact]
        public void Pm2AuthorizationLockAndUnlockTakeTheCodeAsAWholeNumber()
        {
            DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu, "20140008");
            var page = AssistantTests.OpenMenu(device, out var menu);
            bool finished = false;
            // Each start resets the finished flag and wraps OnFinish, so a test can wait for this
            // assistant to close.
            AssistantManager Start(string wizardId)
            {
                var assistant = AssistantTests.StartAssistant(page, menu.SelectMany(i => i.Items).ToList(), "Authorization", wizardId);
                var close = assistant.OnFinish;
                finished = false;
                assistant.OnFinish = update => { finished = true; close(update); };
                return assistant;
            }
            void EnterCode(string code)
            {
                UiElementTextBox element = null;
                WaitFor(() => (element = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<UiElementTextBox>().FirstOrDefault(e => e.Id == "AuthorizationCode")) != null);
                HeadlessForms.Run(() => element.TapCommand.Execute(null));
                AmTextInput input = null;
                WaitFor(() => (input = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<AmTextInput>().FirstOrDefault()) != null);
                // Enter is imported statically from DeviceScreensTests.
                Enter(input, code);
                WaitFor(() => input.IsFinished && element.CurrentValue == code);
            }

            // No code and text that is no number are refused on the page; the device sees none of them.
            var locking = Start("StartAuthorizationLockPM2Assistent");
            // A null entry stands for pressing Next without entering any code.
            foreach (var refused in new[] { null, "12a4" })
            {
                if (refused != null)
                    EnterCode(refused);
                // The right button must be inactive for a refused code. It is executed anyway to
                // prove that the assistant stays on its PIN page.
                WaitFor(() => !locking.RightIsActive);
                HeadlessForms.Run(() => locking.RightCommand.Execute(null));
                // Drain runs any queued UI work before the current page id is read.
                HeadlessForms.Drain();
                Assert.Equal("AuthorizationPinPM2Assistant", AssistantTests.CurrentModel(locking).PageId);
            }
            // No refused attempt ever wrote a code to the device.
            Assert.False(simu.VvoData.ContainsKey("AuthorizationCode"));

            // The code locks the device with it (state 0), and unlocks it again (2).
            EnterCode("4711");
            AssistantTests.Next(locking, () => finished);
            // The code is stored as a long, meaning the entered text was taken as a whole number.
            Assert.Equal(4711L, simu.VvoData["AuthorizationCode"]);
            Assert.Equal(0, Convert.ToInt32(simu.VvoData["AuthorizationState"]));
            var unlocking = Start("StartAuthorizationUnlockPM2Assistent");
            EnterCode("4711");
            AssistantTests.Next(unlocking, () => finished);
            Assert.Equal(2, Convert.ToInt32(simu.VvoData["AuthorizationState"]));
            // After unlocking, the app's own device data model also holds the new state, not only
            // the simulator.
            Assert.Equal(2, DeviceDataModel.DeviceModel.DevData.GetVariable("AuthorizationState").ValueInt);
        }

        [Fact]
        public void Pm2SensorSelectionTakesASensorAddressUpTo15()
        {
            var view = OpenPage<SensorSelectionPagePM>("20140008", "SensorSelectionPagePM", out SimuVvoDevice simu);

            Assert.Equal("10/20/30", Element(view, "FbSensorCommunicationStatistics").CurrentValue);
            // Sensor address 16 is refused as out of range, and address 3 is written.
            EnterRefusedThenTaken(view, "FbSensorAddress", "16", "3", simu);
        }
    }
}

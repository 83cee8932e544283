/*
 * Drives a demo device's parameter and diagnosis pages on the headless Forms host, for the phone
 * and tablet idioms. The tests check that values the simulated device holds appear on the pages,
 * and that refused entries leave the device's value unchanged. Each test reaches the device
 * through the imported DevicePageTests.OpenDemoDevice and may change the simulated device's
 * VvoData before the parameters page opens. In finally, each calls LeaveDevice so the next test in
 * the shared "Application" collection starts from the menu. UI work runs through
 * HeadlessForms.Run, and waiting goes through WaitFor, which evaluates its condition there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;
using Zalvaren.App.View.Core.Helpers;
using static JalvaVio.App.Tests.DevicePageTests;

namespace JalvaVio.App.Tests
{
    /// <summary>
    /// The demo device's pages show what the device holds and refuse what it must not take, on the
    /// phone and the tablet.
    /// </summary>
    [Collection("Application")]
    public class DemoDevicePagesTests
    {
        // The demo device behind the connected demo stack.
        private static SimuVvoDevice Simu() => ((VvoStackMock)DeviceDataModel.DeviceModel.VvoCommunication.VvoStack)
            .GetAddressedDevice(DeviceDataModel.VvoDeviceList.First(d => d.DtmId == "11164").VvoSubaddress);

        // The device's parameters page, with the menu's page shown (after the device was set up) once its model is there.
        private static T OpenPage<T>(string idiom, string pageId, out Page page, System.Action<SimuVvoDevice> setUp = null)
        {
            // The dashboard has already read the device by now, so setUp below changes values that
            // only the parameters page, opened next, will read.
            var dashboard = OpenDemoDevice(idiom);
            setUp?.Invoke(Simu());
            HeadlessForms.Run(() => dashboard.ParameterCommand.Execute(null));
            WaitFor(() => HeadlessForms.TopPage is DeviceParametrizationPageBase);
            var parameters = (DeviceParametrizationPageBase)(page = HeadlessForms.TopPage);
            List<NavigationItem> menu = null;
            // Waits until a navigation view model exists among the page's binding contexts and has
            // at least one item. The ?. keeps the condition null while the page is still being
            // built.
            WaitFor(() => (menu = Descendants(parameters).Select(v => v.BindingContext).OfType<NavigationViewModelBase>().FirstOrDefault()?.NavItems)?.Count > 0);
            // The page is looked up among the children of the top-level menu items; First throws
            // if no child has this id.
            HeadlessForms.Run(() => parameters.ShowPage(menu.SelectMany(i => i.Items).First(i => i.Id == pageId)));
            T model = default;
            // model stays at the default (null for a class) until a view whose binding context is
            // a T appears.
            WaitFor(() => (model = Descendants(parameters).Select(v => v.BindingContext).OfType<T>().FirstOrDefault()) != null);
            return model;
        }

        /// <summary>
        /// Taps a command that opens a text input, sets the value, and presses OK. It then waits
        /// until the input is either finished (accepted) or shows an error (refused), and returns
        /// it so the caller can tell which.
        /// </summary>
        private static AmTextInput Enter(Page page, ICommand tap, string value)
        {
            HeadlessForms.Run(() => tap.Execute(null));
            AmTextInput input = null;
            // Takes the first text input on the page, so an earlier input must be gone before
            // Enter is called again.
            WaitFor(() => (input = Descendants(page).Select(v => v.BindingContext).OfType<AmTextInput>().FirstOrDefault()) != null);
            HeadlessForms.Run(() =>
            {
                // Value and OK run in one UI step, so OK always sees the new value.
                input.Value = value;
                input.OkCommand.Execute(null);
            });
            WaitFor(() => input.IsFinished || input.ErrorIsVisible);
            return input;
        }

        [Theory]
        [InlineData("Phone")]
        [InlineData("Tablet")]
        public void Display_areas_show_the_colours_of_the_devices_rgb_values(string idiom)
        {
            try
            {
                // 0x00FFFF is red 0, green 255, blue 255, the colour the swatch below must show
                // once the page has read the device.
                var model = OpenPage<LedColorPageViewModel>(idiom, "DisplayAreasSettings", out Page page, device => device.VvoData["LedRangeColourRange2_ColourRgbValue"] = (uint)0x00FFFF);
                // The swatch is the label whose StyleId is "range2Color".
                var swatch = HeadlessForms.Run(() => Descendants(page).OfType<Label>().Single(l => l.StyleId == "range2Color"));
                WaitFor(() => swatch.BackgroundColor == Color.FromRgb(0, 255, 255));

                // 0xFF8000 written: the device holds it, the swatch turns orange.
                Enter(page, model.EditRange2ColorCommand, "16744448");
                // 0xFF8000 splits into red 255, green 128, blue 0. The device value is compared as
                // text, so the check does not depend on the numeric type stored in VvoData.
                WaitFor(() => swatch.BackgroundColor == Color.FromRgb(255, 128, 0) && Simu().VvoData["LedRangeColourRange2_ColourRgbValue"].ToString() == "16744448");
            }
            finally
            {
                // In finally, so a failed assertion still leaves the device.
                LeaveDevice();
            }
        }

        [Theory]
        [InlineData("Phone")]
        [InlineData("Tablet")]
        public void Sensor_selection_shows_the_tag_and_source_read_on_opening(string idiom)
        {
            try
            {
                var model = OpenPage<SensorSelectionPageMetV2ViewModel>(idiom, "MetSensorSelectionV2", out Page page, device =>
                {
                    // The tag includes the idiom, so the phone run and the tablet run each expect
                    // their own text.
                    device.VvoData["FbTag"] = "Silo " + idiom;
                    device.VvoData["FbSourceBlock"] = (byte)1;
                });

                // Distinct drops option data bound by several views. SingleOrDefault then throws
                // if more than one option is selected, so exactly the option with id "1" must be
                // selected.
                WaitFor(() => ((UiElementTextBox)model.CurrentInputSelection).CurrentValue == "Silo " + idiom
                    && Descendants(page).Select(v => v.BindingContext).OfType<OptionData>().Distinct().SingleOrDefault(o => o.IsSelected)?.Id == "1");
            }
            finally
            {
                LeaveDevice();
            }
        }

        [Theory]
        [InlineData("Phone")]
        [InlineData("Tablet")]
        public void Device_info_shows_the_software_and_hardware_versions_read_from_the_device(string idiom)
        {
            try
            {
                var dashboard = OpenDemoDevice(idiom);
                // The diagnosis page is recognised by its view model, because the phone and tablet
                // pages differ.
                HeadlessForms.Run(() => dashboard.DiagnoseCommand.Execute(null));
                WaitFor(() => HeadlessForms.TopPage?.BindingContext is NormeBex.View.ViewModel.DIG.DiagnosticsViewModel);
                var diagnosis = HeadlessForms.TopPage;
                var model = (NormeBex.View.ViewModel.DIG.DiagnosticsViewModel)diagnosis.BindingContext;
                // The phone reaches the device info through a menu list that opens a new page; the
                // tablet shows it on the same page behind a button.
                if (idiom == "Phone")
                {
                    // The phone lists the diagnosis pages; the device info is the fifth.
                    WaitFor(() => model.DiagnosticsPhoneMenuItems != null);
                    // Setting SelectedItem on the list opens the page, and the wait below
                    // continues once the top page has changed.
                    HeadlessForms.Run(() => Descendants(diagnosis).OfType<ListView>().Single(l => l.ItemsSource == model.DiagnosticsPhoneMenuItems)
                        .SelectedItem = model.DiagnosticsPhoneMenuItems.Single(i => i.Index == 4));
                    WaitFor(() => HeadlessForms.TopPage != diagnosis);
                    diagnosis = HeadlessForms.TopPage;
                }
                else
                {
                    // Btn5 is clicked through IButtonController.SendClicked, as a tap would do.
                    HeadlessForms.Run(() => ((IButtonController)diagnosis.FindByName<Button>("Btn5")).SendClicked());
                }

                List<string> rows = null;
                // Collects the rows of every list whose ItemsSource holds DiagnosticValue items,
                // each formatted as "Label: Value".
                WaitFor(() => (rows = Descendants(diagnosis).OfType<ListView>().Select(l => l.ItemsSource).OfType<IEnumerable<DiagnosticValue>>()
                    .SelectMany(r => r).Select(r => r.Label + ": " + r.Value).ToList()).Count > 0);
                // The expected versions are read from the simulated device, so the test follows
                // whatever the demo device holds.
                Assert.Contains("Software: " + Simu().VvoData["SoftwareVersion"], rows);
                Assert.Contains("Hardware: " + Simu().VvoData["HardwareVersion"], rows);
            }
            finally
            {
                LeaveDevice();
            }
        }

        [Fact]
        public void Tablet_diagnosis_of_a_device_without_echo_curve_hides_the_echo_curve_button_and_keeps_the_state_button()
        {
            try
            {
                // The Bar80 demo device (DTM 51180) has an event log and no echo curve.
                var dashboard = OpenDemoDevice("Tablet", "51180");
                // Same path to the tablet diagnosis page as in the test above, but for the Bar80
                // device.
                HeadlessForms.Run(() => dashboard.DiagnoseCommand.Execute(null));
                WaitFor(() => HeadlessForms.TopPage?.BindingContext is NormeBex.View.ViewModel.DIG.DiagnosticsViewModel);
                var diagnosis = HeadlessForms.TopPage;
                Button Btn(string name) => diagnosis.FindByName<Button>(name);
                // The events button takes its width once the device's information is read.
                WaitFor(() => Btn("Btn4").Width > 0);

                HeadlessForms.Run(() =>
                {
                    // Read in one UI step after the layout: the first two buttons are equally
                    // wide, and the echo curve button has width 0.
                    Assert.Equal(Btn("Btn1").Width, Btn("Btn2").Width);
                    Assert.Equal(0, Btn("Btn3").Width);
                });
            }
            finally
            {
                LeaveDevice();
            }
        }

        [Theory]
        [InlineData("Phone")]
        [InlineData("Tablet")]
        public void False_signal_distance_outside_its_range_is_refused(string idiom)
        {
            try
            {
                // The distance starts at 0f, and the check after the loop uses that to show that
                // neither refused entry reached the device.
                OpenPage<GenericPageViewModel>(idiom, "StoersignalausblendungActionFmcw", out Page page, device => device.VvoData["FalseSignalFunctionDistance"] = 0f);
                UiElementTextBox distance = null;
                // The text box is found among the binding contexts by its id, which matches the
                // device value's key.
                WaitFor(() => (distance = Descendants(page).Select(v => v.BindingContext).OfType<UiElementTextBox>().FirstOrDefault(e => e.Id == "FalseSignalFunctionDistance")) != null);

                // "abc" is not a number, and "1000" is the value that is out of range for this
                // field.
                foreach (var refused in new[] { "abc", "1000" })
                {
                    var input = Enter(page, distance.TapCommand, refused);
                    // Each entry must end with the error showing, not as finished.
                    Assert.True(input.ErrorIsVisible);
                    HeadlessForms.Run(() => input.CancelCommand.Execute(null));
                    // Waits until no text input remains, so the next Enter finds the new input and
                    // not this one.
                    WaitFor(() => !Descendants(page).Select(v => v.BindingContext).OfType<AmTextInput>().Any());
                }
                Assert.Equal(0f, Simu().VvoData["FalseSignalFunctionDistance"]);
                // An entry in range is accepted and written.
                Enter(page, distance.TapCommand, "2.5");
                // 2.5f.Equals on the boxed value is true only if the device stores a float equal
                // to 2.5.
                WaitFor(() => 2.5f.Equals(Simu().VvoData["FalseSignalFunctionDistance"]));
            }
            finally
            {
                LeaveDevice();
            }
        }
    }
}

/*
 * Helpers and tests that reach a demo device from the app's start the way a user does.
 * OpenDemoDevice goes from the main menu to diagnostics, then to the demo list, then to the chosen
 * device's dashboard; LeaveDevice pops pages until no dashboard remains. WaitFor polls a condition
 * through HeadlessForms.Run every 20 ms for up to 60 seconds and then drains pending UI work;
 * DemoDevicePagesTests imports these helpers statically. The tests check page bounds against the
 * display size, the data-file export into the outbox, echo curve drawing and pinch zoom, and a
 * service recording's files. Each test ends with LeaveDevice.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using JalvaVio.App.Host.Headless;
using NormeBex.Contracts.MENU.Enums;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.APP.Pages;
using ZALVAREN.APP.ServiceInterface;
using NormeBex.View.View.DIG.Phone;
using ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore;
using ZALVAREN.EddDtmSuite.APP.Pages.Documentation;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Helpers;

namespace JalvaVio.App.Tests
{
    /// <summary>
    /// The pages of a demo device, opened from the app's start as a user opens them.
    /// </summary>
    [Collection("Application")]
    public class DevicePageTests
    {
        /// <summary>
        /// Evaluates the condition on the UI side until it holds, and fails the test with "timed
        /// out" after 60 seconds. The final Drain lets work queued by the change finish before the
        /// caller continues.
        /// </summary>
        internal static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!HeadlessForms.Run(condition))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                Thread.Sleep(20);
            }
            HeadlessForms.Drain();
        }

        // Main menu, diagnostics, demo, the demo device (11164 unless named): its dashboard once it has read the device.
        internal static DashBoardViewModel OpenDemoDevice(string idiom = "Phone", string dtmId = "11164")
        {
            // Start returns a pair, and only the main menu is used.
            var (_, menu) = AppTests.Start(idiom);
            AppTests.Select(menu, NavigationType.Diagnostics);
            var scan = HeadlessForms.TopPage;
            // The scan page is the menu's one page: it may still show the demo devices from an earlier test.
            HeadlessForms.Run(() => Descendants(scan).OfType<Button>().FirstOrDefault(b => b.Text == "Demo")?.Command.Execute(null));
            ListView demoList = null;
            // The demo list is the first list whose items include a VvoDevice.
            WaitFor(() => (demoList = Descendants(scan).OfType<ListView>().FirstOrDefault(l => l.ItemsSource?.OfType<VvoDevice>().Any() == true)) != null);
            HeadlessForms.Run(() =>
            {
                // The row to tap is the device's position in the demo list, in section 0.
                var index = demoList.ItemsSource.Cast<VvoDevice>().ToList().FindIndex(d => d.DtmId == dtmId);
                ((IListViewController)demoList).NotifyRowTapped(0, index, null);
            });
            WaitFor(() => HeadlessForms.TopPage is DashBoardBase);
            var dashboard = HeadlessForms.Run(() => Descendants(HeadlessForms.TopPage).Select(v => v.BindingContext).OfType<DashBoardViewModel>().First());
            // The dashboard is ready only once it is initialized and no longer loading measured
            // values.
            WaitFor(() => dashboard.IsInitialized && !dashboard.IsLoadingMv);
            return dashboard;
        }

        // Back, page by page, until the device is left and disconnected.
        internal static void LeaveDevice()
        {
            // Loops while any dashboard is on the root navigation stack. Pages are popped one at a
            // time without animation, with a drain after each pop, so each check sees the stack
            // after the pop has finished.
            var navigation = Ioc.Current.GetInstance<IMainNavigation>().RootNavigation;
            while (HeadlessForms.Run(() => navigation.NavigationStack.Any(p => p is DashBoardBase)))
            {
                HeadlessForms.Run(() => navigation.PopAsync(false));
                HeadlessForms.Drain();
            }
        }

        /// <summary>
        /// Depth-first over logical children, each element before its children, starting with the
        /// root itself.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<Element> Descendants(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Descendants));

        [Fact]
        public void Backup_and_reports_pages_are_laid_out_on_the_display_and_left_again()
        {
            var dashboard = OpenDemoDevice();
            // The scaled screen size that every laid-out page must fill.
            var display = Device.Info.ScaledScreenSize;

            // Each pair is a dashboard command and the type of the page it opens; both go through
            // the same checks.
            foreach (var (open, type) in new[] { (dashboard.BackupCommand, typeof(BackupAndRestorePage)), (dashboard.ReportsAndDocumentationCommand, typeof(ReportsAndDocumentationPage)) })
            {
                HeadlessForms.Run(() => open.Execute(null));
                WaitFor(() => type.IsInstanceOfType(HeadlessForms.TopPage));
                var page = HeadlessForms.TopPage;
                // Both the page and its content are laid out to exactly the display size.
                Assert.Equal(display, page.Bounds.Size);
                Assert.Equal(display, ((ContentPage)page).Content.Bounds.Size);

                // Leaving the page switches sleep mode on again, through the member that its renderer sets.
                HeadlessForms.Run(() => page.Navigation.PopAsync());
                HeadlessForms.Drain();
                // After the pop, the dashboard is on top again.
                Assert.IsAssignableFrom<DashBoardBase>(HeadlessForms.TopPage);
            }

            LeaveDevice();
        }

        [Fact]
        public void A_device_page_mails_its_data_file_into_the_outbox()
        {
            var dashboard = OpenDemoDevice();
            HeadlessForms.Run(() => dashboard.ParameterCommand.Execute(null));
            WaitFor(() => HeadlessForms.TopPage is DeviceParametrizationPageBase);
            var page = HeadlessForms.TopPage;
            // A snapshot of the mail folders already in the outbox, so the new mail is the only
            // difference afterwards.
            var outbox = Path.Combine(Path.GetTempPath(), "JalvaVio.App.Tests", "Outbox");
            var before = Directory.Exists(outbox) ? Directory.GetDirectories(outbox) : Array.Empty<string>();

            // The export that the page hands its navigation bar as the share action.
            var export = typeof(ZalvarenContentPage).Assembly.GetType("ZALVAREN.EddDtmSuite.APP.DataExportController");
            // The export type is looked up by name in the assembly of ZalvarenContentPage and
            // built with its parameterless constructor. Its Run method gets the page, the device
            // model and null.
            HeadlessForms.Run(() => export.GetMethod("Run").Invoke(Activator.CreateInstance(export), new object[] { page, DeviceDataModel.DeviceModel, null }));
            // Waits until the outbox holds more mail folders than before.
            WaitFor(() => Directory.Exists(outbox) && Directory.GetDirectories(outbox).Length > before.Length);

            // Exactly one new folder must have appeared; Single throws otherwise.
            var mail = Directory.GetDirectories(outbox).Except(before).Single();
            var serial = DeviceDataModel.DeviceModel.Context.OnlineInfo.SerialNumber;
            // The subject combines the device name and serial number, and the attachment is named
            // after the serial number with any extension.
            Assert.Contains($"Subject: App Datafile {DeviceDataModel.DeviceModel.Context.OnlineInfo.DeviceName} SN: {serial}", File.ReadAllText(Path.Combine(mail, "message.txt")));
            var attachment = Assert.Single(Directory.GetFiles(mail, $"AppDataFile_{serial}.*"));
            Assert.Contains("<InstanceVariables", File.ReadAllText(attachment));
            LeaveDevice();
        }
    
        [Fact]
        public void The_diagnosis_echo_curve_draws_the_devices_curves_and_zooms_on_the_laid_out_view()
        {
            var dashboard = OpenDemoDevice();
            HeadlessForms.Run(() => dashboard.DiagnoseCommand.Execute(null));
            // The default idiom is the phone, so the diagnosis page is the phone's menu page.
            WaitFor(() => HeadlessForms.TopPage is DiagnosticsMainPagePhone);
            var diagnosis = (DiagnosticsMainPagePhone)HeadlessForms.TopPage;
            WaitFor(() => diagnosis.ViewModel.DiagnosticsPhoneMenuItems != null);
            // The menu item with index 1 opens the echo curve page.
            HeadlessForms.Run(() => Descendants(diagnosis).OfType<ListView>().Single(l => l.ItemsSource == diagnosis.ViewModel.DiagnosticsPhoneMenuItems)
                .SelectedItem = diagnosis.ViewModel.DiagnosticsPhoneMenuItems.Single(i => i.Index == 1));
            WaitFor(() => HeadlessForms.TopPage is DiagnosticsEchoCurvePagePhone);
            var page = HeadlessForms.TopPage;
            var curve = HeadlessForms.Run(() => Descendants(page).OfType<EchoCurveControlView>().Single()).vm;
            var draw = HeadlessForms.Run(() => Descendants(page).OfType<EchoCurveControlDraw>().Single());

            // The false signal suppression curve switched on in the settings, beside the main curve.
            var suppression = diagnosis.ViewModel.VmSettings.Curves.Single(c => c.Id == EchoCurve.EchoCurvesSelection.FalseSignalSuppressionCurve);
            // Switching on the suppression curve's switch and then refreshing makes the device
            // read a second curve.
            HeadlessForms.Run(() => Descendants(page).OfType<Xamarin.Forms.Switch>().Single(s => s.BindingContext == suppression).IsToggled = true);
            HeadlessForms.Run(() => diagnosis.ViewModel.RefreshEchoCurveCommand.Execute(null));
            // Waits for exactly two visible curves that have points, and for a graph wider than
            // 100 so the drawing has a laid-out size.
            WaitFor(() => curve.CurveDescriptions.Count(c => c.CurveItem.IsVisible && c.CurvePoints.Count > 0) == 2 && curve.GraphWidth > 100);
            // The recording canvas keeps every drawn shape, so the two curves can be counted as
            // paths with more than 50 operations.
            var canvas = new NGraphics.RecordingCanvas();
            HeadlessForms.Run(() => draw.Draw(canvas, new NGraphics.Rect(0, 0, draw.Width, draw.Height)));
            Assert.Equal(2, canvas.Shapes.OfType<NGraphics.Path>().Count(p => p.Operations.Count > 50));

            // Two fingers spread apart zoom in; pinched together past the whole distance range, the zoom stops there; unzoom goes back.
            double fit = curve.GraphWidth / (curve.MaxX - curve.MinX);
            // fit is pixels per distance unit when the whole range fills the graph width, and the
            // zoom starts there, compared to 6 decimals.
            Assert.Equal(fit, curve.ZoomScaleX, 6);
            // Two touches, placed symmetrically about the centre on one horizontal line, start
            // from apart, move to to apart, and end there.
            void Pinch(double from, double to) => HeadlessForms.Run(() =>
            {
                NGraphics.Point[] At(double d) => new[] { new NGraphics.Point(draw.Width / 2 - d / 2, draw.Height / 2), new NGraphics.Point(draw.Width / 2 + d / 2, draw.Height / 2) };
                draw.TouchesBegan(At(from));
                draw.TouchesMoved(At(to));
                draw.TouchesEnded(At(to));
            });
            // Spreading from 60 to 180 is a factor of 3, so the scale becomes 3 × fit.
            Pinch(60, 180);
            Assert.Equal(fit * 3, curve.ZoomScaleX, 6);
            // 200 to 20 would be a factor of 0.1, which is below the whole range, so the scale
            // stops at fit.
            Pinch(200, 20);
            Assert.Equal(fit, curve.ZoomScaleX, 6);
            // Zooming in by a factor of 4, from 60 to 240, and then unzooming brings the scale
            // back to fit.
            Pinch(60, 240);
            HeadlessForms.Run(() => diagnosis.ViewModel.UnZoomEchoCurveCommand.Execute(null));
            Assert.Equal(fit, curve.ZoomScaleX, 6);
            LeaveDevice();
        }

        [Fact]
        public void A_service_recording_takes_samples_of_the_device_until_it_is_stopped_and_is_listed()
        {
            var dashboard = OpenDemoDevice();
            HeadlessForms.Run(() => dashboard.ParameterCommand.Execute(null));
            WaitFor(() => HeadlessForms.TopPage is DeviceParametrizationPageBase);
            var page = (DeviceParametrizationPageBase)HeadlessForms.TopPage;
            System.Collections.Generic.List<NavigationItem> menu = null;
            WaitFor(() => (menu = Descendants(page).Select(v => v.BindingContext).OfType<NavigationViewModelBase>().FirstOrDefault()?.NavItems)?.Count > 0);
            // The recording page is under the diagnosis root, beside the customer service that the app adds there.
            Assert.Contains(menu, i => i.Id == "CustomerService");
            // The recording page is a top-level menu item, so it is looked up without going into
            // the children.
            HeadlessForms.Run(() => page.ShowPage(menu.First(i => i.Id == "ServiceRecording")));
            // Looks up a button's view model by id; it returns null until the page has been built.
            UIElementButton Button(string id) => HeadlessForms.Run(() => Descendants(page).Select(v => v.BindingContext).OfType<UIElementButton>().FirstOrDefault(b => b.Id == id));
            WaitFor(() => Button("ServiceRecordingStart") != null);

            HeadlessForms.Run(() => Button("ServiceRecordingStart").TapCommand.Execute(null));
            // IsActive is static, so it reflects the running recording no matter which page
            // started it.
            WaitFor(() => ServiceRecordingManager.IsActive);
            string Lines(string extension)
            {
                // Opened with FileShare.ReadWrite because the recording is still writing the file
                // while it is read.
                using (var reader = new StreamReader(new FileStream(ServiceRecordingManager.FileNamePattern + extension, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return reader.ReadToEnd();
            }
            // The trend's header lines, then a sample of the device's measured values a second.
            WaitFor(() => Lines(".trd").Split('\n').Count(l => l.Contains(";2.346;64.3")) >= 2);
            // The recording page's own bar shows the recording marker too; it has no stop action, and a tap does nothing.
            var marker = HeadlessForms.Run(() => Descendants(Descendants(page).OfType<ParameterColumnView>().First()).OfType<Label>()
                .Single(l => l.Text == Zalvaren.App.View.Core.Styles.JalvaVioIcon.ServiceRecordingActive));
            // The marker is looked up on the first parameter column and must be visible while
            // recording.
            Assert.True(HeadlessForms.Run(() => marker.IsVisible));
            HeadlessForms.Run(() => marker.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null));
            HeadlessForms.Drain();
            // The tap must not have stopped the recording.
            Assert.True(ServiceRecordingManager.IsActive);
            HeadlessForms.Run(() => Button("ServiceRecordingStop").TapCommand.Execute(null));
            // The recording's folder must hold exactly these four file types, compared in sorted
            // order.
            WaitFor(() => !ServiceRecordingManager.IsActive);
            var folder = ServiceRecordingManager.FolderName;
            Assert.Equal(new[] { ".ech", ".evl", ".pul3", ".trd" }, Directory.GetFiles(folder).Select(Path.GetExtension).OrderBy(e => e));

            // The page lists the recordings with their files.
            HeadlessForms.Run(() => Descendants(page).OfType<Button>().Single(b => b.Text == "Aktualisieren").Command.Execute(null));
            // After the refresh, a label names both the recording folder and its trend file.
            Assert.Contains(HeadlessForms.Run(() => Descendants(page).OfType<Label>().Select(l => l.Text).ToList()),
                t => t != null && t.Contains(Path.GetFileName(folder)) && t.Contains(Path.GetFileName(ServiceRecordingManager.FileNamePattern) + ".trd"));
            LeaveDevice();
        }
}
}

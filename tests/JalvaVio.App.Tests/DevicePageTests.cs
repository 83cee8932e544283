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
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!HeadlessForms.Run(condition))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                Thread.Sleep(20);
            }
            HeadlessForms.Drain();
        }

        // Main menu, diagnostics, demo, demo device 11164: its dashboard once it has read the device.
        private static DashBoardViewModel OpenDemoDevice()
        {
            var (_, menu) = AppTests.Start("Phone");
            AppTests.Select(menu, NavigationType.Diagnostics);
            var scan = HeadlessForms.TopPage;
            // The scan page is the menu's one page: it may still show the demo devices from an earlier test.
            HeadlessForms.Run(() => Descendants(scan).OfType<Button>().FirstOrDefault(b => b.Text == "Demo")?.Command.Execute(null));
            ListView demoList = null;
            WaitFor(() => (demoList = Descendants(scan).OfType<ListView>().FirstOrDefault(l => l.ItemsSource?.OfType<VvoDevice>().Any() == true)) != null);
            HeadlessForms.Run(() =>
            {
                var index = demoList.ItemsSource.Cast<VvoDevice>().ToList().FindIndex(d => d.DtmId == "11164");
                ((IListViewController)demoList).NotifyRowTapped(0, index, null);
            });
            WaitFor(() => HeadlessForms.TopPage is DashBoardBase);
            var dashboard = HeadlessForms.Run(() => Descendants(HeadlessForms.TopPage).Select(v => v.BindingContext).OfType<DashBoardViewModel>().First());
            WaitFor(() => dashboard.IsInitialized && !dashboard.IsLoadingMv);
            return dashboard;
        }

        // Back, page by page, until the device is left and disconnected.
        private static void LeaveDevice()
        {
            var navigation = Ioc.Current.GetInstance<IMainNavigation>().RootNavigation;
            while (HeadlessForms.Run(() => navigation.NavigationStack.Any(p => p is DashBoardBase)))
            {
                HeadlessForms.Run(() => navigation.PopAsync(false));
                HeadlessForms.Drain();
            }
        }

        private static System.Collections.Generic.IEnumerable<Element> Descendants(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Descendants));

        [Fact]
        public void Backup_and_reports_pages_are_laid_out_on_the_display_and_left_again()
        {
            var dashboard = OpenDemoDevice();
            var display = Device.Info.ScaledScreenSize;

            foreach (var (open, type) in new[] { (dashboard.BackupCommand, typeof(BackupAndRestorePage)), (dashboard.ReportsAndDocumentationCommand, typeof(ReportsAndDocumentationPage)) })
            {
                HeadlessForms.Run(() => open.Execute(null));
                WaitFor(() => type.IsInstanceOfType(HeadlessForms.TopPage));
                var page = HeadlessForms.TopPage;
                Assert.Equal(display, page.Bounds.Size);
                Assert.Equal(display, ((ContentPage)page).Content.Bounds.Size);

                // Leaving the page switches sleep mode on again, through the member that its renderer sets.
                HeadlessForms.Run(() => page.Navigation.PopAsync());
                HeadlessForms.Drain();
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
            var outbox = Path.Combine(Path.GetTempPath(), "JalvaVio.App.Tests", "Outbox");
            var before = Directory.Exists(outbox) ? Directory.GetDirectories(outbox) : Array.Empty<string>();

            // The export that the page hands its navigation bar as the share action.
            var export = typeof(ZalvarenContentPage).Assembly.GetType("ZALVAREN.EddDtmSuite.APP.DataExportController");
            HeadlessForms.Run(() => export.GetMethod("Run").Invoke(Activator.CreateInstance(export), new object[] { page, DeviceDataModel.DeviceModel, null }));
            WaitFor(() => Directory.Exists(outbox) && Directory.GetDirectories(outbox).Length > before.Length);

            var mail = Directory.GetDirectories(outbox).Except(before).Single();
            var serial = DeviceDataModel.DeviceModel.Context.OnlineInfo.SerialNumber;
            Assert.Contains($"Subject: App Datafile {DeviceDataModel.DeviceModel.Context.OnlineInfo.DeviceName} SN: {serial}", File.ReadAllText(Path.Combine(mail, "message.txt")));
            var attachment = Assert.Single(Directory.GetFiles(mail, $"AppDataFile_{serial}.*"));
            Assert.Contains("<InstanceVariables", File.ReadAllText(attachment));
            LeaveDevice();
        }
    }
}

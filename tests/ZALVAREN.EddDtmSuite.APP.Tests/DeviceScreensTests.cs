using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.APP.Pages;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The device screens under the headless Forms stand-in, on the app's demo devices.
    /// </summary>
    [Collection("Application")]
    public class DeviceScreensTests
    {
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!HeadlessForms.Run(condition))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                System.Threading.Thread.Sleep(20);
            }
            HeadlessForms.Drain();
        }

        [Fact]
        public void ScanPageListsTheDemoDevices()
        {
            DemoDevice.Init();
            var page = HeadlessForms.Run(() => new DeviceScanPagePhone());
            HeadlessForms.Drain();

            var demoButton = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<Button>().Single(b => b.Text == "Demo"));
            HeadlessForms.Run(() => demoButton.Command.Execute(null));
            HeadlessForms.Drain();

            var shown = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<ListView>()
                .Select(l => l.ItemsSource as IEnumerable<VvoDevice>).Where(s => s != null).SelectMany(s => s).Select(d => d.DeviceName).ToList());
            Assert.Contains(DemoDevice.Name, shown);
            Assert.Equal(DemoDevices.GetDemoDeviceList().Length, shown.Count);
        }

        [Fact]
        public void ParametrizationPageShowsTheMenuAndWritesAChangedParameter()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            var page = HeadlessForms.Run(() => new DeviceParametrizationPagePhone(device));
            HeadlessForms.Drain();

            var menu = HeadlessForms.Run(() => DemoDevice.Descendants(page).OfType<BindableObject>()
                .Select(v => v.BindingContext).OfType<NavigationViewModelBase>().First().NavItems);
            var identification = menu.SelectMany(i => new[] { i }.Concat(i.Items ?? Enumerable.Empty<NavigationItem>())).First(i => i.Id == "Identification");

            HeadlessForms.Run(() => page.ShowPage(identification));
            UiElementTextBox tag = null;
            WaitFor(() => (tag = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext)
                .OfType<UiElementTextBox>().FirstOrDefault(e => e.Id == "DeviceTag" && e.CurrentValue != null)) != null);

            HeadlessForms.Run(() => tag.TapCommand.Execute(null));
            AmTextInput input = null;
            WaitFor(() => (input = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<AmTextInput>().FirstOrDefault()) != null);
            HeadlessForms.Run(() =>
            {
                input.Value = "Tank 7";
                input.OkCommand.Execute(null);
            });

            WaitFor(() => input.IsFinished && simu.VvoData["DeviceTag"] as string == "Tank 7");
            Assert.Equal("Tank 7", dm.DevData.GetVariable("DeviceTag").ValueStr);
        }
    }
}

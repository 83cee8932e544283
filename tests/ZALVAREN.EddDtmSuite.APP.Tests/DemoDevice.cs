using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;
using Zalvaren.App.View.Core.Helpers;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    [CollectionDefinition("Application")]
    public class ApplicationCollection
    {
    }

    /// <summary>
    /// The headless Forms stand-in with the services the device screens ask for, and a demo
    /// device connected as the scan page's demo path connects it.
    /// </summary>
    internal static class DemoDevice
    {
        public const string DtmId = "11164";

        /// <summary>The parametrization page a test opened last.</summary>
        internal static DeviceParametrizationPagePhone Opened;

        public static void Init()
        {
            HeadlessForms.Init();
            Ioc.Current.RegisterSingle(Answer<IKeyValueStore>(null));
            Ioc.Current.RegisterSingle<IAppConfiguration>(new AppConfiguration());
            Ioc.Current.RegisterSingle(Answer<IAppEventLogger>(null));
            Ioc.Current.RegisterSingle(Answer<IInfoService>("1.0"));
            Ioc.Current.RegisterSingle(Answer<IMainNavigation>(null));
            Ioc.Current.RegisterSingle<ICompression>(new Compression());
            // As the start does: the Bluetooth stand-in, which finds no device, and the crypto functions.
            DeviceDataModel.OsSpecificBluetoothAdapter = new Robotics.Mobile.Core.Bluetooth.LE.Adapter();
            DeviceDataModel.CreateSha256Hash = ZALVAREN.Cryptogrphy.CryptoTools.CreateSha256Hash;
            DeviceDataModel.CreateRandomNumber = ZALVAREN.Cryptogrphy.CryptoTools.CreateRandomNumber;
            Ioc.Current.RegisterSingle<Zalvaren.App.Core.Localization.ILocalizationManager>(new JalvaVio.App.Core.Localization.LocalizationManager());
            // As the start does; the shipped text tables are empty, so each text shows as "?id?".
            if (ZALVAREN.EddDtmSuite.Runtime.Text.TextManager.Dictionary == null)
                ZALVAREN.EddDtmSuite.Runtime.Text.TextManager.LoadTextDictionary("EN");
        }

        /// <summary>
        /// The demo device with the serial number, with the model prepared as the scan page's demo
        /// list prepares it.
        /// </summary>
        public static VvoDevice Pick(string serialNumber)
        {
            Init();
            // The pages an earlier test left open are closed first, as a user leaves a device.
            var left = Opened;
            Opened = null;
            for (int i = 0; left != null && i < 10 && HeadlessForms.Run(() => Descendants(left).OfType<ParameterColumnView>().Any()); i++)
            {
                HeadlessForms.Run(() => left.ClosePage());
                HeadlessForms.Drain();
            }
            DeviceDataModel.InitSimuDevices();
            DeviceDataModel.PrepareForDemo(null, null, null);
            return DeviceDataModel.VvoDeviceList.First(d => d.SerialNumber == serialNumber);
        }

        public static DeviceDataModel Connect(out VvoDevice device, out SimuVvoDevice simu, string serialNumber = "32210464")
        {
            device = Pick(serialNumber);
            DeviceDataModel dm = DeviceDataModel.DeviceModel;
            Assert.True(dm.ConnectToDeviceWithVvoCheck(device.BluetoothAddress, device.VvoSubaddress, CancellationToken.None, true));
            Assert.True(dm.AuthenticateReadWaitTime(out _, out _, CancellationToken.None, out _));
            Assert.True(dm.LoadParameterDefinitionsForDeviceType(device.DtmId, device));
            Assert.True(dm.ReadInitialDeviceParameter(false, true));
            simu = ((VvoStackMock)dm.VvoCommunication.VvoStack).GetAddressedDevice(device.VvoSubaddress);
            return dm;
        }

        /// <summary>The views below an element, the element first.</summary>
        public static IEnumerable<Element> Descendants(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren)
                foreach (var e in Descendants(child))
                    yield return e;
        }

        internal static T Answer<T>(object value) where T : class
        {
            var proxy = DispatchProxy.Create<T, AnswerProxy>();
            ((AnswerProxy)(object)proxy).Value = value;
            return proxy;
        }

        // Answers a call whose return type fits Value with it, every other call with the default.
        public class AnswerProxy : DispatchProxy
        {
            public object Value;

            protected override object Invoke(MethodInfo method, object[] args) =>
                Value != null && method.ReturnType.IsInstanceOfType(Value) ? Value
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}

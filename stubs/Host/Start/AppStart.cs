// Stands in for the Android head's MainActivity (JalvaVio.App.Droid): registers the platform services as it does, bootstraps and starts the app headless.
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Droid.Plugins;
using JalvaVio.App.Host.Headless;
using Robotics.Mobile.Core.Bluetooth.LE;
using Xamarin.Forms;
using ZALVAREN.Cryptogrphy;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Logging;

namespace JalvaVio.App.Host.Start
{
    public static class AppStart
    {
        private static bool _isBootstrapped;

        // What MainActivity.Bootstrap registers, with the desktop stand-ins for the Android plugins; runs once per process.
        public static void Bootstrap()
        {
            if (_isBootstrapped)
            {
                return;
            }

            BootstrapLogging.Register(Ioc.Current);

            // On the phone the settings plugin registers itself with DependencyService.
            DependencyService.RegisterSingleton<Zalvaren.App.Core.Helper.IKeyValueStore>(new HostKeyValueStore());

            DependencyService.RegisterSingleton<Zalvaren.App.Core.HttpClient.IHttpClient>(new HostHttpClient());
            DependencyService.RegisterSingleton<IFileManager>(new HostFileManager());
            DependencyService.RegisterSingleton<IConfigurationFileLoader>(new HostConfigurationFileLoader());
            DependencyService.RegisterSingleton<ILocalize>(new HostLocalize());
            DependencyService.RegisterSingleton<IParametrization>(new JalvaVio.App.Droid.Parametrization.Parametrization());
            DependencyService.RegisterSingleton<IInfoService>(new HostInfoService());
            DependencyService.RegisterSingleton<IProgressHud>(new HostProgressHud());
            DependencyService.RegisterSingleton<IPermissionsService>(new HostPermissionsService());
            DependencyService.RegisterSingleton<IDeviceMotion>(new HostDeviceMotion());
            DependencyService.RegisterSingleton<INfcReader>(new HostNfcReader());
            DependencyService.RegisterSingleton<IOrientation>(new HostOrientation());
            // The renderers of the Android head hand each shown page what the shared pages call.
            HeadlessForms.PageRendered += HostPageRenderer.Render;
            DeviceDataModel.OsSpecificBluetoothAdapter = new Adapter();

            DeviceDataModel.CreateRandomNumber = CryptoTools.CreateRandomNumber;
            DeviceDataModel.CreateSha256Hash = CryptoTools.CreateSha256Hash;
            DeviceDataModel.DecodeAes = CryptoTools.DecodeAes;

            // The device-serial keyed storage of the phone can't be had: the key-value store fallback is the one used.
            DependencyService.Register<ISecureKeyValueStore, HostSecureKeyValueStore>();
            Ioc.Current.RegisterSingle<IZalvarenSecureStorage, SecureStorageUsingSecureKeyValueStore>();

            Ioc.Current.RegisterSingle<IdentityModel.OidcClient.Browser.IBrowser, HostBrowser>();
            Ioc.Current.RegisterSingle<IExternalCloudServices, ExternalCloudServices>();
            Ioc.Current.RegisterSingle<IPlatformSpecifics, HostPlatformSpecifics>();

            App.Bootstrap();

            _isBootstrapped = true;
        }

        // MainActivity.OnCreate after Forms.Init: bootstrap, load the text dictionary, create and start the app. Runs on the main thread.
        public static App Start()
        {
            Bootstrap();

            var lang = Ioc.Current.GetInstance<ILocalize>().GetSupportedCurrentTwoLetterIsoLanguageName().ToUpper();
            TextManager.LoadTextDictionary(lang.ToUpper());

            var app = new App();
            HeadlessForms.Start(app);
            return app;
        }
    }
}

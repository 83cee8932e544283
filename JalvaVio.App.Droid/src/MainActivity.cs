/*
 * Hosts the Xamarin.Forms application on Android and wires platform services into it. On first
 * creation, a static guard lets Bootstrap register localisation, parametrisation, permissions,
 * motion, NFC, orientation, Bluetooth, crypto delegates, secure storage and the OIDC browser once
 * per process. OnCreate then loads the text dictionary in the device language and starts the App.
 * Pause and resume stop and restart the motion sensor and the NFC reader, and configuration
 * changes go to the orientation service. Permission results are routed by request code to
 * PermissionsService, and a Bluetooth device chosen in the companion-association dialog is bonded
 * in OnActivityResult.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XCTInitCaller = Xamarin.CommunityToolkit.Initializer.XCTInitCaller;
using Robotics.Mobile.Core.Bluetooth.LE;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Droid.Parametrization;
using JalvaVio.App.Droid.Plugins;
using JalvaVio.App.View.Core;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.Cryptogrphy;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.Logging;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Constants;
using Plugin.CurrentActivity;
using Android;
using Android.OS.Storage;

namespace JalvaVio.App.Droid
{
    [Activity(Theme = "@style/AppTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity, Android.App.Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Static, so it outlives a re-created activity in the same process and Bootstrap's
        /// registrations are not repeated.
        /// </summary>
        private static bool _isBootstrapped;
        private IDeviceMotion _deviceMotion;
        /// <summary>
        /// Remembers across a pause whether the motion sensor was running, so OnResume restarts it
        /// only in that case.
        /// </summary>
        private bool _mustResumeAccelerometer;
        private ZalvarenNfcReader _nfcReader;
        private IOrientation _orientation;
        private PermissionsService _permissionsService;
        
        /// <summary>
        /// Set to the most recently created activity in OnCreate.
        /// </summary>
        public static MainActivity Instance;
        
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Non-OK results return at once and never reach the base handler.
            if (resultCode != Result.Ok)
            {
                return;// Nothing to do.
            }

            // When the request code matches but data is null, the else branch hands the result to
            // the base class. When data is present but CompanionAssociationRequest.Device is null,
            // nothing more happens.
            if (requestCode == CompanionAssociationRequest.SELECT_DEVICE_REQUEST_CODE && null != data)
            {
                BluetoothDevice deviceToPair = CompanionAssociationRequest.Device;
                if (deviceToPair != null)
                {
                    // Bonding is posted to the main thread, and any exception from CreateBond is
                    // logged through IAppEventLogger instead of escaping.
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            deviceToPair.CreateBond();
                        }
                        catch (Exception ex)
                        {
                            Ioc.Current.GetInstance<IAppEventLogger>().Log(
                                "Error on creating bond",
                                "MainActivity",
                                ex);
                        }
                    });

                    return;
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Both layout resources are set before base.OnCreate so the base activity sees them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            Instance = this;

            Forms.Init(this, savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // The current activity is registered before Bootstrap and LoadApplication, because
            // ChromeCustomTabsBrowser's constructor and Localize's date formatting read it through
            // CrossCurrentActivity.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            Bootstrap();

            // Text Dictionary bearbeitung
            var lang = Ioc.Current.GetInstance<ILocalize>().GetSupportedCurrentTwoLetterIsoLanguageName().ToUpper();
            // The language is read only after Bootstrap has run. For example, a German device
            // gives DE and an unsupported language gives EN.
            TextManager.LoadTextDictionary(lang.ToUpper());

            LoadApplication(new App());

            _deviceMotion = Ioc.Current.GetInstance<IDeviceMotion>();
            _orientation = DependencyService.Get<IOrientation>();
            // The cast assumes INfcReader resolves to the ZalvarenNfcReader registered in
            // Bootstrap.
            _nfcReader = (ZalvarenNfcReader)Ioc.Current.GetInstance<INfcReader>();
            // Init runs here and again on every OnResume, while OnPause cancels any running scan.
            _nfcReader.Init(this);

            _permissionsService = (PermissionsService) DependencyService.Get<IPermissionsService>();
        }

        private static void Bootstrap()
        {
            if (_isBootstrapped)
            {
                return;
            }

            BootstrapLogging.Register(Ioc.Current);

            DependencyService.RegisterSingleton<ILocalize>(new Localize());
            DependencyService.RegisterSingleton<IParametrization>(new Parametrization.Parametrization());
            DependencyService.RegisterSingleton<IInfoService>(new InfoService());
            DependencyService.RegisterSingleton<IProgressHud>(new ProgressHud());
            DependencyService.RegisterSingleton<IPermissionsService>(new PermissionsService());
            DependencyService.RegisterSingleton<IDeviceMotion>(new DeviceMotion());
            DependencyService.RegisterSingleton<INfcReader>(new ZalvarenNfcReader());
            DependencyService.RegisterSingleton<IOrientation>(new Orientation());
            DeviceDataModel.OsSpecificBluetoothAdapter = new Adapter();

            DeviceDataModel.CreateRandomNumber = CryptoTools.CreateRandomNumber;
            DeviceDataModel.CreateSha256Hash = CryptoTools.CreateSha256Hash;
            DeviceDataModel.DecodeAes = CryptoTools.DecodeAes;

            RegisterSecureStorage();
            
            Ioc.Current.RegisterSingle<IdentityModel.OidcClient.Browser.IBrowser, ChromeCustomTabsBrowser>();
            Ioc.Current.RegisterSingle<IExternalCloudServices, ExternalCloudServices>();
            Ioc.Current.RegisterSingle<IPlatformSpecifics, PlatformSpecifics>();
            
            // bootstrap the forms app
            App.Bootstrap();

            // Set only after every step above has returned, so an exception escaping Bootstrap
            // leaves it false.
            _isBootstrapped = true;
        }

        private static void RegisterSecureStorage()
        {
            try
            {
                // The storage is keyed with the characters of Build.Serial. If construction
                // throws, the exception is written to the console and
                // SecureStorageUsingSecureKeyValueStore is registered instead.
                var secureStorage = new ZalvarenSecureStorage(Build.Serial.ToCharArray());
                // The factory hands back the one instance built above.
                Ioc.Current.RegisterSingle<IZalvarenSecureStorage>(() =>
                    secureStorage
                );
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Ioc.Current.RegisterSingle<IZalvarenSecureStorage, SecureStorageUsingSecureKeyValueStore>();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (_mustResumeAccelerometer)
            {
                _deviceMotion.Start();
            }

            _nfcReader?.Init(this);
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Stops a running sensor and records that it was running; a sensor that is already
            // stopped is left alone and will not be started on resume.
            if (_deviceMotion.IsActive)
            {
                _mustResumeAccelerometer = true;
                _deviceMotion.Stop();
            }
            else
            {
                _mustResumeAccelerometer = false;
            }

            _nfcReader?.CancelScan();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Passes true for portrait and false for every other orientation value.
            _orientation.NotifyConfigurationChanged(newConfig.Orientation == Android.Content.Res.Orientation.Portrait);
        }

        #region RequestPermissionResult
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Every result is first forwarded to Xamarin.Essentials, whatever the request code,
            // before the app's own routing below.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == PermissionsService.RequestLocation) //BLUETOOTH //Request Location
            {
                // Location counts as granted only when there is a single result and it is Granted;
                // an empty array gives false.
                if (grantResults.Length == 1 && grantResults[0] == Permission.Granted)
                {
                    _permissionsService.OnRequestBluetoothPermissionsResult(true);
                }
                else
                {
                    _permissionsService.OnRequestBluetoothPermissionsResult(false);
                }
            }
            else if(requestCode == PermissionsService.RequestBluetooth) //BLUTOOTH //Request Location, Scan & Connect
            {
                // RequestBluetooth counts as granted only when exactly three permissions are
                // returned and all of them are granted.
                if (grantResults.Length == 3 && grantResults.All(item => item == Permission.Granted))
                { 
                    _permissionsService.OnRequestBluetoothPermissionsResult(true);
                }
                else
                {
                    _permissionsService.OnRequestBluetoothPermissionsResult(false);
                }
            }
            else if (requestCode == PermissionsService.RequestNfc) //NFC
            {
                // Uses the same single-result rule as location, reported to the NFC callback.
                if (grantResults.Length == 1 && grantResults[0] == Permission.Granted)
                {
                    _permissionsService.OnRequestNfcPermissionsResult(true);
                }
                else
                {
                    _permissionsService.OnRequestNfcPermissionsResult(false);
                }
            }
            else if (requestCode == PermissionsService.RequestCamera) //CAMERA
            {
                if (grantResults.Length == 1 && grantResults[0] == Permission.Granted)
                {
                    _permissionsService.OnRequestCameraPermissionsResult(true);
                }
                else
                {
                    _permissionsService.OnRequestCameraPermissionsResult(false);
                }
            }
            else if (requestCode == PermissionsService.RequestStorage) //STORAGE
            {
                // Storage needs exactly two results, both Granted; for example, [Granted, Denied]
                // reports false.
                if (grantResults.Length == 2 && grantResults[0] == Permission.Granted && grantResults[1] == Permission.Granted)
                {
                    _permissionsService.OnRequestStoragePermissionsResult(true);
                }
                else
                {
                    _permissionsService.OnRequestStoragePermissionsResult(false);
                }
            }   
            else
            {
                // Codes matching none of the PermissionsService constants are also passed to the
                // base activity.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
        #endregion

        private static readonly Type Hijri = typeof(HijriCalendar);
        private static readonly Type UmAlQura = typeof(UmAlQuraCalendar);
        private static readonly Type Thai = typeof(ThaiBuddhistCalendar);
    }
}

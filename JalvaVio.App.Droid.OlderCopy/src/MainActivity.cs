/*
 * Android launcher activity that hosts the Xamarin.Forms app. The first OnCreate in a process runs
 * a static bootstrap that hands Bluetooth, compression and crypto delegates to DeviceDataModel and
 * registers secure storage and connectivity in the container. OnCreate then initializes Forms and
 * the current-activity plugin, loads the text dictionary for the supported language, starts the
 * App, and resolves the motion, orientation and permission services. The pause, resume,
 * configuration and permission callbacks rely on those services being set.
 */
using System;

using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using JalvaVio.App.Droid.Plugins;
using ZALVAREN.Cryptogrphy;
using JalvaVio.App.Core.Pages;
using ZALVAREN.EddDtmSuite.APP.Model;
using System.Globalization;
using Zalvaren.App.View.Core;

using Xamarin.Forms;
using Connectivity = JalvaVio.App.Droid.Plugins.Connectivity;

namespace JalvaVio.App.Droid
{
    /// <summary>
    /// Because the activity handles Orientation and ScreenSize changes itself, Android does not
    /// recreate it on rotation and calls OnConfigurationChanged instead.
    /// </summary>
    [Android.App.Activity(Theme = "@style/AppTheme", MainLauncher = true,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity, Android.App.Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Static, so it survives activity recreation and bootstrapping runs once per process.
        /// </summary>
        static bool _isBootstrapped = false;
        IDeviceMotion _deviceMotion;
        /// <summary>
        /// Records whether motion was active at pause, so OnResume restarts it only if it was
        /// running before.
        /// </summary>
        bool _mustResumeAccelerometer;
        IOrientation _orientation;
        PermissionsService _permissionsService;

        // other required methods for IActivityLifecycleCallbacks
        public void OnActivityCreated(Android.App.Activity activity, Android.OS.Bundle savedInstanceState) { }
        public void OnActivityDestroyed(Android.App.Activity activity) { }
        public void OnActivityPaused(Android.App.Activity activity) { }
        public void OnActivityResumed(Android.App.Activity activity) { }
        public void OnActivitySaveInstanceState(Android.App.Activity activity, Android.OS.Bundle outState) { }
        public void OnActivityStarted(Android.App.Activity activity) { }
        public void OnActivityStopped(Android.App.Activity activity) { }

        private static readonly Type Hijri = typeof(HijriCalendar);
        private static readonly Type UmAlQura = typeof(UmAlQuraCalendar);
        private static readonly Type Thai = typeof(ThaiBuddhistCalendar);


        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // Set before base.OnCreate, because FormsAppCompatActivity reads these layouts there.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);
            // Runs before Forms.Init and before anything is resolved from the container, so the
            // registrations below are already in place.
            Bootstrap();
            Forms.Init(this, savedInstanceState);
            // Registers this activity so that Localize's formatters can read the device date and
            // time patterns from it.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);

            //ugly hack, due to no translation available of Localize-Service for uwp (so every string will be in its input variant (or in English - because this is the ZALVAREN-Language standard)
            var twoLetterIsoLanguageName = Ioc.Current.GetInstance<ILocalize>().GetSupportedCurrentTwoLetterIsoLanguageName().ToUpper();
            // The stream loader must be set before LoadTextDictionary reads files. The language is
            // uppercased first: "de" becomes "DE", and an unsupported language becomes "EN".
            ZALVAREN.EddDtmSuite.Runtime.Text.TextManager.GetSingleFileAsStream = DtmXmlFiles.Compression.GetSingleFileAsStream;
            ZALVAREN.EddDtmSuite.Runtime.Text.TextManager.LoadTextDictionary(twoLetterIsoLanguageName);

            LoadApplication(new App());

            _deviceMotion = Ioc.Current.GetInstance<IDeviceMotion>();
            _orientation = DependencyService.Get<IOrientation>();
            // Cast to the concrete class to reach its result callbacks; any other registered
            // implementation would throw InvalidCastException here.
            _permissionsService = (PermissionsService)DependencyService.Get<IPermissionsService>();
        }

        private static void Bootstrap()
        {
            if (_isBootstrapped)
                return;

            //regsister Bluetooth Stuffs in DeviceDataModel for Bluetooth Communication to DTM-Lib
            DeviceDataModel.OsSpecificBluetoothAdapter = new Robotics.Mobile.Core.Bluetooth.LE.Adapter();

            //regsister Compression Library Async Extraction from DTM-Lib
            DeviceDataModel.GetSingleFileAsStream = DtmXmlFiles.Compression.GetSingleFileAsStream;

            //register Crypto-functions in DTM-Library from ZALVAREN-Security Dll
            DeviceDataModel.CreateRandomNumber = CryptoTools.CreateRandomNumber;
            DeviceDataModel.CreateSha256Hash = CryptoTools.CreateSha256Hash;
            DeviceDataModel.DecodeAes = CryptoTools.DecodeAes;

            // register our plugin services
            RegisterSecureStorage();
            Ioc.Current.RegisterSingle<IConnectivity, Connectivity>();

            // perform common bootstrapping across apps
            App.Bootstrap();

            // Set only at the end, so if an earlier step throws, the next OnCreate runs the whole
            // bootstrap again.
            _isBootstrapped = true;
        }

        /// <summary>
        /// Tries storage keyed with the device serial's characters. If that throws for any reason,
        /// the exception is logged and the key-value-store implementation is registered instead.
        /// </summary>
        static void RegisterSecureStorage()
        {
            try
            {
                var ss = new SecureStorage(Android.OS.Build.Serial.ToCharArray());
                // The factory returns the same instance on every resolve.
                Ioc.Current.RegisterSingle<ISecureStorage>(() => ss);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                Ioc.Current.RegisterSingle<ISecureStorage, SecureStorageUsingSecureKeyValueStore>();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_mustResumeAccelerometer)
                _deviceMotion.Start();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Stops sensor updates while paused.
            if (_deviceMotion.IsActive)
            {
                _mustResumeAccelerometer = true;
                _deviceMotion.Stop();
            }
            else
                _mustResumeAccelerometer = false;
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Any orientation other than portrait, including undefined, is reported as false.
            var orientationIsPortrait = newConfig.Orientation == Android.Content.Res.Orientation.Portrait;
            _orientation.NotifyConfigurationChanged(orientationIsPortrait);
        }

        /// <summary>
        /// The location request code reports through the Bluetooth callback. An empty grantResults,
        /// as on a cancelled dialog, counts as denied, and unknown codes go to the base handler.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == PermissionsService.RequestLocation)
            {
                if (grantResults.Length == 1 && grantResults[0] == Android.Content.PM.Permission.Granted)
                    _permissionsService.OnRequestBluetoothPermissionsResult(true);
                else
                    _permissionsService.OnRequestBluetoothPermissionsResult(false);
            }
            else if (requestCode == PermissionsService.RequestCamera)
            {
                if (grantResults.Length == 1 && grantResults[0] == Android.Content.PM.Permission.Granted)
                    _permissionsService.OnRequestCameraPermissionsResult(true);
                else
                    _permissionsService.OnRequestCameraPermissionsResult(false);
            }
            else if (requestCode == PermissionsService.RequestStorage)
            {
                // Storage counts as granted only when exactly two results come back and both are
                // granted.
                if (grantResults.Length == 2 && grantResults[0] == Android.Content.PM.Permission.Granted && grantResults[1] == Android.Content.PM.Permission.Granted)
                    _permissionsService.OnRequestStoragePermissionsResult(true);
                else
                    _permissionsService.OnRequestStoragePermissionsResult(false);
            }
            else
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}

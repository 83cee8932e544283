/*
 * Answers app and device questions on Android by reading live platform state on every access:
 * package info and system features through the current activity from CrossCurrentActivity, build
 * constants, the ICU calendar's time zone, the Bluetooth adapter and the location manager. Nothing
 * is cached, so each property read queries the platform again and needs a current activity
 * wherever it uses one. GetDeviceInfos builds a list of localized "label: value" lines from
 * Xamarin.Essentials device data, with extra raw build details when asked.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Icu.Text;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Util;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;
using System;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Xamarin.Essentials;

namespace JalvaVio.App.Droid.Plugins
{
    class InfoService : IInfoService
    {
        /// <summary>
        /// From Android 8, ANDROID_ID differs per app signing key and per user.
        /// </summary>
        public string DeviceId => Settings.Secure.GetString(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.Secure.AndroidId);

        /// <summary>
        /// Looks up this app's own package with flags 0, so only the basic package info is filled
        /// in, and returns its version name.
        /// </summary>
        public string AppVersionName
        {
            get
            {
                var currentActivity = CrossCurrentActivity.Current.Activity;
                PackageInfo packageInfo = currentActivity.PackageManager.GetPackageInfo(currentActivity.PackageName, 0);
                return packageInfo.VersionName;
            }
        }

        /// <summary>
        /// Returns the same VersionName field as AppVersionName, from its own package lookup.
        /// </summary>
        public string AppBuildName
        {
            get
            {
                var currentActivity = CrossCurrentActivity.Current.Activity;
                PackageInfo packageInfo = currentActivity.PackageManager.GetPackageInfo(currentActivity.PackageName, 0);
                return packageInfo.VersionName;
            }
        }

        /// <summary>
        /// Returns the package name from the looked-up info, which is the activity's own package
        /// name.
        /// </summary>
        public string AppBundleIdentifier
        {
            get
            {
                var currentActivity = CrossCurrentActivity.Current.Activity;
                PackageInfo packageInfo = currentActivity.PackageManager.GetPackageInfo(currentActivity.PackageName, 0);
                return packageInfo.PackageName;
            }
        }

        /// <summary>
        /// Prefers the Bluetooth adapter's name over build data; the fallback text appears twice
        /// below, and both copies must match to keep one format.
        /// </summary>
        public string DeviceName
        {
            get
            {
                BluetoothAdapter defaultAdapter = BluetoothAdapter.DefaultAdapter;
                if (defaultAdapter is null)
                {
                    // Devices without Bluetooth get "Android <release> (<model>)" instead.
                    return "Android " + Build.VERSION.Release + " (" + Build.Model + ")";
                }
                try
                {
                    // Reading the adapter name can throw, for example without the Bluetooth
                    // connect permission on Android 12 and later. Any failure falls back to the
                    // same text.
                    return defaultAdapter.Name;
                }
                catch
                {
                    return "Android " + Build.VERSION.Release + " (" + Build.Model + ")";
                }
            }
        }

        public int LocalTimeZoneOffsetInSeconds
        {
            get
            {
                // Calendar.Instance gives a new calendar for the default time zone at the current
                // moment, so DstOffset reflects whether DST applies right now.
                var local = Android.Icu.Util.Calendar.Instance;

                int zoneOffset = local.Get(Android.Icu.Util.CalendarField.ZoneOffset);
                int dstOffset = local.Get(Android.Icu.Util.CalendarField.DstOffset);
                // Both fields are in milliseconds and are cut to whole minutes before converting
                // to seconds. For example, a one-hour zone plus one hour of DST gives 7,200,000
                // ms, then 120 min, then 7200 s.
                int offsetInMinutes = (zoneOffset + dstOffset) / (60 * 1000);

                // Division truncates toward zero, so negative offsets keep their sign: -12,600,000
                // ms gives -210 min and -12600 s.
                return offsetInMinutes * 60;
            }
        }

        public string LocalTimeZoneName
        {
            get
            {
                var local = Android.Icu.Util.Calendar.Instance;
                // Gives the ID of the calendar's time zone, or null if the calendar has none.
                return local.TimeZone?.ID;
            }
        }

        public bool IsAndroidCertificateHackRequired
        {
            // True only below API 21.
            get { return !IsAndroidOsVersionGreaterOrEqualLollipop; }
        }

        public bool IsAndroidOsVersionGreaterOrEqualLollipop
        {
            // Lollipop is API level 21.
            get { return Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop; }
        }

        public bool HasFeatureBluetoothLe
        {
            // Checks only that the system reports the hardware feature; permissions are checked
            // separately by HasBluetoothPermissions.
            get { return CrossCurrentActivity.Current.Activity.PackageManager.HasSystemFeature(PackageManager.FeatureBluetoothLe); }
        }

        public bool HasBluetoothPermissions
        {
            get
            {
                // Up to API 30, Bluetooth LE scanning needs fine location. From API 31 it needs
                // the separate scan and connect permissions, and both must be granted.
                if (Build.VERSION.SdkInt <= BuildVersionCodes.R)
                {
                    if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, Android.Manifest.Permission.AccessFineLocation) ==
                       Permission.Granted)
                    {
                        return true;
                    }
                }
                else
                {
                    if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, Android.Manifest.Permission.BluetoothScan) ==
                        Permission.Granted && ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, Android.Manifest.Permission.BluetoothConnect) ==
                        Permission.Granted)
                    {
                        return true;
                    }
                }
                // Reached when the permission for the running API level is missing or, from API
                // 31, when either of the two is missing.
                return false;
            }
        }

        public bool HasFeatureNfc
        {
            // Only reports whether the device has NFC hardware, not whether NFC is switched on.
            get { return CrossCurrentActivity.Current.Activity.PackageManager.HasSystemFeature(PackageManager.FeatureNfc); }
        }

        public bool HasNfcPermissions
        {
            get { return ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, Android.Manifest.Permission.Nfc) == Permission.Granted; }
        }

        public bool IsGpsEnabled
        {
            get
            {
                LocationManager locationManager = LocationManager.FromContext(CrossCurrentActivity.Current.Activity);
                // This defaults to true, so a SecurityException while querying reports GPS as
                // enabled.
                var isEnabled = true;
                try
                {
                    // Queries only the GPS provider; network location being on does not count.
                    isEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                }
                catch (System.Security.SecurityException)
                {
                }

                return isEnabled;
            }
        }

        public string[] GetDeviceInfos(bool extended = false)
        {
            // The localization manager is fetched from the container on each call and used for
            // every label below.
            ILocalizationManager? lm = Ioc.Current.GetInstance<ILocalizationManager>();
            // The first six lines are always present, each as a localized label, a colon and a
            // value; the first uses the current UI culture, such as en-US.
            System.Collections.Generic.List<string> infos = new System.Collections.Generic.List<string>
            {
                $"{lm.GetRessource("KopfL_sId_220706_163012")}: {System.Globalization.CultureInfo.CurrentUICulture}",
                lm.GetRessource("editor_sId_64") + ": " + DeviceInfo.Manufacturer,
                lm.GetRessource("KopfL_sId_220706_163051") + ": " + DeviceInfo.Model,
                $"{lm.GetRessource("KopfL_sId_220706_163112")}: {DeviceInfo.Platform}",
                lm.GetRessource("KopfL_sId_220706_163132") + ": " + DeviceInfo.VersionString,
                lm.GetRessource("KopfL_sId_220706_163153") + ": " + VersionTracking.CurrentVersion
            }; // zB: Native language: de-AT // Hersteller // Modell //Plattform // VersionString // VerisonTracking.CV

            // Extended output adds four raw, unlocalized lines, for ten in total.
            if (extended)
            {
                // The numeric SDK level is printed next to the enum name and codename, for example
                // "Sdk: 33 (Tiramisu) REL".
                var sdk = (int)Build.VERSION.SdkInt;
                infos.Add($"Sdk: {sdk} ({Build.VERSION.SdkInt}) {Build.VERSION.Codename}");
                infos.Add("Incremental: " + Build.VERSION.Incremental);
                infos.Add("SecurityPatch: " + Build.VERSION.SecurityPatch);
                infos.Add("SOC: " + Build.SocManufacturer + " " + Build.SocModel);
            }


            // The list is turned into a new array, so callers cannot change the internal list.
            return infos.ToArray();
        }
    }
}

using Android.Bluetooth;
using Android.Content.PM;
using Android.Icu.Util;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Android.App;
using Zalvaren.App.Core.Extensions;
using Plugin.CurrentActivity;

namespace JalvaVio.App.Droid.Plugins
{
	class InfoService : IInfoService
	{
		public string DeviceId
		{
			get
			{
				return Settings.Secure.GetString(CrossCurrentActivity.Current.Activity.ContentResolver, Settings.Secure.AndroidId);
			}
		}

		public string AppVersionName
		{
			get
			{
				var ctx = CrossCurrentActivity.Current.Activity;
				return ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionName;
			}
		}

		public string AppBuildName
		{
			get
			{
				var ctx = CrossCurrentActivity.Current.Activity;
				return ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionName;
			}
		}

		public string AppBundleIdentifier
		{
			get
			{
				var ctx = CrossCurrentActivity.Current.Activity;
				return ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).PackageName;
			}
		}

		public string DeviceName
		{
			get
			{
				BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;

				if (bluetoothAdapter == null)
				{
					return $"Android {Build.VERSION.Release} ({Build.Model})";
				}

				return bluetoothAdapter.Name;
			}
		}

		public int LocalTimeZoneOffsetInSeconds
		{
			get
			{
				Calendar cal = Calendar.Instance;
				int zoneOffest = cal.Get(CalendarField.ZoneOffset);
				int dstOffset = cal.Get(CalendarField.DstOffset);
				return ((zoneOffest + dstOffset) / 60000 * 60);
			}
		}

		public bool IsAndroidCertificateHackRequired => !IsAndroidOsVersionGreaterOrEqualLollipop;

		public bool IsAndroidOsVersionGreaterOrEqualLollipop => Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop;

        public bool HasFeatureBluetoothLe()
        {
            return CrossCurrentActivity.Current.Activity.PackageManager.HasSystemFeature(PackageManager.FeatureBluetoothLe);
        }

        public bool HasBluetoothPermissions()
        {
            if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
            {
                return true;
            }
            return false;
        }

        public bool IsGpsEnabled
        {
            get
            {
                var service = LocationManager.FromContext(CrossCurrentActivity.Current.Activity);
				bool enabled = true;
				try
				{
					enabled = service.IsProviderEnabled(LocationManager.GpsProvider);
				}
				catch(System.Security.SecurityException)
				{
				}
				return enabled;
			}
        }

        public bool IsProductionVersion
        {
            get
            {
#if PRODUCTION
                return true;
#else
				return false;
#endif
            }
        }
    }
}

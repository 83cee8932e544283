// Stands in for the Android head's InfoService: the desktop machine, with no BLE radio, NFC only when a tag is given
// (JALVAVIO_NFC_TAG), and no permissions to ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xamarin.Essentials;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;

namespace JalvaVio.App.Host.Start
{
    public class HostInfoService : IInfoService
    {
        // Kept in the data folder, so it stays the same for this installation, as ANDROID_ID does.
        public string DeviceId
        {
            get
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, "device-id");
                if (!File.Exists(path))
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path).Trim();
            }
        }

        public string AppVersionName => VersionTracking.CurrentVersion;

        public string AppBuildName => VersionTracking.CurrentVersion;

        public string AppBundleIdentifier => (Assembly.GetEntryAssembly() ?? typeof(HostInfoService).Assembly).GetName().Name;

        public string DeviceName => Environment.MachineName;

        public int LocalTimeZoneOffsetInSeconds => (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes * 60;

        public string LocalTimeZoneName => TimeZoneInfo.Local.Id;

        public bool IsAndroidCertificateHackRequired => false;

        public bool IsAndroidOsVersionGreaterOrEqualLollipop => true;

        public bool HasFeatureBluetoothLe => false;

        public bool HasFeatureNfc => !string.IsNullOrEmpty(HostNfcReader.TagText);

        // A desktop asks for no runtime permissions.
        public bool HasBluetoothPermissions => true;

        public bool HasNfcPermissions => true;

        public bool IsGpsEnabled => false;

        public string[] GetDeviceInfos(bool extended = false)
        {
            var lm = Ioc.Current.GetInstance<ILocalizationManager>();
            var infos = new List<string>
            {
                $"{lm.GetRessource("KopfL_sId_220706_163012")}: {CultureInfo.CurrentUICulture}",
                lm.GetRessource("editor_sId_64") + ": " + DeviceInfo.Manufacturer,
                lm.GetRessource("KopfL_sId_220706_163051") + ": " + DeviceInfo.Model,
                $"{lm.GetRessource("KopfL_sId_220706_163112")}: {DeviceInfo.Platform}",
                lm.GetRessource("KopfL_sId_220706_163132") + ": " + DeviceInfo.VersionString,
                lm.GetRessource("KopfL_sId_220706_163153") + ": " + VersionTracking.CurrentVersion
            };
            if (extended)
                infos.Add("Runtime: " + RuntimeInformation.FrameworkDescription);
            return infos.ToArray();
        }
    }
}

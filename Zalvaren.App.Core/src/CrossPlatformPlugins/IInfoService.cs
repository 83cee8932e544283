/*
 * Exposes read-only device and app facts, namely identifiers, version names, device name, time
 * zone offset and name, platform feature and permission flags and GPS state, and GetDeviceInfos
 * returns device details as a string array with an optional extended form.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IInfoService
    {
        string DeviceId { get; }

        string AppVersionName { get; }

        string AppBuildName { get; }

        string AppBundleIdentifier { get; }

        string DeviceName { get; }

        int LocalTimeZoneOffsetInSeconds { get; }

        string LocalTimeZoneName { get; }

        bool IsAndroidCertificateHackRequired { get; }

        bool IsAndroidOsVersionGreaterOrEqualLollipop { get; }

        bool HasFeatureBluetoothLe { get; }

        bool HasFeatureNfc { get; }

        bool HasBluetoothPermissions { get; }

        bool HasNfcPermissions { get; }

        bool IsGpsEnabled { get; }

        string[] GetDeviceInfos(
            bool extended = false);
    }
}

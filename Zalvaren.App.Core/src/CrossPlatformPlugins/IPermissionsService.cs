/*
 * Bluetooth and NFC follow one pattern: a rationale flag, a request method returning bool, and a
 * settable callback that receives the user's answer. Camera and storage requests instead take the
 * callback directly.
 */
using System;

namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IPermissionsService
    {
        bool ShouldShowRequestBluetoothPermissionRationale { get; }

        Action<bool> OnRequestBluetoothPermissionsUserResponse { get; set; }

        bool RequestBluetoothPermissions();

        bool ShouldShowRequestNfcPermissionRationale { get; }

        Action<bool> OnRequestNfcPermissionsUserResponse { get; set; }

        bool RequestNfcPermissions();

        void RequestCameraPermission(
            Action<bool> permissionGranted);

        void RequestStoragePermission(
            Action<bool> permissionGranted);
    }
}

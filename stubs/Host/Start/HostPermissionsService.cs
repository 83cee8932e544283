// Stands in for the Android head's PermissionsService: a desktop grants every request, answered later on the main thread as Android does.
using System;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace JalvaVio.App.Host.Start
{
    public class HostPermissionsService : IPermissionsService
    {
        public bool ShouldShowRequestBluetoothPermissionRationale => false;

        public Action<bool> OnRequestBluetoothPermissionsUserResponse { get; set; }

        public bool RequestBluetoothPermissions()
        {
            Device.BeginInvokeOnMainThread(() => OnRequestBluetoothPermissionsUserResponse?.Invoke(true));
            return true;
        }

        public bool ShouldShowRequestNfcPermissionRationale => false;

        public Action<bool> OnRequestNfcPermissionsUserResponse { get; set; }

        public bool RequestNfcPermissions()
        {
            Device.BeginInvokeOnMainThread(() => OnRequestNfcPermissionsUserResponse?.Invoke(true));
            return true;
        }

        public void RequestCameraPermission(Action<bool> permissionGranted) =>
            Device.BeginInvokeOnMainThread(() => permissionGranted?.Invoke(true));

        public void RequestStoragePermission(Action<bool> permissionGranted) =>
            Device.BeginInvokeOnMainThread(() => permissionGranted?.Invoke(true));
    }
}

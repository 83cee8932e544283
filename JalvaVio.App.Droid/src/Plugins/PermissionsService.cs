/*
 * Requests Android runtime permissions for camera, storage, NFC and Bluetooth against the current
 * activity, each kind under its own request code. Camera and storage requests take a callback,
 * store it, show a localized rationale message when Android asks for one, and then start the
 * system request; Bluetooth and NFC callbacks are set through public properties instead. The grant
 * result never comes back through the request methods: the internal On...Result methods must be
 * called with the outcome, and each forwards it to the callback stored for its kind. A newer
 * callback replaces an older one, so only the latest requester of a kind is told.
 */
using System;
using Plugin.CurrentActivity;



// watch out at import beacuse Manifest is also exitsting on android
using M = Android.Manifest;
using SDK = Android.OS.Build;

using Framework.Common.Logging.Contract;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using AndroidX.Core.App;

namespace JalvaVio.App.Droid.Plugins
{
    public class PermissionsService : IPermissionsService
    {
        /// <summary>
        /// Request codes passed to ActivityCompat.RequestPermissions so a result can be matched to
        /// its request; Bluetooth requests on API 30 and below use RequestLocation, not
        /// RequestBluetooth.
        /// </summary>
        internal const int RequestLocation = 1;
        internal const int RequestCamera = 2;
        internal const int RequestStorage = 3;
        internal const int RequestNfc = 4;
        internal const int RequestBluetooth = 5;

        /// <summary>
        /// True when Android reports that a rationale should be shown for the camera permission,
        /// typically after the user has denied it once.
        /// </summary>
        private bool ShouldShowRequestCameraPermissionRationale
        {
            get
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity,
                        M.Permission.Camera))
                {
                    return true;
                }

                return false;
            }
        }

        private Action<bool> OnRequestCameraPermissionsUserResponse { get; set; }

        /// <summary>
        /// Both the write and the read storage permission must call for a rationale; if only one
        /// does, no message is shown before the request.
        /// </summary>
        private static bool ShouldShowRequestStoragePermissionRationale
        {
            get
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity,
                        M.Permission.WriteExternalStorage) &&
                    ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity,
                        M.Permission.ReadExternalStorage))
                {
                    return true;
                }

                return false;
            }
        }

        private Action<bool> OnRequestStoragePermissionsUserResponse { get; set; }

        /// <summary>
        /// On API 30 (R) and below the check uses fine location, matching what
        /// RequestBluetoothPermissions asks for there; on newer versions both scan and connect must
        /// call for a rationale.
        /// </summary>
        public bool ShouldShowRequestBluetoothPermissionRationale
        {
            get
            {
                if (SDK.VERSION.SdkInt <= Android.OS.BuildVersionCodes.R)
                {
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity,
                            M.Permission.AccessFineLocation))
                    {
                        return true;
                    }
                }
                else
                {
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity,
                            M.Permission.BluetoothScan) &&
                        ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity,
                            M.Permission.BluetoothConnect))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Starts the system prompt and returns true at once, whatever the user chooses; the answer
        /// reaches OnRequestBluetoothPermissionsUserResponse only once
        /// OnRequestBluetoothPermissionsResult is called.
        /// </summary>
        public bool RequestBluetoothPermissions()
        {
            if (SDK.VERSION.SdkInt <= Android.OS.BuildVersionCodes.R)
            {
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity,
                    new[] { M.Permission.AccessFineLocation }, RequestLocation);
            }
            else
            {
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity,
                    new[] { M.Permission.BluetoothScan, M.Permission.BluetoothConnect }, RequestBluetooth);
            }

            return true;
        }

        public Action<bool> OnRequestBluetoothPermissionsUserResponse { get; set; }

        public bool ShouldShowRequestNfcPermissionRationale
        {
            get
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity,
                        M.Permission.Nfc))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true immediately; the grant arrives later through OnRequestNfcPermissionsResult.
        /// </summary>
        public bool RequestNfcPermissions()
        {
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new[] { M.Permission.Nfc },
                    RequestNfc);
            return true;
        }

        public Action<bool> OnRequestNfcPermissionsUserResponse { get; set; }

        /// <summary>
        /// The callback is stored first, so it is in place before the system request starts; when a
        /// rationale is due, the request starts only after the awaited message task completes.
        /// </summary>
        public async void RequestCameraPermission(Action<bool> permissionGranted)
        {
            OnRequestCameraPermissionsUserResponse = permissionGranted;

            if (ShouldShowRequestCameraPermissionRationale)
            {
                IDialogService dialogService = Ioc.Current.GetInstance<IDialogService>();
                var localizationService = Ioc.Current.GetInstance<ILocalizationManager>();
                await dialogService.ShowMessage(localizationService.GetRessource("WettlinM_sId_180427_090627"),
                        localizationService.GetRessource("KopfL_sId_180427_153427"));
            }

            RequestCameraPermissions();
        }

        /// <summary>
        /// Same flow as the camera request, with its own message text and the shared title
        /// resource; read and write storage are requested together under RequestStorage.
        /// </summary>
        public async void RequestStoragePermission(Action<bool> permissionGranted)
        {
            OnRequestStoragePermissionsUserResponse = permissionGranted;

            if (ShouldShowRequestStoragePermissionRationale)
            {
                IDialogService dialogService = Ioc.Current.GetInstance<IDialogService>();
                var localizationService = Ioc.Current.GetInstance<ILocalizationManager>();
                await dialogService.ShowMessage(localizationService.GetRessource("WettlinM_sId_180427_090447"),
                        localizationService.GetRessource("KopfL_sId_180427_153427"));
            }

            RequestStoragePermissions();
        }

        private static void RequestStoragePermissions()
        {
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity,
                    new[] { M.Permission.ReadExternalStorage, M.Permission.WriteExternalStorage },
                    RequestStorage);
        }

        private static void RequestCameraPermissions()
        {
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity,
                    new[] { M.Permission.Camera },
                    RequestCamera);
        }

        /// <summary>
        /// Each of these forwards the grant result to the callback stored for its kind and does
        /// nothing when none is set.
        /// </summary>
        internal void OnRequestBluetoothPermissionsResult(bool isGranted)
        {
            OnRequestBluetoothPermissionsUserResponse?.Invoke(isGranted);
        }

        internal void OnRequestNfcPermissionsResult(bool isGranted)
        {
            OnRequestNfcPermissionsUserResponse?.Invoke(isGranted);
        }

        internal void OnRequestCameraPermissionsResult(bool isGranted)
        {
            OnRequestCameraPermissionsUserResponse?.Invoke(isGranted);
        }

        internal void OnRequestStoragePermissionsResult(bool isGranted)
        {
            OnRequestStoragePermissionsUserResponse?.Invoke(isGranted);
        }
    }
}

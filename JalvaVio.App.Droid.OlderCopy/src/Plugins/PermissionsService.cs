/*
 * Requests location, camera and storage permissions from the current activity and passes the
 * user's answers back to callers. Each request stores the caller's callback, may first await a
 * localized rationale dialog, then starts the system request with its own request code. The
 * internal result methods later invoke the stored callback with the answer, so the code that
 * receives the system result must map each request code to the matching method.
 */
using System;
using Android;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Plugin.CurrentActivity;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Xamarin.Forms;

namespace JalvaVio.App.Droid.Plugins
{
    public class PermissionsService : IPermissionsService
    {
        #region Constants

        /// <summary>
        /// Request codes sent with each system request, so the answer can be matched to location,
        /// camera or storage.
        /// </summary>
        internal const int RequestLocation = 1;
        internal const int RequestCamera = 2;
		internal const int RequestStorage = 3;

        #endregion

        #region Private Properties
        private bool ShouldShowRequestCameraPermissionRationale
        {
            get
            {
                return ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, Manifest.Permission.Camera);
            }
        }

        /// <summary>
        /// Only one callback is kept; a second camera request before the answer replaces the first,
        /// and the first caller is never told.
        /// </summary>
        private Action<bool> OnRequestCameraPermissionsUserResponse
        {
            get; set;
        }

		/// <summary>
		/// True only when the system asks for a rationale for both write and read.
		/// </summary>
		private static bool ShouldShowRequestStoragePermissionRationale
		{
			get
            {
                return ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, Manifest.Permission.WriteExternalStorage) &&
                       ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, Manifest.Permission.ReadExternalStorage);
			}
		}

		private Action<bool> OnRequestStoragePermissionsUserResponse
		{
			get; set;
		}

        public bool ShouldShowRequestBluetoothPermissionRationale
        {
            get
            {
                return ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, Manifest.Permission.AccessFineLocation);
            }
        }
        #endregion

        #region Implementation of IPermissionsService

        /// <summary>
        /// Returns true as soon as the request is started, not when it is granted; the answer
        /// arrives through OnRequestBluetoothPermissionsUserResponse.
        /// </summary>
        public bool RequestBluetoothPermissions()
        {
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new[] { Manifest.Permission.AccessFineLocation }, RequestLocation);
            return true;
        }

        public Action<bool> OnRequestBluetoothPermissionsUserResponse
        {
            get; set;
        }

        /// <summary>
        /// async void, so the caller cannot await it and learns the result only through the
        /// callback. The callback is stored first, and the system request starts only after the
        /// rationale dialog is closed.
        /// </summary>
        public async void RequestCameraPermission(Action<bool> permissionGranted)
        {
            OnRequestCameraPermissionsUserResponse = permissionGranted;

            if (ShouldShowRequestCameraPermissionRationale)
            {
                var dialogService = Ioc.Current.GetInstance<IDialogService>();
                var localizer = Ioc.Current.GetInstance<ILocalizationManager>();
                await dialogService.ShowMessage(localizer.GetRessource("DeveloperA_sId_180427_090627"), localizer.GetRessource("DeveloperB_sId_180427_153427"));
            }

            RequestCameraPermissions();
        }

		/// <summary>
		/// Works as RequestCameraPermission, with read and write storage requested together.
		/// </summary>
		public async void RequestStoragePermission(Action<bool> permissionGranted)
		{
			OnRequestStoragePermissionsUserResponse = permissionGranted;

			if (ShouldShowRequestStoragePermissionRationale)
			{
				var dialogService = Ioc.Current.GetInstance<IDialogService>();
				var localizer = Ioc.Current.GetInstance<ILocalizationManager>();
				await dialogService.ShowMessage(localizer.GetRessource("DeveloperA_sId_180427_090447"), localizer.GetRessource("DeveloperB_sId_180427_153427"));
			}

			RequestStoragePermissions();
		}

		private static void RequestStoragePermissions()
		{
			ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, RequestStorage);
		}

		private static void RequestCameraPermissions()
        {
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new[] { Manifest.Permission.Camera }, RequestCamera);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// If no callback is set, the answer is dropped.
        /// </summary>
        internal void OnRequestBluetoothPermissionsResult(bool isGranted)
        {
            OnRequestBluetoothPermissionsUserResponse?.Invoke(isGranted);
        }

        internal void OnRequestCameraPermissionsResult(bool isGranted)
        {
            OnRequestCameraPermissionsUserResponse?.Invoke(isGranted);
        }

		internal void OnRequestStoragePermissionsResult(bool isGranted)
		{
			OnRequestStoragePermissionsUserResponse?.Invoke(isGranted);
		}

        #endregion

    }
}

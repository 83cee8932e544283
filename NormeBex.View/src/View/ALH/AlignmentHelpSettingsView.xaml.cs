/*
 * Tabbed host for the alignment settings that starts camera capture when the Camera tab becomes
 * current and stops it on any other tab. Camera permission is requested the first time the Camera
 * tab is shown.
 */
using System;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Xamarin.Forms;

namespace NormeBex.View.View.ALH
{
    public partial class AlignmentHelpSettingsView : TabbedPage
    {
        private readonly IPermissionsService _permissionService;
        /// <summary>
        /// This stays false after a denial, so each later visit to the Camera tab asks again.
        /// </summary>
        private bool _cameraPermissionGranted;

        public AlignmentHelpSettingsView()
        {
            InitializeComponent();
            _permissionService = Ioc.Current.GetInstance<IPermissionsService>();

            CurrentPageChanged += TabChanged;
        }

        private void TabChanged(object sender, EventArgs e)
        {
            if (CurrentPage == Camera)
            {
                if (_cameraPermissionGranted)
                {
                    Camera.StartCapturing();
                    return;
                }

                // Capture starts in the callback only when permission is granted, and the stored
                // result lets later visits skip the request.
                _permissionService.RequestCameraPermission(permissionGranted =>
                {
                    _cameraPermissionGranted = permissionGranted;
                    if (_cameraPermissionGranted)
                    {
                        Camera.StartCapturing();
                    }
                });
                return;
            }

            // Leaving for any other tab stops capture, even if it never started.
            Camera.StopCapturing();
        }
    }
}

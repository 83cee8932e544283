/*
 * Handles the result of setting up the capture session for a Camera2BasicFragment. On success it
 * stores the session on the fragment and starts the repeating preview request on the fragment's
 * background handler. On failure it shows a toast.
 */
using System;
using Android.App;
using Android.Hardware.Camera2;
using JalvaVio.App.Droid.Modules;

namespace JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic.Listeners
{
    public class CameraCaptureSessionCallback : CameraCaptureSession.StateCallback
    {
        private readonly Camera2BasicFragment _owner;

        public CameraCaptureSessionCallback(Camera2BasicFragment owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public override void OnConfigureFailed(CameraCaptureSession session)
        {
            _owner.ShowToast("Failed");
        }

        public override void OnConfigured(CameraCaptureSession session)
        {
            // The camera may have been closed and cleared before the session finished configuring,
            // and then the session is not used.
            if (_owner.mCameraDevice == null)
            {
                return;
            }

            // When the session is ready, we start displaying the preview.
            _owner.mCaptureSession = session;
            try
            {
                // Auto focus should be continuous for camera preview.
                _owner.mPreviewRequestBuilder.Set(CaptureRequest.ControlAfMode, (int)ControlAFMode.ContinuousPicture);
                // Finally, we start displaying the camera preview.
                _owner.mPreviewRequest = _owner.mPreviewRequestBuilder.Build();

                _owner.mCaptureSession.SetRepeatingRequest(_owner.mPreviewRequest,
                                    null, _owner.mBackgroundHandler);
            }
            catch (CameraAccessException e)
            {
                // Only camera-access errors are caught and printed; other exceptions from building
                // or starting the request propagate.
                e.PrintStackTrace();
            }
        }
    }
}

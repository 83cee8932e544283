/*
 * After a still capture completes, shows and logs the fragment's mFile path and then calls
 * UnlockFocus on the fragment.
 */
using System;
using Android.Hardware.Camera2;
using Android.Util;

namespace JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic.Listeners
{
    public class CameraCaptureStillPictureSessionCallback : CameraCaptureSession.CaptureCallback
    {
        private static readonly string TAG = "CameraCaptureStillPictureSessionCallback";
        private readonly Camera2BasicFragment owner;

        public CameraCaptureStillPictureSessionCallback(Camera2BasicFragment owner)
        {
            this.owner = owner ?? throw new ArgumentNullException("owner");
        }

        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {
            // mFile is read without a null check, so the fragment must have set it before
            // capturing.
            this.owner.ShowToast("Saved: " + this.owner.mFile);
            Log.Debug(TAG, this.owner.mFile.ToString());
            this.owner.UnlockFocus();
        }
    }
}

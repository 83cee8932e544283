/*
 * Reacts to the camera device opening, disconnecting or failing for a Camera2BasicFragment, and in
 * every case releases the fragment's open/close lock first. Opening stores the device and creates
 * the preview session. Disconnection and errors close the device and clear the reference, and
 * errors also finish the hosting activity.
 */
using System;
using Android.Hardware.Camera2;
using JalvaVio.App.Droid.Modules;

namespace JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic.Listeners
{
    public class CameraStateListener : CameraDevice.StateCallback
    {
        private readonly Camera2BasicFragment _owner;

        public CameraStateListener(Camera2BasicFragment owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public override void OnOpened(CameraDevice camera)
        {
            _owner.mCameraOpenCloseLock.Release();
            _owner.mCameraDevice = camera;
            _owner.CreateCameraPreviewSession();
        }

        public override void OnDisconnected(CameraDevice camera)
        {
            _owner.mCameraOpenCloseLock.Release();
            camera.Close();
            _owner.mCameraDevice = null;
        }

        public override void OnError(CameraDevice camera, CameraError error)
        {
            _owner.mCameraOpenCloseLock.Release();
            camera.Close();
            _owner.mCameraDevice = null;
            _owner?.Activity?.Finish();
        }
    }
}

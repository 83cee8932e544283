/*
 * Renders a Xamarin.Forms camera control as a Camera2BasicFragment and implements the core
 * ICameraView, so shared code can switch lenses and the torch. Changes to the control's FaceFront,
 * TorchOn and CameraOn properties arrive through OnElementPropertyChanged. Changing the lens or
 * switching the camera on calls LoadCamera, which inflates a fresh native view and replaces the
 * fragment in its container, while switching the camera off removes the fragment. Torch calls go
 * to the current fragment and are ignored when none is loaded. The SurfaceTexture listener methods
 * are empty.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Views;
using JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ICameraView = Zalvaren.App.Core.Camera.ICameraView;

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class CameraView : ViewRenderer, TextureView.ISurfaceTextureListener, ICameraView
    {
        /// <summary>
        /// Set by each LoadCamera call and cleared when CameraOn turns false. It is null until the
        /// camera is first loaded, so torch calls made before that do nothing.
        /// </summary>
        private Camera2BasicFragment _camera2BasicFragment;

        public CameraView() : base(null)
        {
        }

        public CameraView(Context context) : base(context)
        {
        }

        public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
        {
        }

        /// <summary>
        /// Returning true tells Android that the surface texture may be released after this
        /// callback.
        /// </summary>
        public bool OnSurfaceTextureDestroyed(SurfaceTexture surface)
        {
            return true;
        }

        public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
        {
        }

        public void OnSurfaceTextureUpdated(SurfaceTexture surface)
        {
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // A FaceFront change reloads the camera with the chosen lens without checking
            // CameraOn.
            if (e.PropertyName == Zalvaren.App.View.Core.ZalvarenControls.CameraView.FaceFrontProperty.PropertyName)
            {
                var cameraView = (Zalvaren.App.View.Core.ZalvarenControls.CameraView)Element;
                if (cameraView != null && cameraView.FaceFront)
                {
                    LoadCamera(LensFacing.Front);
                }
                else if (cameraView != null) LoadCamera(LensFacing.Back);
            }
            else if (e.PropertyName == Zalvaren.App.View.Core.ZalvarenControls.CameraView.TorchOnProperty.PropertyName)
            {
                var cameraView = (Zalvaren.App.View.Core.ZalvarenControls.CameraView)Element;
                if (cameraView != null)
                {
                    SetTorchMode(cameraView.TorchOn);
                }
            }
            else if (e.PropertyName == Zalvaren.App.View.Core.ZalvarenControls.CameraView.CameraOnProperty.PropertyName)
            {
                var cameraView = (Zalvaren.App.View.Core.ZalvarenControls.CameraView)Element;
                if (cameraView != null && cameraView.CameraOn)
                {
                    // Turning the camera on reads the current FaceFront value to choose the lens.
                    LoadCamera(cameraView.FaceFront ? LensFacing.Front : LensFacing.Back);
                }
                else if (cameraView != null && _camera2BasicFragment != null)
                {
                    // The fragment is removed only when an activity is available. Without one, the
                    // field keeps its reference and the fragment stays in place.
                    var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
                    if (activity != null)
                    {
                        activity.FragmentManager.BeginTransaction().Remove(_camera2BasicFragment).Commit();
                        _camera2BasicFragment = null;
                    }
                }
            }
        }

        private void SetTorchMode(bool torchOn)
        {
            if (_camera2BasicFragment != null)
            {
                if(torchOn)
                    _camera2BasicFragment.TurnOnFlashLight();
                else
                {
                    _camera2BasicFragment.TurnOffFlashLight();
                }
            }
        }

        /// <summary>
        /// Does nothing if there is no current activity. Otherwise every call inflates a new
        /// fragment_camera2_basic layout as the native control and replaces whatever fills its
        /// container with a new fragment. This renderer passes false as the second NewInstance
        /// argument, where CameraPageRenderer passes true.
        /// </summary>
        private void LoadCamera(LensFacing lensFacing)
        {
            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

            if (activity != null)
            {
                var view = activity.LayoutInflater.Inflate(Resource.Layout.fragment_camera2_basic, this, false);
                SetNativeControl(view);
                _camera2BasicFragment = Camera2BasicFragment.NewInstance(lensFacing, false);

                activity.FragmentManager.BeginTransaction()
                    .Replace(Resource.Id.container, _camera2BasicFragment).Commit();
            }
        }

        /// <summary>
        /// The ICameraView methods below take the same paths as the property handlers, but they do
        /// not update the Forms control's properties.
        /// </summary>
        public void LoadFrontCamera()
        {
            LoadCamera(LensFacing.Front);
        }

        public void LoadBackCamera()
        {
            LoadCamera(LensFacing.Back);
        }

        public void SetTorchModeOn()
        {
            SetTorchMode(true);
        }

        public void SetTorchModeOff()
        {
            SetTorchMode(false);
        }
    }
}

/*
 * Hosts a back-facing camera fragment inside a Xamarin.Forms page and drives a flash toggle button
 * over it. When the first element is attached, SetupUserInterface inflates the CameraView layout
 * and puts a Camera2BasicFragment into its cameraContainer through the current activity's fragment
 * manager. It also registers the renderer as the click listener of the flash button. Clicks toggle
 * the fragment's flash and refresh the button icon, and each layout pass sizes the inflated view
 * to the renderer and refreshes the button again. Detaching from the window closes the fragment's
 * camera session.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Views;
using Android.Widget;
using JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    /// <summary>
    /// The renderer implements IOnClickListener itself, so the flash button's clicks go straight to
    /// OnClick without a separate listener object.
    /// </summary>
    public class CameraPageRenderer : PageRenderer, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Created in SetupUserInterface, and stays null if no current activity was found there;
        /// OnLayout and OnDetachedFromWindow check for that.
        /// </summary>
        private Camera2BasicFragment _camera2BasicFragment;
        private Android.Views.View _view;
        private ImageButton _flashButton;

        public CameraPageRenderer(Context context) : base(context)
        {
        }

        public bool BarcodeDetected { get; set; }

        public void OnClick(Android.Views.View v)
        {
            ToggleFlashLight();
        }

        /// <summary>
        /// Does nothing when the fragment reports no flash support; otherwise it flips the flash
        /// state and redraws the button so the icon matches the new state.
        /// </summary>
        private void ToggleFlashLight()
        {
            if (_camera2BasicFragment.FlashSupported)
            {
                if (_camera2BasicFragment.FlashOn)
                {
                    _camera2BasicFragment.TurnOffFlashLight();
                }
                else
                {
                    _camera2BasicFragment.TurnOnFlashLight();
                }

                UpdateFlashButton();
            }
        }

        /// <summary>
        /// Uses Invisible rather than Gone, so the button keeps its space in the layout. When it is
        /// visible, the icon bitmap is decoded again from ic_flash_on or ic_flash_off on every
        /// call.
        /// </summary>
        private void UpdateFlashButton()
        {
            if (_camera2BasicFragment.FlashSupported)
            {
                _flashButton.Visibility = ViewStates.Visible;

                if (_camera2BasicFragment.FlashOn)
                {
                    Bitmap bitmap = BitmapFactory.DecodeResource(Resources,
                        Resource.Drawable.ic_flash_on);

                    _flashButton.SetImageBitmap(bitmap);
                }
                else
                {
                    Bitmap bitmap = BitmapFactory.DecodeResource(Resources,
                        Resource.Drawable.ic_flash_off);

                    _flashButton.SetImageBitmap(bitmap);
                }
            }
            else
            {
                _flashButton.Visibility = ViewStates.Invisible;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            // The null-conditional call covers the case where no activity was available and the
            // fragment was never created.
            _camera2BasicFragment?.CloseSession();
            base.OnDetachedFromWindow();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            // Setup runs only on the first attach, when there is no old element and there is a new
            // one. Replacing or clearing the element builds nothing.
            if (e.OldElement != null || Element == null)
            {
                return;
            }
            
            // Any exception during setup is swallowed, and the fields that were already set keep
            // their values.
            try
            {
                SetupUserInterface();
            }
            catch (Exception)
            {
                // ignored
            }
            
        }

        private void SetupUserInterface()
        {
            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

            if (activity != null)
            {
                // The view is inflated with attachToRoot false and then added by hand, so the
                // renderer holds it and can measure and place it in OnLayout.
                _view = activity.LayoutInflater.Inflate(Resource.Layout.CameraView, this, false);
                this.AddView(_view);

                _camera2BasicFragment = Camera2BasicFragment.NewInstance(LensFacing.Back, true);

                activity.FragmentManager.BeginTransaction()
                    .Replace(Resource.Id.cameraContainer, _camera2BasicFragment).Commit();

                _flashButton = _view.FindViewById<ImageButton>(Resource.Id.flashButton);
                _flashButton.SetOnClickListener(this);
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            if (_view == null)
            {
                return;
            }

            // The inflated view is given exact specs equal to the renderer's own size and is
            // placed at the local origin. With l=0, t=0, r=1080, b=1920 it is measured and laid
            // out as 1080 by 1920.
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            _view.Measure(msw, msh);
            _view.Layout(0, 0, r - l, b - t);
 
            // The button is refreshed on every layout pass, so its visibility and icon follow the
            // fragment's current flash state.
            if (_camera2BasicFragment != null && _flashButton != null)
            {
                UpdateFlashButton();
            }
        }
    }
}

/*
 * Locks the hosting activity to portrait while this page's window is visible, and releases the
 * lock when it becomes gone. Only pages that use this renderer are forced into portrait.
 */
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AGraphics = Android.Graphics;
using Android.Runtime;
 
namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class PortraitContentPage : PageRenderer
    {
        public PortraitContentPage() : base(null)
        {
        }

        public PortraitContentPage(Context context) : base(context)
        {
        }

        protected override void OnWindowVisibilityChanged([GeneratedEnum] ViewStates visibility)
        {
            base.OnWindowVisibilityChanged(visibility);

            // The context must be an Activity, or this cast throws. An Invisible state leaves the
            // requested orientation unchanged.
            var activity = (Android.App.Activity) Context;

            if (visibility == ViewStates.Gone)
            {
                activity.RequestedOrientation = ScreenOrientation.Unspecified;
            }
            else if (visibility == ViewStates.Visible)
            {
                activity.RequestedOrientation = ScreenOrientation.Portrait;
            }
        }
    }
}

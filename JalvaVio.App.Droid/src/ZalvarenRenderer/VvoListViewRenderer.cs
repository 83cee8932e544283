/*
 * Once a native list exists, draws its row dividers in silver, one pixel high.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class VvoListViewRenderer : ListViewRenderer
    {
        public VvoListViewRenderer() : base(null)
        {
        }

        public VvoListViewRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            // Without a native control there is nothing to style.
            if (Control == null)
            {
                return;
            }

            var listview = Control;
            // Src mode replaces the divider's pixels with solid silver.
            var colorFilter = new Android.Graphics.PorterDuffColorFilter(Android.Graphics.Color.Silver, Android.Graphics.PorterDuff.Mode.Src);
            listview.Divider.SetColorFilter(colorFilter);
            listview.DividerHeight = 1;
        }
    }
}

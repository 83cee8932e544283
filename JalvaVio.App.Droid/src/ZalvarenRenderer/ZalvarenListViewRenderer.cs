/*
 * Registers a renderer for every Xamarin.Forms ListView in the app. It adds nothing to the stock
 * ListViewRenderer beyond its two constructors, so list views behave as they would by default.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JalvaVio.App.Core.CustomViews.ZalvarenViews;
using JalvaVio.App.Droid.ZalvarenRenderer;

using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(ZalvarenListViewRenderer))]

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class ZalvarenListViewRenderer : ListViewRenderer
    {
        public ZalvarenListViewRenderer() : base(null)
        {
        }

        public ZalvarenListViewRenderer(Context context) : base(context)
        {
        }
    }
}

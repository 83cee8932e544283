/*
 * Draws the Forms view's background colour as an anti-aliased circular outline centred in the
 * view. Draw computes the radius from the shorter side, builds a circle path and strokes it with a
 * new Paint. The paint colour is also updated when BackgroundColor changes. On devices below Jelly
 * Bean MR2 the view is switched to a software layer when it is first attached.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using JalvaVio.App.Core.CustomViews.ZalvarenViews;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
// ReSharper disable ClassNeverInstantiated.Global

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    public class CircleViewRenderer : ViewRenderer
    {
        private Paint _paint;

        public CircleViewRenderer() : base(null)
        {
        }

        public CircleViewRenderer(Context context) : base(context)
        {
        }

        public override void Draw(Canvas canvas)
        {
            // The radius is half the shorter side minus half of strokeWidth. For a 200 by 300
            // view, cr = 100 - 10 = 90, centred at (100, 150).
            int cr = Math.Min(Width, Height) / 2;

            int strokeWidth = 20;
            cr -= strokeWidth / 2;

            var r = new Path();
            r.AddCircle(Width / 2f, Height / 2f, cr, Path.Direction.Ccw);
            canvas.Save();
            canvas.ClipPath(r);
            canvas.Restore();

            r = new Path();

            // Add circle in center of the view
            r.AddCircle(Width / 2f, Height / 2f, cr, Path.Direction.Ccw);
            // A new Paint is created on every draw and replaces the one that the property handler
            // updates.
            _paint = new Paint
            {
                AntiAlias = true,
                StrokeWidth = 10
            };

            _paint.SetStyle(Paint.Style.Stroke);
            _paint.Color = Element.BackgroundColor.ToAndroid();

            canvas.DrawPath(r, _paint);
            r.Dispose();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            // This runs only on the first attach, when OldElement is null, and only below API
            // level 18. There the view's canvas drawing is done on a software layer.
            if (e.OldElement == null && Build.VERSION.SdkInt < BuildVersionCodes.JellyBeanMr2)
            {
                SetLayerType(Android.Views.LayerType.Software, null);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName && _paint != null)
            {
                _paint.Color = Element.BackgroundColor.ToAndroid();
            }
        }
    }
}

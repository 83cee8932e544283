/*
 * Bridges an NControlView2 Forms element to an Android view that draws through NGraphics and
 * forwards touches. On each element change it moves the OnInvalidate and OnGetPlatform
 * subscriptions from the old element to the new one. It also makes the native background
 * transparent, so that Draw alone paints the element's background colour and then calls the
 * element's own Draw on a CanvasCanvas wrapper. OnTouchEvent turns Android pointer events into
 * TouchesBegan, TouchesMoved and TouchesEnded calls with one or two points. _bIsScaling records
 * that a two-finger gesture is in progress.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using NGraphics;
using Point = NGraphics.Point;
using Rect = NGraphics.Rect;

[assembly: ExportRenderer(typeof(NControlView2), typeof(NControlViewRenderer2))]

namespace JalvaVio.App.Droid.ZalvarenRenderer
{
    /// <summary>
    /// Preserve keeps every member of this type from being removed by the linker, because the type
    /// is only reached by reflection through ExportRenderer.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class NControlViewRenderer2 : VisualElementRenderer<NControlView2>
    {
        public NControlViewRenderer2() : base(null)
        {
        }

        public NControlViewRenderer2(Context context) : base(context)
        {
        }

        /// <summary>
        /// It has no body, so calling it does nothing beyond referencing this type.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// Set when a down event arrives with two or more pointers, and cleared on Up or Cancel.
        /// While it is set, two-point moves are forwarded and single-point moves are dropped.
        /// </summary>
        private bool _bIsScaling;

        protected override void OnElementChanged(ElementChangedEventArgs<NControlView2> e)
        {
            base.OnElementChanged(e);

            // The old element is unsubscribed first, so a replaced element can no longer
            // invalidate this view or supply its platform.
            if (e.OldElement != null)
            {
                e.OldElement.OnInvalidate -= HandleInvalidate;
                e.OldElement.OnGetPlatform -= OnGetPlatformHandler;
            }

            if (e.NewElement != null)
            {
                e.NewElement.OnInvalidate += HandleInvalidate;
                e.NewElement.OnGetPlatform += OnGetPlatformHandler;
            }

            // The native background stays transparent, and UpdateBackgroundColor below does
            // nothing, so the element's colour is painted only in Draw.
            SetBackgroundColor(Android.Graphics.Color.Transparent);
            Invalidate();
        }

        protected override void UpdateBackgroundColor()
        {
            // NOP
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Background and visibility changes ask the element to invalidate, which comes back
            // through HandleInvalidate and redraws this view.
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
            {
                Element.Invalidate();
            }
            else if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
            {
                Element.Invalidate();
            }
        }

        public override void Draw(Canvas canvas)
        {
            // Without an element, only the base drawing runs.
            if (Element == null)
            {
                base.Draw(canvas);
                return;
            }
            
            if (Element.IsClippedToBounds)
            {
                // The clip is set on the canvas before the NGraphics wrapper is created, so all of
                // the element's drawing stays inside the view's bounds.
                canvas.ClipRect(new Android.Graphics.Rect(0, 0, Width, Height));
            }

            var g = new CanvasCanvas(canvas);
            var rect = new NGraphics.Rect(0, 0, Width, Height);

            // Fill background
            g.FillRectangle(rect,
                new NGraphics.Color(Element.BackgroundColor.R, Element.BackgroundColor.G, Element.BackgroundColor.B,
                    Element.BackgroundColor.A));

            // The element draws over the background fill, and base.Draw runs last, after the
            // element's drawing.
            Element.Draw(g, rect);
            
            base.Draw(canvas);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // PointerCount counts every pointer in this event, but at most the first two are ever
            // passed on.
            int iCount = e.PointerCount;

            // Pointer2Down is the action value Android reports when the pointer at index 1 goes
            // down. A second finger landing gives PointerCount 2, so both positions are sent and
            // scaling begins.
            if (e.Action == MotionEventActions.Down
                || e.Action == MotionEventActions.PointerDown
                || e.Action == MotionEventActions.Pointer2Down)
            {
                // MotionEventActions.Down can handle only one point, but in case when
                // one more pointer appears (MotionEventActions.PointerDown) we can handle 2..n points
                if (iCount >= 2)
                {
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                        new Point(e.GetX(1), e.GetY(1))
                    };

                    _bIsScaling = true;
                    Element.TouchesBegan(points);
                }
                else
                {
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                    };

                    Element.TouchesBegan(points);
                }
            }
            else if (e.Action == MotionEventActions.Move)
            {
                // MotionEventActions.Move always returns all points
                if (iCount >= 2 && _bIsScaling)
                {
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                        new Point(e.GetX(1), e.GetY(1))
                    };

                    _bIsScaling = true;
                    Element.TouchesMoved(points);
                }
                else if (_bIsScaling == false)
                {
                    // Single-point moves are forwarded only when no two-finger gesture is active.
                    // During scaling, a move that reports one pointer is dropped.
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                    };

                    Element.TouchesMoved(points);
                }
            }
            else if (e.Action == MotionEventActions.PointerUp
                     || e.Action == MotionEventActions.Pointer2Up)
            {
                // MotionEventActions.PointerUp handles the case when one of the pointers (up to
                // /now/ multi-touch points) raises - in that case, we can reset the action
                // state to MotionEventActions.Up (because exactly one pointer raised!)
                if (iCount >= 2 && _bIsScaling == true)
                {
                    // On a pointer-up the lifting pointer is still counted, so two fingers report
                    // 2 and both positions are sent as the end. _bIsScaling stays set until the
                    // final Up, so the remaining finger's moves are ignored.
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                        new Point(e.GetX(1), e.GetY(1))
                    };

                    Element.TouchesEnded(points);
                }
            }
            else if (e.Action == MotionEventActions.Up)
            {
                // MotionEventActions.Up means that all pointers are raised
                if (_bIsScaling == false)
                {
                    // send one point, e.g. it could be that one pointer left of /two/ existing
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                    };

                    // After a two-finger gesture, the end was already sent at the pointer-up, so
                    // Up sends nothing.
                    Element.TouchesEnded(points);
                }

                // Cleared here so that the next gesture starts in single-point mode.
                _bIsScaling = false;
            }
            else if (e.Action == MotionEventActions.Cancel)
            {
                // MotionEventActions.Cancel means that all pointers are raised, but the event sequence was
                // interrupted, e.g. the complete multi-touchscreen gesture wasn't finished
                if (iCount >= 2 && _bIsScaling == true)
                {
                    // With scaling and two pointers, both positions are ended. Without scaling,
                    // the first pointer is ended. With scaling but only one pointer left, nothing
                    // is sent.
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                        new Point(e.GetX(1), e.GetY(1))
                    };

                    Element.TouchesEnded(points);
                }
                if (_bIsScaling == false)
                {
                    // send one point, e.g. it could be that one pointer left of /two/ existing
                    var points = new Point[]
                    {
                        new Point(e.GetX(0), e.GetY(0)),
                    };

                    Element.TouchesEnded(points);
                }

                _bIsScaling = false;
            }

            // Returning true consumes every event, so this view keeps receiving the rest of each
            // gesture.
            return true;
        }

        private void HandleInvalidate(object sender, EventArgs args)
        {
            this.Invalidate();
        }

        private NGraphics.IPlatform OnGetPlatformHandler()
        {
            // Each request gets a new AndroidPlatform instance.
            return new AndroidPlatform();
        }

        /// <summary>
        /// Returns screen size in native resolution (e.g. pixels).
        /// </summary>
        protected Xamarin.Forms.Size GetScreenSize()
        {
            // The width and height come from the current activity's display metrics, not from this
            // view's size.
            var metrics = CrossCurrentActivity.Current.Activity.Resources.DisplayMetrics;
            return new Xamarin.Forms.Size(metrics.WidthPixels, metrics.HeightPixels);
        }
    }
}

// Stands in for the NControl drawing view that the Android renderer (NControlViewRenderer2) draws: with no screen, a redraw draws onto a canvas that renders nothing.
using System.Collections.Generic;
using NGraphics;
using Xamarin.Forms;
using Point = NGraphics.Point;
using Rect = NGraphics.Rect;

namespace ZALVAREN.EddDtmSuite.APP.CustomRenderer
{
    public class NControlView2 : ContentView
    {
        public virtual void Draw(ICanvas canvas, Rect rect)
        {
        }

        // As on the device, the redraw runs later on the main thread.
        public void Invalidate() => Device.BeginInvokeOnMainThread(Redraw);

        void Redraw()
        {
            if (Width <= 0 || Height <= 0)
                return;
            Draw(new RecordingCanvas(), new Rect(0, 0, Width, Height));
        }

        public virtual bool TouchesBegan(IEnumerable<Point> points) => false;

        public virtual bool TouchesMoved(IEnumerable<Point> points) => false;

        public virtual bool TouchesEnded(IEnumerable<Point> points) => false;

        public virtual bool TouchesCancelled(IEnumerable<Point> points) => false;
    }
}

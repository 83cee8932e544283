namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// View model of a curve diagram that is moved and zoomed by touch: the offsets and scales
    /// of the shown area, the temporary scales while a pinch is running, and the size of the
    /// diagram.
    /// </summary>
    public interface IZoomableCurveControlViewModel
    {
        double GraphWidth { get; set; }

        double GraphHeight { get; set; }

        double OffsetX { get; set; }

        double OffsetY { get; set; }

        double ZoomScaleX { get; set; }

        double ZoomScaleY { get; set; }

        double ZoomScaleXTemp { get; set; }

        double ZoomScaleYTemp { get; set; }

        /// <summary>Tells the diagram that the shown area changed.</summary>
        void SendViewAreaChanged();
    }
}

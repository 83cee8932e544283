/*
 * Holds a rectangular range as four public, mutable doubles: a start and end on the X axis and a
 * start and end on the Y axis.
 */
using SkiaSharp;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Echo
{
    /// <summary>
    /// ViewRange machine detectionrange 
    /// </summary>
    public class ViewRange
    {
        /// <summary>
        /// Stores the arguments as given without checks, so a start larger than its end is kept.
        /// </summary>
        public ViewRange(double Xstart, double Xend, double Ystart, double Yend)
        {
            this.Xstart = Xstart;
            this.Xend = Xend;
            this.Ystart = Ystart;
            this.Yend = Yend;
        }
        public double Xstart;
        public double Xend;
        public double Ystart;
        public double Yend;
    }
}

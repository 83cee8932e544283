using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.APP
{
    internal partial class TankImageGenerator
    {
        private const int CapOutlineSteps = 32;

        /// <summary>
        /// Draws the outline of a vessel end standing on the joint line y = 0 and reaching up to
        /// its height, with the radius the end has at each height. heightCap gets the drawn
        /// height; lstPath is the shared scratch list of path operations and is left empty.
        /// </summary>
        private NGraphics.Group getCap(TankEnd end, ref double heightCap, double scale, NGraphics.Pen pen, List<NGraphics.PathOp> lstPath)
        {
            var cap = new NGraphics.Group();
            heightCap = 0.0;
            if (end == null)
            {
                return cap;
            }

            heightCap = end.Height * scale;
            lstPath.Clear();
            lstPath.Add(new NGraphics.MoveTo(-end.GetRadius(0) * scale, 0));
            for (int i = 0; i <= CapOutlineSteps; i++)
            {
                var x = end.Height * i / CapOutlineSteps;
                lstPath.Add(new NGraphics.LineTo(-end.GetRadius(x) * scale, -x * scale));
            }

            for (int i = CapOutlineSteps; i >= 0; i--)
            {
                var x = end.Height * i / CapOutlineSteps;
                lstPath.Add(new NGraphics.LineTo(end.GetRadius(x) * scale, -x * scale));
            }

            cap.Children.Add(new NGraphics.Path(lstPath, pen));
            lstPath.Clear();
            return cap;
        }
    }
}

using System;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Scale of the axes of the curve diagrams.
    /// </summary>
    public static class CurveControlHelper
    {
        private static readonly double[] NiceFactors = { 1, 2, 5 };

        /// <summary>
        /// The smallest step of 1, 2 or 5 times a power of ten whose ticks lie at least
        /// minPixelDistance apart when the range is drawn over pixelLength, and that gives at most
        /// maxSteps ticks. The format shows as many decimals as the step needs.
        /// </summary>
        public static double CalcStep(double range, double pixelLength, double minPixelDistance, out string format, int? maxSteps = null)
        {
            range = Math.Abs(range);
            if (range <= 0 || pixelLength <= 0 || double.IsNaN(range) || double.IsInfinity(range))
            {
                format = "0";
                return 1;
            }

            var minStep = Math.Max(range * Math.Max(minPixelDistance, 1) / pixelLength, range / Math.Max(maxSteps ?? int.MaxValue, 1));
            var exponent = (int)Math.Floor(Math.Log10(minStep));
            double step = 0;
            for (var e = exponent; step == 0; e++)
            {
                foreach (var factor in NiceFactors)
                {
                    var candidate = factor * Math.Pow(10, e);
                    if (candidate >= minStep)
                    {
                        step = candidate;
                        exponent = e;
                        break;
                    }
                }
            }

            var decimals = Math.Max(0, -exponent);
            format = decimals == 0 ? "0" : "0." + new string('0', decimals);
            return step;
        }
    }
}

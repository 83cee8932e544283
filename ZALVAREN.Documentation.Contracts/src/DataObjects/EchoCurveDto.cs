using System.Collections.Generic;

namespace ZALVAREN.Documentation.Contracts.DataObjects
{
    /// <summary>
    /// Data of an echo curve picture: the curves over the distance, marked areas, vertical lines
    /// and the measured distances.
    /// </summary>
    public class EchoCurveDto
    {
        public enum Status
        {
            Hidden,
            Valid,
            Invalid,
            Expired
        }

        public class EchoCurve
        {
            public string CurveText { get; set; }

            /// <summary>
            /// "#rrggbb".
            /// </summary>
            public string CurveColor { get; set; }

            public double[] Distances { get; set; } = new double[0];

            public double[] Values { get; set; } = new double[0];

            /// <summary>
            /// Pairs of first and last index of the marked parts of the curve.
            /// </summary>
            public int[] MarkedAreaIndex { get; set; } = new int[0];

            /// <summary>
            /// The curve is drawn against the second (dB) axis.
            /// </summary>
            public bool SecondAxie { get; set; }
        }

        public class Area
        {
            public double DistanceStart { get; set; }

            public double DistanceEnd { get; set; }

            public string FrameColor { get; set; }

            public string BackgroundColor { get; set; }
        }

        public class Line
        {
            public double Distance { get; set; }

            public string LineText { get; set; }

            public string LineColor { get; set; }

            public bool DashedLine { get; set; }
        }

        public string TimeStamp { get; set; }

        public double MinDistance { get; set; }

        public double MaxDistance { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public string DistanceUnit { get; set; }

        public string ValueUnit { get; set; }

        public EchoCurve[] EchoCurves { get; set; } = new EchoCurve[0];

        public List<Area> Areas { get; set; } = new List<Area>();

        public List<Line> Lines { get; set; } = new List<Line>();

        public double DistanceAdjust0Percent { get; set; }

        public double DistanceAdjust100Percent { get; set; }

        /// <summary>
        /// .NET number format of the distances, e.g. "0.000".
        /// </summary>
        public string DistanceFormat { get; set; } = "0.000";

        public Status DistanceStatus { get; set; }

        public string DistanceText { get; set; }

        public double DistanceValue { get; set; }

        public bool DistancePercentVisible { get; set; }

        public string DistancePercentText { get; set; }

        public double DistancePercentValue { get; set; }

        public Status Distance2Status { get; set; }

        public string Distance2Text { get; set; }

        public double Distance2Value { get; set; }

        public bool DistancePercent2Visible { get; set; }

        public double DistancePercent2Value { get; set; }
    }
}

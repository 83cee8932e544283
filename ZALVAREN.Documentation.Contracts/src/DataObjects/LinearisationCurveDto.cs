namespace ZALVAREN.Documentation.Contracts.DataObjects
{
    /// <summary>
    /// Data of a linearisation curve picture; both axes run from 0 to 100.
    /// </summary>
    public class LinearisationCurveDto
    {
        public string XAxisText { get; set; }

        public string YAxisText { get; set; }

        public double[] XAxisValues { get; set; } = new double[0];

        public double[] YAxisValues { get; set; } = new double[0];

        /// <summary>
        /// Limits of the adjustment range; NaN draws no limit.
        /// </summary>
        public double MinAdjustment { get; set; } = double.NaN;

        public double MaxAdjustment { get; set; } = double.NaN;

        public bool ShowPoints { get; set; }

        public float PointsSize { get; set; }

        public float FontSize { get; set; } = 10;

        public double TicksSpacing { get; set; } = 20;

        public int PictureWidth { get; set; } = 1024;

        public int PictureHeight { get; set; } = 1024;
    }
}

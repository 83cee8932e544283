/*
 * Holds what a ProTrac linearisation picture is drawn from: the axis ranges and captions, a
 * regression curve, the measured points and a caption for the correlation status.
 */
namespace ZALVAREN.Documentation.Contracts.DataObjects
{
    /// <summary>
    /// Data of a ProTrac linearisation picture: the regression curve and the measured points.
    /// </summary>
    public class ProtracLinearisationCurveDto
    {
        public double XMin { get; set; }

        public double XMax { get; set; }

        public double YMin { get; set; }

        public double YMax { get; set; }

        public string XAxisText { get; set; }

        public string YAxisText { get; set; }

        /// <summary>
        /// Each X value pairs with the Y value at the same index of the matching Y array. All four
        /// arrays start empty, not null.
        /// </summary>
        public double[] RegressionCurveXValues { get; set; } = new double[0];

        public double[] RegressionCurveYValues { get; set; } = new double[0];

        public double[] LinearizationPointsXValues { get; set; } = new double[0];

        public double[] LinearizationPointsYValues { get; set; } = new double[0];

        public string CorrelationStatusText { get; set; }
    }
}

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// X resolution of an impedance curve: 0.5 mm gives 201 points, 1 mm gives 101.
    /// </summary>
    public enum EnumImpedanceCurveXResolution
    {
        XResolution05mm = 0,
        XResolution1mm = 1
    }

    /// <summary>
    /// A request for the impedance curve of a device, and the curve it brought.
    /// </summary>
    public class RequestImpedanceCurvesPoint
    {
        public EnumImpedanceCurveXResolution XResolution { get; set; }

        /// <summary>
        /// True while the curve is shown live rather than recorded.
        /// </summary>
        public bool ImpedanceCurveUpload { get; set; }

        public ImpedanceCurveShot Data { get; set; }
    }
}

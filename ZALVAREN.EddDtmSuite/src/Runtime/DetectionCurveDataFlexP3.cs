namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The detection curve of a guided-wave (Flex) P3 device, kept in an echo shot in the text
    /// form of CurveDataP3.
    /// </summary>
    public class DetectionCurveDataFlexP3
    {
        public DetectionCurveDataFlexP3(string data)
        {
            Curve = new CurveDataP3(data);
        }

        public CurveDataP3 Curve { get; }

        public string Serialize()
        {
            return Curve.Serialize();
        }
    }
}

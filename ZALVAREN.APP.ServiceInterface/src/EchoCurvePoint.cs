/*
 * One sample of a curve; EchoCurve.Points holds these as an array.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class EchoCurvePoint
    {
        public double Distance { get; set; }
        public double Amplitude { get; set; }
    }
}

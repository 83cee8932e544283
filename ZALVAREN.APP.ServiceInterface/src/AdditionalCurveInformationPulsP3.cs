/*
 * Extra pulse values of a P3 echo diagram, held in EchoDiagramP3.AddDataPuls; unlike the other
 * curve information classes, its members are public fields, not properties.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class AdditionalCurveInformationPulsP3
    {
        public float MinAdjustment;
        public float MaxAdjustment;
        public float VesselHeight;
        public int LevelEchoId;
        public EchoStatus LevelEchoStatus;
        public float FocusRangeStart;
        public float FocusRangeEnd;
        public float Distance;
        public DistanceStatus DistanceStatus;
        public float AddRange;
    }
}

/*
 * Holds the extra values of a P3 echo diagram for the level measurement and a matching interface
 * set, kept in EchoDiagramP3.AddDataFlex next to the pulse variant. Each side has its own
 * adjustment limits, echo id and status, distance with its status, and focus range, so the
 * interface members mirror the level ones one for one. IsInterfaceMeasurement is stored alongside
 * both sets.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class AdditionalCurveInformationFlexP3
    {
        public float LevelAdjustmentMin { get; set; }
        public float LevelAdjustmentMax { get; set; }
        public EchoStatus LevelEchoStatus { get; set; }
        public ushort LevelEchoID { get; set; }
        public float LevelDistance { get; set; }
        public DistanceStatus LevelDistanceState { get; set; }
        public float FocusRangeStart { get; set; }
        public float FocusRangeEnd { get; set; }
        public float InterfaceAdjustmentMin { get; set; }
        public float InterfaceAdjustmentMax { get; set; }
        public EchoStatus InterfaceEchoStatus { get; set; }
        public ushort InterfaceEchoID { get; set; }
        public float InterfaceDistance { get; set; }
        public DistanceStatus InterfaceDistanceStatus { get; set; }
        public float InterfaceFocusRangeStart { get; set; }
        public float InterfaceFocusRangeEnd { get; set; }
        public float ProbeEndSafety { get; set; }
        public float ProbleLength { get; set; }
        public bool IsInterfaceMeasurement { get; set; }
        public float EndOfEffectiveFalseSignalSuppression { get; set; }
    }
}

/*
 * Extra echo diagram values for P2 devices, held in EchoDiagramP2.AddData. Unlike the P3 classes,
 * echo ids are int, and level and interface distances sit in one object with
 * IsInterfaceMeasurement stored beside them.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class AdditionalCurveInformationP2
    {
        public float MinAdjustment { get; set; }

        public float MaxAdjustment { get; set; }

        public int LevelEchoId { get; set; }

        public EchoStatus LevelEchoStatus { get; set; }

        public float Distance { get; set; }

        public DistanceStatus DistanceStatus { get; set; }

        public float AddRange { get; set; }

        public bool IsInterfaceMeasurement { get; set; }

        public float InterfaceDistance { get; set; }

        public DistanceStatus InterfaceDistanceStatus { get; set; }

        public int InterfaceEchoId { get; set; }

        public EchoStatus InterfaceEchoStatus { get; set; }

        public float RangeEnd { get; set; }
    }
}

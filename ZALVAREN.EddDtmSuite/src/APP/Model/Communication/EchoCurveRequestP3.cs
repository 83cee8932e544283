/*
 * Holds the parts of one echo curve request as plain settable properties with no logic: a curve
 * selection, an x resolution, a diagram and three response readers of separate Puls, Flex and Fmcw
 * types.
 */
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using ZALVAREN.APP.ServiceInterface;
using static ZALVAREN.APP.ServiceInterface.EchoCurve;
using static ZALVAREN.APP.ServiceInterface.EchoCurveTypes;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    public class EchoCurveRequestP3
    {
        public EchoCurvesSelection Curves { get; set; }

        public Resolution XResolution { get; set; }

        public EchoDiagramP3 Data { get; set; }

        public ResponseDataReaderPuls ResponseDataPuls { get; set; }

        public ResponseDataReaderFlex ResponseDataFlex { get; set; }

        public ResponseDataReaderFmcw ResponseDataFmcw { get; set; }
    }
}

/*
 * Echo diagram results from IDiagnosis.ReadEchoCurveData: the base holds the curves and distance
 * unit, and the P2 and P3 subclasses add echo tables and extra curve information in their own
 * formats.
 */
using System.Collections.Generic;
using SilFunctionTestData = ZALVAREN.EddDtmSuite.Runtime.EchoP3.SilFunctionTestDataFmcw;

namespace ZALVAREN.APP.ServiceInterface
{
    public class EchoDiagram
    {
        public string DistanceUnit { get; set; }
        public List<EchoCurve> Curves { get; set; }

        public EchoDiagram()
        {
            // An empty list lets loaders add curves at once, without a null check.
            Curves = new List<EchoCurve>();
        }
    }

    public class EchoDiagramP3 : EchoDiagram
    {
        /// <summary>
        /// Typed as the abstract base so it can hold EchoDataFlexP3 or EchoDataPulsP3 rows.
        /// </summary>
        public EchoDataP3[] Echos { get; set; }
        public AdditionalCurveInformationPulsP3 AddDataPuls { get; set; }
        public AdditionalCurveInformationFlexP3 AddDataFlex { get; set; }

        // SIL Function Test Settings for Level FMCW
        public SilFunctionTestData SilFunctionTestData { get; set; }
    }

    public class EchoDiagramP2 : EchoDiagram
    {
        public EchoDataP2[] Echos { get; set; }
        public AdditionalCurveInformationP2 AddData { get; set; }
        public ManualFalseEchoDataP2[] UserDefinedFalseEchos { get; set; }
    }
}

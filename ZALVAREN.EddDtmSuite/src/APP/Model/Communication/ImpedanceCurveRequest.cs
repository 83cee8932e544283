/*
 * Holds an impedance curve request: the chosen x resolution, fine or coarse, and an
 * ImpedanceCurveShot in Data.
 */
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
	public class ImpedanceCurveRequest
	{
        public enum EnumImpedanceCurveXResolution
        {
            fine = 0,
            coarse = 1
        }

        public EnumImpedanceCurveXResolution XResolution { get; set; }
        public ImpedanceCurveShot Data { get; set; }
    }
}

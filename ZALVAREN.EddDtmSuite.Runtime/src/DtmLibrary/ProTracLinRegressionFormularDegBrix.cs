using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Degrees Brix: 261.3 − 261.3/density, so density 1.1 gives 23.75. The inverse is
	/// 261.3/(261.3 − Brix), and each method returns 0 at its pole.
	/// </summary>
	public class ProTracLinRegressionFormularDegBrix : ProTracLinRegressionFormularExponentiell
	{
		public ProTracLinRegressionFormularDegBrix(double Thickness, double AbsorbtionCoeff)
			: base(Thickness, AbsorbtionCoeff)
		{
		}

		public override double GetValueInUnit(double valueInDensity)
		{
			if (Math.Abs(valueInDensity) < compareThreshold)
			{
				return 0.0;
			}
			return 261.3 - 261.3 / valueInDensity;
		}

		public override double GetValueInDensity(double valueInUnit)
		{
			if (Math.Abs(valueInUnit - 261.3) < compareThreshold)
			{
				return 0.0;
			}
			return 261.3 / (261.3 - valueInUnit);
		}
	}
}

/*
 * Converts between density and the unit value with u = 141.5 / d - 131.5 and its inverse, for the
 * exponential fit it inherits. A density of 1.0 gives 10.0, and 10.0 maps back to 1.0.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularApi : ProTracLinRegressionFormularExponentiell
	{
		public ProTracLinRegressionFormularApi(double Thickness, double AbsorbtionCoeff)
			: base(Thickness, AbsorbtionCoeff)
		{
		}

		public override double GetValueInUnit(double valueInDensity)
		{
			// Density within the threshold of zero returns 0 rather than dividing by it.
			if (Math.Abs(valueInDensity - 0.0) < ProTracLinRegressionFormularBase.compareThreshold)
			{
				return 0.0;
			}
			return 141.5 / valueInDensity - 131.5;
		}

		public override double GetValueInDensity(double valueInUnit)
		{
			// -131.5 is the pole of the inverse, which returns 0 there.
			if (Math.Abs(valueInUnit - -131.5) < ProTracLinRegressionFormularBase.compareThreshold)
			{
				return 0.0;
			}
			return 141.5 / (valueInUnit + 131.5);
		}
	}
}

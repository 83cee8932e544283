/*
 * Converts between density and the unit value with u = 145 - 145 / d and d = -145 / (u - 145), for
 * the inherited exponential fit. A density of 1.0 maps to 0, and 0 maps back to 1.0.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularDegBaumeHt : ProTracLinRegressionFormularExponentiell
	{
		public ProTracLinRegressionFormularDegBaumeHt(double Thickness, double AbsorbtionCoeff)
			: base(Thickness, AbsorbtionCoeff)
		{
		}

		public override double GetValueInUnit(double valueInDensity)
		{
			if (Math.Abs(valueInDensity - 0.0) < ProTracLinRegressionFormularBase.compareThreshold)
			{
				return 0.0;
			}
			return 145.0 - 145.0 / valueInDensity;
		}

		public override double GetValueInDensity(double valueInUnit)
		{
			// 145 is the pole of the inverse, so the inverse returns 0 there.
			if (Math.Abs(valueInUnit - 145.0) < ProTracLinRegressionFormularBase.compareThreshold)
			{
				return 0.0;
			}
			return -145.0 / (valueInUnit - 145.0);
		}
	}
}

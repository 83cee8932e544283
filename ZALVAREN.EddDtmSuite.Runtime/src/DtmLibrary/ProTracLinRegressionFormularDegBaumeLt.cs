/*
 * Converts between density and the unit value with u = 140 / d - 130 and d = 140 / (u + 130), for
 * the inherited exponential fit. A density of 1.0 maps to 10, and 10 maps back to 1.0.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularDegBaumeLt : ProTracLinRegressionFormularExponentiell
	{
		public ProTracLinRegressionFormularDegBaumeLt(double Thickness, double AbsorbtionCoeff)
			: base(Thickness, AbsorbtionCoeff)
		{
		}

		public override double GetValueInUnit(double valueInDensity)
		{
			if (Math.Abs(valueInDensity - 0.0) < ProTracLinRegressionFormularBase.compareThreshold)
			{
				return 0.0;
			}
			return 140.0 / valueInDensity - 130.0;
		}

		public override double GetValueInDensity(double valueInUnit)
		{
			// -130 is the pole of the inverse, so the inverse returns 0 there.
			if (Math.Abs(valueInUnit - -130.0) < ProTracLinRegressionFormularBase.compareThreshold)
			{
				return 0.0;
			}
			return 140.0 / (valueInUnit + 130.0);
		}
	}
}

using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Percent solids by weight of a product (DensityMedium2) in a carrier (DensityMedium1):
	/// 100 product (density − carrier)/(density (product − carrier)). The inverse is
	/// 1/(w/product + (1 − w)/carrier) with w the fraction; each method returns 0 at its pole.
	/// </summary>
	public class ProTracLinRegressionFormularPercentSolWt : ProTracLinRegressionFormularExponentiellWithDensity
	{
		public ProTracLinRegressionFormularPercentSolWt(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2)
			: base(Thickness, AbsorbtionCoeff, DensityMedium1, DensityMedium2)
		{
		}

		public override double GetValueInUnit(double valueInDensity)
		{
			double divisor = valueInDensity * (DensityMedium2 - DensityMedium1);
			if (Math.Abs(divisor) < compareThreshold)
			{
				return 0.0;
			}
			return 100.0 * DensityMedium2 * (valueInDensity - DensityMedium1) / divisor;
		}

		public override double GetValueInDensity(double valueInUnit)
		{
			double w = valueInUnit / 100.0;
			if (Math.Abs(DensityMedium1) < compareThreshold || Math.Abs(DensityMedium2) < compareThreshold)
			{
				return 0.0;
			}
			double divisor = w / DensityMedium2 + (1.0 - w) / DensityMedium1;
			return Math.Abs(divisor) < compareThreshold ? 0.0 : 1.0 / divisor;
		}
	}
}

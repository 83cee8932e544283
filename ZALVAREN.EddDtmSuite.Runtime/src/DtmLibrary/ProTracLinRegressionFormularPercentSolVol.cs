using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Percent solids by volume of a product (density DensityMedium2) in a carrier (DensityMedium1):
	/// 100 (density − carrier)/(product − carrier). Equal densities give 0.
	/// </summary>
	public class ProTracLinRegressionFormularPercentSolVol : ProTracLinRegressionFormularExponentiellWithDensity
	{
		public ProTracLinRegressionFormularPercentSolVol(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2)
			: base(Thickness, AbsorbtionCoeff, DensityMedium1, DensityMedium2)
		{
		}

		public override double GetValueInUnit(double valueInDensity)
		{
			if (Math.Abs(DensityMedium2 - DensityMedium1) < compareThreshold)
			{
				return 0.0;
			}
			return 100.0 * (valueInDensity - DensityMedium1) / (DensityMedium2 - DensityMedium1);
		}

		public override double GetValueInDensity(double valueInUnit)
		{
			return DensityMedium1 + valueInUnit / 100.0 * (DensityMedium2 - DensityMedium1);
		}
	}
}

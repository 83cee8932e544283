using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Pounds of product (DensityMedium2) added per US gallon of carrier (DensityMedium1), densities
	/// in g/cm³: the solids volume fraction v = (density − carrier)/(product − carrier) gives
	/// v product/(1 − v) g per cm³ of carrier, times 8.3454 lb/gal.
	/// </summary>
	public class ProTracLinRegressionFormularPpa : ProTracLinRegressionFormularExponentiellWithDensity
	{
		protected double UnitFactor = 8.3454;

		public ProTracLinRegressionFormularPpa(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2)
			: base(Thickness, AbsorbtionCoeff, DensityMedium1, DensityMedium2)
		{
		}

		public override double GetValueInUnit(double valueInDensity)
		{
			if (Math.Abs(DensityMedium2 - DensityMedium1) < compareThreshold)
			{
				return 0.0;
			}
			double v = (valueInDensity - DensityMedium1) / (DensityMedium2 - DensityMedium1);
			if (Math.Abs(1.0 - v) < compareThreshold)
			{
				return 0.0;
			}
			return v * DensityMedium2 / (1.0 - v) * UnitFactor;
		}

		public override double GetValueInDensity(double valueInUnit)
		{
			double k = valueInUnit / UnitFactor;
			if (Math.Abs(DensityMedium2) < compareThreshold)
			{
				return 0.0;
			}
			return (DensityMedium1 + k) / (1.0 + k / DensityMedium2);
		}
	}
}

/*
 * Stores two density values beside the exponential fit's thickness and absorption coefficient; the
 * fit itself is inherited unchanged.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public abstract class ProTracLinRegressionFormularExponentiellWithDensity : ProTracLinRegressionFormularExponentiell
	{
		protected double DensityMedium1;

		protected double DensityMedium2;

		public ProTracLinRegressionFormularExponentiellWithDensity(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2)
			: base(Thickness, AbsorbtionCoeff)
		{
			this.DensityMedium1 = DensityMedium1;
			this.DensityMedium2 = DensityMedium2;
		}
	}
}

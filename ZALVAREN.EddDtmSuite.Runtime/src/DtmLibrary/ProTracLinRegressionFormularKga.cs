namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// The metric form of PPA: kilograms of product added per cubic metre of carrier (1 g/cm³ is
	/// 1000 kg/m³).
	/// </summary>
	public class ProTracLinRegressionFormularKga : ProTracLinRegressionFormularPpa
	{
		public ProTracLinRegressionFormularKga(double Thickness, double AbsorbtionCoeff, double DensityMedium1, double DensityMedium2)
			: base(Thickness, AbsorbtionCoeff, DensityMedium1, DensityMedium2)
		{
			UnitFactor = 1000.0;
		}
	}
}

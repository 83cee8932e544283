/*
 * Uses its base class's step curve unchanged and adds no members.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class ProTracLinRegressionFormularStepDegApi : ProTracLinRegressionFormularStep
	{
	}
}

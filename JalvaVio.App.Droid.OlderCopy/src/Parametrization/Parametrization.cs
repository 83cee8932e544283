/*
 * Builds the container that the diagnostic start flow uses, holding a device scan page created
 * from the callback that starts a diagnostic view.
 */
using System;
using JalvaVio.App.Core.Parametrization;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP;

namespace JalvaVio.App.Droid.Parametrization
{
	public class Parametrization : IParametrization
	{
		public IParametrizationContainer GetDiagnosticStartPage(Action<IDiagnosis> startDiagnosticView)
		{
			return new ParametrizationContainer
			{
				DeviceScanPage = DeviceScanPageBase.CreateDeviceScanPage(startDiagnosticView),
			};
		}
	}
}

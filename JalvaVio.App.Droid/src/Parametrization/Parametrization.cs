/*
 * Builds the diagnostic start page as a container that holds a device scan page created with the
 * given start-diagnosis callback.
 */
using System;

namespace JalvaVio.App.Droid.Parametrization
{
    public class Parametrization : JalvaVio.App.Core.Parametrization.IParametrization
    {
        public JalvaVio.App.Core.Parametrization.IParametrizationContainer GetDiagnosticStartPage(Action<ZALVAREN.APP.ServiceInterface.IDiagnosis> startDiagnosticView)
        {
            // Only DeviceScanPage is set here, so Diagnosis and ConnectionLostAction stay null
            // unless a caller assigns them, and OnSleep and OnResume then skip the handler.
            return new ParametrizationContainer()
            {
                DeviceScanPage = ZALVAREN.EddDtmSuite.APP.DeviceScanPageBase.CreateDeviceScanPage(startDiagnosticView)
            };
        }
    }
}

/*
 * Holds the device scan page and the current diagnosis across app lifecycle events. On sleep it
 * detaches the connection-lost handler before pausing the scan page. On resume it restarts the
 * page first and then reattaches the handler.
 */
using System;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP;
using Xamarin.Forms;

namespace JalvaVio.App.Droid.Parametrization
{
    public class ParametrizationContainer : JalvaVio.App.Core.Parametrization.IParametrizationContainer
    {
        public ContentPage DeviceScanPage { get; set; }
        public IDiagnosis Diagnosis { get; set; }
        public Action<bool> ConnectionLostAction { get; set; }

        public void OnSleep()
        {
            if (Diagnosis != null)
            {
                Diagnosis.ConnectionStateChanged -= ConnectionLostAction;
            }

            // The cast throws if the page is some other ContentPage type; the ?. only guards
            // against null.
            var devScan = ((DeviceScanPageBase)DeviceScanPage);
            devScan?.OnSleep();
        }

        public void OnResume()
        {
            var devScan = ((DeviceScanPageBase)DeviceScanPage);
            devScan?.OnResume();

            if (Diagnosis != null)
            {
                Diagnosis.ConnectionStateChanged += ConnectionLostAction;
            }
        }
    }
}

/*
 * Holds the device scan page and the diagnosis for the diagnostic flow, and ties app sleep and
 * resume to them. On sleep the connection-lost handler is detached before the page sleeps; on
 * resume the page resumes first and the handler is then attached again.
 */
using System;
using Zalvaren.App.MVVM;
using JalvaVio.App.Core.Parametrization;
using Zalvaren.App.ViewModels;
using ZALVAREN.APP.ServiceInterface;
using Zalvaren.App.ViewModels.MainMenu;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP;

namespace JalvaVio.App.Droid.Parametrization
{
	public class ParametrizationContainer : IParametrizationContainer
	{
        public ContentPage DeviceScanPage { get; set; }

        #region Diagnostics
		public IDiagnosis Diagnosis { get; set; }

		public Action<bool> ConnectionLostAction { get; set; }
        #endregion

		/// <summary>
		/// DeviceScanPage must be a DeviceScanPageBase or null, since the cast throws for any other
		/// page type.
		/// </summary>
		public void OnSleep()
		{
			if (Diagnosis != null)
			{
				Diagnosis.ConnectionStateChanged -= ConnectionLostAction;
			}

			((DeviceScanPageBase)DeviceScanPage)?.OnSleep();
		}

		public void OnResume()
		{
			((DeviceScanPageBase)DeviceScanPage)?.OnResume();

			if (Diagnosis != null)
			{
				Diagnosis.ConnectionStateChanged += ConnectionLostAction;
			}
		}
	}
}

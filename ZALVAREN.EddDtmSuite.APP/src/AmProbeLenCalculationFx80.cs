/*
 * Runs the device communication function for ActionId on a background task behind a progress
 * popup. On success all parameter states are reset. On failure an info message is posted to the
 * main thread, titled with the same text as the progress popup.
 */
using System;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using JalvaVio.App.View.Core;


namespace ZALVAREN.EddDtmSuite.APP
{
	public class AmProbeLenCalculationFx80 : ActionManager
	{

		// --------------------------------------
		//  Properties called/read by cs-code
		// --------------------------------------
		#region cs-code Property Getters/Setters

		// Title of the action manager
		public string ProgressInformationTitle { get; set; }

		// Progress values
		public string ProgressInformationProgress { get; set; }
		public double ProgressInformationProgressValue { get; set; }
		#endregion


		// --------------------------------------
		//  cs-code Methods
		// --------------------------------------
		#region cs-code ActionManager Implementation
		public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
		{

			dm = dataModel;
			ProgressInformationTitle = dm.Dictionary.Text("userd_sId_120104_112416");
			return PopupViewFactory.PopupViewType.progress;
		}
		public override Task Run()
		{
			return Task.Run(() =>
			{
				if (dm.ExecuteCommunicationFunction(ActionId, null, -1))
				{
					dm.ResetStateOfAllParameters();
				}
				else
				{
					ThreadHelper.BeginInvokeOnMainThread(() =>
					{
						MessageBox.InfoMessage(dm.Dictionary.Text("usere_sId_248"), dm.Dictionary.Text("userd_sId_120104_112416"));

					});
				}

				// Set on both paths, without waiting for the failure message to be dismissed.
				IsFinished = true;
			});
		}
		#endregion
	}

}

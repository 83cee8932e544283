/*
 * Reads a device's first physical measurement value, its status and its unit over VVO, and stores
 * the results in the matching instance variables of the device data. The variable names depend on
 * the device type. Items are skipped when they are unknown, not compatible with the device
 * version, or already downloaded. The remaining items go to the device in one read request.
 * Progress is passed on through OnProgress.
 */
using System.Collections.Generic;
using ModelLibrary.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    class PhysicalValueLoaderP3 : CommunicationFunctionBase
    {
        public override bool Run(object data, System.Threading.CancellationTokenSource cancelActivity)
        {
            // Setting variables to be read depending on SensortypId && updating the variable's instance data status
            string[] physicalVariableNames = new string[] { "Level_PhysicalDistanceAndHeightValues_Value1", "Level_PhysicalDistanceAndHeightValues_Status1", "Level_PhysicalDistanceAndHeightValues_Unit1" };
            // The distance names above are the default for device types that are neither bar nor
            // puls. IsBar is checked first, so a type matching both gets the pressure names.
            if (P3Functions.IsBar(Context.DeviceTypeId)) { physicalVariableNames = new string[] { "PhysicalPressureAndHeightValues_Value1", "PhysicalPressureAndHeightValues_Status1", "PhysicalPressureAndHeightValues_Unit1" }; }
            else if (P3Functions.IsPuls(Context.DeviceTypeId)) { physicalVariableNames = new string[] { "Distance", "PhysicalDistanceStatus", "PhysicalDistanceUnit" }; }

            List<VvoDataItem> items = new List<VvoDataItem>();
            foreach (string name in physicalVariableNames)
            {
                VvoDataItem vdi = DeviceDataModel.GetDataItem(name, ParameterList, TransactionList, DevData, Context);
                if (vdi != null)
                {
                    if (vdi.IsCompatibleWithDeviceVersion == true)
                    {
                        Runtime.Variables.InstanceVariable variable = DevData.GetVariable(vdi.Id);
                        // Variables already marked DownloadComplete are left out, so only values
                        // still missing are requested from the device.
                        if (variable.Status != Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.DownloadComplete)
                            items.Add(vdi);
                    }
                }
            }
            // All collected items are read in one call, even when the list is empty.
            CommunicationActionStatus status = VvoStack.Read(items, Subaddress, cancelActivity.Token, progressCallback: p => SendOnProgress(p));

            //Set all affected variables to "ok". In case of faults in one of the variables, "nok" will be set for the faulty variable
            if (status.CummulativeVvoStatus == CommunicationActionStatus.VvoStatusSum.Ok)
            {
                // Results are applied only when the cumulative status is Ok; otherwise every
                // variable keeps its previous value and status.
                foreach (VvoDataItem vdi in items)
                {
                    Runtime.Variables.InstanceVariable variable = DevData.GetVariable(vdi.Id);
                    if (variable != null)
                    {
                        // A per-item VvoStatus of 0 means that item was read correctly, and its
                        // value is stored as text. Any other code marks only that variable as
                        // ValueInvalid.
                        if (vdi.VvoStatus == 0)
                        { variable.SetOnlineValue(vdi.ToString()); }
                        else
                        { variable.Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.ValueInvalid; }
                    }
                }
            }
            // The result is true whatever the read status was, so callers must check the variable
            // statuses to see whether the read worked.
            return true;
        }
        /// <summary>
        /// Forwards progress from the VVO stack to OnProgress subscribers and does nothing when
        /// there are none.
        /// </summary>
        void SendOnProgress(ProgressInformation p)
        {
            OnProgress?.Invoke(p);
        }
    }
}

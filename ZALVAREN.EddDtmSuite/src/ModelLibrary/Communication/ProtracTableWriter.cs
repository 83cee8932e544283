/*
 * Writes a ProTrac table or an application's input table to the device as one VVO write. The
 * constructor picks the path: a table name sends Run to WriteTable, and an application type leaves
 * tableName null so Run goes to WriteInputTable. Each path reads values per index from DevData and
 * builds a list of VvoDataItem. The list is sent in a single VvoStack.Write call to Subaddress.
 * For input tables, InputDownloadRequired decides first whether anything needs sending.
 */
using System.Collections.Generic;
using System.Threading;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ModelLibrary.Communication
{
    class ProtracTableWriter : CommunicationFunctionBase
    {
        /// <summary>
        /// Set only by the application-type constructor. It picks the address variable and decides
        /// whether extra Autostandardize items are added.
        /// </summary>
        private ProTracFunctions.Applications applicationType;
        /// <summary>
        /// Null here is the signal Run uses to choose the input-table path over the named-table
        /// path.
        /// </summary>
        private string tableName = null;

        public ProtracTableWriter(string tableName)
        {
            this.tableName = tableName;
        }

        public ProtracTableWriter(ProTracFunctions.Applications applicationType)
        {
            this.applicationType = applicationType;
        }

        /// <summary>
        /// The data argument is not used. Returns true when nothing needs writing or the write
        /// status is Ok, and false for any other write status.
        /// </summary>
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            if (tableName == null)
            {
                return WriteInputTable(cancelActivity);
            }
            else
            {
                return WriteTable(cancelActivity);
            }
        }

        private bool WriteTable(CancellationTokenSource cancelActivity)
        {
            ProTracFunctions protracFunctions = new ProTracFunctions();
            // The entry count comes from ProTracFunctions. A count of zero or less skips the
            // write.
            int tableEntries = protracFunctions.GetArrayListCount(this.tableName, DevData);

            if (tableEntries > 0)
            {
                List<VvoDataItem> vvoRequestList = new List<VvoDataItem>();

                for (int i = 0; i < tableEntries; i++)
                {
                    // Each entry is read as a float at array index i of the named variable. Its
                    // index is stored as the item number, cast to byte.
                    vvoRequestList.Add(new VvoDataItemFloat(this.tableName) { ItemNo = (byte)i, Value = DevData.GetVariable(this.tableName, "", 0, i).ValueFloat });
                }
                return (VvoStack.Write(vvoRequestList, this.Subaddress, cancelActivity.Token).Status == CommunicationActionStatus.StatusValue.Ok);
            }

            // An empty table counts as success, so callers see no failure when there is nothing to
            // send.
            return true;
        }

        private bool WriteInputTable(CancellationTokenSource cancelActivity)
        {
            string parAdrName;

            ProTracFunctions protracFunctions = new ProTracFunctions();

            // Maps the application type to the name of its input-address variable. Types without
            // an input table return success at once.
            switch (this.applicationType)
            {
                case ProTracFunctions.Applications.XRayLevel:
                    parAdrName = "InpXRayAddr";
                    break;
                case ProTracFunctions.Applications.Autostandardize:
                    parAdrName = "InpAutostandardizeAddr";
                    break;
                case ProTracFunctions.Applications.Summation:
                    parAdrName = "InpSummationAddr";
                    break;
                // Normalization inputs are written only when the device is compatible with version
                // "J"; otherwise it returns true without writing.
                case ProTracFunctions.Applications.Normalization:
                    // only for compatible version
                    if (protracFunctions.IsCompatibleVersion("J", DevData))
                        parAdrName = "InpNormCompAddr";
                    else
                        return true;
                    break;

                default:
                    return true;
            }

            // check if variable exists
            if (parAdrName == null)
                return true;


            // The number of inputs for this application, read from DevData.
            int inpCount = protracFunctions.GetInputCount(this.applicationType, DevData);

            // The download is skipped entirely when every relevant entry is still in Initialized
            // status.
            if (InputDownloadRequired(inpCount, parAdrName))
            {
                if (inpCount > 0)
                {
                    List<VvoDataItem> vvoRequestList = new List<VvoDataItem>();

                    for (int i = 0; i < inpCount; i++)
                    {
                        // For Autostandardize on a "J"-compatible device with 2 inputs, the list
                        // becomes address[0], value[0], trigger[0], address[1], value[1],
                        // trigger[1]. That is 6 items, sent together in one write.
                        vvoRequestList.Add(new VvoDataItemInt(parAdrName) { ItemNo = (byte)i, Value = DevData.GetVariable(parAdrName, "", 0, i).ValueInt });

                        if (this.applicationType == ProTracFunctions.Applications.Autostandardize)
                        {
                            if (protracFunctions.IsCompatibleVersion("J", DevData))
                            {
                                string parName = protracFunctions.GetInpAutostandardizeValName(DevData);
                                vvoRequestList.Add(new VvoDataItemFloat(parName) { ItemNo = (byte)i, Value = DevData.GetVariable(parName, "", 0, i).ValueFloat });

                                parName = "InpAutostandardizeTrigger";
                                vvoRequestList.Add(new VvoDataItemInt(parName) { ItemNo = (byte)i, Value = DevData.GetVariable(parName, "", 0, i).ValueInt });
                            }
                            else
                            {
                                // On a device that is not "J"-compatible, a fixed value variable
                                // name is used and no trigger is sent.
                                string parName = "InpAutostandardizeVal";
                                vvoRequestList.Add(new VvoDataItemFloat(parName) { ItemNo = (byte)i, Value = DevData.GetVariable(parName, "", 0, i).ValueFloat });
                            }
                        }
                    }
                    return (VvoStack.Write(vvoRequestList, this.Subaddress, cancelActivity.Token).Status == CommunicationActionStatus.StatusValue.Ok);
                }
            }

            return true;
        }

        private bool InputDownloadRequired(int inpCount, string parAdrName)
        {
            // Starts false. Any single entry whose status is not Initialized sets it to true, and
            // the loop never resets it.
            bool downloadRequired = false;
            InstanceVariables instanceVariables = this.DevData;
            ProTracFunctions protracFunctions = new ProTracFunctions();

            if (inpCount > 0)
            {
                for (int i = 0; i < inpCount; i++)
                {
                    // download not allowed if status is initialized
                    if (instanceVariables.GetVariable(parAdrName, "", 0, i).Status != InstanceVariables.InstanceDataStatusTypes.Initialized)
                        downloadRequired = true;

                    if (this.applicationType == ProTracFunctions.Applications.Autostandardize)
                    {
                        // The value variable name is resolved through ProTracFunctions here,
                        // whatever the version. Only the trigger check depends on "J"
                        // compatibility.
                        if (instanceVariables.GetVariable(protracFunctions.GetInpAutostandardizeValName(instanceVariables), "", 0, i).Status != InstanceVariables.InstanceDataStatusTypes.Initialized)
                            downloadRequired = true;

                        if (protracFunctions.IsCompatibleVersion("J", instanceVariables))
                        {
                            if (instanceVariables.GetVariable("InpAutostandardizeTrigger", "", 0, i).Status != InstanceVariables.InstanceDataStatusTypes.Initialized)
                                downloadRequired = true;
                        }
                    }
                }
            }

            return downloadRequired;
        }


    }
}

/*
 * Reads and writes device parameters for this model by splitting each request into file-based
 * parameters, linearization-table data and ordinary protocol items. On a read, CreateVvoItemList
 * and CreateFileParameterItemList keep only definitions whose values are not yet marked IstwertOk
 * (or are dynamic). File parameters are read first, then the linearization curve and its
 * documentation, then the remaining items through VvoCommunication.ReadStandardParameters. The
 * display, trend and data-logger helpers build definition lists from DevData and pass them to
 * ReadDeviceParameter. Writes hand MET 8xx devices to a separate path; for other devices they
 * write file parameters, the linearization table and its documentation, then download the sorted
 * items and set each variable's status from its returned VvoStatus.
 */
using BackupStorage;
using Robotics.Mobile.Core.Bluetooth.LE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZALVAREN.APP.ServiceInterface;

using Color = Xamarin.Forms.Color;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
  public partial class DeviceDataModel : IDiagnosis
    {
        /// <summary>
        /// Returns the result of the standard-parameter read, or true when no standard items
        /// remain. The result of the linearization reads does not affect the return value. When
        /// file parameters are present, their read reports progress from 0 to 50 and the standard
        /// read reports from 50 to 100. Without file parameters, the standard read gets no progress
        /// callback at all.
        /// </summary>
        public bool ReadDeviceParameter(List<VariableDefinition> usedVariables)
        {
            List<VariableDefinition> fileParameterList = new List<VariableDefinition>();
            // The function set is resolved from the context's namespace, and the argument built
            // here is reused by the IsMet8xx check and by ReadStandardParameters.
            DtmMethodsBase dtmMethod = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
            DtmMethodArgument argument = CreateDtmMethodArgument();
            bool r = false;
            List<VvoDataItem> itemList = new List<VvoDataItem>();
            bool includeDate;
            int uploadmanLin;
            // Fills itemList with the items that still need reading. It also reports whether the
            // modification date must be included and which linearization curve, if any, needs
            // uploading (1 for the global table, above 127 for a MET/V2 curve).
            CreateVvoItemList(usedVariables, out includeDate, out uploadmanLin, itemList);

            CreateFileParameterItemList(usedVariables, fileParameterList);
            // The file parameters are read before anything else. Their return value is not
            // checked, so a failed file read does not stop the standard read.
            bool haveParameterFromFileToRead = (fileParameterList.Count > 0);
            if(haveParameterFromFileToRead)
            {
                ReadFileParameter(fileParameterList, (p) =>
                {
                    // ReadFileParameter reports 0 to roughly 93 percent, so halving it keeps this
                    // phase in the lower half of the overall progress.
                    OnProgress(new ProgressInformation()
                    {
                        Percent = p.Percent/2.0
                    });

                });
            }

            // A value of 1 means the global LinTabX/LinTabY pair was selected. Values between 2
            // and 127 take neither branch and read no curve here.
            if (uploadmanLin == 1)
            {
               
                // The p3 flag is true for FMCW, Puls2x and Puls4x device types. It is passed to
                // ReadLintab together with whether the platform string equals "P3".
                bool p3 = (P3Functions.IsFmcw(Context.DeviceTypeId) || P3Functions.IsPuls2x(Context.DeviceTypeId)
                          || P3Functions.IsPuls4x(Context.DeviceTypeId));

                var linTabX = DevData.GetVariable("LinTabX") as InstanceVariableArray;
                var linTabY = DevData.GetVariable("LinTabY") as InstanceVariableArray;
                if (linTabX != null && linTabY != null)
                {
                    // Variables[0] is read without a count check, so the table must hold at least
                    // one entry. The device is queried only while that first entry is not
                    // IstwertOk.
                    if (linTabX.Variables[0].Status !=
                        InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                    {
                        if (ProgressPhaseDefinition != null) ProgressPhaseDefinition.CurrentPhase = 3;
                        // The out list is used only when the call returns true. Each element is an
                        // [x, y] pair.
                        r = VvoCommunication.ReadLintab(out List<float[]> lin, Context.Plattform == "P3", p3, false);
                        if (r)
                        {
                            linTabX.Variables = new InstanceVariableCollection();
                            linTabY.Variables = new InstanceVariableCollection();
                            // The table always holds 33 entries. For example, if the device
                            // returns 20 pairs, indices 0 to 19 get the read values with status
                            // IstwertOk, and indices 20 to 32 are padded with 100.0 and keep their
                            // default status.
                            for (var i = 0; i < 33; i++) // wir lesen immer alle 33 Werte
                            {
                                if (i < lin.Count)
                                {
                                    linTabX.Variables.Add(new InstanceVariable()
                                    {
                                        ID = string.Format("LinTabX{0}", i),
                                        ValueDbl = lin[i][0],
                                        Type = InstanceVariables.InstanceDataTypes.IDXREAL_T,
                                        Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk
                                    });
                                    linTabY.Variables.Add(new InstanceVariable()
                                    {
                                        ID = string.Format("LinTabY{0}", i),
                                        ValueDbl = lin[i][1],
                                        Type = InstanceVariables.InstanceDataTypes.IDXREAL_T,
                                        Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk
                                    });
                                }
                                else
                                {
                                    linTabX.Variables.Add(new InstanceVariable()
                                    {
                                        ValueDbl = 100.0,
                                        ID = string.Format("LinTabX{0}", i),
                                        Type = InstanceVariables.InstanceDataTypes.IDXREAL_T
                                    });
                                    linTabY.Variables.Add(new InstanceVariable()
                                    {
                                        ValueDbl = 100.0,
                                        ID = string.Format("LinTabY{0}", i),
                                        Type = InstanceVariables.InstanceDataTypes.IDXREAL_T
                                    });
                                }
                            }
                            // Both arrays are rebuilt from scratch. Their modified flags are then
                            // cleared and their array-level status set to IstwertOk, so the
                            // freshly read table does not count as a pending change.
                            linTabX.ResetModified();
                            linTabX.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
                            linTabY.ResetModified ();
                            linTabY.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
                        }
                    }
                }

                // The documentation blob is read only if the variable exists and has not yet been
                // read successfully.
                if (DevData.Exists("LinearizationDocu"))
                {
                    if (DevData.GetVariable("LinearizationDocu").Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                    {
                        r = VvoCommunication.ReadLinearizationDataP3(out List<byte> docuData);

                        if (r)
                        {
                            string hexDocu = "";
                            // The first three bytes form a header. The length comes from bytes 1
                            // and 2, and size + 3 is passed to BytesToHex so the header is counted
                            // along with the payload. Data of three bytes or fewer leaves the
                            // variable unchanged.
                            if (docuData.Count > 3)
                            {
                                byte[] daten = docuData.ToArray();
                                int size = (int)ByteArray.BytesToLongVVO2(daten, 1, 2, false);
                                hexDocu = ByteArray.BytesToHex(daten, size + 3);

                                DevData.GetVariable("LinearizationDocu").SetOnlineValue(hexDocu);
                            }
                        }
                    }
                }
            }
            else if (uploadmanLin > 127)
            {
                // Curve numbers above 127 are used only for MET 8xx devices. ReadMetV2LinCurve
                // receives the full number, including the offset.
                if (dtmMethod.IsMet8xx(argument))
                {
                    r = ReadMetV2LinCurve(uploadmanLin);

                    // The documentation variable is named from the curve number minus 127 with two
                    // digits. For example, 129 gives "LinearizationDocu_02".
                    string lincurveDocu = string.Format("LinearizationDocu_{0:00}", ((uploadmanLin - 127)));
                    if (DevData.Exists(lincurveDocu))
                    {
                        if (DevData.GetVariable(lincurveDocu).Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                        {
                            VvoCommunication.ReadLinearizationDocuMet(uploadmanLin - 127, DevData);
                        }
                    }
                }
            }

            // If every requested item is already read or filtered out, the method returns true
            // without touching the device.
            if (itemList.Count == 0)
                return true;

            // Bei Geräten mit MET/V2 Protocol müssen abhängige Parameter (z.B. LLT, HLT bei der MDM) gleichzeitig gelesen werden.
            if (IsMetV2(Context.DeviceTypeId))
            {
                // Keys combine the parameter id with a three-digit block number, so "LLT" in block
                // 1 becomes "LLT001". This lets the same id in different blocks count as different
                // entries.
                var itemIdList = itemList.Select((i) => i.Id + i.BlockNo.ToString("000")).ToList();
                List<VariableDefinition> additionalList = new List<VariableDefinition>();
                foreach (VvoDataItem item in itemList)
                {
                    // Only transactions carrying more than one parameter can pull in siblings.
                    // VvoG3Transaction transactions are skipped entirely.
                    Transaction transaction = TransactionList.GetItemForContent(item.Id);
                    if (transaction != null && transaction.Content.Length > 1)
                    {
                        if (transaction is VvoG3Transaction) continue;
                        foreach (TransactionContent transactionContent in transaction.Content)
                        {
                            if (transactionContent.ParameterName != item.Id)
                            {
                                string paraName = transactionContent.ParameterName + item.BlockNo.ToString("000");
                                // Adding the key to itemIdList at once prevents the same sibling
                                // from being added twice when several requested items share one
                                // transaction.
                                if (itemIdList.Contains(paraName) == false)
                                {
                                    additionalList.Add(new VariableDefinition()
                                    { Id = transactionContent.ParameterName, BlockType = item.BlockType, BlockIndex = item.BlockNo });
                                    itemIdList.Add(paraName);
                                }
                            }
                        }
                    }
                }
                if (additionalList.Count > 0)
                {
                    bool dummy;
                    int dummy1;
                    // The siblings pass through the same filter as the original list, so siblings
                    // whose values are already IstwertOk and not dynamic are not appended. The out
                    // values are discarded so the flags of the first call are kept.
                    CreateVvoItemList(additionalList, out dummy, out dummy1, itemList);
                }
            }


            // Both branches read the same item list. The only difference is the progress mapping
            // onto the 50 to 100 range after file parameters.
            if (haveParameterFromFileToRead)
                r = VvoCommunication.ReadStandardParameters(argument, this, includeDate, itemList, SendDeviceTagUpdateCallback, (p) =>
                     {
                         OnProgress(new ProgressInformation()
                         {
                             Percent = p.Percent / 2.0 + 50d
                         });
                     }
                    );
            else
                r = VvoCommunication.ReadStandardParameters(argument, this, includeDate, itemList, SendDeviceTagUpdateCallback);

            // The detailed states are read only for Puls6x devices, only when explicitly
            // requested, and never in simulation. This read does not change the returned result.
            if (IsPuls6x(Context.DeviceTypeId) && usedVariables.Any(variable => variable.Id == "DetailedZalvarenStates") && !IsSimulation)
            {
                VvoCommunication.ReadDetailedZalvarenStatesP4(out    string r1);
                DevData.GetVariable("DetailedZalvarenStates").SetOnlineValue(r1);
            }

            return r;


        }

        /// <summary>
        /// Lies die Parameter der Anzeigekonfiguration.
        /// </summary>
        /// <returns></returns>
        public bool ReadMetV2DisplayConfiguration()
        {

            // Every DevData variable whose id starts with "DisplayView" is collected without block
            // information. If none exist, the method returns true without reading.
            List<VariableDefinition> parameterList = new List<VariableDefinition>();
            foreach (InstanceVariable variable in DevData.Variables)
            {
                if (variable.ID.StartsWith("DisplayView"))
                {
                    parameterList.Add(new VariableDefinition()
                    {
                        Id = variable.ID
                    });
                }
            }
            if (parameterList.Count > 0)
            {
                return ReadDeviceParameter(parameterList);
            }
            return true;
        }

        /// <summary>
        /// Lies die Daten des Trendkanals pro Datensatz.
        /// </summary>
        public bool ReadMetV2TrendConfiguration()
        {
            List<VariableDefinition> parameterList = new List<VariableDefinition>();
            // MaxTbCount is looked up again on each pass. TB blocks are named by their index as a
            // string, and missing indices are skipped.
            for (int i = 0; i < DevData.GetVariable("MaxTbCount").ValueInt; i++)
            {
                // Each variable of a found block is requested with its block type and index, so
                // ReadDeviceParameter can resolve block-specific items.
                Block block = DevData.Groups["TB"].Blocks.GetItemByName(i.ToString());
                if (block == null) continue;
                foreach (InstanceVariable variable in block.Variables)
                {
                    parameterList.Add(new VariableDefinition()
                    {
                        Id = variable.ID,
                        BlockIndex =i,
                        BlockType = "TB"
                    });
                }
            }
            if (parameterList.Count > 0)
            {
                return ReadDeviceParameter(parameterList);
            }
            return true;
        }

        /// <summary>
        /// Lies die Daten des Datenloggers.
        /// </summary>
        public bool ReadMetV2DataLoggerConfiguration()
        {
            List<VariableDefinition> parameterList = new List<VariableDefinition>();

            // Only MB block "1" is read. The code dereferences it directly, so the block must
            // exist.
            Block datalloger = DevData.Groups["MB"].Blocks.GetItemByName("1");

            foreach (InstanceVariable variable in datalloger.Variables)
            {
                parameterList.Add(new VariableDefinition()
                    {
                        Id = variable.ID,
                        BlockIndex = 1,
                        BlockType = "MB"
                    });
            }
            if (parameterList.Count > 0)
            {
                return ReadDeviceParameter(parameterList);
            }
            return true;
        }



        /// <summary>
        /// Reads one MET/V2 linearization curve into the LT block numbered linCurveNo. Returns true
        /// without reading when the arrays are missing or already IstwertOk. Unlike the global
        /// table, the check here uses the array's own status rather than that of its first entry.
        /// </summary>
        private bool ReadMetV2LinCurve(int  linCurveNo)

        {
            bool result = true;

            InstanceVariableArray linTabX = DevData.GetVariable("LinTabX", "LT", linCurveNo) as InstanceVariableArray;
            InstanceVariableArray linTabY = DevData.GetVariable("LinTabY", "LT", linCurveNo) as InstanceVariableArray;
            if (linTabX != null && linTabY != null)
            {
                if (linTabX.Status !=
                    InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                {
                    // The curve number must be stored in LinTabLoaderTabNoRef before ReadLintab
                    // runs, so that the read targets that curve.
                    if (ProgressPhaseDefinition != null) ProgressPhaseDefinition.CurrentPhase = 3;

                    // Setze für das Lesen den aktuellen Kurvennummer
                    DevData.GetVariable("LinTabLoaderTabNoRef").ValueInt = linCurveNo;
                    result = VvoCommunication.ReadLintab(out List<float[]> lin, false, false, false);
                    if (result)
                    {
                        linTabX.Variables = new InstanceVariableCollection();
                        linTabY.Variables = new InstanceVariableCollection();
                        // This fills the table the same way as the global table: 33 entries, read
                        // pairs marked IstwertOk, and the remainder padded with 100.0.
                        for (var i = 0; i < 33; i++) // wir lesen immer alle 33 Werte
                        {
                            if (i < lin.Count)
                            {
                                linTabX.Variables.Add(new InstanceVariable()
                                {
                                    ID = string.Format("LinTabX{0}", i),
                                    ValueDbl = lin[i][0],
                                    Type = InstanceVariables.InstanceDataTypes.IDXREAL_T,
                                    Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk
                                });
                                linTabY.Variables.Add(new InstanceVariable()
                                {
                                    ID = string.Format("LinTabY{0}", i),
                                    ValueDbl = lin[i][1],
                                    Type = InstanceVariables.InstanceDataTypes.IDXREAL_T,
                                    Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk
                                });
                            }
                            else
                            {
                                linTabX.Variables.Add(new InstanceVariable()
                                {
                                    ValueDbl = 100.0,
                                    ID = string.Format("LinTabX{0}", i),
                                    Type = InstanceVariables.InstanceDataTypes.IDXREAL_T
                                });
                                linTabY.Variables.Add(new InstanceVariable()
                                {
                                    ValueDbl = 100.0,
                                    ID = string.Format("LinTabY{0}", i),
                                    Type = InstanceVariables.InstanceDataTypes.IDXREAL_T
                                });
                            }
                        }
                        linTabX.ResetModified();
                        linTabX.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
                        linTabY.ResetModified();
                        linTabY.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Forwards a new device tag only when the online info, the reconnect manager and its
        /// active Bluetooth address are all present. It passes the serial number and device id with
        /// the tag.
        /// </summary>
        private void SendDeviceTagUpdateCallback(string newTag)
        {
            if (Context.OnlineInfo != null && _reconnectManager != null && _reconnectManager.ActiveBtDeviceAddress != null)
                DeviceTagUpdateCallback?.Invoke(Context.OnlineInfo.SerialNumber, _reconnectManager.ActiveBtDeviceAddress.DeviceId, newTag);
        }
        /// <summary>
        /// Turns definitions into protocol items and appends them to items, which is not cleared
        /// first. Several definitions can each set uploadManualLinCurve, and the last one that
        /// matches wins.
        /// </summary>
        public void CreateVvoItemList(List<VariableDefinition> usedVariables, out bool includeModificationDate, out int uploadManualLinCurve, List<VvoDataItem> items)
        {
            includeModificationDate = false;
            uploadManualLinCurve = 0;
            foreach (VariableDefinition variable in usedVariables)
            {

                // The modification date is included only if the P2 upload check says so.
                if (variable.Id == "LastModificationDate")
                {
                    includeModificationDate = CheckP2ModificationDateUploadIsNeeded();
                }
                // The first manually filled table found ends the search and skips GetDataItem for
                // this definition. The global table is checked first, then LT block BlockIndex,
                // then LT block BlockIndex + 127. For example, with BlockIndex 2 and only LT 129
                // unread, the result is 129. If none of these match, the definition falls through
                // to normal item handling.
                if (variable.Id == "LinTab" || variable.Id == "LinTabX")
                {
                    InstanceVariableArray linTabX = DevData.GetVariable("LinTabX")
                        as InstanceVariableArray;

                    if (linTabX != null && linTabX.Variables.Count > 0
                        && linTabX.Variables[0].Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                    {
                        // Es existert mindestens ein manuelle belegtes LinTab1
                        uploadManualLinCurve = 1;
                        continue;
                    }
                    linTabX = DevData.GetVariable("LinTabX", "LT", variable.BlockIndex) as InstanceVariableArray;
                    if (linTabX != null && linTabX.Variables.Count > 0
                        && linTabX.Variables[0].Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                    {
                        uploadManualLinCurve = variable.BlockIndex;
                        continue;
                    }

                    linTabX = DevData.GetVariable("LinTabX", "LT", variable.BlockIndex + 127) as InstanceVariableArray;
                    if (linTabX != null && linTabX.Variables.Count > 0
                        && linTabX.Variables[0].Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                    {
                        uploadManualLinCurve = variable.BlockIndex + 127;
                        continue;
                    }
                }
                // Definitions without a matching item are dropped, as are items flagged
                // incompatible with the device version.
                VvoDataItem item = GetDataItem(variable.Id, ParameterList, TransactionList, DevData, Context, variable.BlockIndex, variable.BlockType);
                // Prüfe ob der Parameter in der dtml verfügbar ist
                if (item == null) continue;
                if (item.IsCompatibleWithDeviceVersion == false) continue;

                InstanceVariable instanceVariable = item.Variable;
                // Dynamic items are always re-read. Other items are added only while their value
                // is not IstwertOk.
                if (item.IsDynamic || instanceVariable.Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                    items.Add(item);
            }
        }

        /// <summary>
        /// Keeps the file-parameter definitions whose DevData variable is not yet IstwertOk. The
        /// variable is looked up by id alone, so block information plays no part in that status
        /// check.
        /// </summary>
        private void CreateFileParameterItemList(List<VariableDefinition> usedVariables, List<VariableDefinition> fileParameterList)
        {
            foreach (VariableDefinition variable in usedVariables)
            {
                VariableDefinition item = GetFileParameterDataItem(variable.Id, ParameterList, TransactionList, DevData, Context, variable.BlockIndex, variable.BlockType);
                // Prüfe ob der Parameter ein FileParmater ist
                if (item == null) continue;
                // A null lookup here would throw, so every returned file parameter needs a DevData
                // variable with the same id.
                InstanceVariable instanceVariable = DevData.GetVariable(item.Id);
                if (instanceVariable.Status != InstanceVariables.InstanceDataStatusTypes.IstwertOk)
                {
                    fileParameterList.Add(item);
                }
            }
        }

        /// <summary>
        /// Reads files 1, 2 and 3 in that order and stops after the first one that returns false.
        /// Each file's progress is divided by three and offset by 0, 30 or 60. The returned flag
        /// reflects the last file attempted.
        /// </summary>
        private bool ReadFileParameter(IEnumerable<VariableDefinition> fileParameterList, Action<ProgressInformation> progressCallback)
        {
            bool added = true;

            int fileNo = 1;
            added = VvoCommunication.ReadFileParameter(fileNo,
                               fileParameterList.Where(i => i.FileNo == fileNo).ToArray(), Context, DevData,
                               p =>
                               {
                                   progressCallback?.Invoke(new ProgressInformation()
                                   {
                                       Percent = p.Percent / (double)3.0
                                   });
                               });

            if (added == true)
            {
                fileNo = 2;
                added = VvoCommunication.ReadFileParameter(fileNo,
                                   fileParameterList.Where(i => i.FileNo == fileNo).ToArray(), Context, DevData,
                                   p =>
                                   {
                                       progressCallback?.Invoke(new ProgressInformation()
                                       {
                                           Percent = p.Percent / (double)3.0 + (double)30d
                                       });
                                   });
                if (added == true)
                {
                    fileNo = 3;
                    added = VvoCommunication.ReadFileParameter(fileNo,
                                       fileParameterList.Where(i => i.FileNo == fileNo).ToArray(), Context, DevData,
                                       p =>
                                       {
                                           progressCallback?.Invoke(new ProgressInformation()
                                           {
                                               Percent = p.Percent / (double)3.0 + (double)60d
                                           });
                                       });
                }
            }

            // PostReadAction runs for every listed definition that has one, whether or not the
            // file reads succeeded.
            foreach(VariableDefinition def in fileParameterList)
            { 
                Parameter parameter = ParameterList.Items.GetItemByName(def.Id);
                if( parameter != null)
                {
                    ElementPropertyMethod method = parameter.PropertyList.GetItemByName("PostReadAction") as ElementPropertyMethod;
                    if (method != null)
                    {
                        Context.FunctionCall.InvokeFunction(method.Function, CreateDtmMethodArgument(), null);
                    }
                }
            }
            return added;
        }

        /// <summary>
        /// Writes files 1 to 3 in order, stopping at the first failure, with the same one-third
        /// progress scaling as the read. Definitions are filtered by FileNo for each file.
        /// </summary>
        private bool WriteFileParameter(IEnumerable<VariableDefinition> fileParameterList, Action<ProgressInformation> progressCallback)
        {
            bool added = true;
            int fileNo = 1;
            added = VvoCommunication.WriteFileParameter(fileNo,
                               fileParameterList.Where(i => i.FileNo == fileNo).ToArray(), Context, DevData,
                               p =>
                               {
                                   progressCallback?.Invoke(new ProgressInformation()
                                   {
                                       Percent = p.Percent / (double)3.0
                                   });
                               });

            if (added == true)
            {
                fileNo = 2;
                added = VvoCommunication.WriteFileParameter(fileNo,
                                   fileParameterList.Where(i => i.FileNo == fileNo).ToArray(), Context, DevData,
                                    p =>
                                    {
                                        progressCallback?.Invoke(new ProgressInformation()
                                        {
                                            Percent = p.Percent / (double)3.0 + (double)30d
                                        });
                                    });
                if (added == true)
                {
                    fileNo = 3;
                    added = VvoCommunication.WriteFileParameter(fileNo,
                                       fileParameterList.Where(i => i.FileNo == fileNo).ToArray(), Context, DevData,
                                        p =>
                                        {
                                            progressCallback?.Invoke(new ProgressInformation()
                                            {
                                                Percent = p.Percent / (double)3.0 + (double)60d
                                            });
                                        });
                }
            }
            return added;
        }


        /// <summary>
        /// Wraps plain ids as block-0 definitions with no block type. The states of all parameters
        /// are reset after a successful download.
        /// </summary>
        public bool WriteDeviceParameter(List<string> parameterList)
        {
            return WriteDeviceParameter(parameterList.Select(p => new VariableDefinition() { Id = p, BlockIndex = 0 }).ToList());
        }

        /// <summary>
        /// Returns false on any exception, on a failed download, or when any item reports VvoStatus
        /// 128 or higher. When no protocol items remain, it returns the file-write result instead.
        /// The outcome of the linearization writes is not part of the return value.
        /// </summary>
        public bool WriteDeviceParameter(List<VariableDefinition> parameterList, bool resetStateOfAllParameters = true)
        {
            DtmMethodsBase dtmMethod = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
            DtmMethodArgument argument = CreateDtmMethodArgument();
            // MET 8xx devices take a separate write path, and its result is returned directly.
            // None of the steps below run for them.
            if (dtmMethod.IsMet8xx(argument))
            {
                return WriteDeviceParameterMetV2(parameterList, resetStateOfAllParameters);
            }
            // For PLICS mobile 2 devices with mobile radio visible, the frequency band is written
            // first, whatever the requested list contains.
            if(dtmMethod.IsPlicsMobile2(argument))
            {
                Plicsmobile2Functions p = dtmMethod as Plicsmobile2Functions;
                if(p != null)
                {
                    if(p.MobileRadioVisible(argument))
                    {
                        VvoCommunication.WriteFrequencyBandPM2(Context, DevData);
                    }
                }
            }
            List<VariableDefinition> fileparameterlist = new List<VariableDefinition>();
            bool fileWritten = true;
            List<VvoDataItem> itemList = new List<VvoDataItem>();
            // Definitions without a protocol item are tried as file parameters. Definitions that
            // match neither are dropped silently.
            foreach (VariableDefinition variable in parameterList)
            {
                VvoDataItem item = GetDataItem(variable.Id, ParameterList, TransactionList, DevData, Context, variable.BlockIndex, variable.BlockType);
                if (item == null)
                {
                    VariableDefinition fileitem = GetFileParameterDataItem(variable.Id, ParameterList, TransactionList, DevData, Context, variable.BlockIndex, variable.BlockType);
                    if (fileitem != null)
                        fileparameterlist.Add(fileitem);
                    continue;
                }
                if (item.IsCompatibleWithDeviceVersion == false) continue;
                itemList.Add(item);
            }

            // Write Fileparameter
            if (fileparameterlist.Count > 0)
            {
                // File-parameter writes report progress in the lower half.
                fileWritten = WriteFileParameter(fileparameterlist, p =>
                {
                    OnProgress(new ProgressInformation()
                    {
                        Percent = p.Percent / 2.0
                    });
                });
            }

            // Write Lintab
            var linTabX = parameterList.FirstOrDefault(i => i.Id == "LinTabX");
            // The whole table is sent whenever "LinTabX" is requested. LinTabY must have at least
            // as many entries as LinTabX, since both are read by the same index.
            if (linTabX != null)
            {
                List<float[]> lin = new List<float[]>();
                InstanceVariableArray linTabXt = DevData.GetVariable("LinTabX") as InstanceVariableArray;
                InstanceVariableArray linTabYt = DevData.GetVariable("LinTabY") as InstanceVariableArray;
                for (var j = 0; j < linTabXt.Variables.Count; j++)
                {
                    lin.Add(new float[] { (float)linTabXt.Variables[j].ValueDbl, (float)linTabYt.Variables[j].ValueDbl });
                }
                // The P3 platform flag and device-type flag are derived the same way as on the
                // read path.
                VvoCommunication.WriteLintab(lin, Context.Plattform == "P3",
                                             (P3Functions.IsFmcw(Context.DeviceTypeId) || P3Functions.IsPuls2x(Context.DeviceTypeId)
                                              || P3Functions.IsPuls4x(Context.DeviceTypeId)), p =>
                                             {
                                                 OnProgress(new ProgressInformation()
                                                 {
                                                     Percent = p.Percent / 2.0
                                                 });
                                             });
            }

            // Write LinearizationDocu
            var docu = parameterList.FirstOrDefault(i => i.Id == "LinearizationDocu");
            if (docu != null)
            {
                List<byte> data = new List<byte>();
                string hex = DevData.GetVariable("LinearizationDocu").ValueStr;

                // A hex string shorter than two characters is sent as a single zero byte.
                // Otherwise the decoded bytes are sent.
                if (hex.Length < 2)
                    data.Add(0);
                else
                    data.AddRange(ByteArray.HexToBytes(hex));

                VvoCommunication.WriteLinearizationDataP3(data);
            }




            // Items are sorted by VvoDataItem's own ordering before download.
            if (itemList.Count == 0)
                return fileWritten;

            itemList.Sort();
            try
            {
                // The download reports progress from 50 to 100. A false result skips all status
                // updates.
                if (VvoCommunication.DownladParameter(itemList, this, p =>
                {
                    OnProgress(new ProgressInformation()
                    {
                        Percent = p.Percent / 2.0 + 50
                    });

                }))
                {
                    // When reset is requested, the listed identity parameters (serial number,
                    // firmware versions, device name) are passed to ResetStateOfAllParameters.
                    if (resetStateOfAllParameters) ResetStateOfAllParameters(new string[] { "Serialnumber", "FirmwareVersion", "FirmwareVersionAscii", "DeviceName" });
                    string serialNumber = GetSerialnumber(DevData, false);

                    foreach (VvoDataItem item in itemList)
                    {
                        // The first item with status 128 or above returns false at once. Items
                        // after it get no status update, no tag callback and no key-ring info.
                        if (item.VvoStatus >= 128)
                        {
                            return false;
                        }

                        if (!resetStateOfAllParameters)
                        {
                            // The variable falls back to a DevData lookup by id when the item
                            // carries none.
                            InstanceVariable variable = item.Variable == null ? DevData.GetVariable(item.Id) : item.Variable;

                            // setze nur diejenigen Parameter als uploaded, bei denen auch das schreiben erfolgreich geklappt hat.
                            if (item.VvoStatus == 0 || item.VvoStatus == 29 || item.VvoStatus == 28 || item.VvoStatus == 27) // 29 wird zurückgeliefert. wenn es ein unbekannter Wert ist, der aber nicht weggeschrieben wird
                                                                                                                              // 27 für OSL (?) schreiben
                            {
                                // Statuses 0, 27, 28 and 29 count as written, so the value is
                                // marked read and unmodified. Any other status below 128 marks it
                                // IstwertNok, so it is fetched again on the next read.
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.IstwertOk;
                                variable.Modified = 0;
                            }
                            else
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.IstwertNok;
                        }

                        // A device tag found among the written string items is forwarded through
                        // the same guarded callback that the read path uses.
                        string deviceTag = CheckForDeviceTag(item as VvoDataItemString);
                        if (deviceTag != null)
                            SendDeviceTagUpdateCallback(deviceTag);

                        // Key-ring storage info is sent for each processed item together with the
                        // serial number read before the loop.
                        SendKeyRingStorageInfo(item, serialNumber,true);
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception from the download or from status processing is swallowed and
                // reported only as false.
                return false;
            }
        }
    }
}

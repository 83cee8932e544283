/*
 * Writes parameter values from the in-memory device data model to the connected device, and keeps
 * the model and a key-ring store in step with what was written. GetDownloadParameterList collects
 * the instance and block variables that are marked modified or to-be-written and map to a
 * writable, non-command transaction or file property. The WriteChanged and WriteRestore entry
 * points feed that list into a download and call DevData.ResetModified only when it succeeds.
 * WriteDeviceParameterMetV2 downloads in a fixed order: the type and selection parameters of the
 * Eb, Fb and Ab groups first, then the remainder, then follow-up writes for display views, relay
 * modes, linearisation tables, the data logger and trend stop conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
//For Exceptions
using System.Resources;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
    {
        #region write

        /// <summary>
        /// Schreibt die übergebenen Variablen in das Endgerät unter Berücksichtigung der Besonderheiten
        /// </summary>
        public bool WriteDeviceParameterMetV2(List<VariableDefinition> parameterList, bool resetStateOfAllParameters = true)
        {
            // Resolves each requested definition to a transfer item; definitions with no item, or
            // whose item is not compatible with the connected device version, are dropped without
            // error.
            var dataItemList = new List<VvoDataItem>();
            foreach (var param in parameterList)
            {
                // Lookup is by id plus block index and block type, so the same id in two blocks
                // yields two separate items.
                var dataItem = GetDataItem(param.Id, ParameterList, TransactionList, DevData, Context, param.BlockIndex, param.BlockType);
                if (dataItem != null)
                {
                    if (dataItem.IsCompatibleWithDeviceVersion)
                    {
                        dataItemList.Add(dataItem);
                    }
                }
            }

            // Nothing writable means nothing to do, so an empty or fully filtered request counts
            // as success and none of the follow-up writes run.
            if (dataItemList.Count == 0)
                return true;

            // Only firmware versions below 1010000 fill this list; for newer devices it stays
            // empty and the toggle-and-restore step further down is skipped.
            var backupRestoreParameterList = new List<VvoDataItemInt>();
            if (Context.OnlineInfo.FirmwareVersion < 1010000)
            {
                backupRestoreParameterList = new List<VvoDataItemInt>();
                var prefix = "DisplayViewAb";
                foreach (var param in parameterList)
                {
                    if (param.Id.StartsWith(prefix))
                    {
                        // The id must be longer than the prefix plus two characters, so the two
                        // characters after the prefix can be parsed as a display view number.
                        if (param.Id.Length > (prefix.Length + 2))
                        {
                            // Example: "DisplayViewAb03Foo" has the prefix of length 13, so
                            // Substring(13, 2) is "03" and displayView becomes 3; a non-numeric
                            // pair such as "Ab" fails TryParse and the id is skipped.
                            if (byte.TryParse(param.Id.Substring(prefix.Length, 2), out var displayView))
                            {
                                // The interpolated name uses the parsed byte, so "03" becomes
                                // "DisplayViewAb3MeasuredVariables" without the leading zero.
                                var variable = DevData.GetVariable($"DisplayViewAb{displayView}MeasuredVariables");
                                if (variable != null)
                                {
                                    var id = $"OldDisplayViewAb{displayView}MeasuredVariables";
                                    // Several requested ids of the same display view share one
                                    // backup entry, because the Any check stops a second item with
                                    // the same id.
                                    if (!backupRestoreParameterList.Any(i => i.Id == id))
                                    {
                                        // The item captures the measured-variables value that is
                                        // current before the download, addressed to block type AB
                                        // with the display view as block number.
                                        backupRestoreParameterList.Add(new VvoDataItemInt(id) { Value = variable.ValueInt, BlockNo = displayView, BlockType = "AB" });
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Requires the functions registered for Context.FunctionNameSpace to be
            // MetV2Functions; the same instance and argument are reused for the relay and trend
            // checks.
            var m2Functions = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) as MetV2Functions;
            var arg = CreateDtmMethodArgument();
            // Evaluated before any download, so the trend step at the end uses the availability
            // that held before the parameters were written.
            var trendStopConditionBreakAvailable = m2Functions.TrendStopConditionBreakAvailable(arg);

            var switchRelaysAndPumpsToManual = new List<VvoDataItemInt>();
            if (Context.OnlineInfo.FirmwareVersion < 1010000)
            {
                switchRelaysAndPumpsToManual = new List<VvoDataItemInt>();
                // Relay numbers run from 1 to MaxRelaisCount inclusive and are mapped to AB block
                // numbers through BlockNoFromItemNo.
                int maxRelaisCount = DevData.GetVariable("MaxRelaisCount").ValueInt;
                var switchValues = false;
                for (int i = 1; i <= maxRelaisCount; i++)
                {
                    int blockNoRel = m2Functions.BlockNoFromItemNo(i, "AB", "relais", Context.DeviceTypeId);
                    if (m2Functions.IsRelayPumpControl(arg, blockNoRel))
                    {
                        var variable = DevData.GetVariable("AbRelaisOperationMode", "AB", blockNoRel);
                        // Relays whose operation mode is InvalidValue are left out, so only modes
                        // the model actually holds are written back.
                        if (variable.Status != InstanceVariables.InstanceDataStatusTypes.InvalidValue)
                        {
                            // Each entry carries the current AbRelaisOperationMode of its relay
                            // block under the id AbRelaisOperationMode_old; it is downloaded after
                            // the main parameters.
                            switchRelaysAndPumpsToManual.Add(new VvoDataItemInt("AbRelaisOperationMode_old") { Value = variable.ValueInt, BlockNo = (byte)blockNoRel, BlockType = "AB" });

                            switchValues = true;
                        }
                    }
                }

                if (switchValues)
                {
                    var transactionName = "AbRelaisOperationMode_old";
                    // These items need a transaction named AbRelaisOperationMode_old; if the
                    // loaded transaction list has none, one is built with a single byte of content
                    // and a three-part index whose middle part is the block number.
                    Transaction t = TransactionList.Items.GetItemByName(transactionName);
                    if (t == null)
                    {
                        var vvoTransaction = new VvoTransaction();
                        vvoTransaction.Number = 81;
                        vvoTransaction.Escape = 1;
                        vvoTransaction.Name = transactionName;
                        vvoTransaction.Protocol = "vvo";
                        vvoTransaction.Content = new[]
                        {
                            new TransactionContent { DataType = VvoTransaction.VVODataTypes.Byte, ParameterName = transactionName }
                        };
                        vvoTransaction.IndexList = new VvoIndex[]
                        {
                            new VvoIndexConst { IndexValue = 0 },
                            new VvoIndexEnum { IndexType = VvoIndexEnum.IndexEnumType.BlockNo, Offset = 0 },
                            new VvoIndexConst { IndexValue = 3 }
                        };
                        t = vvoTransaction;
                        // The new transaction is added to the shared TransactionList, so later
                        // downloads in this session find it by name and it is not built again.
                        TransactionList.Items.Add(t);
                    }
                }
            }



            // The four Eb parameters go out first, in their own download, because type, unit,
            // sensor type and value selection decide which other parameters the device makes
            // available.
            var configParameterList = new[]
            {
                // IMPORTANT
                "EbType",    // Features must be configured first, otherwise the corresponding parameters are disabled
                "EbUnitSel", // because type / application type / sensor type / source block determine whether these parameters are available and executable.
                "EbSensorTypeSel",    // Unlike the other P2 / P3 devices are processed here first or the parameter sensorType
                "EbValueSel"
            };

            // Only requested items whose id is in the group are taken, then sorted with
            // VvoDataItem's own ordering; an empty group still goes through DownladParameter.
            List<VvoDataItem> paramList = dataItemList.Where(i => configParameterList.Contains(i.Id)).ToList();
            paramList.Sort();
            // Progress of each pass is halved and offset; for this pass a reported 100 percent
            // shows as 60, and 0 percent as 10.
            var result = VvoCommunication.DownladParameter(paramList, this, (p) =>
            {
                OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 10 });
            });

            // IMPORTANT
            configParameterList = new[]
            {
                // IMPORTANT
                "FbType",    // Features must be configured first, otherwise the corresponding parameters are disabled
                "FbApplicationType", // because type / application type / sensor type / source block determine whether these parameters are available and executable.
                "FbSensorType",    // Unlike the other P2 / P3 devices are processed here first or the parameter sensorType
                "FbSourceBlock",    // IMPORTANT
            };

            // The Fb type, application type, sensor type and source block are written in a second
            // pass after the Eb group, and their results are AND-ed into result.
            paramList = dataItemList.Where(i => configParameterList.Contains(i.Id)).ToList();
            paramList.Sort();
            result &= VvoCommunication.DownladParameter(paramList, this, (p) =>
            {
                OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 15 });
            });
            // END IMPORTANT

            configParameterList = new[]
            {
                // IMPORTANT
                "FbUnitSel",
            };

            // FbUnitSel has its own pass after the other Fb configuration parameters have been
            // written.
            paramList = dataItemList.Where(i => configParameterList.Contains(i.Id)).ToList();
            paramList.Sort();
            result &= VvoCommunication.DownladParameter(paramList, this, (p) =>
            {
                OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 15 });
            });

            // The Ab group is the last configuration pass; configParameterList keeps this group
            // for the filter below.
            configParameterList = new[]
            {
                // IMPORTANT
                "AbType",    // Features must be configured first, otherwise the corresponding parameters are disabled
                "AbSourceBlock", // because type / application type / sensor type / source block determine whether these parameters are available and executable.
                "AbSourceType",    // Unlike the other P2 / P3 devices are processed here first or the parameter sensorType
                "AbRelaisModeSel",    // IMPORTANT
            };

            paramList = dataItemList.Where(i => configParameterList.Contains(i.Id)).ToList();
            paramList.Sort();
            result &= VvoCommunication.DownladParameter(paramList, this, (p) =>
            {
                OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 20 });
            });
            // END IMPORTANT

            if (result)
            {
                // Runs only when every configuration pass succeeded; because configParameterList
                // now holds only the Ab group, this pass takes every item whose id is not one of
                // the four Ab ids.
                paramList = dataItemList.Where(i => !configParameterList.Contains(i.Id)).ToList();
                paramList.Sort();
                // If this pass fails the method returns false at once, and the display view,
                // relay, lintab, data logger and trend steps do not run.
                result = VvoCommunication.DownladParameter(paramList, this, (p) =>
                {
                    OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 40 });
                });

                // END IMPORTANT
                if (!result)
                    return false;

                // The identification values Serialnumber, FirmwareVersion, FirmwareVersionAscii
                // and DeviceName keep their status; every other variable's status is reset through
                // ResetStateOfAllParameters.
                if (resetStateOfAllParameters)
                    ResetStateOfAllParameters(new[] { "Serialnumber", "FirmwareVersion", "FirmwareVersionAscii", "DeviceName" });

                // The serial number is read once from the model and used as the key for every
                // key-ring entry written in the loop.
                var tempSerialnumber = GetSerialnumber(DevData, false);

                foreach (var item in dataItemList)
                {
                    //Setze in allen beteiligten Variablen den Transfer-Status. Normalfall
                    //alle Variablen  nach dem Lesen auf zulässig setzen 
                    if (!resetStateOfAllParameters)
                    {
                        // Status is set per item only when the global reset was not requested; the
                        // item's own variable is preferred and the model lookup by id is the
                        // fallback.
                        InstanceVariable var = item.Variable ?? DevData.GetVariable(item.Id);

                        // Worked through: a VvoStatus of 0, 27, 28 or 29 marks the variable
                        // InvalidValue and clears Modified; any other value, for example 5, marks
                        // it Valid.
                        if (!(item.VvoStatus != 0 && item.VvoStatus != 29 && item.VvoStatus != 28) || item.VvoStatus == 27)
                        {
                            var.Status = InstanceVariables.InstanceDataStatusTypes.InvalidValue;
                            var.Modified = 0; //alle Modified wieder zurücksetzen dürfen
                        }
                        else var.Status = InstanceVariables.InstanceDataStatusTypes.Valid;
                    }

                    // Only a string item with id DeviceTag yields a tag; the callback then
                    // receives the online serial number, the active Bluetooth device id and the
                    // new tag.
                    var deviceTag = CheckForDeviceTag(item as VvoDataItemString);
                    if (deviceTag != null)
                    {
                        DeviceTagUpdateCallback?.Invoke(Context.OnlineInfo.SerialNumber, _reconnectManager.ActiveBtDeviceAddress.DeviceId, deviceTag);
                    }

                    // Every written item is passed on, and SendKeyRingStorageInfo picks out the
                    // ids it stores.
                    SendKeyRingStorageInfo(item, tempSerialnumber, true);
                }
            }

            // Each backed-up display view value is written twice: first flipped, with 0 becoming 1
            // and any other value becoming 0, then restored to the original, so the device
            // receives a changed value before the original one.
            if (backupRestoreParameterList != null && backupRestoreParameterList.Count > 0)
            {
                var oldValues = new Dictionary<string, int>();
                foreach (var item in backupRestoreParameterList)
                {
                    // The original values are keyed by item id; Add would throw on a duplicate id,
                    // which the Any check above prevents.
                    oldValues.Add(item.Id, item.Value);
                    if (item.Value == 0)
                    {
                        item.Value = 1;
                    }
                    else
                    {
                        item.Value = 0;
                    }
                }

                result &= VvoCommunication.DownladParameter(backupRestoreParameterList, this, (p) =>
                {
                    OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 50 });
                });

                // The original values are put back into the same item objects before the second
                // download.
                foreach (var item in backupRestoreParameterList)
                {
                    item.Value = oldValues[item.Id];
                }

                result &= VvoCommunication.DownladParameter(backupRestoreParameterList, this, (p) =>
                {
                    OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 50 });
                });
            }

            // The captured relay operation modes are downloaded after the main parameters, under
            // the AbRelaisOperationMode_old transaction prepared earlier.
            if (switchRelaysAndPumpsToManual != null && switchRelaysAndPumpsToManual.Count > 0)
            {
                result &= VvoCommunication.DownladParameter(switchRelaysAndPumpsToManual, this, (p) =>
                {
                    OnProgress(new ProgressInformation { Percent = p.Percent / 2 + 50 });
                });
            }

            // Each requested LinTabX definition triggers a separate table write for its LT block;
            // the X and Y arrays come from the model, not from the download items.
            foreach (var variable in parameterList.Where(i => i.Id == "LinTabX"))
            {
                // LinTabLoaderTabNoRef is set to the block index first so that the written table
                // refers to that table number.
                DevData.GetVariable("LinTabLoaderTabNoRef").ValueInt = variable.BlockIndex;

                List<float[]> values = new List<float[]>();
                InstanceVariableArray linTabX = (InstanceVariableArray)DevData.GetVariable("LinTabX", "LT", variable.BlockIndex);
                InstanceVariableArray linTabY = (InstanceVariableArray)DevData.GetVariable("LinTabY", "LT", variable.BlockIndex);

                // Points are paired by index and narrowed to float; example: X values 0 and 10
                // with Y values 0 and 100 give the pairs {0, 0} and {10, 100}. Y needs at least as
                // many entries as X.
                for (int i = 0; i < linTabX.Variables.Count; i++)
                {
                    values.Add(new[] { (float)linTabX.Variables[i].ValueDbl, (float)linTabY.Variables[i].ValueDbl });
                }

                // Unlike the other passes, this progress uses no offset, so 100 percent shows as
                // 50.
                result &= VvoCommunication.WriteLintab(values, false, false, (p) =>
                {
                    OnProgress(new ProgressInformation { Percent = p.Percent / 2 });
                });
            }

            // A DataLoggerActivate value above zero starts the data logger with that value and
            // MaxTbCount; its result is not added to result.
            var variableDataLoggerActivate = DevData.GetVariable("DataLoggerActivate");
            if (variableDataLoggerActivate != null && variableDataLoggerActivate.ValueInt > 0)
            {
                VvoCommunication.ActivateDataLoggerMetV2(variableDataLoggerActivate.ValueInt, DevData.GetVariable("MaxTbCount").ValueInt, null);
                // Zeroing the value afterwards keeps the next write from starting the logger
                // again.
                variableDataLoggerActivate.ValueInt = 0;
            }

            if (trendStopConditionBreakAvailable)
            {
                var trendVariablesList = new List<VvoDataItemInt>();
                // Each downloaded TrendStopConditionEnabled item is mirrored to
                // TrendStopConditionBreak with the value from its TB block.
                var ds = dataItemList.Where(i => i.Id == "TrendStopConditionEnabled").ToList();
                foreach (var tStop in ds)
                {
                    // Both BlockNo and ItemNo of the mirrored item are set to the trend block
                    // number.
                    trendVariablesList.Add(new VvoDataItemInt("TrendStopConditionBreak") { Value = DevData.GetVariable("TrendStopConditionEnabled", "TB", tStop.BlockNo).ValueInt, BlockNo = tStop.BlockNo, ItemNo = tStop.BlockNo });
                }

                if (trendVariablesList.Count > 0)
                {
                    result &= VvoCommunication.DownladParameter(trendVariablesList, this, null);
                }
            }
            
            // Returns false when any of the config, backup/restore, relay, lintab or trend
            // downloads failed.
            return result;
        }

        /// <summary>
        /// Schreibt die übergebenen Variablen in das Endgerät unter Berücksichtigung der Besonderheiten
        /// </summary>
        public Task<bool> WriteDeviceParameterAsync(List<VariableDefinition> parameterList, bool resetStateOfAllParameters = true)
        {
            // Runs the synchronous WriteDeviceParameter on the thread pool; the task's value is
            // that call's result.
            return Task.Run(() =>
            {
                return WriteDeviceParameter(parameterList, resetStateOfAllParameters);
            });
        }

        #endregion

        /// <summary>
        /// Runs WriteChangedDeviceParameter on the thread pool with the same reset flag and
        /// cancellation source.
        /// </summary>
        public Task<bool> WriteChangedDeviceParameterAsync(bool resetStateOfAllParameters = true, System.Threading.CancellationTokenSource cancel = null)
        {
            return Task.Run(() =>
            {
                return WriteChangedDeviceParameter(resetStateOfAllParameters, cancel);
            });
        }

        /// <summary>
        /// Restore download: the pending parameter list is built on the worker thread, and for
        /// Puls4x devices it is split into two downloads.
        /// </summary>
        public Task<bool> WriteRestoreDeviceParameterAsync(bool resetStateOfAllParameters = true, System.Threading.CancellationTokenSource cancel = null)
        {
            return Task.Run(() =>
            {
                List<VariableDefinition> paramList = GetDownloadParameterList();
                bool preResult = true;

                // IMPORTANT for mex4
                if (P3Functions.IsPuls4x(Context.DeviceTypeId))
                {
                    // These application, vessel, pipe and radar mode parameters are written ahead
                    // of all others for Puls4x devices.
                    string[] preDownloadParameter = new[]
                    {
                        "Application_MediumType",
                        "Application_ApplicationTypeLiquids",
                        "Application_ApplicationTypeSolids",
                        "Application_MediumLiquids",
                        "Application_MediumSolids",
                        "Application_VesselTopLiquids",
                        "Application_VesselBottomLiquids",
                        "Application_VesselBottomSolids",
                        "Application_PipeDiameter",
                        "Application_VesselHeight_MeasureEnd",
                        "DeviceConfig_RadarMode_Mode"
                    };

                    // The matching definitions are taken out of paramList, so each definition is
                    // written in exactly one of the two downloads.
                    List<VariableDefinition> preDownloadParameterList = paramList.Where(p => preDownloadParameter.Contains(p.Id)).ToList<VariableDefinition>();
                    foreach (VariableDefinition item in preDownloadParameterList)
                    {
                        paramList.Remove(item);
                    }

                    // The pre-download runs only if at least one of those parameters is pending;
                    // the two-second wait after it runs for every Puls4x device, even when nothing
                    // was pre-written.
                    if (preDownloadParameterList.Count > 0)
                    {
                        // write configuration parameter
                        preResult = WriteRestoreDeviceParameter(preDownloadParameterList, resetStateOfAllParameters, cancel);
                    }

                    // wait for device to complete internal calculation
                    Task.Delay(2000).Wait();
                }

                // If the split left nothing else pending, the result of the pre-download is
                // returned, or true when there was none, and modified flags are not reset.
                if (paramList != null && paramList.Count > 0)
                {
                    // The main write runs even if the pre-download failed, but ResetModified
                    // happens only when both succeeded.
                    bool res = WriteRestoreDeviceParameter(paramList, resetStateOfAllParameters, cancel) && preResult;
                    if (res) DevData.ResetModified();
                    return res;
                }
                else return preResult;
            });
        }

        /// <summary>
        /// Schreibt alle in den InstanzVariablen und TabellenVariablen veränderten Parameter in das Gerät
        /// </summary>
        /// <param name="resetStateOfAllParameters">Gibt an, ob der Status von allen Parametern zurückgesetzt</param>
        /// werden soll
        public bool WriteChangedDeviceParameter(bool resetStateOfAllParameters = true, System.Threading.CancellationTokenSource cancel = null)
        {
            // Collects every variable marked for writing; an empty or null list counts as success
            // and writes nothing.
            List<VariableDefinition> paramList = GetDownloadParameterList();

            // download parameter if any
            if (paramList != null && paramList.Count > 0)
            {
                // Modified flags are cleared only after a successful write, so a failed write
                // leaves all changes pending for a retry.
                bool res = WriteDeviceParameter(paramList, resetStateOfAllParameters);
                if (res) DevData.ResetModified();
                return res;
            }
            else return true;
        }

        /// <summary>
        /// Schreibt den übergebenen Parameterwert in das Gerät
        /// </summary>
        /// <param name="parameterId">Identifier of parameter</param>
        /// <param name="resetStateOfAllParameters">Gibt an, ob der Status von allen Parametern zurückgesetzt
        /// werden soll</param>
        public bool WriteChangedDeviceParameter(string parameterId, bool resetStateOfAllParameters = true)
        {
            // Stays true unless a parameter-specific write procedure runs and fails.
            bool result = true;
            Parameter par = ParameterList.Items.GetItemByName(parameterId);
            if (par != null)
            {
                // A DownloadException property of 1 means the parameter has its own procedure,
                // named "WriteParameter" plus the id; for example "Pin" gives "WriteParameterPin",
                // called with the context and model data when it exists.
                int dlExc = (int)par.GetPropertyValue("DownloadException", 0);
                if (dlExc == 1)
                {
                    var writeParameterProcedureName = "WriteParameter" + parameterId;
                    if (VvoCommunication.MethodExists(writeParameterProcedureName))
                        result = VvoCommunication.ExecuteMethod(writeParameterProcedureName, new object[] { Context, DevData });
                }
            }

            // The general download of all pending parameters runs only if the specific procedure
            // succeeded or was not needed.
            if (result)
            {
                List<VariableDefinition> paramList = GetDownloadParameterList();

                // download parameter if any
                if (paramList != null && paramList.Count > 0)
                {
                    result = WriteDeviceParameter(paramList, resetStateOfAllParameters);
                    if (result) DevData.ResetModified();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the tag text only for a string item with id DeviceTag; null and non-string items
        /// give null, since the caller's "as" cast produces null for them.
        /// </summary>
        internal static string CheckForDeviceTag(VvoDataItemString item)
        {
            if (item != null)
            {
                if (item.Id == "DeviceTag")
                {
                    return item.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies security and identity values of a written item into the key-ring storage under
        /// the given serial number; nothing happens without an item or storage interface.
        /// </summary>
        internal void SendKeyRingStorageInfo(VvoDataItem item, string serialnumber, bool isDownload = false)
        {
            if (item != null && KeyRingStorageInterface != null)
            {
                // Any exception from the storage calls is caught and ignored, so the download
                // result never depends on the key-ring store.
                try
                {
                    if (item.Id == "DeviceTag")
                    {
                        KeyRingStorageInterface.StoreDeviceTag(serialnumber, item.ToString());
                    }

                    if (item.Id == "DeviceName")
                    {
                        KeyRingStorageInterface.StoreDeviceName(serialnumber, item.ToString());
                    }

                    if (item.Id == "BluetoothEnabled")
                    {
                        // For BluetoothEnabled, LockAdjustEnabled and PskEnabled, an item text of
                        // "0" is stored as Protected and any other text as NotProtected.
                        KeyRingStorageInterface.StoreBluetoothProtectionStatus(serialnumber, item.ToString() == "0" ? BluetoothProtection.Protected : BluetoothProtection.NotProtected);
                    }

                    if (item.Id == "LockAdjustEnabled")
                    {
                        KeyRingStorageInterface.StoreParameterProtectionStatus(serialnumber, item.ToString() == "0" ? ParameterProtection.Protected : ParameterProtection.NotProtected);
                    }

                    if (item.Id == "PskEnabled")
                    {
                        KeyRingStorageInterface.StoreTcpIpProtectionStatus(serialnumber, item.ToString() == "0" ? TcpIpProtection.Protected : TcpIpProtection.NotProtected);
                    }

                    // On the P2 platform a numeric Pin is stored twice, once formatted for
                    // Bluetooth authentication and once for default user authorization; a text
                    // that does not parse as int stores nothing.
                    if (item.Id == "Pin" && Context.Plattform == "P2")
                    {
                        if (int.TryParse(item.ToString(), out int pin))
                        {
                            KeyRingStorageInterface.StoreBluetoothAuthentication(serialnumber, FormatPin(pin, true));
                            KeyRingStorageInterface.StoreDefaultUserAuthorization(serialnumber, FormatPin(pin, false));
                        }
                    }

                    if (item.Id == "PinEnabled" && Context.Plattform == "P2")
                    {
                        KeyRingStorageInterface.StoreParameterProtectionStatus(serialnumber, item.ToString() == "0" ? ParameterProtection.Protected : ParameterProtection.NotProtected);
                    }

                    if (item.Id == "SerialNumberAscii_SerialNumberAscii")
                    {
                        KeyRingStorageInterface.StoreSerialNumberAscii(serialnumber, item.ToString());
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Only gateway devices for which IsDis82 holds are read; all other devices return without
        /// any communication.
        /// </summary>
        public void ReadAdditionalDeviceProperties(VvoDevice device, System.Threading.CancellationToken cancel)
        {
            if (device is VvoGatewayDevice)
            {
                // workaround until the interface layer knows the context of this readout
                if (IsDis82(device.DtmId))
                {
                    // A null type number from the read leaves the device unchanged.
                    var typeNo = VvoCommunication.ReadVvo2P29(cancel);
                    if (typeNo != null)
                    {
                        // When the type number equals P29Dis82NonHart, the gateway's scan for
                        // sub-devices is switched off.
                        if (typeNo == DeviceIdentification.P29Dis82NonHart)
                            (device as VvoGatewayDevice).SkipSubDeviceScan = true;
                    }
                }
            }
        }

        /// <summary>
        /// Besides the reset of all variables, the measurement values cache flag is raised so the
        /// cached list is treated as stale.
        /// </summary>
        public void ResetStateOfAllParameters()
        {
            DevData.ResetStateOfAllParameters();
            _measurementValuesListCacheNeedsUpdate = true;
        }

        /// <summary>
        /// Variables whose ids are in excluded keep their status; the cache flag is raised as in
        /// the other overload.
        /// </summary>
        public void ResetStateOfAllParameters(string[] excluded)
        {
            DevData.ResetStateOfAllParameters(excluded);
            _measurementValuesListCacheNeedsUpdate = true;
        }

        public void ResetMeasurementValuesListCache()
        {
            _measurementValuesListCacheNeedsUpdate = true;
        }

        /// <summary>
        /// Durchläuft das Datenmodell nach Variablen mit dem Status 2 (zu schreiben?)
        /// und liefert für jedes Eintrag eine Parameterbeschreibung
        /// </summary>
        public List<VariableDefinition> GetDownloadParameterList()
        {
            // Instance variables are collected first and block variables second, so the result
            // keeps that order.
            List<VariableDefinition> parameterList = new List<VariableDefinition>();

            #region Instanz Variables

            // A variable is pending when Modified is 1 or its status is Write.
            foreach (InstanceVariable devDataVar in DevData.Variables)
            {
                // "modified" or "to be written"?
                if (devDataVar.Modified == 1 || devDataVar.Status == InstanceVariables.InstanceDataStatusTypes.Write)
                {
                    Parameter devDtmPar = ParameterList.Items.GetItemByName(devDataVar.ID);
                    // The ReadOnly property is evaluated with a fresh method argument, so it can
                    // depend on the current device state; read-only variables are never listed.
                    bool readOnly = (bool)devDtmPar.GetPropertyValue("ReadOnly", false, "", CreateDtmMethodArgument());
                    if (readOnly)
                    {
                        //should never happen
                        continue;
                    }

                    // this is a instanceVariable and not a table variable, so it cannot be a block variable...
                    if (String.IsNullOrEmpty(devDtmPar.TransactionName))
                    {
                        // ...surely it is a pureHAO file property set...
                        int fileNo = (int)devDtmPar.GetPropertyValue("FileNo", 0);
                        // With no transaction, the parameter is written through the file number
                        // and file index it is stored at.
                        int fileIndex = (int)devDtmPar.GetPropertyValue("FileIndex", 0);

                        // FileNo 0 means no file address; only LinTabX, LinearizationDocu,
                        // FalseEchoCurveBlob and DataLoggerActivate are still listed, and all
                        // others are skipped.
                        if (fileNo == 0)
                        {
                            if (devDtmPar.Name == "LinTabX")
                            {
                                parameterList.Add(new VariableDefinition { Id = devDataVar.ID, BlockType = null, BlockIndex = 0 });
                                continue;
                            }

                            if (devDtmPar.Name == "LinearizationDocu")
                            {
                                parameterList.Add(new VariableDefinition { Id = devDataVar.ID, BlockType = null, BlockIndex = 0 });
                                continue;
                            }

                            if (devDtmPar.Name == "FalseEchoCurveBlob")
                            {
                                parameterList.Add(new VariableDefinition { Id = devDataVar.ID, BlockType = null, BlockIndex = 0 });
                                continue;
                            }

                            if (devDtmPar.Name == "DataLoggerActivate")
                            {
                                parameterList.Add(new VariableDefinition { Id = devDataVar.ID, BlockType = null, BlockIndex = 0 });
                                continue;
                            }
                        }

                        else
                        {
                            // File number and index are narrowed to byte for the definition.
                            parameterList.Add(new VariableDefinition { Id = devDataVar.ID, FileNo = (byte)fileNo, FileIndex = (byte)fileIndex, BlockType = null, BlockIndex = 0 });
                            continue;
                        }
                        continue;
                    }

                    // A transaction name that does not resolve, or that names a command, is
                    // skipped, so only real variable transactions are downloaded.
                    Transaction trans = TransactionList.Items.GetItemByName(devDtmPar.TransactionName);
                    if (trans == null)
                    {
                        //should never happen...
                        continue;
                    }

                    if (trans.IsCommand)
                    {
                        // is a Command, no need to write as it is not a variable :-)
                        continue;
                    }
                    parameterList.Add(new VariableDefinition { Id = devDataVar.ID, BlockType = null, BlockIndex = 0 });
                }
            }

            #endregion

            #region Block VariableList

            // Block variables are listed with their block type and number so the download can
            // address the right block instance.
            foreach (Group td in DevData.Groups)
            {
                foreach (Block tb in td.Blocks)
                {
                    // The parsed block number is used only for LinTabX entries; the other entries
                    // take BlockNo from the variable itself.
                    int blockIndex = DtmMethodsBase.IntParse(tb.BlockNo);
                    foreach (InstanceVariable tvar in tb.Variables)
                    {
                        if (tvar.Modified == 1 || tvar.Status == InstanceVariables.InstanceDataStatusTypes.Write)
                        {
                            // LinTabX is listed before the read-only and transaction checks, since
                            // the table is written separately from the parameter download.
                            if (tvar.ID == "LinTabX")
                            {
                                parameterList.Add(new VariableDefinition { Id = tvar.ID, BlockIndex = blockIndex, BlockType = tvar.BlockType });
                                continue;
                            }

                            Parameter devDtmPar = ParameterList.Items.GetItemByName(tvar.ID);
                            bool readOnly = (bool)devDtmPar.GetPropertyValue("ReadOnly", false, "", CreateDtmMethodArgument());
                            if (readOnly)
                            {
                                // ReadOnly, no need to write
                                continue;
                            }

                            // Block variables without a transaction are skipped, unlike instance
                            // variables, which can fall back to a file address.
                            if (String.IsNullOrEmpty(devDtmPar.TransactionName))
                            {
                                // no transaction if a table variable?
                                continue;
                            }

                            Transaction trans = TransactionList.Items.GetItemByName(devDtmPar.TransactionName);
                            if (trans == null)
                            {
                                // should never happen...
                                continue;
                            }

                            if (trans.IsCommand)
                            {
                                // is a cammand, no need to write as it is not a variable :-)
                                continue;
                            }

                            parameterList.Add(new VariableDefinition { Id = tvar.ID, BlockIndex = tvar.BlockNo, BlockType = tvar.BlockType });
                        }
                    }
                }
            }
            #endregion

            // The list may be empty but is never null.
            return parameterList;
        }
    }
}

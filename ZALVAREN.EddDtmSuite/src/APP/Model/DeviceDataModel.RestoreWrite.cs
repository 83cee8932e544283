/*
 * Writes a selected parameter list from the loaded device data back to the connected device, for
 * example when restoring a saved configuration. Met8xx devices are handed to a separate writer.
 * All other devices go through checks, a sorted bulk download of the ordinary parameters, and then
 * extra writes for file parameters, linearization tables and device-specific tables, with
 * cancellation checked between phases. For PlicsMobile2 devices, bits of the MbList value are
 * cleared on the device before writing. A finally block downloads MbList again if the normal
 * restore step was not reached.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;



using ZALVAREN.APP.ServiceInterface;

using Xamarin.Essentials;


namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
    {
        #region Common DeviceData Access-functions of class DtmLibraryBase

        #region public Write/Read-functions

        /// <summary>
        /// Returns true when every phase finishes, and also when nothing needs the bulk download.
        /// Returns false on a failed check, a failed or throwing download, or a requested
        /// cancellation. Caution: for PlicsMobile2 devices this method removes the MbList entry
        /// from the caller's parameterList.
        /// </summary>
        public bool WriteRestoreDeviceParameter(List<VariableDefinition> parameterList, bool resetStateOfAllParameters = true, CancellationTokenSource cancel = null)
        {
            // Stays false unless the Met path returns true or the end of the try block is reached.
            bool result = false;
            // The helper object for the current function namespace answers the device-type
            // questions asked below.
            DtmMethodsBase deviceTypeFunc = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
            DtmMethodArgument arg = CreateDtmMethodArgument();
            bool attachStorageManagerChared = false, mbListCleared = false;

            // Met8xx devices skip everything below, including the MbList handling and the finally
            // block.
            if (deviceTypeFunc.IsMet8xx(arg))
            {
                // resetStateOfAllParameters is passed on, but cancel is not used on this path.
                result = WriteDeviceParameterMetV2(parameterList, resetStateOfAllParameters);
            }
            else
            {
                // This test uses the function-namespace helper. The checks inside the try block
                // use the platform string "P2" instead, so the two branches are decided
                // separately.
                if (deviceTypeFunc.IsPlicsMobile2(arg))
                {
                    // Starts from the MbList value currently held in the device data, not from the
                    // value on the device.
                    ByteArray data = new ByteArray(DevData.GetVariable("MbList").ValueStr);
                    // Clears 17 bits, indices 0 through 16, and leaves all higher bits as they
                    // were.
                    for (int i = 0; i <= 16; i++)
                    {
                        data.SetBit(i, false);
                    }
                    // The changed array is converted back to hex and then to bytes, because the
                    // download item expects raw bytes.
                    VvoDataItemByteArray item = new VvoDataItemByteArray("MbList")
                    {
                        Value = ByteArray.HexToBytes(data.StringValue)
                    };
                    // Sent on its own, with an empty progress callback, before any other parameter
                    // is written.
                    VvoCommunication.DownladParameter(new List<VvoDataItem>() { item }, this, progress => { });
                    // From here on, the finally block sends MbList again if the method leaves
                    // before the normal restore step.
                    mbListCleared = true;

                    // MbList is taken out of the list so the main loop does not download it. It is
                    // written once more at the end instead.
                    VariableDefinition varDef = parameterList.FirstOrDefault(p => p.Id == "MbList");
                    if (varDef != null)
                    {
                        parameterList.Remove(varDef);
                    }
                }

                // Every return inside this block, including the early checks, passes through the
                // finally block.
                try
                {
                bool isPlicsMobile2 = Context.Plattform == "P2";
                if (isPlicsMobile2)
                {
                    // For WHG devices, the restore stops when the WHG parameter check fails. The
                    // argument is rebuilt first, and later calls that take arg also receive this
                    // rebuilt one.
                    if (Context.OnlineInfo.WhgDevice == 1)
                    {
                        PlicsMethods dm = new PlicsMethods();
                        arg = new DtmMethodArgument(DevData, Context, Dictionary);
                        if (dm.CheckWhgParameter(arg) == false)
                        {
                            return false;
                        }
                    }

                    if (DevData.GetVariable("ApprovalSil").ValueInt == 1)
                    {
                        // this is not possible if we have an gateway connection
                        if (Context.OnlineInfo.FieldBusAddress != 0)
                        {
                            return false;
                        }
                    }

                    // The pre-download step must succeed, or the restore is refused.
                    if (VvoCommunication.WritePreDownloadP2(Context, DevData) == false)
                    {
                        return false;
                    }
                }

                // For Protrac devices, the density concentration values are sent up front, before
                // the main parameter loop.
                if(IsProtrac(Context.DeviceTypeId))
                {
                    // Only these four DensityAdjustUnit codes trigger the extra download. Any
                    // other value falls through with no action.
                    switch (DevData.GetVariable("DensityAdjustUnit").ValueInt)
                    {
                        case 105:
                        case 106:
                        case 246:
                        case 249:
                            {
                                // The download happens if any one of the three concentration
                                // variables is not marked unmodified. All three are then written
                                // together as one group.
                                if ((DevData.GetVariable("DensityConcentrationCarrier").Status != InstanceVariables.InstanceDataStatusTypes.unmodified || DevData.GetVariable("DensityConcentrationProduct").Status != InstanceVariables.InstanceDataStatusTypes.unmodified)
                                 || (DevData.GetVariable("DensityConcentrationUnit").Status != InstanceVariables.InstanceDataStatusTypes.unmodified))
                                {
                                    VvoDataItemInt ua = new VvoDataItemInt("DensityConcentrationUnit")
                                    {
                                        Value = DevData.GetVariable("DensityConcentrationUnit").ValueInt
                                    };
                                    VvoDataItemFloat ub = new VvoDataItemFloat("DensityConcentrationCarrier")
                                    {
                                        Value = (float)DevData.GetVariable("DensityConcentrationCarrier").ValueFloat
                                    };
                                    VvoDataItemFloat uc = new VvoDataItemFloat("DensityConcentrationProduct")
                                    {
                                        Value = (float)DevData.GetVariable("DensityConcentrationProduct").ValueFloat
                                    };
                                    VvoCommunication.DownladParameter(new List<VvoDataItem>() { ua, ub, uc }, this);
                                }

                                break;
                            }
                    }
                }

                // Parameters in this list are downloaded even when their DownloadException is
                // nonzero.
                string[] alwaysActiveParas = new string[] { "DeviceUnits_PhysicalValueUnit", "DeviceUnits_TemperatureUnit", 
                                                            "Application_MediumType", "Application_ApplicationTypeLiquids", "Application_ApplicationTypeSolids",
                                                            "Application_MediumLiquids", "Application_MediumSolids", "Application_VesselTopLiquids",
                                                            "Application_VesselBottomLiquids","Application_VesselBottomSolids",
                                                            "Application_PipeDiameter","Application_VesselHeight_MeasureEnd",
                                                            "MediumType","ApplicationTypeLiquids", "ApplicationTypeSolids",
                                                            "MediumLiquids", "MediumSolids", "VesselTopLiquids", "VesselBottomLiquids","VesselBottomSolids",
                                                            "PipeDiameter", "VesselHeight_MeasureEnd",
                                                            "ApplicationConfigPressure_ActiveApplication",
                                                            "HartAddress", "LoopCurrentMode", "Sdi12Address_Address", "ModbusDeviceAddresses_LevelmasterAddress","ModbusDeviceAddresses_ModbusAddress",
                                                            "ModbusSettings_LevelmasterAddress","ModbusSettings_ModbusAddress"};
                
                
                // Gets the parameters that have no device data item but do have a file-parameter
                // definition. They are written after the main download.
                List<VariableDefinition> fileData = new List<VariableDefinition>();
                
                // Gets the device data items for the bulk download.
                List<VvoDataItem> deviceData = new List<VvoDataItem>();
                foreach (VariableDefinition paraDef in parameterList)
                {
                    // Looks up the device item for the parameter, using its block index and block
                    // type. A null result means the parameter is not written as a normal device
                    // value.
                    VvoDataItem item = GetDataItem(paraDef.Id, ParameterList, TransactionList, DevData, Context, paraDef.BlockIndex, paraDef.BlockType);
                    if (item != null)
                    {
                        // Items that do not match the connected device version are skipped. Their
                        // version list is only written to debug output.
                        if (item.IsCompatibleWithDeviceVersion)
                        {
                            // force always dis/activate of special parameters
                            if (item.DownloadException == 0 || alwaysActiveParas.Contains(item.Id))
                            {
                                // On the P2 platform, items whose id starts with "Simulation" are
                                // never downloaded, even if they are in the always-active list.
                                if (isPlicsMobile2)
                                {
                                    if (item.Id.StartsWith("Simulation") == false)
                                    {
                                        deviceData.Add(item);
                                    }
                                }
                                else
                                {
                                    deviceData.Add(item);
                                }
                                
                            }
                        }
                        else
                        {
                            System.Diagnostics.Debug.WriteLine(
                                " Zu Variable: {0} der Gerätestand: {1},{2}, {3} nicht kompatibel  Adr: {4},{5}",
                                item.Id, item.DownloadVersions.Version, item.DownloadVersions.Revision, item.DownloadVersions.Revision2, item.Address,item.LengthBits);
                            foreach (var v in item.DownloadVersions.GetVersionList())
                            {
                                System.Diagnostics.Debug.WriteLine(
                                    "  busy:{0}  version:{1}   revision:{2}    revision2:{3}",
                                    v.IsActive, v.Version, v.Revision, v.Revision2);
                            }
                        }
                    }
                    else
                    {
                        // If the parameter is not a normal device value, it is tried as a file
                        // parameter. Ids that produce neither kind of item are silently dropped.
                        VariableDefinition fileItem = GetFileParameterDataItem(paraDef.Id, ParameterList, TransactionList, DevData, Context, paraDef.BlockIndex, paraDef.BlockType);
                        if(fileItem != null)
                            fileData.Add(fileItem);

                        // A FalseEchoCurveBlob entry marks the false-echo storage write that
                        // happens later. This only applies when the helper is a P3Functions
                        // instance that reports the storage as available.
                        if(paraDef.Id == "FalseEchoCurveBlob")
                        {
                            if(deviceTypeFunc is P3Functions && ((P3Functions)deviceTypeFunc).FalseEchoCurveStorageAvailable(arg))
                            {
                                attachStorageManagerChared = true;
                            }
                        }
                    }
                }

                // HartAddress is added whenever its instance variable is marked modified, whether
                // or not parameterList names it.
                InstanceVariable ivAddressSwitch = DevData.GetVariable("HartAddress");
                if (ivAddressSwitch != null && ivAddressSwitch.Status == InstanceVariables.InstanceDataStatusTypes.modified)
                {
                    VvoDataItem item = GetDataItem("HartAddress", ParameterList, TransactionList, DevData, Context, 0, null);
                    if (item != null)
                        deviceData.Add(item);
                }

                // Called for the four identity variables before the empty check, so it runs even
                // when nothing else is downloaded.
                ResetStateOfAllParameters(new string[] { "Serialnumber", "FirmwareVersion", "FirmwareVersionAscii","DeviceName" });


                // With no device items, the method returns true at once. File parameters,
                // linearization tables and the other later writes are then skipped.
                if (deviceData.Count == 0)
                {
                    return true;
                }

                if (cancel != null && cancel.IsCancellationRequested)
                {
                    return false;
                }

                // Sorted using the items' own ordering before the bulk download.
                deviceData.Sort();

                // For Bar devices, the slave activation is sent before the bulk download, but only
                // when the slave flag exists and is marked modified. A value greater than 0 means
                // activate.
                if (P3Functions.IsBar(Context.DeviceTypeId) && DevData.GetVariable("SensorSystemConfig_IsSlaveActive") != null)
                {
                    if (DevData.GetVariable("SensorSystemConfig_IsSlaveActive").Status == InstanceVariables.InstanceDataStatusTypes.modified)
                    {
                        VvoCommunication.SlaveActivationBarP3(Context, DevData, DevData.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt > 0);
                    }
                }

                try
                {
                    // The bulk download reports progress in the upper half of the scale: 0 becomes
                    // 50, 40 becomes 70 and 100 becomes 100. A false result from the download
                    // returns false.
                    if (VvoCommunication.DownladParameter(deviceData, this, progress =>
                    {
                        ProgressInformation prog;
                        prog = new ProgressInformation()
                        {
                            Percent = progress.Percent / 2.0 + 50.0
                        };
                        OnProgress(prog);
                    }))
                    {
                       // The serial number is read once and passed to SendKeyRingStorageInfo for
                       // every item.
                       string ksr = GetSerialnumber(this.DevData, false);

                        foreach (VvoDataItem item in deviceData)
                        {
                            // When resetStateOfAllParameters is true, this loop leaves the
                            // instance statuses unchanged.
                            if (!resetStateOfAllParameters)
                            {
                                // Uses the variable attached to the item if there is one,
                                // otherwise looks it up by id.
                                InstanceVariable iv = item.Variable == null ? DevData.GetVariable(item.Id) : item.Variable;
                                // The status codes 0, 27, 28 and 29 count as written. The variable
                                // becomes unmodified and its Modified counter goes back to 0. Any
                                // other code marks the variable as changed.
                                if ((item.VvoStatus == 0 || item.VvoStatus == 29 || item.VvoStatus == 28) || item.VvoStatus == 27)
                                {
                                    iv.Status = InstanceVariables.InstanceDataStatusTypes.unmodified;
                                    iv.Modified = 0;
                                }
                                else
                                {
                                    iv.Status = InstanceVariables.InstanceDataStatusTypes.changed;
                                }
                            }

                            // Items that are not string items are passed as null. When a tag value
                            // is returned, the callback gets the online serial number, the
                            // reconnect manager's active device id and that value.
                            var vv = CheckForDeviceTag(item as VvoDataItemString);
                            if(vv != null)
                            {
                                DeviceTagUpdateCallback?.Invoke(Context.OnlineInfo.SerialNumber, _reconnectManager.ActiveBtDeviceAddress.DeviceId, vv);
                            }

                            SendKeyRingStorageInfo(item, ksr,true);

                            // Cancelling here stops the loop, but the values already downloaded
                            // stay on the device.
                            if (cancel != null && cancel.IsCancellationRequested)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }

                if(cancel != null && cancel.IsCancellationRequested)
                {
                    return false;
                }

                if (fileData.Count > 0)
                {
                    // File parameters report progress in the lower half of the scale, so 40
                    // becomes 20.
                    WriteFileParameter(fileData, progress =>
                    {
                        ProgressInformation prog;
                        prog = new ProgressInformation()
                        {
                            Percent = progress.Percent / 2.0
                        };
                        OnProgress(prog);
                    });
                }

                // The table is written only when LinTabX was requested. The LinTabY values are
                // read from the device data even if LinTabY was not in the list.
                VariableDefinition linTab = parameterList.FirstOrDefault(i => i.Id == "LinTabX");
                if (linTab != null)
                {
                    List<float[]> tble = new List<float[]>();
                    InstanceVariableArray ivaX = (InstanceVariableArray)DevData.GetVariable("LinTabX");
                    InstanceVariableArray ivaY = (InstanceVariableArray)DevData.GetVariable("LinTabY");
                    // Builds one X/Y pair per index. The count comes from LinTabX, so LinTabY must
                    // have at least as many entries.
                    for (int i = 0; i < ivaX.Variables.Count; i++)
                    {
                        tble.Add(new float[] {(float)ivaX.Variables[i].ValueDbl ,
                                              (float)ivaY.Variables[i].ValueDbl});
                    }
                    // The second flag is true for the P3 platform. The third is true for Fmcw,
                    // Puls2x and Puls4x device types. Progress is again mapped to the lower half
                    // of the scale.
                    VvoCommunication.WriteLintab(tble, Context.Plattform == "P3", (P3Functions.IsFmcw(Context.DeviceTypeId)
                                                                           || P3Functions.IsPuls2x(Context.DeviceTypeId)
                                                                           || P3Functions.IsPuls4x(Context.DeviceTypeId)), progress =>
                    {
                        ProgressInformation prog;
                        prog = new ProgressInformation()
                        {
                            Percent = progress.Percent / 2.0
                        };
                        OnProgress(prog);
                    });
                }

                if (cancel != null && cancel.IsCancellationRequested)
                {
                    return false;
                }


                VariableDefinition linDoc = parameterList.FirstOrDefault(i => i.Id == "LinearizationDocu");
                if (linDoc != null)
                {
                    List<byte> docu = new List<byte>();
               
                    string ss = DevData.GetVariable("LinearizationDocu").ValueStr;
                    // A value shorter than two characters cannot hold one hex byte, so a single
                    // zero byte is written. Otherwise the hex string is decoded.
                    if (ss.Length < 2)
                    {
                        docu.Add(0);
                    }
                    else
                    {
                        docu.AddRange(ByteArray.HexToBytes(ss));
                    }
                    VvoCommunication.WriteLinearizationDataP3(docu);
                }


                // Runs only when the parameter loop found FalseEchoCurveBlob and the P3 storage
                // check passed.
                if(attachStorageManagerChared)
                {
                    var s = new string[2];
                    s[0] = DevData.GetVariable("FalseEchoCurveBlob").ValueStr;
                    s[1] = DevData.GetVariable("FalseSignal")?.ValueStr;
                    bool bst = VvoCommunication.WriteFalseSignalStorageManagerP3(out s, Context);
                }


                // The normal MbList restore. The full stored value is sent, including the 17 bits
                // that were cleared at the start.
                if (deviceTypeFunc.IsPlicsMobile2(arg))
                {
                    VvoDataItemByteArray mb = new VvoDataItemByteArray("MbList")
                    {
                        Value = ByteArray.HexToBytes(DevData.GetVariable("MbList").ValueStr)
                    };
                    VvoCommunication.DownladParameter(new List<VvoDataItem>() { mb }, this);
                    // Once the value has been restored here, the finally block does not send it
                    // again.
                    mbListCleared = false;

                    // HartMasterMode is not taken from the device data. It is read from the device
                    // and only bit value 2 is changed. For example, mode 5 with selection 1
                    // becomes 7, and mode 7 with any other selection becomes 5.
                    if (parameterList.Any(p => p.Id == "HartMasterMode"))
                    {
                        VvoDataItemInt hartMode = new VvoDataItemInt("HartMasterMode");
                        VvoCommunication.UploadParameter(new List<VvoDataItem>() { hartMode }, this);
                        int mode = hartMode.Value;

                        var masterSel = DevData.GetVariable("HartMasterModeSel").ValueInt;
                        if (masterSel == 1)
                        {
                            mode |= 2;
                        }
                        else
                        {
                            mode &= ~2;
                        }

                        hartMode = new VvoDataItemInt("HartMasterMode")
                        {
                            Value = mode
                        };
                        VvoCommunication.DownladParameter(new List<VvoDataItem>() { hartMode }, this);
                    }
                }

                if (IsProtrac(Context.DeviceTypeId))
                {
                    ProTracFunctions tracF = new ProTracFunctions();

                    bool ret;

                    // The application type decides which linearization tables are written: Level,
                    // Density or Weigh. More than one can apply.
                    if (tracF.IsApplicationLevel(arg) || tracF.IsApplicationSummationSlaveWithOutput(arg)
                                                      || tracF.IsApplicationVaporCompensationWithOutput(arg))
                    {
                        ret = VvoCommunication.WriteProtracLinTable(Context, DevData, "Level");
                    }

                    if (tracF.IsApplicationDensity(arg))
                    {
                        ret = VvoCommunication.WriteProtracLinTable(Context, DevData, "Density");
                    }

                    if (tracF.IsApplicationWeighScale(arg) || tracF.IsApplicationWeighScaleSumSlave(arg))
                    {
                        ret = VvoCommunication.WriteProtracLinTable(Context, DevData,"Weigh");
                    }

                    // These four input tables and the four temperature-compensation tables are
                    // written for every Protrac device. Their return values do not change the
                    // method's result.
                    ret = VvoCommunication.WriteProtracInputTable(Context, DevData, ProTracFunctions.Applications.DensitySummationSlave);
                    ret = VvoCommunication.WriteProtracInputTable(Context, DevData, ProTracFunctions.Applications.VaporCompensation);
                    ret = VvoCommunication.WriteProtracInputTable(Context, DevData, ProTracFunctions.Applications.WeighScale);
                    ret = VvoCommunication.WriteProtracInputTable(Context, DevData, ProTracFunctions.Applications.WeighScaleSumSlave);

                    ret = VvoCommunication.WriteProtracTable(Context, DevData, "TempCompApiCoeff");
                    ret = VvoCommunication.WriteProtracTable(Context, DevData, "TempCompApiDensity");
                    ret = VvoCommunication.WriteProtracTable(Context, DevData, "TempCompDensity");
                    ret = VvoCommunication.WriteProtracTable(Context, DevData, "TempCompTemp");
                }

                // Reached only when no early return or exception happened in any phase.
                result = true;
                }
                finally
                {
                    // True only if the method left between the MbList clearing and its restore.
                    // The stored MbList value is then sent, so the device is not left with its
                    // bits cleared.
                    if (mbListCleared)
                    {
                        VvoDataItemByteArray mbRestore = new VvoDataItemByteArray("MbList")
                        {
                            Value = ByteArray.HexToBytes(DevData.GetVariable("MbList").ValueStr)
                        };
                        VvoCommunication.DownladParameter(new List<VvoDataItem>() { mbRestore }, this);
                    }
                }

            }

            // Result of the Met writer, or of the non-Met path when it reaches its end.
            return result;

        }

        #endregion
        #endregion
    }

}

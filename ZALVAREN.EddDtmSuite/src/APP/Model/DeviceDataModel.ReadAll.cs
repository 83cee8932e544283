/*
 * Uploads device parameters from the connected device into the DevData variable store in one long
 * ordered pass. ReadAllDeviceParameter first counts the optional special reads to size the
 * progress phases. It then reads, through VvoCommunication, the extra P2 index and unit variables,
 * then the main list of static parameters not yet uploaded, and optionally all dynamic values.
 * After that it runs family-specific reads: linearization tables, P3 add electronics and false
 * echo data, P2 false signal storage, ProTrac arrays, and MetV2 and Plicsmobile2 blocks. Most of
 * these write values back into DevData and mark them Uploaded. The cancellation token is polled
 * between stages, and a cancelled run returns false while keeping whatever was already written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.APP.ServiceInterface;

// ReSharper disable UseStringInterpolation
// ReSharper disable CommentTypo
// ReSharper disable MemberCanBeMadeStatic.Local
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Representation of Data of the Device - main Model Class
    /// </summary>
    public partial class DeviceDataModel : IDiagnosis
    {
        /// <summary>
        /// Perform an Upload of all device Parameters
        /// </summary>
        /// <param name="cancel">Cancellation Token</param>
        /// <param name="includeDynamicValues">Also read the dynamic values</param>
        /// <returns>Result of Upload</returns>
        public bool ReadAllDeviceParameter(CancellationToken cancel, bool includeDynamicValues = false)
        {
            // Holds the result of the most recent read call; each read step below assigns it
            // afresh rather than combining results.
            var returnValue = true;
            // The same argument object is passed to every function-set query and standard read
            // below.
            var arg = CreateDtmMethodArgument();

            // Platform is compared as the exact strings "P2" and "P3". isP2 gates the index
            // reference collection, the bus-specific unit variables and the P2 false signal read.
            var isP2 = Context.Plattform == "P2";
            // Measuring type and bus type come from the sub device id built from DeviceTypeId, and
            // both steer which extra P2 reads run.
            var subDevId = new ZalvarenSubDeviceId(Context.DeviceTypeId);
            // The runtime type of this function set, such as DisFunctions or ProTracFunctions,
            // selects the special branches further down.
            var functionSetup = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
            var isFmcw = P3Functions.IsFmcw(Context.DeviceTypeId);
            var isAura = P3Functions.IsAura(Context.DeviceTypeId);

            // readingsNeeded counts the optional special reads so each can get its own progress
            // phase. readingsDone is advanced in one place only, after the P3 false echo read.
            int readingsDone = 0, readingsNeeded = 0;

            // Each check in this block stands for one later stage that advances CurrentPhase: the
            // LinTab curve, P3 add electronics, P3 false echo storage, the P3Bar sensor curve, P2
            // false signal storage and the ProTrac curves.
            if (DevData.GetVariable("LinTabX") is InstanceVariableArray)
            {
                readingsNeeded += 1;
            }

            if (Context.Plattform == "P3")
            {
                // The function set is fetched again under its P3Functions type. The same
                // visibility and availability queries with arg are repeated later when those
                // stages actually run.
                var p3Function = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) as P3Functions;

                if (p3Function.AddElectronicsVisible(arg))
                {
                    readingsNeeded += 1;
                }

                if (p3Function.FalseEchoCurveStorageAvailable(arg))
                {
                    readingsNeeded += 1;
                }

                // Only P3Bar function sets have the sensor linearization curve stage, and it
                // counts only if SensLinTabX is an array.
                if (p3Function is P3BarFunctions)
                {
                    if (DevData.GetVariable("SensLinTabX") is InstanceVariableArray)
                    {
                        readingsNeeded += 1;
                    }
                }
            }

            // P2 devices with puls, son or flex measuring type get the false signal storage stage.
            if (isP2 && (subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
                         subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son ||
                         subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex))
            {
                readingsNeeded += 1;
            }

            if (functionSetup is ProTracFunctions)
            {
                readingsNeeded += 1;
            }

            // The first phase covers the standard parameter reads and gets whatever the special
            // reads leave over, since each special read takes 10. Example: three special reads
            // give the parts 70, 10, 10, 10, while none gives a single phase of 100.
            var progressPhases =  new List<double>() { 100 - (readingsNeeded * 10) };
            for (int i=0; i<readingsNeeded; i++) { progressPhases.Add(10); }

            // CurrentPhase starts at 0, the standard read phase, and each special stage increments
            // it just before its read.
            ProgressPhaseDefinition = new ProgressPhase()
            {
                CurrentPhase = 0,
                RelativePart = progressPhases.ToArray()
            };

            // Collects names of variables read in a call of their own before the main list. For P2
            // devices this starts with the secondary value unit variables matching the bus type.
            var additionalVariables = new List<string>();
            if (isP2)
            {
                // An ff bus adds the two Ff unit variables and a pb bus the two Pa ones; any other
                // bus type adds none here.
                if (subDevId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    additionalVariables.Add("FfSecondaryValue1Unit");
                    additionalVariables.Add("FfSecondaryValue2Unit");
                }

                if (subDevId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    additionalVariables.Add("PaSecondaryValue1Unit");
                    additionalVariables.Add("PaSecondaryValue2Unit");
                }
            }

            // Builds the main read list from every DevData variable that resolves to a data item,
            // fits the device version, is static, has an UploadException of 0 and is not yet
            // Uploaded. A repeated call therefore skips anything an earlier upload already filled.
            var parametersToRead = new List<VvoDataItem>();
            foreach (var variable in DevData.Variables)
            {
                // GetDataItem may return null; such variables are skipped in this pass and in the
                // dynamic pass alike.
                var item = GetDataItem(variable.ID, ParameterList, TransactionList, DevData, Context);
                if (item != null)
                {
                    if (item.IsCompatibleWithDeviceVersion)
                    {
                        if (!item.IsDynamic && item.UploadException == 0 && variable.Status != InstanceVariables.InstanceDataStatusTypes.Uploaded)
                        {
                            parametersToRead.Add(item);
                            if (isP2)
                            {
                                // For P2, every index of the item's transaction that refers to
                                // another variable adds that variable name to the additional list.
                                if (TransactionList.GetItemForContent(item.Id) is VvoTransaction transactionInfo)
                                {
                                    for (var iIndex = 0; iIndex < transactionInfo.IndexList.Count(); iIndex++)
                                    {
                                        var index = transactionInfo.IndexList[iIndex];
                                        // Only reference indices name a variable, so other index
                                        // kinds are ignored. The Contains check keeps names
                                        // unique. Example: two parameters indexed by the same
                                        // variable add that name once.
                                        if (index is VvoIndexRef)
                                        {
                                            if (!additionalVariables.Contains((index as VvoIndexRef).VariableReference))
                                            {
                                                additionalVariables.Add((index as VvoIndexRef).VariableReference);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The result of CheckP2ModificationDateUploadIsNeeded is handed only to the main read
            // below. The additional read and the dynamic read pass false in that position.
            var infiniteModificationLoopCominingFromCatalogue = CheckP2ModificationDateUploadIsNeeded();

            // Additional variables are read in a separate call that runs before the main list.
            if (additionalVariables.Count > 0)
            {
                var additionalParameter = new List<VvoDataItem>();
                foreach (var sVarName in additionalVariables)
                {
                    // Names that do not resolve to a data item are dropped without notice, and the
                    // call is skipped if none resolve.
                    var item = GetDataItem(sVarName, ParameterList, TransactionList, DevData, Context);
                    if (item != null)
                    {
                        additionalParameter.Add(item);
                    }
                }

                if (additionalParameter.Count > 0)
                {
                    returnValue = VvoCommunication.ReadStandardParameters(arg, this, false, additionalParameter, SendDeviceTagUpdateCallback);
                    // A cancel during this read stops the method before the main list is read.
                    if (cancel.IsCancellationRequested) return false;
                }
            }

            // Skipped when the filter above left nothing to read; SendDeviceTagUpdateCallback is
            // passed to every standard read in this method.
            if (parametersToRead.Count > 0)
                returnValue = VvoCommunication.ReadStandardParameters(arg, this, infiniteModificationLoopCominingFromCatalogue, parametersToRead, SendDeviceTagUpdateCallback);

            // Cancellation is polled between stages; returning false leaves the values read so far
            // in DevData.
            if (cancel.IsCancellationRequested) return false;

            // Special Versions
            if (functionSetup is DisFunctions)
            {
                // For DisFunctions devices the ASCII firmware version comes from the function set,
                // not the standard read, and is marked Uploaded directly.
                DevData.GetVariable("FirmwareVersionAscii").ValueStr = (functionSetup as DisFunctions).GetFirmwareVersionAscii(arg);
                DevData.GetVariable("FirmwareVersionAscii").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
            }

            if (includeDynamicValues)
            {
                // The dynamic pass takes only version-compatible dynamic items, with no check of
                // upload exception or status. These items are therefore read again on every call
                // that sets includeDynamicValues.
                parametersToRead = new List<VvoDataItem>();
                foreach (var variable in DevData.Variables)
                {
                    var item = GetDataItem(variable.ID, ParameterList, TransactionList, DevData, Context);
                    if (item != null)
                    {
                        if (item.IsCompatibleWithDeviceVersion)
                        {
                            // Static items are left out here because the first pass already
                            // handled them.
                            if (item.IsDynamic)
                                parametersToRead.Add(item);
                        }
                    }
                }

                if (parametersToRead.Count > 0)
                    returnValue = VvoCommunication.ReadStandardParameters(arg, this, false, parametersToRead, SendDeviceTagUpdateCallback);

                // DisFunctions devices also read four named dynamic groups through
                // ReadDynamicValuesDis82, and their results do not touch returnValue.
                if (functionSetup is DisFunctions)
                {
                    // Special dynamic value groups
                    VvoCommunication.ReadDynamicValuesDis82(Context, DevData, "DiagnoseSensor_Group_02");
                    VvoCommunication.ReadDynamicValuesDis82(Context, DevData, "DiagnoseSensor_Group_03");
                    VvoCommunication.ReadDynamicValuesDis82(Context, DevData, "DiagnoseGruppe");
                    VvoCommunication.ReadDynamicValuesDis82(Context, DevData, "MeasurementValuesGeneric");
                }
            }

            if (cancel.IsCancellationRequested) return false;

            // LinTabX,LinTabY
            var linearizationCurveX = DevData.GetVariable("LinTabX") as InstanceVariableArray;
            // Both curve halves must exist as InstanceVariableArray, and Aura devices skip this
            // curve entirely.
            var linearizationCurveY = DevData.GetVariable("LinTabY") as InstanceVariableArray;
            if (!isAura)
            {
                if (linearizationCurveX != null && linearizationCurveY != null)
                {
                    // Only the status of the first X entry decides whether the table is read; when
                    // it is already Uploaded, both curves stay as they are.
                    if (linearizationCurveX.Variables[0].Status != InstanceVariables.InstanceDataStatusTypes.Uploaded)
                    {
                        ProgressPhaseDefinition.CurrentPhase++;
                        // The second argument is true on the P3 platform, the third for FMCW,
                        // Puls2x and Puls4x devices. The CurrentPhase step above happens even if
                        // the read then fails.
                        returnValue = VvoCommunication.ReadLintab(out var linTab, Context.Plattform == "P3", (isFmcw || P3Functions.IsPuls2x(Context.DeviceTypeId)) || P3Functions.IsPuls4x(Context.DeviceTypeId));
                        if (returnValue)
                        {
                            // Both collections are replaced rather than updated, so a successful
                            // read always ends with exactly 33 entries each, named LinTabX0 to
                            // LinTabX32 and LinTabY0 to LinTabY32.
                            linearizationCurveX.Variables = new InstanceVariableCollection();
                            linearizationCurveY.Variables = new InstanceVariableCollection();

                            // Device points fill the first entries and are marked Uploaded, the
                            // rest get 100 and keep their default status. Example: a device table
                            // of 5 points gives entries 0 to 4 from the device and 5 to 32 set to
                            // 100.
                            for (var i = 0; i < 33; i++)
                            {
                                if (i < linTab.Count)
                                {
                                    // Column 0 of each device point feeds the X curve and column 1
                                    // the Y curve.
                                    linearizationCurveX.Variables.Add(new InstanceVariable("LinTabX" + i, InstanceVariables.InstanceDataTypes.Float)
                                    {
                                        ValueDbl = linTab[i][0],
                                        Status = InstanceVariables.InstanceDataStatusTypes.Uploaded
                                    });

                                    linearizationCurveY.Variables.Add(new InstanceVariable("LinTabY" + i, InstanceVariables.InstanceDataTypes.Float)
                                    {
                                        ValueDbl = linTab[i][1],
                                        Status = InstanceVariables.InstanceDataStatusTypes.Uploaded
                                    });
                                }
                                else
                                {
                                    linearizationCurveX.Variables.Add(new InstanceVariable("LinTabX" + i, InstanceVariables.InstanceDataTypes.Float)
                                    {
                                        ValueDbl = 100
                                    });

                                    linearizationCurveY.Variables.Add(new InstanceVariable("LinTabY" + i, InstanceVariables.InstanceDataTypes.Float)
                                    {
                                        ValueDbl = 100
                                    });
                                }
                            }

                            // The arrays themselves are marked Uploaded only after a successful
                            // read; a failed read leaves the old entries untouched.
                            linearizationCurveX.Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                            linearizationCurveY.Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                        }
                    }
                }
            }

            // Remaining stages run even if the linearization read failed, since only cancellation
            // stops the method.
            if (cancel.IsCancellationRequested) return false;

            // P3* FMCW, FMPW, FMDP via blocks
            if (Context.Plattform == "P3")
            {
                var p3Function = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace) as P3Functions;

                // Additional electronics information

                if (p3Function.AddElectronicsVisible(arg))
                {
                    ProgressPhaseDefinition.CurrentPhase++;
                    // On success five variables are filled and marked Uploaded. Three have names
                    // supplied by the P3 function set, and the hardware and software versions use
                    // fixed names.
                    returnValue = VvoCommunication.ReadAddElectronicsP3(p3Function, out var serialNr, out var variant, out var variantIndex, out var softVersion, out var hardVersion);
                    if (returnValue)
                    {
                        DevData.GetVariable(p3Function.GetParNameAddElectronicsSerialNo()).ValueStr = serialNr;
                        DevData.GetVariable(p3Function.GetParNameAddElectronicsVariant()).ValueStr = variant;
                        DevData.GetVariable(p3Function.GetParNameAddElectronicsVariantIndex()).ValueStr = variantIndex;
                        DevData.GetVariable(p3Function.GetParNameAddElectronicsSerialNo()).Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                        DevData.GetVariable(p3Function.GetParNameAddElectronicsVariant()).Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                        DevData.GetVariable(p3Function.GetParNameAddElectronicsVariantIndex()).Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                        DevData.GetVariable("AddElectronicsHardwareVersion").ValueStr = hardVersion;
                        DevData.GetVariable("AddElectronicsHardwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                        DevData.GetVariable("AddElectronicsSoftwareVersion").ValueStr = softVersion;
                        DevData.GetVariable("AddElectronicsSoftwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                    }
                }

                // A cancel here skips the false echo, sensor curve and documentation reads.
                if (cancel.IsCancellationRequested) return false;

                // False Echo Signal Curves

                if (p3Function.FalseEchoCurveStorageAvailable(arg))
                {
                    ProgressPhaseDefinition.CurrentPhase++;
                    // On success the storage manager string goes into FalseEchoCurveBlob, with
                    // Modified reset to 0 alongside the Uploaded status.
                    returnValue = VvoCommunication.ReadFalseSignalStorageManagerP3(out var sManager, Context);
                    if (returnValue)
                    {
                        DevData.GetVariable("FalseEchoCurveBlob").ValueStr = sManager;
                        DevData.GetVariable("FalseEchoCurveBlob").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                        DevData.GetVariable("FalseEchoCurveBlob").Modified = 0;
                    }

                    // The manual false echo table goes to FalseSignal only if that variable
                    // exists, and this result replaces the storage manager outcome in returnValue.
                    returnValue = VvoCommunication.ReadFalseSignalManualFalseEchoesP3(out string sSignalTable, Context);
                    if (returnValue)
                    {
                        if (DevData.GetVariable("FalseSignal") != null)
                        {
                            DevData.GetVariable("FalseSignal").ValueStr = sSignalTable;
                            DevData.GetVariable("FalseSignal").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                        }
                    }

                    // Reports progress after the false echo stage whether or not its reads
                    // succeeded.
                    OnProgress(new ProgressInformation(++readingsDone, readingsNeeded));
                }

                if (cancel.IsCancellationRequested) return false;

                // *P3* only
                if (p3Function is P3BarFunctions)
                {
                    // Fill value for sensor curve entries beyond the points the device returned.
                    var c = 10000.0f;

                    linearizationCurveX = DevData.GetVariable("SensLinTabX") as InstanceVariableArray;
                    linearizationCurveY = DevData.GetVariable("SensLinTabY") as InstanceVariableArray;
                    if (linearizationCurveX != null && linearizationCurveY != null)
                    {
                        // Unlike LinTab, the array Status rather than its first entry decides
                        // whether the sensor curve is read.
                        if (linearizationCurveX.Status != InstanceVariables.InstanceDataStatusTypes.Uploaded)
                        {
                            // The size is captured before the collections are replaced, so the
                            // rebuilt curve keeps its existing entry count. Example: 20 existing
                            // entries and 12 device points give 12 Uploaded points plus 8 entries
                            // at 10000.
                            var originalLinCurveSize = linearizationCurveX.Variables.Count;
                            ProgressPhaseDefinition.CurrentPhase++;
                            returnValue = VvoCommunication.ReadLintab(out var linTab, true, false, true);
                            if (returnValue)
                            {
                                linearizationCurveX.Variables = new InstanceVariableCollection();
                                linearizationCurveY.Variables = new InstanceVariableCollection();

                                for (var i = 0; i < originalLinCurveSize; i++)
                                {
                                    if (i < linTab.Count)
                                    {
                                        linearizationCurveX.Variables.Add(new InstanceVariable($"SensLinTabX{i}", InstanceVariables.InstanceDataTypes.Float)
                                        {
                                            ValueDbl = linTab[i][0],
                                            Status = InstanceVariables.InstanceDataStatusTypes.Uploaded
                                        });

                                        linearizationCurveY.Variables.Add(new InstanceVariable($"SensLinTabY{i}", InstanceVariables.InstanceDataTypes.Float)
                                        {
                                            ValueDbl = linTab[i][1],
                                            Status = InstanceVariables.InstanceDataStatusTypes.Uploaded
                                        });
                                    }
                                    else
                                    {
                                        linearizationCurveX.Variables.Add(new InstanceVariable($"SensLinTabX{i}", InstanceVariables.InstanceDataTypes.Float)
                                        {
                                            ValueDbl = c
                                        });

                                        linearizationCurveY.Variables.Add(new InstanceVariable($"SensLinTabY{i}", InstanceVariables.InstanceDataTypes.Float)
                                        {
                                            ValueDbl = c
                                        });
                                    }
                                }

                                // As with LinTab, the arrays are marked Uploaded only when the
                                // device read succeeded.
                                linearizationCurveX.Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                                linearizationCurveY.Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                            }
                        }
                    }
                }

                // The documentation read below runs only when LinearizationDocu exists and the
                // device is not Aura.
                if (cancel.IsCancellationRequested) return false;

                // Linearization Docu
                if (DevData.Exists("LinearizationDocu") && !isAura)
                {
                    returnValue = VvoCommunication.ReadLinearizationDataP3(out var lintabData);
                    if (returnValue)
                    {
                        var s = "";
                        // Data of 3 bytes or fewer leaves LinearizationDocu unchanged.
                        if (lintabData.Count > 3)
                        {
                            var b = lintabData.ToArray();
                            // The value in bytes 1 and 2 is converted by BytesToLongVVO2, and 3 is
                            // added before passing it to BytesToHex. Example: a value of 10 gives
                            // 13.
                            var crc = (int)ByteArray.BytesToLongVVO2(b, 1, 2);
                            s = ByteArray.BytesToHex(b, (crc + 3));

                            // Setting value as online value because in both device families the online value is read first and set as offline value
                            DevData.GetVariable("LinearizationDocu").SetOnlineValue(s);
                        }
                    }
                }
            }

            // Special P2 variables
            if (isP2 && (subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
                         subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son ||
                         subDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex))
            {
                // This step matches the P2 phase counted at the start under the same
                // measuring-type condition.
                ProgressPhaseDefinition.CurrentPhase++;
                // resultArray holds three strings in fixed order: suppression, signal table and
                // scan rate.
                returnValue = VvoCommunication.ReadFalseSignalStorageP2(out var resultArray, DevData, Context);
                if (returnValue)
                {
                    DevData.GetVariable("FalseSignalSuppression").ValueStr = resultArray[0];
                    DevData.GetVariable("FalseSignalSuppression").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                    // FalseSignal is optional here as in the P3 branch, while the suppression and
                    // scan rate variables are used without an existence check.
                    if (DevData.GetVariable("FalseSignal") != null)
                    {
                        DevData.GetVariable("FalseSignal").ValueStr = resultArray[1];
                        DevData.GetVariable("FalseSignal").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                    }

                    DevData.GetVariable("FalseSignalScanRate").ValueStr = resultArray[2];
                    DevData.GetVariable("FalseSignalScanRate").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                }
            }

            if (functionSetup is ProTracFunctions)
            {
                ProgressPhaseDefinition.CurrentPhase++;

                // ProTrac LinTabX,LinTabY
                var pFunctions = functionSetup as ProTracFunctions;

                // Uses the current integer value of ApplicationTypeSel, cast directly to the
                // Applications enum.
                var applicationType = (ProTracFunctions.Applications)DevData.GetVariable("ApplicationTypeSel").ValueInt;
                // The three flags test disjoint enum values, so at most one of the curve reads
                // below runs.
                var isAdjustableLinCurveDevice = applicationType == ProTracFunctions.Applications.Level || applicationType == ProTracFunctions.Applications.Interface;
                var isWeighColumnLinCurveDevice = applicationType == ProTracFunctions.Applications.Flow_C || applicationType == ProTracFunctions.Applications.Flow_V;
                var isWeighLinCurveDevice = applicationType == ProTracFunctions.Applications.Weigh;
                var linYCompensation = false;

                if (isWeighColumnLinCurveDevice)
                {
                    // For Flow_C and Flow_V, linYCompensation follows whether the temperature
                    // input is visible; the progress percentage p is forwarded as
                    // ProgressInformation.
                    linYCompensation = pFunctions.InpTemperatureVisible(arg);
                    VvoCommunication.ProtracReadAdjLinCurve(Context, DevData, isWeighColumnLinCurveDevice, linYCompensation, p => OnProgress(new ProgressInformation(p)));
                }

                if (isAdjustableLinCurveDevice)
                {
                    // For Level and Interface the same adjustable-curve read runs with both flags
                    // false, because those flags are only set in the flow branch.
                    VvoCommunication.ProtracReadAdjLinCurve(Context, DevData, isWeighColumnLinCurveDevice, linYCompensation, p => OnProgress(new ProgressInformation(p)));
                }

                if (isWeighLinCurveDevice)
                {
                    VvoCommunication.ProtracReadWeighLinCurve(Context, DevData, p => OnProgress(new ProgressInformation(p)));
                }
                // Each array read is followed by a cancel check. The boolean second argument
                // differs per array and is passed through unchanged.
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("TempCompTemp", true, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("TempCompDensity", true, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("TempCompApiDensity", true, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("TempCompApiCoeff", true, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("InpXRayAddr", false, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("InpSummationAddr", false, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("InpNormCompAddr", false, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("InpAutostandardizeAddr", false, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                VvoCommunication.ProtracReadArray("InpAutostandardizeVal", true, Context, DevData, pFunctions);
                if (cancel.IsCancellationRequested) return false;
                // InpAutostandardizeTrigger is read only when IsCompatibleVersion("J", DevData)
                // holds.
                if (pFunctions.IsCompatibleVersion("J", DevData))
                {
                    VvoCommunication.ProtracReadArray("InpAutostandardizeTrigger", false, Context, DevData, pFunctions);
                    if (cancel.IsCancellationRequested) return false;
                }

                // These ProTrac variables are marked Uploaded here without a read of their own in
                // this method.
                DevData.GetVariable("FalseSignalFunctionSel").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;

                // Moisture
                DevData.GetVariable("InpMoist").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;

                // XRay Slave Output
                if (DevData.GetVariable("XRaySlaveOutput").ValueInt == 255)
                {
                    // A value of 255 is replaced by 0 and marked Configured instead of Uploaded.
                    DevData.GetVariable("XRaySlaveOutput").ValueInt = 0;
                    DevData.GetVariable("XRaySlaveOutput").Status = InstanceVariables.InstanceDataStatusTypes.Configured;
                }

                DevData.GetVariable("StandardizationValue").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;

                // The existence of the PV code variable gates marking both the PV and the SV code
                // variables.
                if (DevData.Exists("DeviceVariableCodeForPV"))
                {
                    DevData.GetVariable("DeviceVariableCodeForPV").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                    DevData.GetVariable("DeviceVariableCodeForSV").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;
                }
            }

            // Metulator working in VV02 command format
            if (IsMetV2(Context.DeviceTypeId))
            {
                // MetV2 devices read all block parameters first, then three linearization curves
                // by number, with cancellation checked after each.
                ReadAllBlockParameterMetV2(cancel, true);
                if (cancel.IsCancellationRequested) return false;
                ReadMetV2LinCurve(0x80);
                if (cancel.IsCancellationRequested) return false;
                ReadMetV2LinCurve(0x81);
                if (cancel.IsCancellationRequested) return false;
                ReadMetV2LinCurve(0x82);
                if (cancel.IsCancellationRequested) return false;
                if (includeDynamicValues)
                {
                    // MetV2 measurement values are read only when includeDynamicValues is set.
                    VvoCommunication.ReadMetV2MeasurementValues(Context, DevData);
                }
            }

            if (IsPlicsmobile2(Context.DeviceTypeId))
            {
                // Plicsmobile2 devices have no cancel check between their parameter read and the
                // measurement value read.
                ReadAllDeviceParameterPlicsmobile2(cancel);
                if (includeDynamicValues)
                {
                    VvoCommunication.ReadPlicsmobileMeasurementValues(Context, DevData);
                }
            }

            // SubDeviceType is marked Uploaded on every path that reaches this point, whatever the
            // outcome of earlier reads.
            DevData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.Uploaded;

            if (cancel.IsCancellationRequested) return false;
            // The result is DeviceModel.IsConnected after all stages; returnValue does not feed
            // into it.
            return DeviceModel.IsConnected;
        }
    }
}

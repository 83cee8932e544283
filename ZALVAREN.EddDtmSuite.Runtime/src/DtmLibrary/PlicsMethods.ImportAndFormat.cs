/*
 * Merges an offline project's variable set into the current device variables, and supplies label
 * ids, decimal-place counts and unit conversions for display. ImportData first lets
 * deviceSpecificImportCorrections adjust the incoming set: it resets statuses, forces values for
 * one antenna type and adds missing trend display variables. It then copies each imported variable
 * that passes a chain of filters onto the matching current variable and marks it offline-changed.
 * The label methods choose text ids from the measuring type and bus type decoded from the device
 * type id. The format methods derive decimal digits from unit numbers and the measuring range, and
 * TrendShowValToTrendVal uses them when it writes an edited trend threshold back in the device
 * unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Summary source file for ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.PlicsMethods
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {

        /// <summary>
        /// Works in three stages: build the name lists, correct the import set in place, then walk
        /// the import set and copy the values that survive the filters. A variable is copied only
        /// if a parameter and a current variable with the same ID both exist. Entries without a
        /// match are skipped without any message, and the method returns true on every path that
        /// completes.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("deviceSpecificImportCorrections")]
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
        {
            // Taken from the current variables, not from the import set, so CheckVersion below
            // judges each parameter against the firmware of the device being written to.
            int firmwareVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

            // Names in this list are copied once they pass the earlier filters, even when the
            // parameter is read-only or has no transaction name; see the final condition of the
            // loop.
            ArrayList listLinTypeForced = new ArrayList();
            listLinTypeForced.Add("ScalingUnitGroupSel");
            listLinTypeForced.Add("LinearisationTypeSel");
            listLinTypeForced.Add("TubeDiameterUnit");
            listLinTypeForced.Add("FalseSignal");
            listLinTypeForced.Add("FalseSignalSuppression");
            listLinTypeForced.Add("EchoCurveRangeLimitStart");
            listLinTypeForced.Add("EchoCurveRangeLimitEnd");
            listLinTypeForced.Add("EchoCurveDistance");
            listLinTypeForced.Add("EchoCurveApproval");
            listLinTypeForced.Add("EchoCurve");
            listLinTypeForced.Add("EchoCurveRw");
            listLinTypeForced.Add("EchoCurveScanRate");
            listLinTypeForced.Add("EchoCurveScanRateRw");
            listLinTypeForced.Add("FalseSignalScanRate");
            listLinTypeForced.Add("EchoData");
            listLinTypeForced.Add("TrendValueUnit");
            listLinTypeForced.Add("TrendTriggerDifferenceShow");
            listLinTypeForced.Add("TrendStartConditionThresholdShow");
            listLinTypeForced.Add("TrendStopConditionThresholdShow");
            listLinTypeForced.Add("FirmwareVersion");
            listLinTypeForced.Add("ApplicationType");
            listLinTypeForced.Add("FlowUnitGroupSel");
            listLinTypeForced.Add("WeighCalibrationPointActive");
            listLinTypeForced.Add("WeighCalibrationPointCountRate");
            listLinTypeForced.Add("WeighCalibrationPointDate");
            listLinTypeForced.Add("WeighCalibrationPointFlow");
            listLinTypeForced.Add("WeighCalibrationPointMass");
            listLinTypeForced.Add("WeighCalibrationPointPeriod");
            listLinTypeForced.Add("WeighCalibrationPointSpeed");
            listLinTypeForced.Add("WeighScaleSumSlaveOutput");

            // Array, die im nicht-service-Modus nicht überschrieben werden dürfen
            ArrayList listNoImport = new ArrayList();
            // Checked late in the loop, after the value filters. ResetSel is the only entry, so it
            // is never copied by this method, and no mode is checked here.
            listNoImport.Add("ResetSel");

            // gerätespezifische Nachbesserungen
            deviceSpecificImportCorrections(import, arg);

            // The corrections already ran, so any status they set to defaultData replaces an
            // invalidModified status and lets that variable past the status check below. Trend
            // display variables they added are iterated like any other.
            foreach (InstanceVariable importVariable in import.Variables)
            {
                // Reset for every variable, so the "L" decision never carries over to the next
                // entry.
                bool bForceImport = false;

                // The parameter list is searched by the imported ID; an ID with no parameter
                // definition is dropped.
                Parameter currentParameter = arg.ParameterList.Items.GetItemByName(importVariable.ID);
                if (currentParameter != null)
                {
                    // Both the definition and a live current variable are needed, because the copy
                    // writes onto this current object.
                    InstanceVariable myCurrentVar = arg.Variables.GetVariable(importVariable.ID);
                    if (myCurrentVar != null)
                    {
                        // A missing ParameterClass property yields "" and leaves the flag false. A
                        // class of "L" sets the flag, which skips the whole copy block below, so
                        // such variables are not written by this method.
                        if ((string)currentParameter.GetPropertyValue("ParameterClass", "") == "L")
                        {
                            bForceImport = true;
                        }

                        if (!bForceImport)
                        {
                            //Daten-Import im normalen Modus nur, wenn diese Variable nicht als ungültig und modifiziert markiert ist
                            if (importVariable.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                            {
                                // The device tags are kept only when the caller asks for tags.
                                // With options.ImportTag false, both DeviceTag and DeviceTagFb2
                                // keep their current values.
                                if (!options.ImportTag && importVariable.ID == "DeviceTag")
                                    continue;
                                if (!options.ImportTag && importVariable.ID == "DeviceTagFb2")
                                    continue;
                                // These three names are skipped regardless of any option, so the
                                // forced list does not bring the first two back.
                                if (importVariable.ID == "FalseSignal" || importVariable.ID == "FalseSignalSuppression" || importVariable.ID == "FalseSignalMemoryEnd")
                                    continue;


                                //Variable bei zu niedriger Firmware nicht importieren
                                if (currentParameter.CheckVersion(firmwareVersion))
                                {
                                    // OFC-18976
                                    // Nach Instanziierung stehen TubeDiameter und TubeDiameterUnit auf Defaultwerten, und jedesmal beim
                                    // Import eines Offline-Projektes wird TubeDiameter mit diesem Default überschrieben
                                    if (importVariable.ID == "TubeDiameter")
                                    {
                                        // A zero diameter in the project is treated as an
                                        // untouched default and skipped, so the current value
                                        // stays. For example, an import value of 0 with a current
                                        // value of 100 leaves 100.
                                        if (importVariable.ValueDbl == 0)
                                        {
                                            continue;
                                        }
                                    }

                                    // Same zero-means-default rule as TubeDiameter.
                                    if (importVariable.ID == "DampingFilterAutoAccuracy")
                                    {
                                        if (importVariable.ValueDbl == 0)
                                        {
                                            continue;
                                        }
                                    }

                                    // For this variable the skipped value is 1, not 0. An import
                                    // value of 1 leaves the current value unchanged, while 2 is
                                    // copied.
                                    if (importVariable.ID == "DampingFilterAutoTime")
                                    {
                                        if (importVariable.ValueInt == 1)
                                        {
                                            continue;
                                        }
                                    }
                                    // ende OFC-18976

                                    if (listNoImport.Contains(myCurrentVar.ID)) continue;

                                    // The value is copied if any one of these holds: the
                                    // probe-type option is set and the ID is CalSensorTypeSel; the
                                    // ID is one of the three calibration point arrays; the
                                    // parameter is writable and has a non-empty TransactionName;
                                    // or the ID is in the forced list. ReadOnly is evaluated
                                    // against the import set, not the current data. A read-only
                                    // parameter that matches none of the other cases is left
                                    // unchanged.
                                    if ((options.ImportProbeType && importVariable.ID == "CalSensorTypeSel") || importVariable.ID == "DensityCalibrationPoints" || importVariable.ID == "LevelCalibrationPoints" || importVariable.ID == "WeighCalibrationPoints" || ((bool)currentParameter.GetPropertyValue("ReadOnly", arg.Context, import, arg.Dictionary, "", 0, false) == false && (string)currentParameter.GetPropertyValue("TransactionName", "") != "") || listLinTypeForced.Contains(myCurrentVar.ID))
                                    {
                                        // The string value is set first, and the variable is then
                                        // flagged as changed offline. For arrays the elements are
                                        // also copied by ImportFrom. When the current variable is
                                        // an InstanceVariableArray, the imported variable must be
                                        // one too, or the cast throws InvalidCastException.
                                        myCurrentVar.ValueStr = importVariable.ValueStr;
                                        myCurrentVar.SetOfflineChanged();
                                        if (myCurrentVar is InstanceVariableArray)
                                        {
                                            (myCurrentVar as InstanceVariableArray).ImportFrom((InstanceVariableArray)importVariable, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // There is no false path; errors can only surface as exceptions.
            return true;
        }

        /// <summary>
        /// Reads its flags from the current variables but writes only into the import set, so its
        /// changes affect what ImportData later copies. Puls devices get the antenna and both
        /// service-flag corrections, and son devices only the ServiceFlag one. Every measuring type
        /// gets the missing trend variables and the customization call.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AntennaType,ServiceFlag,ServiceFlagRd,TrendTriggerDifferenceShow,TrendStartConditionThresholdShow,TrendStopConditionThresholdShow")]
        [UsedFunctions("SetParameterStatus,ParameterInitCustomization")]
        protected virtual void deviceSpecificImportCorrections(InstanceVariables import, DtmMethodArgument arg)
        {
            // The measuring type comes from the context's device type id, not from any variable in
            // either set.
            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (sdi.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                // Both sets must contain AntennaType. A value of 3 in either one is enough to
                // trigger the forced values.
                if (arg.Variables.GetVariable("AntennaType") != null && import.GetVariable("AntennaType") != null)
                {
                    if (arg.Variables.GetVariable("AntennaType").ValueInt == 3 || import.GetVariable("AntennaType").ValueInt == 3)
                    {
                        // These wrappers act only if the import set already contains
                        // TrendTriggerDifferenceShow. That variable is added at the end of this
                        // method, so for a project without it these four writes and the status
                        // changes below do nothing.
                        SetParameterValue(import, "ApplicationTypeSel", 1); //SF343
                        SetParameterValue(import, "VesselSolidSel", 0);
                        SetParameterValue(import, "VesselLiquidSel", 0);
                        SetParameterValue(import, "TubeDiameter", 0);
                        // SF343 Override for new GUI
                        SetParameterStatus(import, "ApplicationTypeSel", InstanceVariables.InstanceDataStatusTypes.defaultData); //SF343
                        // Marked defaultData rather than left invalidModified, so ImportData's
                        // status check does not reject the forced values.
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "TubeDiameter", InstanceVariables.InstanceDataStatusTypes.defaultData);
                    }
                }
                // The flag is read from the current device variables, while the statuses are
                // changed in the import set.
                if (arg.Variables.GetVariable("ServiceFlag") != null)
                {
                    if (arg.Variables.GetVariable("ServiceFlag").ValueInt != 0)
                    {
                        SetParameterStatus(import, "MediumSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "MediumLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "FastChangeOfLevelSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ApplicationTypeSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        // The flag's own imported status is reset along with the selections, so it
                        // is not blocked by an invalidModified status.
                        SetParameterStatus(import, "ServiceFlag", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        //SF316 no TubeDiameter change 
                    }
                }
                // Narrower reset than ServiceFlag: it covers the tube diameter, both vessel
                // selections and the flag itself, but not the medium or application selections.
                if (arg.Variables.GetVariable("ServiceFlagRd") != null)
                {
                    if (arg.Variables.GetVariable("ServiceFlagRd").ValueInt != 0)
                    {
                        SetParameterStatus(import, "TubeDiameter", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ServiceFlagRd", InstanceVariables.InstanceDataStatusTypes.defaultData);
                    }
                }
            }

            // SF316 start
            if (sdi.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
            {
                // Same ServiceFlag reset as the puls branch; son devices get no antenna or
                // ServiceFlagRd handling.
                if (arg.Variables.GetVariable("ServiceFlag") != null)
                {
                    if (arg.Variables.GetVariable("ServiceFlag").ValueInt != 0)
                    {
                        SetParameterStatus(import, "MediumSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "MediumLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "FastChangeOfLevelSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ApplicationTypeSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ServiceFlag", InstanceVariables.InstanceDataStatusTypes.defaultData);
                    }
                }
            }

            // Defaultvariablen hinzufügen, die eventuell noch im Offlineprojekt fehlen könnten
            // TrendTriggerDifferenceShow
            if (import.GetVariable("TrendTriggerDifferenceShow") == null)
            {

                import.Variables.Add(new InstanceVariable("TrendTriggerDifferenceShow", InstanceVariables.InstanceDataTypes.Real));
            }

            // Each missing trend display variable is added as a Real variable. This happens after
            // all the guarded status changes above, so those guards saw only what the project
            // itself contained.
            if (import.GetVariable("TrendStartConditionThresholdShow") == null)
            {

                import.Variables.Add(new InstanceVariable("TrendStartConditionThresholdShow", InstanceVariables.InstanceDataTypes.Real));
            }

            // TrendStopConditionThresholdShow
            if (import.GetVariable("TrendStopConditionThresholdShow") == null)
            {

                import.Variables.Add(new InstanceVariable("TrendStopConditionThresholdShow", InstanceVariables.InstanceDataTypes.Real));
            }

            // Runs last and receives the import set, including any variables just added, together
            // with the current parameter list.
            this.ParameterInitCustomization(arg.Context, import, arg.ParameterList);
        }

        /// <summary>
        /// The guard tests for TrendTriggerDifferenceShow, not for the target. When the guard
        /// passes, the target ID must exist in data, since its Status is set without a null check.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        /// <summary>
        /// Wrapper für SetParameterStatus.
        /// Nur ausführen, wenn die Variable TrendTriggerDifferenceShow vorhanden ist.
        /// </summary>
        /// <param name="parameter">Parameter-ID der zu ändernden Variablen</param>
        protected void SetParameterStatus(InstanceVariables data, string parameter, InstanceVariables.InstanceDataStatusTypes status)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).Status = status;
            }
        }

        /// <summary>
        /// Integer overload, chosen in deviceSpecificImportCorrections because it passes integer
        /// literals. It has the same guard and the same requirement that the target exists.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        /// <summary>
        /// Wrapper für SetParameterValue.
        /// Nur ausführen, wenn die Variable TrendTriggerDifferenceShow vorhanden ist.
        /// </summary>
        /// <param name="parameter">Parameter-ID der zu ändernden Variablen</param>
        protected void SetParameterValue(InstanceVariables data, string parameter, int valueInt)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).ValueInt = valueInt;
            }
        }

        /// <summary>
        /// Double overload with the same guard: nothing is written unless
        /// TrendTriggerDifferenceShow is present in data.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        /// <summary>
        /// Wrapper für SetParameterValue.
        /// Nur ausführen, wenn die Variable TrendTriggerDifferenceShow vorhanden ist.
        /// </summary>
        /// <param name="parameter">Parameter-ID der zu ändernden Variablen</param>
        protected void SetParameterValue(InstanceVariables data, string parameter, double valueDbl)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).ValueDbl = valueDbl;
            }
        }

        /// <summary>
        /// String overload with the same guard; the target is written through ValueStr.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        /// <summary>
        /// Wrapper für SetParameterValue.
        /// Nur ausführen, wenn die Variable TrendTriggerDifferenceShow vorhanden ist.
        /// </summary>
        /// <param name="parameter">Parameter-ID der zu ändernden Variablen</param>
        protected void SetParameterValue(InstanceVariables data, string parameter, string valueStr)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).ValueStr = valueStr;
            }
        }

        /// <summary>
        /// Returns the default id unless the device is barDif with ApplicationType 2. In that case
        /// LinearisationTypeSel and the bus type choose the id. For example, a selection of 9 on
        /// hart2L1 gives "11", while a selection of 5 keeps the default.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        /// <summary>
        /// Ermittelt die Label-Id des Labels für die Darstellung des DIF-Wertes 1 (als Ausgangswert)
        /// </summary>
        public string GetDIFLabelIdPrimaryValue(DtmMethodArgument arg)
        {
            //Default-Label
            string labelToUse = "jdoe_sId_128";
            //geräteabhängige Logik
            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Only barDif devices read ApplicationType and LinearisationTypeSel, so other device
            // types need neither variable.
            if (sdi.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                //nur im Prozess-Modus
                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                    //Linearisationstyp abfragen
                    switch (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt)
                    {
                        //% der Füllhöhe
                        case 0:
                        // Values 0, 9 and 128 share one branch. HART bus types get "11", and every
                        // other bus type falls to the default id.
                        case 9:
                        // The inner default case also covers ff and pb, so any bus type that is
                        // not HART gets the default id here.
                        case 128: switch (sdi.BusType)
                            {
                                case ZalvarenSubDeviceId.BusTypes.hart4L:
                                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                                case ZalvarenSubDeviceId.BusTypes.hart2L2: labelToUse = "11"; break;// "% Level";
                                case ZalvarenSubDeviceId.BusTypes.ff:
                                case ZalvarenSubDeviceId.BusTypes.pb:
                                default: labelToUse = "jdoe_sId_128"; break;// "%-Scal Level";
                            }
                            break;
                        //mA-Wert
                        case 3:
                        // This inner switch has no default. A bus type other than HART, ff or pb
                        // leaves the default id in place, for example selection 3 on a bus type
                        // outside these five.
                        case 10: switch (sdi.BusType)
                            {
                                case ZalvarenSubDeviceId.BusTypes.hart4L:
                                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                                case ZalvarenSubDeviceId.BusTypes.hart2L2: labelToUse = "jdoe_sId_52"; break;// "Current [mA]";
                                case ZalvarenSubDeviceId.BusTypes.ff:
                                case ZalvarenSubDeviceId.BusTypes.pb: labelToUse = "jdoe_sId_114"; break;// "Current [mA]";
                            }
                            break;
                            
                    }
                    //ansonsten Default
                    else labelToUse = "jdoe_sId_128";// "%-Scal Level";                
            }
            // A LinearisationTypeSel outside 0, 3, 9, 10 and 128 leaves the default chosen at the
            // start.
            return labelToUse;
        }


        /// <summary>
        /// Reads no variables; barDif devices get their own id, and all others get the default
        /// numeric id.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        /// <summary>
        /// Ermittelt die Label-Id des Labels für die Darstellung des DIF-Wertes 2
        /// </summary>
        public string GetDIFLabelIdSecValue2(DtmMethodArgument arg)
        {
            //Default-Label
            string labelToUse = "3678";

            //geräteabhängige Logik
            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (sdi.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                labelToUse = "jdoe_sId_130";
            }

            return labelToUse;
        }


        /// <summary>
        /// Counterpart of GetDIFLabelIdSecValue2 with different ids. Only barDif changes the
        /// default.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        /// <summary>
        /// Ermittelt die Label-Id des Labels für die Darstellung des DIF-Wertes 1
        /// </summary>
        public string GetDIFLabelIdSecValue1(DtmMethodArgument arg)
        {
            //Default-Label
            string labelToUse = "3679";

            //geräteabhängige Logik
            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            if (sdi.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                labelToUse = "jdoe_sId_129";
            }

            return labelToUse;
        }


        /// <summary>
        /// The result depends on the measuring type. For son, flex and barDif it is "2003" when
        /// LevelValueVisible is true, and a type-specific id otherwise. For cap it depends on
        /// DeviceUnit. Any other measuring type keeps "2003".
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("LevelValueVisible")]
        /// <summary>
        /// Ermittelt die Label-Id des Labels für die Darstellung des Sensorwertes
        /// </summary>
        public string SensorValueLabelId(DtmMethodArgument arg)
        {
            // Decoded from the context's device type id, as in the label methods above.
            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.MeasuringTypes measuringType = sdi.MeasType;

            //idnummer für "Messwert"
            string labelId = "2003";

            // Types not listed here, such as puls, fall through with the initial id.
            switch (measuringType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    if (LevelValueVisible(arg.Variables))
                        labelId = "2003"; else labelId = "10144";
                    break;
                // Same visibility test as son and flex, but the fallback id differs.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif: if (LevelValueVisible(arg.Variables))
                        labelId = "2003"; else labelId = "10139"; break;
                // Only cap reads DeviceUnit. 153 is the unit number that FormatInfo's comments
                // mark as percent.
                case ZalvarenSubDeviceId.MeasuringTypes.cap: if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                        labelId = "176";// "Füllstand" 
                    else labelId = "2003"; break;//"Messwert":
            }

            return labelId;
        }

        /// <summary>
        /// Returns resolved text rather than an id, unlike the methods above.
        /// </summary>
        [DtmFunction("Label für die Seite Messstelle Füllstand")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceFlex")]
        /// <summary>
        /// Gerätevariante abhängiges Label
        /// </summary>
        public string MessstellePaLabel(DtmMethodArgument arg)
        {
            // Resolved through the dictionary first, so the default text is always available even
            // when the interface check is false.
            string sLabel = arg.Dictionary.Text("3803");

            if (IsInterfaceFlex(arg)) sLabel = arg.Dictionary.Text("jdoe_sId_824");

            return sLabel;
        }

        /// <summary>
        /// The result depends on ProcessorHw. A missing variable or a value of 0 gives "1.02", 2 or
        /// more also gives "1.02", and any other nonzero value, including negatives, gives two
        /// thirds.
        /// </summary>
        [DtmFunction("Spannungs-Offset für die Echokurve")]
        [UsedVariables("ProcessorHw")]
        [UsedFunctions("")]
        /// <summary>
        /// Gibt abhängig von der Prozessor-Hardware den Spannungs-Offset für die Echokurve zurück
        /// </summary>
        public override string FlexVoltageOffset(DtmMethodArgument arg)
        {
            // Also the result when ProcessorHw is missing or zero.
            string valueText = "1.02";


            //Spezialfall: FleX-PlicsPLUS 6630 vs. sonstige PlicsPLUS
            if (arg.Variables.GetVariable("ProcessorHw") != null && arg.Variables.GetVariable("ProcessorHw").ValueInt != 0)
            {
                if (arg.Variables.GetVariable("ProcessorHw").ValueInt >= 2) //power plus zweite Version
                {
                    valueText = "1.02";
                }
                else
                {
                    // Formatted with the invariant culture so the decimal separator is a point
                    // whatever the user's culture.
                    valueText = Convert.ToString(2.0 / 3.0, System.Globalization.CultureInfo.InvariantCulture);
                }

            }

            return valueText;
        }

        /// <summary>
        /// Unlike the other methods, this one decodes the device from the SubDeviceType variable's
        /// string, not from the context. Both SubDeviceType and MeasRangeMax are read through the
        /// indexer, so they must be present. It returns at least 0, and measuring types without a
        /// case return 0 because digits starts at 0.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("SubDeviceType,MeasRangeMax")]
        [UsedFunctions("")]
        public override int FormatInfo(DtmMethodArgument arg, int mehX, int dzpStandard)
        {
            // The pressure branch reads MeasRangeMax through the indexer as well, so a missing
            // entry fails there rather than falling back.
            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Variables.Variables["SubDeviceType"].ValueStr);
            int digits = 0;
            switch (sdi.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        // bp sets the base for the pressure units and depends on the range
                        // maximum. For example, 2.0 gives 3, 0.5 gives 5 and 0.05 gives 6. A NaN
                        // maximum matches none of the comparisons and keeps 3.
                        int bp = 3;

                        if (arg.Variables.Variables["MeasRangeMax"].ValueDbl >= 1)
                            bp = 3;
                        else if (arg.Variables.Variables["MeasRangeMax"].ValueDbl >= 0.1)
                            bp = 5;
                        else if (arg.Variables.Variables["MeasRangeMax"].ValueDbl < 0.1)
                            bp = 6;

                        // Each unit shifts bp by a fixed amount. For example, with bp 6 (range
                        // 0.05), unit 11 gives 6 - 5 = 1. With bp 3, the same unit gives -2, which
                        // is raised to 0 at the end.
                        switch (mehX)
                        {
                            case 8: digits = (bp - 3); break; //mpa
                            case 7: digits = (bp); break; //kpa
                            case 6: digits = (bp); break; // bar
                            case 11: digits = (bp - 5); break; // mbar
                            case 12: digits = (bp - 2); break; // torr
                            case 237: digits = (bp + 1); break; // custom unit bar
                            case 1: digits = (bp - 3); break; //inwc
                            case 3: digits = (bp - 1); break; //fwc
                            case 4: digits = (bp - 4); break; //mmwc
                            case 2: digits = (bp - 1); break; //psi
                            case 5: digits = (bp - 3); break; //mmhg
                            case 9: digits = (bp - 3); break; //Pa
                            case 10: digits = (bp); break; //MPa
                            case 49:                 // inferw
                                digits = (bp - 4); break;
                            case 48:                 // inhgW
                                digits = (bp - 3); break;
                            case 45:                 // kg/cm²
                                digits = (bp - 1); break;
                            case 47:                 // mmH2O
                                digits = (bp - 3); break;
                            case 44:                 // psi
                                digits = (bp - 1); break;
                            case 57:                 // Select mbar
                                // Units 57 and 39 get fixed digits whatever the range.
                                digits = 2; break;
                            case 39:                 // Select bar
                                digits = 3; break;
                            // -1 marks an unmatched unit for the fallback below. Note that bp - 4
                            // with bp 3 also produces -1, which then goes through the same
                            // fallback.
                            default: digits = -1; break;
                        }
                    }
                    break;
                // Cap devices start from 2 digits unless the caller passes a nonzero dzpStandard.
                // For example, dzpStandard 4 with unit 44 gives 5.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    {
                        int dzp = 2;

                        if (dzpStandard != 0) //höherer dezimalpunkt wurde übergeben
                        {
                            dzp = dzpStandard;
                        }

                        switch (mehX)
                        {
                            case 153: digits = dzp; break; //percent
                            case 45: digits = dzp + 1; break; // kg/cm²
                            case 44: digits = dzp + 1; break; //psi
                            case 57: digits = 2; break; // Select mbar
                            case 39: digits = 3; break; // Select bar
                            default: digits = -1; break;
                        }
                    }
                    break;
                // Flex, puls and son start from 3 digits, with the same dzpStandard override. For
                // example, the default base with unit 49 gives 0.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    {
                        int dzp = 3;

                        if (dzpStandard != 0) //höherer dezimalpunkt wurde übergeben
                        {
                            dzp = dzpStandard;
                        }

                        switch (mehX)
                        {
                            case 49: digits = (dzp - 3); break; // inferw
                            case 48: digits = (dzp - 2); break; // inHgw
                            case 45: digits = (dzp); break; // kg/cm²
                            case 47: digits = (dzp - 1); break; // mmHgw
                            case 44: digits = (dzp); break; //psi
                            case 57: digits = 2; break; // Select mbar
                            case 39: digits = 3; break; // Select bar
                            default: digits = -1; break;
                        }
                    }
                    break;
            }

            // Applies only to the listed measuring types when the unit was unmatched. Units 32, 33
            // and 35 get 1 digit, and any other unmatched unit ends at 0.
            if (digits == -1)
            {
                if ((mehX >= 32 && mehX <= 33) || (mehX == 35))
                {
                    digits = 1;	        // Einheit in %
                }
                else if (mehX == 39) // Einheit bar
                {
                    digits = 3;	// standard will be bar but we show mbar
                }
            }

            // This clamp turns every negative shift into 0 digits, so callers never receive a
            // negative count.
            if (digits < 0) digits = 0;
            return digits;
        }

        /// <summary>
        /// Profibus devices read PaSkalFormat and all other bus types read ScalingFormat.
        /// dzpStandard is not read.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("PaSkalFormat,ScalingFormat")]
        [UsedFunctions("")]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            // Returned if anything in the try block throws, for example when the required variable
            // is missing.
            int format = 4;
            try
            {
                ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                if (sdi.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    format = arg.Variables.GetVariable("PaSkalFormat").ValueInt;
                }
                else
                {
                    format = arg.Variables.GetVariable("ScalingFormat").ValueInt;
                }
            }
            catch
            {
            }

            // The variable's value is passed through unchanged, without any range check.
            return format;
        }

        /// <summary>
        /// Delegates with dzpStandard 0.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        [UsedFunctions("FormatInfoFlowScaling")]
        /// <summary>
        /// Stellt Stellen nach dem Komma für die FlowScaling-Einheit zur Verfügung
        /// </summary>
        public int FormatInfoFlowScaling(DtmMethodArgument arg)
        {
            return FormatInfoFlowScaling(arg, 0);
        }

        /// <summary>
        /// Returns FlowScalingFormat as stored, or 4 when reading it throws. The dzpStandard
        /// argument does not change the result.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FlowScalingFormat")]
        [UsedFunctions("")]
        public int FormatInfoFlowScaling(DtmMethodArgument arg, int dzpStandard)
        {
            try
            {
                return arg.Variables.GetVariable("FlowScalingFormat").ValueInt;
            }
            catch
            {
                return 4;
            }
        }

        /// <summary>
        /// Edit-side half of a pair: the displayed value is converted and written to the device
        /// variable. PostReadTrendStartConditionThreshold does the reverse.
        /// </summary>
        [DtmFunction("Trend Start Condition in m umrechnen")]
        [UsedVariables("TrendStartConditionThreshold,TrendStartConditionThresholdShow")]
        [UsedFunctions("TrendShowValToTrendVal")]
        /// <summary>
        /// PostEdit-Funktion von TrendStartConditionThresholdShow
        /// </summary>
        public void PostEditTrendStartConditionThresholdShow(DtmMethodArgument arg)
        {
            TrendShowValToTrendVal(arg, "TrendStartConditionThresholdShow", "TrendStartConditionThreshold");
        }

        /// <summary>
        /// Read-side half: the device variable is passed first and the display variable second, the
        /// reverse of the edit call.
        /// </summary>
        [DtmFunction("Trend Start Condition in Trend-Einheit umrechnen")]
        [UsedVariables("TrendStartConditionThreshold,TrendStartConditionThresholdShow")]
        [UsedFunctions("TrendValToTrendShowVal")]
        /// <summary>
        /// PosttRead-Funktion von TrendStartConditionThreshold
        /// </summary>
        public void PostReadTrendStartConditionThreshold(DtmMethodArgument arg)
        {
            TrendValToTrendShowVal(arg, "TrendStartConditionThreshold", "TrendStartConditionThresholdShow");
        }

        /// <summary>
        /// Same edit-side conversion as the start condition, applied to the stop threshold pair.
        /// </summary>
        [DtmFunction("Trend Stop Condition in m umrechnen")]
        [UsedVariables("TrendStopConditionThreshold,TrendStopConditionThresholdShow")]
        [UsedFunctions("TrendShowValToTrendVal")]
        /// <summary>
        /// PostEdit-Funktion von TrendStopConditionThresholdShow
        /// </summary>
        public void PostEditTrendStopConditionThresholdShow(DtmMethodArgument arg)
        {
            TrendShowValToTrendVal(arg, "TrendStopConditionThresholdShow", "TrendStopConditionThreshold");
        }

        /// <summary>
        /// Read-side counterpart for the stop threshold.
        /// </summary>
        [DtmFunction("Trend Stop Condition in Trend-Einheit umrechnen")]
        [UsedVariables("TrendStopConditionThreshold,TrendStopConditionThresholdShow")]
        [UsedFunctions("TrendValToTrendShowVal")]
        /// <summary>
        /// PosttRead-Funktion von TrendStopConditionThreshold
        /// </summary>
        public void PostReadTrendStopConditionThreshold(DtmMethodArgument arg)
        {
            TrendValToTrendShowVal(arg, "TrendStopConditionThreshold", "TrendStopConditionThresholdShow");
        }

        /// <summary>
        /// Edit-side conversion for the trigger difference pair.
        /// </summary>
        [DtmFunction("Trend Difference in m umrechnen")]
        [UsedVariables("TrendTriggerDifference,TrendTriggerDifferenceShow")]
        [UsedFunctions("TrendShowValToTrendVal")]
        /// <summary>
        /// PostEdit-Funktion von TrendTriggerDifferenceShow
        /// </summary>
        public void PostEditTrendTriggerDifferenceShow(DtmMethodArgument arg)
        {
            TrendShowValToTrendVal(arg, "TrendTriggerDifferenceShow", "TrendTriggerDifference");
        }

        /// <summary>
        /// Read-side counterpart for the trigger difference.
        /// </summary>
        [DtmFunction("Trend Difference in Trend-Einheit umrechnen")]
        [UsedVariables("TrendTriggerDifference,TrendTriggerDifferenceShow")]
        [UsedFunctions("TrendValToTrendShowVal")]
        /// <summary>
        /// PostRead-Funktion von TrendTriggerDifference
        /// </summary>
        public void PostReadTrendTriggerDifference(DtmMethodArgument arg)
        {
            TrendValToTrendShowVal(arg, "TrendTriggerDifference", "TrendTriggerDifferenceShow");
        }

        /// <summary>
        /// Reads the four trend selection variables from the current set and delegates. All four
        /// must exist, because ValueInt is read without null checks.
        /// </summary>
        [DtmFunction("Nachkommastellen für den GeräteTrend")]
        [UsedVariables("TrendMeasValNr,TrendMeasValSelect,TrendValueSel,TrendValueUnit")]
        [UsedFunctions("TrendValueFormat")]
        public override int TrendValueFormat(DtmMethodArgument arg)
        {
            int TrendValueNr = arg.Variables.GetVariable("TrendMeasValNr").ValueInt;
            int TrendMeasValSelect = arg.Variables.GetVariable("TrendMeasValSelect").ValueInt;
            int TrendValueSel = arg.Variables.GetVariable("TrendValueSel").ValueInt;
            int TrendValueUnit = arg.Variables.GetVariable("TrendValueUnit").ValueInt;

            return TrendValueFormat(arg, TrendValueNr, TrendMeasValSelect, TrendValueSel, TrendValueUnit);
        }

        /// <summary>
        /// Starts from the unit's digits and then applies two overrides. TrendValueSel 17 on barDif
        /// uses the flow scaling format. TrendValueSel 3 uses the scaling format and is checked
        /// last, so it decides whenever it matches. TrendValueNr and TrendMeasValSelect do not
        /// affect the result.
        /// </summary>
        [DtmFunction("Nachkommastellen für den GeräteTrend")]
        [UsedVariables("")]
        [UsedFunctions("FormatInfo,FormatInfoFlowScaling,FormatInfoScaling")]
        public int TrendValueFormat(DtmMethodArgument arg, int TrendValueNr, int TrendMeasValSelect, int TrendValueSel, int TrendValueUnit)
        {
            // Gives the baseline for every selection that neither override below replaces.
            int digits = FormatInfo(arg, TrendValueUnit);

            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // OFC-20952
            if (TrendValueSel == 17 && sdi.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                digits = FormatInfoFlowScaling(arg);
            }
            // OFC-37056
            if (TrendValueSel == 3)
            {
                digits = this.FormatInfoScaling(arg);
            }
            // ende OFC-37056

            return digits;
        }

        /// <summary>
        /// Converts the displayed value in a local variable, writes it to the device variable
        /// through ChangeVariable, rewrites the display string with the trend digit count and marks
        /// both variables allDataLoaded. The show variable's own numeric value is not converted.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("TrendValueUnit,TrendMeasValNr,TrendMeasValSelect,TrendValueSel,Density,DensityUnitSel")]
        [UsedFunctions("TrendValueFormat,GetDeviceTrendModeSelectionForParameter,UnitConversionTable.IsSameClass,UnitConversionTable.IsPressureUnit,UnitConversionTable.ConvertUnit")]
        /// <summary>
        /// Wandelt den in der Trend-Einheit angezeigten Wert in die im Gerät gespeicherte Einheit um
        /// </summary>
        /// <param name="sTrendShowVal">ID der angezeigten Variablen</param>
        /// <param name="sTrendVal">ID der Gerätevariablen</param>
        protected void TrendShowValToTrendVal(DtmMethodArgument arg, string sTrendShowVal, string sTrendVal)
        {
            // Both IDs and TrendValueUnit must exist in the current variables, because their
            // values are read without null checks.
            InstanceVariable instVarTrendVal = arg.Variables.GetVariable(sTrendVal);
            InstanceVariable instVarTrendShowVal = arg.Variables.GetVariable(sTrendShowVal);
            InstanceVariable instVarTrendValueUnit = arg.Variables.GetVariable("TrendValueUnit");

            double dblShowValue = instVarTrendShowVal.ValueDbl;
            int iUnitNr = instVarTrendValueUnit.ValueInt;
            // Computed from the raw TrendValueSel variable inside TrendValueFormat. The branches
            // below use the value mapped by GetDeviceTrendModeSelectionForParameter instead.
            int iNewDigits = TrendValueFormat(arg);

            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // The three raw selection variables and the context are mapped to one selection
            // number, which decides the conversion below.
            int TrendValueSel = this.GetDeviceTrendModeSelectionForParameter(arg.Variables.GetVariable("TrendMeasValNr").ValueInt,
                                                                        arg.Variables.GetVariable("TrendMeasValSelect").ValueInt,
                                                                        arg.Variables.GetVariable("TrendValueSel").ValueInt,
                                                                        arg.Context);

            // With selection 0, son, flex and barDif apply up to three checks in turn: the
            // density-based class, any pressure unit, then class 73. Other measuring types convert
            // only the class-45 case, without density.
            if (TrendValueSel == 0)
            {
                switch (sdi.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:

                        // This case needs the density, which is first converted to unit 96 unless
                        // already stored in it, and is then passed to ConvertUnit.
                        if (UnitConversionTable.IsSameClass(iUnitNr, 45))
                        {
                            double dblDensity = arg.Variables.GetVariable("Density").ValueDbl;
                            int iUnitNrDensity = arg.Variables.GetVariable("DensityUnitSel").ValueInt;
                            // The density is taken from the current Density and DensityUnitSel
                            // variables, so both must exist whenever this branch runs.
                            if (iUnitNrDensity != 96)
                                dblDensity = UnitConversionTable.ConvertUnit(dblDensity, iUnitNrDensity, 96);
                            dblShowValue = UnitConversionTable.ConvertUnit(dblShowValue, iUnitNr, 7, dblDensity);
                        }

                        // Pressure units go to target unit 7 without density. This is a separate
                        // if, so a value already converted above is checked again.
                        if (UnitConversionTable.IsPressureUnit(iUnitNr))
                        {
                            dblShowValue = UnitConversionTable.ConvertUnit(dblShowValue, iUnitNr, 7);
                        }

                        if (UnitConversionTable.IsSameClass(iUnitNr, 73))
                        {
                            dblShowValue = UnitConversionTable.ConvertUnit(dblShowValue, iUnitNr, 73);
                        }
                        break;
                    // Measuring types other than son, flex and barDif reach only this class check,
                    // and only with selection 0.
                    default:
                        if (UnitConversionTable.IsSameClass(iUnitNr, 45))
                        {
                            dblShowValue = UnitConversionTable.ConvertUnit(dblShowValue, iUnitNr, 45);
                        }
                        break;
                }
            }
            // OFC-20952
            if (TrendValueSel == 17 && sdi.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                // Selection 17 on barDif converts to class 73 when the unit matches it, otherwise
                // to class 28. A unit in neither class is written unchanged.
                if (UnitConversionTable.IsSameClass(iUnitNr, 73))
                {
                    dblShowValue = UnitConversionTable.ConvertUnit(dblShowValue, iUnitNr, 73);
                }
                else if (UnitConversionTable.IsSameClass(iUnitNr, 28))
                {
                    dblShowValue = UnitConversionTable.ConvertUnit(dblShowValue, iUnitNr, 28);
                }
            }
            //ende OFC-20952
            ChangeVariable(sTrendVal, dblShowValue.ToString(), arg, arg.ParameterList);
            // Rebuilds the display text with iNewDigits zeros after the point; for example, 2
            // digits gives format "0.00", and 1.5 becomes "1.50". The numeric value is the
            // unconverted display value, not dblShowValue.
            instVarTrendShowVal.ValueStr = instVarTrendShowVal.ValueDbl.ToString("0." + new string('0', iNewDigits));

            // Both variables are marked allDataLoaded after the write, so the edited threshold and
            // its display value share the same status.
            instVarTrendVal.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            instVarTrendShowVal.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
    }
}

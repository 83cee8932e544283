// **********************************************************
// *                 Typ Diasens P3 bar                     *
// **********************************************************

using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Internal DTM functionality (P3 bar)
    /// </summary>
    public partial class P3BarFunctions : P3Functions
    {
        /// <summary>
        /// Importiere Daten
        /// </summary>
        /// <param name="import">Dokument, aus dem importiert werden soll</param>
        /// <param name="arg">aktuelle Daten</param>
        /// <param name="options">Importoptionen</param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,SubDeviceType,DeviceUnits_PhysicalValueUnit,DeviceUnits_DensityUnit,DeviceUnits_FlowUnit,PA_PB_DeviceAddressWritability_Data")]
        [UsedFunctions("ImportDataOldStyle,ImportInstanceDataP2,ImportDeviceUnitCorrection,deviceSpecificImportCorrections")]
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        {
            // This is read from the current data, not from the imported document. CheckVersion
            // below therefore tests each parameter against the device being imported into.
            int fromFirmwareVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

            // id describes the imported document and id2 the current data. The loop compares their
            // platforms and takes the bus type only from id2.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId id2 = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // The check on DeviceUnits_PhysicalValueUnit alone decides the direction for all three
            // units. When it is selected, the current data takes the imported units. Otherwise the
            // imported document is brought to the current units. This runs before the copy loop,
            // so any change it makes to either variable set is already in place when the values
            // are copied.
            if (options.ImportVariables.Contains("DeviceUnits_PhysicalValueUnit"))
            {
                // These three calls target arg.Variables, so the current data is changed while the
                // unit values come from the imported document.
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_PhysicalValueUnit", import.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_DensityUnit", import.GetVariable("DeviceUnits_DensityUnit").ValueStr);
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_FlowUnit", import.GetVariable("DeviceUnits_FlowUnit").ValueStr);
            }
            else
            {
                // Here the imported document is changed and receives the current units; the
                // current data keeps its units.
                ImportDeviceUnitCorrection(import, arg, "DeviceUnits_PhysicalValueUnit", arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
                ImportDeviceUnitCorrection(import, arg, "DeviceUnits_DensityUnit", arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueStr);
                ImportDeviceUnitCorrection(import, arg, "DeviceUnits_FlowUnit", arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueStr);
            }

            // An imported variable is skipped when the parameter list has no parameter of the same
            // name or the current data has no variable with that ID.
            foreach (InstanceVariable iv in import.Variables)
            {
                Parameter par = arg.ParameterList.Items.GetItemByName(iv.ID);
                if (par != null)
                {
                    InstanceVariable var = arg.Variables.GetVariable(iv.ID);
                    if (var != null)
                    {
                        // An imported variable is copied only if all of these hold. Its status is
                        // not invalidModified. It is listed in the import options. Its parameter
                        // passes CheckVersion for the firmware version of the current data. A
                        // parameter of class "L" does not carry default data. For
                        // PA_PB_DeviceAddress_Data on a device whose current data reports bus type
                        // pb, PA_PB_DeviceAddressWritability_Data is not 0. A variable that fails
                        // any check keeps its current value, and nothing reports it.
                        if ((iv.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified) &&
                            options.ImportVariables.Contains(iv.ID) &&
                             par.CheckVersion(fromFirmwareVersion) &&
                            ((string)par.GetPropertyValue("ParameterClass", "") != "L" || iv.Status != InstanceVariables.InstanceDataStatusTypes.defaultData) &&
                            ((iv.ID != "PA_PB_DeviceAddress_Data") || id2.BusType != ZalvarenSubDeviceId.BusTypes.pb || arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt != 0))
                        {
                            // Both branches copy the value. When the platforms differ and the
                            // imported value is only default data, it is copied without
                            // SetOfflineChanged and so is not marked as an offline change.
                            if (id.Plattform != id2.Plattform && iv.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                            {
                                var.ValueStr = iv.ValueStr;
                            }
                            else
                            {
                                var.ValueStr = iv.ValueStr;
                                // FalseSignal is copied but has its modified flag reset and its
                                // status set to allDataLoaded. Every other variable in this branch
                                // is marked as changed offline instead.
                                if (iv.ID == "FalseSignal")
                                {
                                    var.ResetModified();
                                    var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                }
                                else if (iv.ID == "HartAddress")
                                {
                                    // The value must be assigned before AddressImportCorrections
                                    // runs, because that correction works on arg.Variables, which
                                    // already holds the imported address at this point.
                                    var.SetOfflineChanged();
                                    AddressImportCorrections(arg.Variables, arg);
                                }
                                else
                                {
                                    var.SetOfflineChanged();
                                }
                            }
                            // Array variables also take their elements from the imported array
                            // through ImportFrom. This runs after the value and status handling
                            // above. If the imported variable is not an array, the "as" cast
                            // passes null.
                            if (var is InstanceVariableArray)
                            {
                                (var as InstanceVariableArray).ImportFrom(iv as InstanceVariableArray, true);
                            }
                        }
                    }
                }
            }

            // Always returns true; skipped variables are not reported to the caller.
            return true;
        }

        /// <summary>
        /// Importiert des Geräts
        /// </summary>
        /// <param name="var">Daten des Geräts, in das importiert wird</param>
        /// <param name="arg">aktuelle Daten</param>
        /// <param name="NewDeviceUnitName">der Gerätename, der bearbeitet wird</param>
        /// <param name="NewDeviceUnit">der Wert der zu dem Gerätenamen gehört</param>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, string NewDeviceUnitName, string NewDeviceUnit)
        {
            // The temporary argument wraps the given variable set, which may be the imported
            // document rather than the current data. ChangeVariable therefore acts on that set,
            // while context, dictionary, block number and parameter list still come from the
            // caller.
            DtmMethodArgument tempArg = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
            // The caller's cause is not passed on; the change always runs with cause postEdit.
            tempArg.Cause = DtmMethodArgument.MethodCause.postEdit;

            ChangeVariable(NewDeviceUnitName, NewDeviceUnit, tempArg, arg.ParameterList);
        }
        #region DeviceStatus

        /// <summary>
        /// Gebe Parametername für GlobalChangeCounter zurück
        /// </summary>
        /// <returns> Parametername für GlobalChangeCounter </returns>
        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeCounter()
        {
            return "ParameterModificationInfo_GlobalChangeCounter";
        }

        /// <summary>
        /// Gebe Parametername für das Jahr des Änderungsdatums zurück
        /// </summary>
        /// <returns> Parametername für GlobalChangeYear </returns>
        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeYear()
        {
            return "ParameterModificationInfo_GlobalChangeYear";
        }

        /// <summary>
        /// Gebe Parametername für den Monat des Änderungsdatums zurück
        /// </summary>
        /// <returns> Parametername für GlobalChangeMonth </returns>
        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMonth()
        {
            return "ParameterModificationInfo_GlobalChangeMonth";
        }

        /// <summary>
        /// Gebe Parametername für den Tag des Änderungsdatums zurück
        /// </summary>
        /// <returns> Parametername für GlobalChangeDay </returns>
        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeDay()
        {
            return "ParameterModificationInfo_GlobalChangeDay";
        }

        /// <summary>
        /// Gebe Parametername für den Stunde des Änderungsdatums zurück
        /// </summary>
        /// <returns> Parametername für GlobalChangeHour </returns>
        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeHour()
        {
            return "ParameterModificationInfo_GlobalChangeHour";
        }

        /// <summary>
        /// Gebe Parametername für den Minute des Änderungsdatums zurück
        /// </summary>
        /// <returns> Parametername für GlobalChangeMinute </returns>
        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMinute()
        {
            return "ParameterModificationInfo_GlobalChangeMinute";
        }

        /// <summary>
        /// Gebe Parametername für den Sekunde des Änderungsdatums zurück
        /// </summary>
        /// <returns> Parametername für GlobalChangeSecond </returns>
        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeSecond()
        {
            return "ParameterModificationInfo_GlobalChangeSecond";
        }

        /// <summary>
        /// Gebe Parametername für Firmware ASCII zurück
        /// </summary>
        /// <returns> Parametername für Firmware ASCII </returns>
        [DtmFunction("Parametername für Firmwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameFirmwareVersionAscii()
        {
            return "DeviceSoftwareVersionAscii_VersionInfoAscii";
        }

        /// <summary>
        /// Gebe Parametername für Hardware ASCII zurück
        /// </summary>
        /// <returns> Parametername für Hardware ASCII </returns>
        [DtmFunction("Parametername für Hardwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameHwVersionAscii()
        {
            return "DeviceHardwareVersionAscii_VersionInfoAscii";
        }

        /// <summary>
        /// Gebe Parametername für ParamModifStorageStatus zurück
        /// </summary>
        /// <returns> Parametername für ParamModifStorageStatus </returns>
        [DtmFunction("Parametername für Status Parameteränderungsspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ParamModifStorageStatus()
        {
            return "StatusParamModifStorage_CurrentParameterModificationId";
        }

        /// <summary>
        /// Gebe Parametername für Parameterreset zurück
        /// </summary>
        /// <returns> Parametername für Parameterreset </returns>
        [DtmFunction("Parametername für Parameterreset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameResetType()
        {
            return "ResetSel";
        }
        #endregion

        #region Device Informationen
        /// <summary>
        /// Gebe Parameternamen für die Seriennummer der Zusatzelektronik zurück
        /// </summary>
        /// <returns>Parametername für die Seriennummer der Zusatzelektronik</returns>
        [DtmFunction("Parametername für die Seriennummer der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsSerialNo()
        {
            return "ElectronicsInformationAdditionalElectronics_ElectronicsSerialNo";
        }

        /// <summary>
        /// Gebe Parameternamen für Elektronikvariante der Zusatzelektronik zurück
        /// </summary>
        /// <returns>Parametername für die Elektronikvariante der Zusatzelektronik</returns>
        [DtmFunction("Parametername für die Elektronikvariante der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsVariant()
        {
            return "ElectronicsInformationAdditionalElectronics_ElectronicsVariant";
        }

        /// <summary>
        /// Gebe Parameternamen für die Elektronikvariante-Index der Zusatzelektronik zurück
        /// </summary>
        /// <returns>Parametername für die Elektronikvariante-Index der Zusatzelektronik</returns>
        [DtmFunction("Parametername für die Elektronikvariante-Index der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsVariantIndex()
        {
            return "ElectronicsInformationAdditionalElectronics_ElectronicsVariantIndex";
        }

        /// <summary>
        /// Gebe Parametername für Geratrendaktivierung zurück
        /// </summary>
        /// <returns>Parametername für Geratrendaktivierung</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendActivationStatus()
        {
            return "TrendStatus_ActivationStatus";
        }

        /// <summary>
        /// Gebe Parametername für Zeitbasis für den Beginn des ersten Messdatensatzes (Trend) zurück
        /// </summary>
        /// <returns>Parametername für Zeitbasis für den Beginn des ersten Messdatensatzes (Trend)</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordFirstTimeS()
        {
            return "TrendStatus_RecordFirstTime_s"; 
        }

        /// <summary>
        /// Gebe Parametername für Zeitbasis für den Beginn des letzten Messdatensatzes (Trend) zurück
        /// </summary>
        /// <returns>Parametername Zeitbasis für den Beginn des letzten Messdatensatzes (Trend)</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordLastTimeS()
        {
            return "TrendStatus_RecordLastTime_s";
        }

        /// <summary>
        /// Gebe Parametername für die Maximale Anzahl der gespeicherten Messdatensätze im Messdatenspeicher zurück
        /// </summary>
        /// <returns>Parametername für die Maximale Anzahl der gespeicherten Messdatensätze im Messdatenspeicher</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendMaxNumberRecordedDataSet()
        {
           return "TrendStatus_MaxNumberRecordedDataSet";
        }

        /// <summary>
        /// Gebe Parametername für die Aktuelle gespeicherte Anzahl der Messdatensätze im Messdatenspeicher zurück
        /// </summary>
        /// <returns>Parametername für die Aktuelle gespeicherte Anzahl der Messdatensätze im Messdatenspeicher</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendNumberRecordedDataSet()
        {
            return "TrendStatus_NumberRecordedDataSet";
        }

        /// <summary>
        /// Gebe Parametername für die Abtastzeit der Messwerte zurück
        /// </summary>
        /// <returns>Parametername für die Abtastzeit der Messwerte</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendSampleTimeMs()
        {
            return "TrendBaseRecordSettings_SampleTime_ms";
        }

        /// <summary>
        /// Gebe Parametername StartTrigger Wert zurück
        /// </summary>
        /// <returns> Parametername StartTrigger </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTrigger()
        {
            return "TrendExtendedRecordSettings_StartTrigger";
        }

        /// <summary>
        /// Gebe Parametername Messmodus Wert zurück
        /// </summary>
        /// <returns> Parametername Messmodus </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordMode()
        {
            return "TrendBaseRecordSettings_RecordMode";
        }

        /// <summary>
        /// Gebe Parametername Delta Wert zurück
        /// </summary>
        /// <returns> Parametername Delta </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendValueDifference()
        {
            return "TrendBaseRecordSettings_ValueDifference";
        }

        /// <summary>
        /// Gebe Parametername TriggeredValue zurück
        /// </summary>
        /// <returns> Parametername TriggeredValue </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendTriggeredValue()
        {
            return "TrendBaseRecordSettings_TriggeredValue";
        }

        /// <summary>
        /// Gebe Parametername für Starttrigger Wert zurück
        /// </summary>
        /// <returns> Parametername StartTriggerValue </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTriggerValue()
        {
            return "TrendExtendedRecordSettings_StartTriggerValue";
        }

        /// <summary>
        /// Gebe Parametername für StopTrigger Wert zurück
        /// </summary>
        /// <returns> Parametername StopTriggerValue </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopTriggerValue()
        {
            return "TrendExtendedRecordSettings_StopTriggerValue";
        }

        /// <summary>
        /// Gebe Parametername für Startgrenzwert Wert zurück
        /// </summary>
        /// <returns> Parametername StartTriggerCondition </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTriggerCondition()
        {
            return "TrendExtendedRecordSettings_StartTriggerCondition";
        }

        /// <summary>
        /// Gebe Parametername für Stopgrenzwert Wert zurück
        /// </summary>
        /// <returns> Parametername StopTriggerCondition </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopTriggerCondition()
        {
            return "TrendExtendedRecordSettings_StopTriggerCondition";
        }

        /// <summary>
        /// Gebe Parametername für Messdatenspeicher wenn voll Wert zurück
        /// </summary>
        /// <returns> Parametername Messdatenspeicher wenn voll </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopMemoryFull()
        {
            return "TrendBaseRecordSettings_StopMemoryFull";
        }

        /// <summary>
        /// Gebe Parametername für StopTrigger Wert zurück
        /// </summary>
        /// <returns> Parametername StopTrigger </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopTrigger()
        {
            return "TrendExtendedRecordSettings_StopTrigger";
        } 

        /// <summary>
        /// Gebe Parametername für Messwertauswahl zurück
        /// </summary>
        /// <returns> Parametername Messwertauswahl </returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordedValues()
        {
            return "TrendBaseRecordSettings_RecordedValues";
        }

        #endregion Device Informationen

        #region Messdaten
        /// <summary>
        /// Gebe Parametername für DeviceUnit zurück
        /// </summary>
        /// <returns> Parametername für Device Prozess Value Unit </returns>
        [DtmFunction("Parametername für Geräteeinheit zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameDeviceUnit()
        {
            return "DeviceUnits_PhysicalValueUnit";
        }

        /// <summary>
        /// Gebe Parametername für MaxPhysicalValue zurück
        /// </summary>
        /// <returns> Parametername für Max Physical Value </returns>
        [DtmFunction("Parametername für Max. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxPhysicalValue()
        {
            return "AdjustmentData_MaxPhysicalValue";
        }

        /// <summary>
        /// Gebe Parametername für MinPhysicalValue zurück
        /// </summary>
        /// <returns> Parametername für Min Physical Value </returns>
        [DtmFunction("Parametername für Min. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinPhysicalValue()
        {
            return "AdjustmentData_MinPhysicalValue";
        }

        /// <summary>
        /// Gebe Parametername für MaxPercentValue zurück
        /// </summary>
        /// <returns> Parametername Max Percent Value </returns>
        [DtmFunction("Parametername für Max. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxPercentValue()
        {
            return "AdjustmentData_MaxPercentValue";
        }

        /// <summary>
        /// Gebe Parametername für MinPercentValue zurück
        /// </summary>
        /// <returns>Parametername MinPercentValue</returns>
        [DtmFunction("Parametername für Min. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinPercentValue()
        {
            return "AdjustmentData_MinPercentValue";
        }

        /// <summary>
        /// Gebe den Parameter für die aktuelle Sytemzeit zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Parameter für die aktuelle Systemzeit</returns>
        [DtmFunction("gibt den Parameter für die aktuelle Systemzeit an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetParNoSystemTime(DtmMethodArgument arg)
        {
            // This is a fixed parameter number; arg is not used.
            return 134;
        }

        /// <summary>
        /// Gebe den Parameter für das aktuelle Systemzeitformat zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Parameter für die aktuelle Systemzeitformat</returns>
        [DtmFunction("gibt den Parameter für das aktuelle Systemzeitformat an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetParNoSystemTimeFormat(DtmMethodArgument arg)
        {
            // This is a fixed parameter number; arg is not used.
            return 136;
        }

        /// <summary>
        /// Gebe Parametername für Physikalischen Messwert zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Parametername für Physikalischen Messwert</returns>
        [DtmFunction("Parametername für Physikalischen Messwert zurückgeben ")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("HeightValueVisible,IsFlowApplication")]
        public string GetParNameMWPhysicalValue(DtmMethodArgument arg)
        {
            // The bus type comes from the device type id of the context, not from the
            // SubDeviceType variable that the import compares.
            ZalvarenSubDeviceId id2 = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = id2.BusType;

            // The active application is cast to Application without a range check. A value that
            // matches none of the application checks keeps the result of the height and flow
            // checks.
            Application application = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            string value = "PhysicalPressureAndHeightValues_Value1";

            // The checks below run in order, and each later match overrides an earlier one. For
            // example, a DiffPressure application ends on Value1 even when HeightValueVisible is
            // true. Level with visible height stays on Value2 unless IsFlowApplication also holds.
            if (HeightValueVisible(arg))
            {
                value = "PhysicalPressureAndHeightValues_Value2";
            }
            if (IsFlowApplication(arg))
            {
                value = "PhysicalPressureAndHeightValues_Value1";
            }
            if (application == Application.Interface)
            {
                value = "InterfaceValue_Value";
            }
            if (application == Application.Density)
            {
                // Only the density application chooses by bus type. Any bus type other than pb or
                // ff uses DensityValue_Value.
                if (type == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    value = "PA_TB1_SecondaryValue1_Value";
                }
                else if (type == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    value = "FF_TB1_SecondaryValue1_Value";
                }
                else
                {
                    value = "DensityValue_Value";
                }
            }
            if ((application == Application.DiffPressure) ||
                (application == Application.PresAbsolute) ||
                (application == Application.DensityCompHeight) ||
                ((application == Application.Level) && (!HeightValueVisible(arg))))
            {
                value = "PhysicalPressureAndHeightValues_Value1";
            }

            return value;
        }

        /// <summary>
        /// Gebe Parametername für die Einheit des physikalischen Messwerts zurück. 
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Parameter für den physikalischen Messwert Einheit</returns>
        [DtmFunction("Parametername für die Einheit des physikalischen Messwerts zurückgeben")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("HeightValueVisible,IsFlowApplication")]
        public string GetParNameMWPhysicalValueUnit(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId id2 = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = id2.BusType;

            Application application = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            // The checks follow the same order as GetParNameMWPhysicalValue, so each unit here
            // belongs to the value chosen there; keep the two in step when changing either. The
            // default points to DeviceUnits_PhysicalValueUnit, and the density case on buses
            // other than pb or ff points to DeviceUnits_DensityUnit.
            string value = "DeviceUnits_PhysicalValueUnit";

            if (HeightValueVisible(arg))
            {
                value = "PhysicalPressureAndHeightValues_Unit2";
            }
            if (IsFlowApplication(arg))
            {
                value = "PhysicalPressureAndHeightValues_Unit1";
            }
            if (application == Application.Interface)
            {
                value = "InterfaceValue_Unit";
            }
            if (application == Application.Density)
            {
                if (type == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    value = "PA_TB1_SecondaryValue1Unit_UnitCode";
                }
                else if (type == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    value = "FF_TB1_SecondaryValue1Unit_UnitCode";
                }
                else
                {
                    value = "DeviceUnits_DensityUnit";
                }
            }
            if ((application == Application.DiffPressure) ||
                (application == Application.PresAbsolute) ||
                (application == Application.DensityCompHeight) ||
                ((application == Application.Level) && (!HeightValueVisible(arg))))
            {
                value = "PhysicalPressureAndHeightValues_Unit1";
            }

            return value;
        }

        /// <summary>
        /// Gebe Parametername für Physikalischen Messwert-Status zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Parametername für Physikalischen Messwert-Status zurück</returns>
        [DtmFunction("Parametername für Physikalischen Messwert-Status zurückgeben ")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("HeightValueVisible,IsFlowApplication")]
        public string GetParNameMWPhysicalValueStatus(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId id2 = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes type = id2.BusType;

            Application application = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            string value = "PhysicalPressureAndHeightValues_Status1";

            if (HeightValueVisible(arg))
            {
                value = "PhysicalPressureAndHeightValues_Status2";
            }
            // A flow application maps to FlowValue_Status here, while the value and unit lookups
            // map it to Value1 and Unit1.
            if (IsFlowApplication(arg))
            {
                value = "FlowValue_Status";
            }
            if (application == Application.Interface)
            {
                value = "InterfaceValue_Status";
            }
            if (application == Application.Density)
            {
                if (type == ZalvarenSubDeviceId.BusTypes.pb)
                {
                    value = "PA_TB1_SecondaryValue1_Status";
                }
                else if (type == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    value = "FF_TB1_SecondaryValue1_Status";
                }
                else
                {
                    value = "DensityValue_Status";
                }
            }
            if ((application == Application.DiffPressure) ||
                (application == Application.PresAbsolute) ||
                (application == Application.DensityCompHeight) ||
                ((application == Application.Level) && (!HeightValueVisible(arg))))
            {
                value = "PhysicalPressureAndHeightValues_Status1";
            }

            return value;
        }

        #endregion Messdaten

        #region Process Data Bitfolge

        /// <summary>
        /// Gebe Parametername für Änderungszähler Profibus Fb1 zurück  
        /// </summary>
        /// <returns> Änderungszähler Profibus Fb1 </returns>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1StRev()
        {
            return "PA_FB1_StRev_Data";
        }

        /// <summary>
        /// Gebe Parametername für Änderungszähler Profibus Fb2  zurück 
        /// </summary>
        /// <returns> Änderungszähler Profibus Fb2 </returns>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB2StRev()
        {
            return "PA_FB2_StRev_Data";
        }

        /// <summary>
        /// Gebe Parametername für Änderungszähler Profibus Fb3  zurück 
        /// </summary>
        /// <returns> Änderungszähler Profibus Fb3 </returns>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB3StRev()
        {
            return "PA_FB3_StRev_Data";
        }

        /// <summary>
        /// Gebe Parametername für Channel Fb1 zurück  
        /// </summary>
        /// <returns> Channel PAFB1 </returns>
        [DtmFunction("Parametername für Channel Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1ChannelData()
        {
            return "PA_FB1_Channel_Channel";
        }

        /// <summary>
        /// Gebe Parametername für PV Scale (min.) zurück 
        /// </summary>
        /// <returns>PVScale Min</returns>
        [DtmFunction("Parametername für PV Scale (min.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1PVscaleLoScale()
        {
            return "PA_FB1_PVScale_LoScale";
        }

        /// <summary>
        /// Gebe Parametername für PV Scale (max.) zurück 
        /// </summary>
        /// <returns> PVScale MAx</returns>
        [DtmFunction("Parametername für PV Scale (max.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1PVScaleHiScale()
        {
            return "PA_FB1_PVScale_HiScale";
        }

        /// <summary>
        /// Gebe Parametername für Lin. Type zurück 
        /// </summary>
        /// <returns> LinType PAFB1</returns>
        [DtmFunction("Parametername für Lin. Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1LinType()
        {
            return "PA_FB1_LinType_LinType";
        }

        /// <summary>
        /// Gebe Parametername für Lin.-Prozent Wert zurück 
        /// </summary>
        /// <param name="id"></param>
        /// <returns> Propotional Value </returns>
        [DtmFunction("Parametername für Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameLinPercent(ZalvarenSubDeviceId id)
        {
            // The sub-device id is not used; every variant gets the same parameter name.
            return "ProportionalValueAndLinValues_Value2";
        }
        #endregion Process Data Bitfolge

        #region trend

        /// <summary>
        /// Gebe ">" or "<" zurück wenn Wert 0 oder 1 ist. 
        /// </summary>
        /// <returns> ">" or "<" </returns>
        [DtmFunction("Größer / Kleiner als für Trigger Werte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string TriggerCondition(int iCondition)
        {
            // Bei den neueren Geräten wird bei den Trend-Trigger-Bedingungen zwischen < und > unterschieden
            // <-> compare-method="minInt"
            // >-> compare-method="maxInt"
            if (iCondition == 0)
            {
                // Only 0 gives "<"; every other value, including negative ones, gives ">".
                return "<";
            }
            return ">";
        }

        /// <summary>
        /// Setze die Unit Code für Trend Trigger
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("")]
        [UsedVariables("TrendTriggerUnit")]
        [UsedFunctions("TrendTriggerUnitCode")]
        public override void SetTrendTriggerUnitCode(DtmMethodArgument arg)
        {
            // TrendTriggerUnit is written without a null check and must exist in the current
            // variables.
            arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = TrendTriggerUnitCode(arg);
        }

        /// <summary>
        /// gibt die Unit Code für Trend Trigger zurück
        /// </summary>
        /// <param name="arg">Argument</param>
        /// <returns>Unit Code für Trend Trigger</returns>
        [DtmFunction("Unit Code für Trend-Trigger")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,TrendBaseRecordSettings_TriggeredValue,ScaledValue_Unit,PA_FB1_OutScale_UnitCode,FF_FB1_OutScale_UnitCode,PA_FB2_OutScale_UnitCode,FF_FB2_OutScale_UnitCode,PA_FB3_OutScale_UnitCode,FF_FB3_OutScale_UnitCode,ElectronicTemperatureValue_Unit,PressureValue_Unit,SensorTemperatureValue_Unit,FlowValue_Unit,SensorStaticPressureValue_Unit,DeviceUnits_DensityUnit,Totalizer1Value_Unit,Totalizer2Value_Unit")]
        [UsedFunctions("")]
        public override int TrendTriggerUnitCode(DtmMethodArgument arg)
        {
            int unit = 0;
            ZalvarenSubDeviceId id2 = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            InstanceVariable var;
            ZalvarenSubDeviceId.BusTypes type = id2.BusType;

            // The result is preset to the physical value unit. Selector values without a case,
            // such as 1 or 9, return this unit, and so do cases whose unit variable is missing.
            // The result stays 0 only when DeviceUnits_PhysicalValueUnit is missing and no case
            // sets a code.
            var = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit");//aktuelle Einheit
            if (var != null)
            {
                unit = var.ValueInt;
            };
            // Unlike the unit variables, TriggeredValue is read without a null check and must
            // exist.
            switch (arg.Variables.GetVariable("TrendBaseRecordSettings_TriggeredValue").ValueInt)
            {
                case 0:
                   // This repeats the preset, so selector 0 sets the physical value unit
                   // explicitly.
                   var = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit");//aktuelle Einheit
                   if (var != null)
                   {
                       unit = var.ValueInt;
                   }
                   break;
                case 2:
                case 3:
                   // The HART code is translated through the unit table selected in the type data,
                   // so the returned code depends on that selection rather than being the raw HART
                   // value.
                   unit = UnitList.GetUnitCodeFromHart(57, arg.Context.TypeData.UnitTableSelection);//Prozent
                   break;
                case 4:
                   var = arg.Variables.GetVariable("ScaledValue_Unit");//skalierter Wert
                   if (var != null)
                   {
                       unit = var.ValueInt;
                   }
                   break;
                case 5:
                case 19:
                   // Selectors 5 and 19 always return the fixed temperature code. Selectors 10 and
                   // 21 instead read their own unit variables.
                   unit = UnitList.GetUnitCodeFromHart(39,arg.Context.TypeData.UnitTableSelection);//Temperatur
                   break;
                case 6:
                   // Every bus type other than pb reads the ff variable. If that variable is
                   // missing, the preset unit is kept.
                   if (type == ZalvarenSubDeviceId.BusTypes.pb)
                   {
                       var = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode");
                   }
                   else
                   {
                       var = arg.Variables.GetVariable("FF_FB1_OutScale_UnitCode");
                   }
                   if (var != null)
                   {
                       unit = var.ValueInt;
                   }
                   break;
                case 7:
                   if (type == ZalvarenSubDeviceId.BusTypes.pb)
                   {
                       var = arg.Variables.GetVariable("PA_FB2_OutScale_UnitCode");
                   }
                   else
                   {
                       var = arg.Variables.GetVariable("FF_FB2_OutScale_UnitCode");
                   }
                   if (var != null)
                   {
                       unit = var.ValueInt;
                   }
                   break;
                case 8:
                   if (type == ZalvarenSubDeviceId.BusTypes.pb)
                   {
                       var = arg.Variables.GetVariable("PA_FB3_OutScale_UnitCode");
                   }
                   else
                   {
                       var = arg.Variables.GetVariable("FF_FB3_OutScale_UnitCode");
                   }
                   if (var != null)
                   {
                       unit = var.ValueInt;
                   }
                   break;
                case 10:
                   var = arg.Variables.GetVariable("ElectronicTemperatureValue_Unit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                   }
                    break;
                case 20:
                   var = arg.Variables.GetVariable("PressureValue_Unit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                   }
                    break;
                case 21:
                   var = arg.Variables.GetVariable("SensorTemperatureValue_Unit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                   }
                    break;
                case 22:
                   var = arg.Variables.GetVariable("FlowValue_Unit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                   }
                    break;
                case 23:
                   var = arg.Variables.GetVariable("DeviceUnits_DensityUnit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                   }
                    break;
                case 24:
                   var = arg.Variables.GetVariable("SensorStaticPressureValue_Unit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                   }
                    break;
                case 25:
                   var = arg.Variables.GetVariable("Totalizer1Value_Unit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                    }
                    break;
                case 26:
                   var = arg.Variables.GetVariable("Totalizer2Value_Unit");
                    if (var != null)
                    {
                        unit = var.ValueInt;
                   }
                    break;
            }
            return unit;
        }
        #endregion

        #region Trend Messwertspeicher

        /// <summary>
        /// Lädt namen für Trend Aufzeichnung Wert zurück
        /// </summary>
        /// <returns> Trend Aufzeichnung Wert </returns>
        [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("TrendRecordedValuesList")]
        public override string GetTrendRecordedValuesNames(int selection, bool linebreaks, DtmMethodArgument arg)
        {
            SelectionList list = TrendRecordedValuesList(arg);

            string temp = "";
            for (int count = 0; count < list.Items.Count; count++)
            {
                // selection is a bit mask. An item is listed, in list order, when any bit of its
                // NumValue is also set in selection, so an item with NumValue 0 never appears.
                // Example: items A=1, B=2, C=4 and selection 5 give "A, C", or "A, \nC" with line
                // breaks.
                if ((list.Items[count].NumValue & selection) != 0)
                {
                    // A separator goes before every item except the first, and the line break
                    // follows the comma, so the text never ends with a separator.
                    if (temp != "")
                    {
                        temp += ", ";
                        if (linebreaks)
                        {
                            temp += "\n";
                        }
                    }
                    temp += list.Items[count].Label;
                }
            }

            // The result is empty when the list is empty or no bit matches.
            return temp;
        }

        /// <summary>
        /// Gibt Nachkommastellen für Messwertspeicheranzeige zurück
        /// </summary>
        /// <returns> Decimal Places Display </returns>
        [DtmFunction("Nachkommastellen für Messwertspeicher-Messgrößen")]
        [UsedVariables("FlowElementCharacteristic_DecimalPlacesDisplay")]
        [UsedFunctions("FormatInfoSelectedDeviceUnit,FormatInfoSelectedPressureValueUnit,FormatInfoScaling")]
        public override int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId)
        {
            int value = 3;

            // The mask is compared by equality, so it must carry exactly one bit. Combined masks
            // such as 0x00000003, and bits without a case, fall back to 3 decimal places.
            switch (mask)
            {
                case 0x00000001:
                    // Only the unit-based cases use UnitId; every other mask ignores it.
                    value = FormatInfoSelectedDeviceUnit(arg, UnitId);
                    break;
                // 0x00100000 and 0x01000000 both use the pressure value unit formatting with the
                // same UnitId.
                case 0x00100000:
                    value = FormatInfoSelectedPressureValueUnit(arg, UnitId);
                    break;
                case 0x01000000:
                    value = FormatInfoSelectedPressureValueUnit(arg, UnitId);
                    break;
                case 0x00000004:
                case 0x00000008:
                    value = 2;
                    break;
                case 0x00000020:
                case 0x00080000:
                    value = 3;
                    break;
                case 0x00000400:
                case 0x00200000:
                    value = 1;
                    break;
                case 0x00000010:
                    // Unlike 0x00000040 to 0x00000100, this case passes the caller's argument with
                    // its own block number unchanged.
                    value = FormatInfoScaling(arg);
                    break;
                case 0x00400000:
                    // This variable is read without a null check and must exist when this mask is
                    // asked for.
                    value = arg.Variables.GetVariable("FlowElementCharacteristic_DecimalPlacesDisplay").ValueInt;
                    break;
                case 0x00000040:
                    // A new argument over the same variables with block number 1 (2 and 3 in the
                    // next cases) makes FormatInfoScaling work on that block. The caller's block
                    // number is not used for these masks.
                    value = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 1,arg.ParameterList));
                    break;
                case 0x00000080:
                    value = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 2,arg.ParameterList));
                    break;
                case 0x00000100:
                    value = FormatInfoScaling(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, 3,arg.ParameterList));
                    break;
            }

            return value;
        }
        #endregion
    }
}

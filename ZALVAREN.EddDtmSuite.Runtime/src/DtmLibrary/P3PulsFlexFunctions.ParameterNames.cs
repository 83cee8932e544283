/*
 * Holds device-specific DTM functions that all work through the DtmMethodArgument passed in, not
 * through fields. A page-leave action copies the FlowScale* values into either the HART scaling
 * variables or the PA function-block scaling variables, flagging each write with
 * SetOfflineChanged. A long run of overrides returns fixed parameter-name strings; only the
 * lin-percent name depends on the device id. Checks, simulation-range lookups, unit and
 * decimal-place formatters and page-visibility predicates read variables via
 * arg.Variables.GetVariable and decode arg.Context.DeviceTypeId with ZalvarenSubDeviceId to pick a
 * bus type, measuring type or firmware type. Every method carries DtmFunction, UsedVariables and
 * UsedFunctions attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        #region Misc
        #region "Misc DTM Functions"
        //================================================================================
        //================================================================================
        //                          Post-Aktion der Portal-Skalierung
        //================================================================================
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables("ScalingUnitSel,ScalingFormat,MaxScaledValue,MinScaledValue,PA_FB1_OutScale_UnitCode," +
            "PA_FB1_OutScale_DecPoint,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale,PA_FB1_LinType,PA_FB1_PVscale_LoScale,PA_FB1_PVscale_HiScale")]
        [UsedFunctions("IsHart")]
        public void PostPageSetupAssistantLinScaling(DtmMethodArgument arg)
        {
            // IsHart decides only which group of target variables is written; both branches read
            // the same four FlowScaleUnit, FlowScaleFormat, FlowScaleMax and FlowScaleMin sources.
            if (IsHart(arg))
            {//HART
                // Unit and format move as integers (ValueInt), while max and min move as doubles
                // (ValueDbl), so the target variables must accept those types.
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = arg.Variables.GetVariable("FlowScaleUnit").ValueInt;
                arg.Variables.GetVariable("ScalingFormat").ValueInt = arg.Variables.GetVariable("FlowScaleFormat").ValueInt;
                arg.Variables.GetVariable("MaxScaledValue").ValueDbl = arg.Variables.GetVariable("FlowScaleMax").ValueDbl;
                arg.Variables.GetVariable("MinScaledValue").ValueDbl = arg.Variables.GetVariable("FlowScaleMin").ValueDbl;
                // All four values are assigned before any is flagged, so each SetOfflineChanged
                // call is made on a variable that already holds its new value.
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
                arg.Variables.GetVariable("ScalingFormat").SetOfflineChanged();
                arg.Variables.GetVariable("MaxScaledValue").SetOfflineChanged();
                arg.Variables.GetVariable("MinScaledValue").SetOfflineChanged();
            }
            else
            {//PA
                // Same copy as the HART branch but into PA function block 1: FlowScaleMax goes to
                // HiScale and FlowScaleMin to LoScale, unit into UnitCode, format into DecPoint.
                arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = arg.Variables.GetVariable("FlowScaleUnit").ValueInt;
                arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt = arg.Variables.GetVariable("FlowScaleFormat").ValueInt;
                arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl = arg.Variables.GetVariable("FlowScaleMax").ValueDbl;
                arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl = arg.Variables.GetVariable("FlowScaleMin").ValueDbl;
                arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();

                // Unlike the HART branch, the PA branch also forces LinType to 0 and the PV scale
                // to the fixed range 0 to 100 each time the page is left, overwriting whatever
                // those held.
                arg.Variables.GetVariable("PA_FB1_LinType").ValueInt = 0;
                arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").ValueInt = 0;
                arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").ValueInt = 100;
                // The three forced values are flagged the same way as the copied scaling values.
                arg.Variables.GetVariable("PA_FB1_LinType").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").SetOfflineChanged();
            }
        }
        #endregion
        #endregion
        #region GetParNameXXX
        //================================================================================
        //================================================================================
        //================================================================================
        //================================================================================
        //                          GetParNameXXX
        //================================================================================

        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameGlobalChangeCounter() { return "GlobalChangeCounter"; }

        /// <summary>
        /// Each of the six date-part overrides returns a constant name; together with
        /// GlobalChangeCounter above they form the seven change-tracking parameter names.
        /// </summary>
        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameGlobalChangeYear() { return "GlobalChangeYear"; }

        /// <summary>
        /// Fixed name; takes no argument, so the result never depends on the device.
        /// </summary>
        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameGlobalChangeMonth() { return "GlobalChangeMonth"; }

        /// <summary>
        /// Fixed name for the day part of the change date.
        /// </summary>
        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameGlobalChangeDay() { return "GlobalChangeDay"; }

        /// <summary>
        /// Fixed name for the hour part of the change date.
        /// </summary>
        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameGlobalChangeHour() { return "GlobalChangeHour"; }

        /// <summary>
        /// Fixed name for the minute part of the change date.
        /// </summary>
        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameGlobalChangeMinute() { return "GlobalChangeMinute"; }

        /// <summary>
        /// Fixed name for the second part of the change date.
        /// </summary>
        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameGlobalChangeSecond() { return "GlobalChangeSecond"; }


        /// <summary>
        /// Returns the firmware-version variable name as a constant string.
        /// </summary>
        [DtmFunction("Parametername für Firmwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameFirmwareVersionAscii() { return "FirmwareVersionAscii"; }

        /// <summary>
        /// The returned name is "HW_VersionAscii", with an underscore, not the method name with its
        /// GetParName prefix removed, so callers must use the returned value as given.
        /// </summary>
        [DtmFunction("Parametername für Hardwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameHwVersionAscii() { return "HW_VersionAscii"; }

        /// <summary>
        /// This override has no GetParName prefix but, like its neighbours, only returns a fixed
        /// variable name.
        /// </summary>
        [DtmFunction("Parametername für Status Parameteränderungsspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String ParamModifStorageStatus() { return "ParamModifStorageStatus_CurrentParameterModificationId"; }


        /// <summary>
        /// The three change-counter overrides differ only in the block number inside the name: FB1,
        /// FB2, FB3.
        /// </summary>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNamePAFB1StRev() { return "ChangeCounterFB1_Data"; }

        /// <summary>
        /// Returns the change-counter name for function block 2.
        /// </summary>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNamePAFB2StRev() { return "ChangeCounterFB2_Data"; }

        /// <summary>
        /// Returns the change-counter name for function block 3.
        /// </summary>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNamePAFB3StRev() { return "ChangeCounterFB3_Data"; }


        /// <summary>
        /// Same channel variable that GetPaFbOutSimulationRange and GetPaFbOutInputUnit build by
        /// string concatenation for index 1.
        /// </summary>
        [DtmFunction("Parametername für Channel Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNamePAFB1ChannelData() { return "PA_FB1_Channel_Data"; }

        /// <summary>
        /// Same variable that PostPageSetupAssistantLinScaling sets to 0 in its PA branch.
        /// </summary>
        [DtmFunction("Parametername für PV Scale (min.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNamePAFB1PVscaleLoScale() { return "PA_FB1_PVscale_LoScale"; }

        /// <summary>
        /// Same variable that PostPageSetupAssistantLinScaling sets to 100 in its PA branch.
        /// </summary>
        [DtmFunction("Parametername für PV Scale (max.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNamePAFB1PVScaleHiScale() { return "PA_FB1_PVscale_HiScale"; }

        /// <summary>
        /// Same variable that PostPageSetupAssistantLinScaling sets to 0 in its PA branch.
        /// </summary>
        [DtmFunction("Parametername für Lin. Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNamePAFB1LinType() { return "PA_FB1_LinType"; }


        /// <summary>
        /// Configured Modbus address, as opposed to the effective address returned further down.
        /// </summary>
        [DtmFunction("Parametername für Modbus Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameModbusAddress() { return "ModbusDeviceAddresses_ModbusAddress"; }

        /// <summary>
        /// Configured Levelmaster address, paired with the effective Levelmaster name below.
        /// </summary>
        [DtmFunction("Parametername für Levelmaster Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameLevelmasterAddress() { return "ModbusDeviceAddresses_LevelmasterAddress"; }

        /// <summary>
        /// Effective Modbus address lives under a ModbusInfo_ prefix, not the
        /// ModbusDeviceAddresses_ prefix of the configured one.
        /// </summary>
        [DtmFunction("Parametername für die gültige Modbus Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameEffectiveModbusAddress() { return "ModbusInfo_EffectiveModbusAddress"; }

        /// <summary>
        /// Effective Levelmaster address, also under the ModbusInfo_ prefix.
        /// </summary>
        [DtmFunction("Parametername für die gültige Levelmaster Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameEffectiveLevelmasterAddress() { return "ModbusInfo_EffectiveLevelmasterAddress"; }

        /// <summary>
        /// The only name override in this group that takes a device id and can return two different
        /// names.
        /// </summary>
        [DtmFunction("Parametername für Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("IsFlex")]
        public override String GetParNameLinPercent(ZalvarenSubDeviceId id)
        {
            // The static P3Functions.IsFlex test on the passed id picks the name; e.g. a flex id
            // yields "Level_ProportionalValueAndLinValues_Value2", any other id yields
            // "LinPercent".
            if (P3Functions.IsFlex(id))
            {
                return "Level_ProportionalValueAndLinValues_Value2";
            }
            else
            {
                return "LinPercent";
            }
        }

        /// <summary>
        /// The EchoStorage overrides below each return their variable name as a constant with no
        /// device check.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_EventTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageEventTrigger() { return "EchoStorage_EventTrigger"; }

        /// <summary>
        /// Fixed name for the echo-storage record mode.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_RecordMode")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageRecordMode() { return "EchoStorage_RecordMode"; }

        /// <summary>
        /// Method name ends in "SampleTimes" but the returned name ends in "SampleTime_s"; callers
        /// must rely on the returned string.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_SampleTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageSampleTimes() { return "EchoStorage_SampleTime_s"; }

        /// <summary>
        /// Fixed name for the echo-storage stop-on-full setting.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_StopMemoryFull")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopMemoryFull() { return "EchoStorage_StopMemoryFull"; }

        /// <summary>
        /// Fixed name for the echo-storage triggered value.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_TriggeredValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageTriggeredValue() { return "EchoStorage_TriggeredValue"; }

        /// <summary>
        /// Fixed name for the echo-storage value difference.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_ValueDifference")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageValueDifference() { return "EchoStorage_ValueDifference"; }

        /// <summary>
        /// Fixed name for the echo-storage start trigger.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_StartTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTrigger() { return "EchoStorage_StartTrigger"; }
        /// <summary>
        /// Fixed name for the echo-storage stop trigger.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_StopTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTrigger() { return "EchoStorage_StopTrigger"; }

        /// <summary>
        /// The returned name has an underscore after "EchoStorage" that the attribute text lacks.
        /// </summary>
        [DtmFunction("Parametername für EchoStorageStartTriggerCondition")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTriggerCondition() { return "EchoStorage_StartTriggerCondition"; }

        /// <summary>
        /// Fixed name for the echo-storage stop trigger condition.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_StopTriggerCondition")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTriggerCondition() { return "EchoStorage_StopTriggerCondition"; }

        /// <summary>
        /// The returned name adds an underscore after "EchoStorage", unlike the attribute text.
        /// </summary>
        [DtmFunction("Parametername für EchoStorageStartTriggerValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTriggerValue() { return "EchoStorage_StartTriggerValue"; }

        /// <summary>
        /// Fixed name for the echo-storage stop trigger value.
        /// </summary>
        [DtmFunction("Parametername für EchoStorageStopTriggerValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTriggerValue() { return "EchoStorage_StopTriggerValue"; }

        /// <summary>
        /// Fixed name for the echo-storage activation status.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_ActivationStatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageActivationStatus() { return "EchoStorage_ActivationStatus"; }

        /// <summary>
        /// Method ends in "Times"; the returned name ends in "Time_s".
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_FirstEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageFirstEchoCurveTimes() { return "EchoStorage_FirstEchoCurveTime_s"; }

        /// <summary>
        /// Method ends in "Times"; the returned name ends in "Time_s".
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_LastEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageLastEchoCurveTimes() { return "EchoStorage_LastEchoCurveTime_s"; }

        /// <summary>
        /// Fixed name for the count of recorded echo curves.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_NumberRecordedEchoCurve")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageNumberRecordedEchoCurve() { return "EchoStorage_NumberRecordedEchoCurve"; }

        /// <summary>
        /// Here the method name keeps the "_s" suffix that matches the returned name.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_ComparisonEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageComparisonEchoCurveTime_s() { return "EchoStorage_ComparisonEchoCurveTime_s"; }

        /// <summary>
        /// All Trend overrides from here to the end of the group return one constant each; none
        /// reads the sensor type or any argument.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendActivationStatus() { return "Trend_ActivationStatus"; }

        /// <summary>
        /// Fixed name for the first trend record time.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendRecordFirstTimeS() { return "Trend_RecordFirstTime_s"; }

        /// <summary>
        /// Fixed name for the last trend record time.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendRecordLastTimeS() { return "Trend_RecordLastTime_s"; }

        /// <summary>
        /// Fixed name for the maximum number of trend data sets.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendMaxNumberRecordedDataSet() { return "Trend_MaxNumberRecordedDataSet"; }

        /// <summary>
        /// Fixed name for the current number of trend data sets.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendNumberRecordedDataSet() { return "Trend_NumberRecordedDataSet"; }

        /// <summary>
        /// Method suffix "Ms" corresponds to the "_ms" unit suffix of the returned name.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendSampleTimeMs() { return "Trend_SampleTime_ms"; }

        /// <summary>
        /// Fixed name for the trend start trigger.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendStartTrigger() { return "Trend_StartTrigger"; }

        /// <summary>
        /// Fixed name for the trend record mode.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendRecordMode() { return "Trend_RecordMode"; }


        /// <summary>
        /// Fixed name for the trend value difference.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendValueDifference() { return "Trend_ValueDifference"; }

        /// <summary>
        /// Fixed name for the trend triggered value.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendTriggeredValue() { return "Trend_TriggeredValue"; }

        /// <summary>
        /// Fixed name for the trend start trigger value.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendStartTriggerValue() { return "Trend_StartTriggerValue"; }

        /// <summary>
        /// Fixed name for the trend stop trigger value.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendStopTriggerValue() { return "Trend_StopTriggerValue"; }

        /// <summary>
        /// Fixed name for the trend start trigger condition.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendStartTriggerCondition() { return "Trend_StartTriggerCondition"; }

        /// <summary>
        /// Fixed name for the trend stop trigger condition.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendStopTriggerCondition() { return "Trend_StopTriggerCondition"; }

        /// <summary>
        /// Fixed name for the trend stop-on-full setting.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendStopMemoryFull() { return "Trend_StopMemoryFull"; }

        /// <summary>
        /// Fixed name for the trend stop trigger.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendStopTrigger() { return "Trend_StopTrigger"; }

        /// <summary>
        /// Fixed name for the recorded trend values.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override String GetParNameTrendRecordedValues() { return "Trend_RecordedValues"; }

        #endregion
        #region Checks
        //================================================================================
        //================================================================================
        //                          Checkfunktionen
        //================================================================================
        [DtmFunction("Prüft ob das Gerät im HART Standard-Betrieb (Adresse!= 0) arbeitet")]
        [UsedVariables("AnalogChannel2_LoopCurrentMode")]
        [UsedFunctions("")]
        public bool CheckHartStandardOut2P3(DtmMethodArgument arg)
        {
            // Starts false so the method answers false unless the loop-current mode check below
            // succeeds.
            bool bRetVal = false;
            // Any nonzero loop-current mode counts, e.g. 1 or 2 both give true; 0 gives false.
            if (arg.Variables.GetVariable("AnalogChannel2_LoopCurrentMode").ValueInt != 0)
            {
                // Only reached for a nonzero mode.
                bRetVal = true;
            }
            // Returns the flag set above.
            return bRetVal;
        }

        /// <summary>
        /// Exact complement of CheckHartStandardOut2P3 on the same variable: for any given value
        /// exactly one of the two returns true.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät im HART Multidrop-Betrieb (Adresse== 0) arbeitet")]
        [UsedVariables("AnalogChannel2_LoopCurrentMode")]
        [UsedFunctions("")]
        public bool CheckHartMultidropOut2P3(DtmMethodArgument arg)
        {
            // Defaults to false for every nonzero loop-current mode.
            bool bRetVal = false;
            // Only the value 0 yields true here.
            if (arg.Variables.GetVariable("AnalogChannel2_LoopCurrentMode").ValueInt == 0)
            {
                // Only reached when the mode equals 0.
                bRetVal = true;
            }
            // Returns the flag set above.
            return bRetVal;
        }

        /// <summary>
        /// True only when both conditions hold: a HART device whose DeviceTypeId passes IsFlex.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät den VVO3 Parameter #5 unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("IsHart,IsFlex")]
        public override bool HartDeviceStateVvo3ParameterSupported(DtmMethodArgument arg)
        {

            // Non-HART devices skip the flex test entirely and fall through to false.
            if (IsHart(arg))
            {
                // IsFlex is checked on the context's DeviceTypeId, not on a variable value.
                if (P3Functions.IsFlex(arg.Context.DeviceTypeId)) return true;
                else return false;
            }
            // Reached for every non-HART device.
            return false;
        }

        //================================================================================
        //================================================================================
        //                          Simulation-Range
        //================================================================================
        [DtmFunction("Simulation-Range Parameter Pa-Out Werte ermitteln")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data")]
        [UsedFunctions("")]
        public int GetPaFbOutSimulationRange(DtmMethodArgument arg, int PaSimuIndex)
        {
            //Standard: %
            int iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
            // The block number is spliced into the variable name as given, e.g. PaSimuIndex 2
            // reads "PA_FB2_Channel_Data"; the channel is read as a string and matched as text
            // below.
            string sSimuIndex = arg.Variables.GetVariable("PA_FB" + PaSimuIndex.ToString() + "_Channel_Data").ValueStr;
            // Each case group pairs two or more channel strings that share one Vvo3Struct limit
            // set; the chosen set is translated to an index for the current DeviceTypeId.
            switch (sSimuIndex)
            {
                // "264" and "520" both select the linear-percent limits.
                case "264":
                case "520":  //lineare %
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId);
                    break;
                // "270" and "526" both select the percent limits.
                case "270":
                case "526":  //%
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
                    break;
                // Four channel strings share the physical limits.
                case "272":
                case "318":
                case "574":
                case "528":  //physikalisch
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
                // "314" and "570" share the reliability limits.
                case "314":
                case "570": //Güte
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationReliabilityLimits, arg.Context.DeviceTypeId);
                    break;
                // Only "316" selects the temperature limits.
                case "316": //Temperatur
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationTemperatureLimits, arg.Context.DeviceTypeId);
                    break;
                // Only "312" selects the dielectricity limits.
                case "312": //Dielektrizitätszahl
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationDielectricityLimits, arg.Context.DeviceTypeId);
                    break;
                // Only "566" selects the layer-thickness limits.
                case "566": //Schichtdicke
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationLayerThicknessLimits, arg.Context.DeviceTypeId);
                    break;
                // Any channel string not listed, including a null ValueStr, lands here and gets
                // the physical limits.
                default:
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
            }
            // The result is a Vvo3IndexNo value, not a limit itself.
            return iSimulationRange;
        }

        [DtmFunction("Simulation-Range Parameter Ff-Out Werte ermitteln")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data")]
        [UsedFunctions("")]
        public int GetFfFbOutSimulationRange(DtmMethodArgument arg, int FfSimuIndex)
        {
            //Standard: %
            int iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
            // Same name building as the PA variant with an "FF_FB" prefix, e.g. FfSimuIndex 3
            // reads "FF_FB3_Channel_Data".
            string sSimuIndex = arg.Variables.GetVariable("FF_FB" + FfSimuIndex.ToString() + "_Channel_Data").ValueStr;
            // This switch has no default branch, so any channel string other than "1" to "4" keeps
            // the percent-limit index set before the switch.
            switch (sSimuIndex)
            {
                // "1" selects the linear-percent limits.
                case "1":    //lineare %
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId);
                    break;
                // "2" selects the percent limits, the same as the starting value.
                case "2":    //%
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId);
                    break;
                // "3" and "4" share the physical limits.
                case "3":
                case "4":
                    iSimulationRange = Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId);
                    break;
            }
            // Returns the index from the switch, or the percent index when nothing matched.
            return iSimulationRange;
        }

        #endregion
        #region PB-PMU
        //================================================================================
        //================================================================================
        //                          PB-PMU
        //================================================================================

        [DtmFunction("Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data," +
            "PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_SecondaryValue2Unit_UnitCode," +
            "DeviceUnit")]
        [UsedFunctions("")]
        public override String GetPaFbOutInputUnit(DtmMethodArgument arg, String OutName)
        {
            // Defaults to block 1, so an OutName other than the three listed reads the block 1
            // channel.
            int index = 1;
            switch (OutName)
            {
                case "PA_FB1_Out_Value":
                    index = 1;
                    break;
                case "PA_FB2_Out_Value":
                    index = 2;
                    break;
                case "PA_FB3_Out_Value":
                    index = 3;
                    break;
                default:
                    break;
            }
            // e.g. OutName "PA_FB3_Out_Value" gives index 3 and the variable name
            // "PA_FB3_Channel_Data".
            string sParaFbChannel = "PA_FB" + index.ToString() + "_Channel_Data";  //Channel
            // Stays empty when the channel value matches no case below.
            String strInputUnit = "";
            // A new PB_FF unit table is built on every call; its Unit method turns a unit code
            // into the returned text.
            UnitList ul = new UnitList(UnitList.Table.PB_FF);
            // Unlike GetPaFbOutSimulationRange, the channel is read here as an integer, and each
            // case picks which unit-code variable feeds the lookup.
            switch (arg.Variables.GetVariable(sParaFbChannel).ValueInt)
            {
                // Channel 264 takes its unit from the primary-value unit code of transducer block
                // 1.
                case 264: //%
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt);
                    break;
                // Channel 270 takes its unit from the first secondary-value unit code.
                case 270: // lin. %
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
                    break;
                // Channel 272 takes its unit from the second secondary-value unit code.
                case 272: //phys. Größe
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt);
                    break;
                // Channel 318 takes its unit from the DeviceUnit variable instead of a
                // transducer-block code.
                case 318: //Geräteeinheit
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                    break;
                // Any other channel leaves the unit text empty.
                default:
                    break;
            }
            // Returns the unit text, or "" when no case matched.
            return strInputUnit;
        }
        #endregion
        #region Infobereich-unter-Reitern
        //================================================================================
        //================================================================================
        //                          Infobereich-unter-Reitern
        //================================================================================
        [DtmFunction("Texte für erste Spalte im DTM Infobereich")]
        [UsedVariables("DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public override String SgHeaderTextCol1(int row, DtmMethodArgument arg)
        {
            // Rows other than 1, 2 and 3 return this empty string.
            String strText = "";
            switch (row)
            {
                // Row 1 shows the DeviceName variable.
                case 1:
                    strText = arg.Variables.GetVariable("DeviceName").ValueStr;
                    break;
                // Row 2 shows dictionary text looked up by the context's device-type description
                // text id, not a variable.
                case 2:
                    strText = arg.Dictionary.Text(arg.Context.DeviceTypeDescriptionTextId);
                    break;
                // Row 3 decodes the device id; the inner switch has only a default branch, so
                // every firmware type currently shows DeviceTag.
                case 3:
                    ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                    switch (id.FwType)
                    {
                        default:
                            strText = arg.Variables.GetVariable("DeviceTag").ValueStr;
                            break;
                    }
                    break;
            }
            return strText;
        }

        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("PA_FB1_OutScale_DecPoint,PA_FB2_OutScale_DecPoint,PA_FB3_OutScale_DecPoint,ScalingFormat")]
        [UsedFunctions("")]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {   //Anzahl von Dezimalstelle für das jeweilige Element
            // Fallback of 4 decimal places, kept when a PB block number is not 1 to 3 or when an
            // exception is raised before any assignment.
            int iDzp = 4;
            // The try block catches any exception from decoding the id or reading variables and
            // returns iDzp as it stood at that moment.
            try
            {
                ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                switch (id.BusType)
                {
                    // On Profibus the decimal-point setting comes from the function block that
                    // arg.BlockNo names.
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        switch (arg.BlockNo)
                        {
                            // BlockNo 1 reads the FB1 decimal point.
                            case 1:
                                iDzp = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
                                break;
                            // BlockNo 2 reads the FB2 decimal point.
                            case 2:
                                iDzp = arg.Variables.GetVariable("PA_FB2_OutScale_DecPoint").ValueInt;
                                break;
                            // BlockNo 3 reads the FB3 decimal point.
                            case 3:
                                iDzp = arg.Variables.GetVariable("PA_FB3_OutScale_DecPoint").ValueInt;
                                break;
                        }
                        break;
                    // Every non-Profibus bus type, including ff, uses the single ScalingFormat
                    // variable.
                    default:
                        iDzp = arg.Variables.GetVariable("ScalingFormat").ValueInt;
                        break;
                }
            }
            catch
            {
            }
            // Whatever this returns is the number read from the variable, unclamped, or the
            // fallback 4.
            return iDzp;
        }

        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("FormatInfoSelectedDeviceUnit")]
        public override int FormatInfoDeviceUnit(DtmMethodArgument arg)
        {
            // Forwards the current DeviceUnit code so the decimal-place rules live in one place,
            // FormatInfoSelectedDeviceUnit.
            return FormatInfoSelectedDeviceUnit(arg, arg.Variables.GetVariable("DeviceUnit").ValueInt);
        }

        [DtmFunction("Formatierung für eine Geräteeinheit")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetHartUnit")]
        public int FormatInfoSelectedDeviceUnit(DtmMethodArgument arg, int deviceUnitId)
        {
            // For HART and other non-PB/FF bus types the passed code is used as-is.
            int ID = deviceUnitId;

            // Profibus and Foundation Fieldbus unit codes come from the PB_FF table and must be
            // converted to the HART code before the switch below.
            ZalvarenSubDeviceId.BusTypes busType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            switch (busType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    UnitList ul = new UnitList(UnitList.Table.PB_FF);
                    // After this line ID holds a HART unit code for all bus types.
                    ID = ul.GetHartUnit(deviceUnitId);
                    break;
            }
            int decimalPlaces = 0;
            // Dzp is the base decimal count from which each unit subtracts 0 to 3.
            int Dzp = 3;

            // With Dzp 3: code 49 gives 0 places, 48 gives 1, 47 gives 2, 45 and 44 give 3; any
            // other code also gives 3.
            switch (ID)
            {
                case 49:
                    decimalPlaces = Dzp - 3;
                    break;
                case 48:
                    decimalPlaces = Dzp - 2;
                    break;
                case 45:
                    decimalPlaces = Dzp;
                    break;
                case 47:
                    decimalPlaces = Dzp - 1;
                    break;
                case 44:
                    decimalPlaces = Dzp;
                    break;
                default:
                    decimalPlaces = 3;
                    break;
            }

            // Clamps to zero, so if Dzp were lowered below 3, code 49 would give 0 rather than a
            // negative count.
            if (decimalPlaces < 0) { decimalPlaces = 0; }
            return decimalPlaces;
        }

        [DtmFunction("Channel-Einheit für FF_FB1_OUT - FF_FB3_OUT")]
        [UsedVariables("FF_FB1_Channel_Data,FF_FB2_Channel_Data,FF_FB3_Channel_Data," +
            "FF_TB1_PrimaryValueUnit_UnitCode,FF_TB1_SecondaryValue1Unit_UnitCode,FF_TB1_SecondaryValue2Unit_UnitCode," +
            "DeviceUnit")]
        [UsedFunctions("")]
        public override String GetFfFbOutInputUnit(DtmMethodArgument arg, String OutName)
        {
            int index = 1;
            switch (OutName)
            {
                case "FF_FB1_Out_Value":
                    index = 1;
                    break;
                case "FF_FB2_Out_Value":
                    index = 2;
                    break;
                case "FF_FB3_Out_Value":
                    index = 3;
                    break;
                default:
                    break;
            }
            string sFFChannel = "FF_FB" + index.ToString() + "_Channel_Data";  //Channel
            String strInputUnit = "";
            UnitList ul = new UnitList(UnitList.Table.PB_FF);
            switch (arg.Variables.GetVariable(sFFChannel).ValueInt)
            {
                case 264: //%
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("FF_TB1_PrimaryValueUnit_UnitCode").ValueInt);
                    break;
                case 270: // lin. %
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("FF_TB1_SecondaryValue1Unit_UnitCode").ValueInt);
                    break;
                case 272: //phys. Größe
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("FF_TB1_SecondaryValue2Unit_UnitCode").ValueInt);
                    break;
                case 318: //Geräteeinheit
                    strInputUnit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                    break;
                default:
                    break;
            }
            return strInputUnit;
        }
        #endregion
        #region Existance
        //================================================================================
        //================================================================================
        //                          Existance of functions
        //================================================================================
        [DtmFunction("Seite Display bei WL61 nicht anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsWL61,IsWLS61")]
        public bool DisplayVisible(DtmMethodArgument arg)
        {
            // Hidden only for WL61 and WLS61 device types; every other DeviceTypeId shows the
            // display page.
            return !IsWL61(arg.Context.DeviceTypeId) && !IsWLS61(arg.Context.DeviceTypeId);
        }

        [DtmFunction("2. Displaywert anzeigen")]
        [UsedVariables("PlicscomPageIdSel")]
        [UsedFunctions("")]
        public override bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            // Visible only when the page selection equals exactly 10003; any other value hides the
            // second display value.
            return arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt == 10003;
        }


        [DtmFunction("Seite Skalierung (unter FLEX:Weitere Einstellungen)")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentVisible")]
        public override bool ScalingVisible(DtmMethodArgument arg)
        {
            // Non-flex measuring types keep this false.
            bool isVisible = false;
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (id.MeasType)
            {
                // Only flex devices defer to AdjustmentVisible, so scaling shows exactly when the
                // adjustment page does.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    isVisible = AdjustmentVisible(arg);
                    break;
            }
            return isVisible;
        }

        [DtmFunction("Flex80: Seite Skalierung  Trennschicht: Sichtbarkeit der Auswahl 'Skalierung der Füllstandmessung übernehmen'")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentVisible,IsFlexRevision3")]
        public bool CommonScalingVisible(DtmMethodArgument arg)
        {
            // AdjustmentVisible is evaluated first; IsFlexRevision3 runs only when the adjustment
            // page is visible.
            if (AdjustmentVisible(arg))
            {
                // Revision 3 hides the 'take over level scaling' choice even when adjustment is
                // visible.
                if (IsFlexRevision3(arg))
                {
                    return false;
                }
                else
                {
                    // Visible for any non-revision-3 device whose adjustment page is visible.
                    return true;
                }
            }
            // Reached whenever AdjustmentVisible is false.
            return false;
        }

        [DtmFunction("Skalierungswerte auf der Seite Skalierung anzeigen?")]
        [UsedVariables("CommonScaling_CommonSettings,OverlappedGasPhase")]
        [UsedFunctions("IsFlexRevision3")]
        public bool InterfaceScalingVisible(DtmMethodArgument arg)
        {
            {
                // Revision 3 always shows the scaling values, without reading any variable.
                if (IsFlexRevision3(arg))
                {
                    return true;
                }
                else
                {
                    // For other revisions the values are hidden only in one combination:
                    // CommonScaling_CommonSettings 1 together with OverlappedGasPhase 1.
                    switch (arg.Variables.GetVariable("CommonScaling_CommonSettings").ValueInt)
                    {
                        case 1:
                            switch (arg.Variables.GetVariable("OverlappedGasPhase").ValueInt)
                            {
                                // Common settings 1 with overlapped gas phase 1 hides the values.
                                case 1:
                                    return false;
                                // Common settings 1 with any other gas-phase value shows them.
                                default:
                                    return true;
                            }
                        // Any common-settings value other than 1 shows them without reading
                        // OverlappedGasPhase.
                        default:
                            return true;
                    }
                }
            }
        }

        [DtmFunction("Parameter MeasValueOffset nur bei Bustyp PA anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsPa")]
        public bool IsMeasValueOffsetVisible(DtmMethodArgument arg)
        {
            // Visibility follows IsPa directly, with no variable read.
            return IsPa(arg);
        }
        #endregion
    }
}

/*
 * Copies the current reading of a chosen measured value into the offline value of the matching
 * simulation variable, and builds display text from pairs of Modbus communication counters.
 * PostEditSimulationEnabled reads the selection code and asks GetMeasuredValueVariable for the
 * source variable. Once that variable is fully loaded, it writes its double value to a target
 * chosen by the same code. Both methods branch first on the device family reported by IsPuls and
 * IsFlex, then on the selection code, and for codes 7 to 9 also on whether the bus type is pb. The
 * statistics methods share one formatter that returns "---" until both counters are loaded, and
 * the enums list application and probe types as numbered codes.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    //Project 3
    public partial class P3PulsFlexFunctions : P3Functions
    {
        #region Puls & Flex

        #region 24.03.2015

        /// <summary>
        /// Runs after the measured-value selection is edited. The source and target tables must
        /// stay in step: a selection code handled here needs a matching case in
        /// GetMeasuredValueVariable, otherwise the lookup returns null and nothing is written. A
        /// code outside a family's table leaves every simulation value unchanged.
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("")]
        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            // The sub-device id comes from the context's device type id and drives both the family
            // checks and the bus type.
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDevId.BusType;
            // The selection is read as an integer here but matched as a string in the switches
            // below, so code 1 is compared as "1".
            int selectionId = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            // Returns null when the family or code has no source variable, and that makes both
            // guarded blocks below skip.
            InstanceVariable measuredValueVariable = GetMeasuredValueVariable(arg, selectionId, busType);
            // Copies only when the source has status allDataLoaded, so a partly read value is not
            // written into a simulation value.
            if(IsPuls(subDevId) && measuredValueVariable != null && measuredValueVariable.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                double measuredValue = measuredValueVariable.ValueDbl;
                // Example: selection 1 on a Puls device reads the Percent variable and writes its
                // value to SimulationPercent_Value. Codes 3, 5 and 6 have no case here and write
                // nothing.
                switch (selectionId.ToString())
                {
                    case "0":
                        arg.Variables.GetVariable("SimulationPhysical_Value").SetOfflineValue(measuredValue);
                        break;
                    case "1":
                        arg.Variables.GetVariable("SimulationPercent_Value").SetOfflineValue(measuredValue);
                        break;
                    case "2":
                        arg.Variables.GetVariable("SimulationLinPercent_Value").SetOfflineValue(measuredValue);
                        break;
                    case "4":
                        arg.Variables.GetVariable("SimulationCurrent_Value").SetOfflineValue(measuredValue);
                        break;
                    // Codes 7, 8 and 9 pick the PA_ variable on a pb bus and the FF_ variable on
                    // any other bus type, which mirrors the source chosen in
                    // GetMeasuredValueVariable.
                    case "7":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(measuredValue);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                        }
                        break;
                    case "8":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(measuredValue);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                        }
                        break;
                    case "9":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(measuredValue);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                        }
                        break;
                }
            }
            // This is a separate check rather than an else, so the Flex table is tried
            // independently of the Puls result. It reuses the source variable already fetched
            // above.
            if(IsFlex(subDevId) && measuredValueVariable != null && measuredValueVariable.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                double measuredValue = measuredValueVariable.ValueDbl;
                switch (selectionId.ToString())
                {
                    // Flex codes span 0 to 20 with gaps. Codes 0, 1, 2 and 4 share numbers with
                    // the Puls table but write Level_ and MainCurrentOutput_ targets, while 7 to 9
                    // write the same function-block targets as for Puls.
                    case "13":
                        arg.Variables.GetVariable("Interface_SimulationPhysical_Value").SetOfflineValue(measuredValue);
                        break;
                    case "17":
                        arg.Variables.GetVariable("Interface_SimulationHeight_Value").SetOfflineValue(measuredValue);
                        break;
                    case "14":
                        arg.Variables.GetVariable("Interface_SimulationPercent_Value").SetOfflineValue(measuredValue);
                        break;
                    case "15":
                        arg.Variables.GetVariable("Interface_SimulationLinPercent_Value").SetOfflineValue(measuredValue);
                        break;
                    case "18":
                        arg.Variables.GetVariable("Interface_SimulationReliability_Value").SetOfflineValue(measuredValue);
                        break;
                    case "19":
                        arg.Variables.GetVariable("Simulation_LayerThickness_Value").SetOfflineValue(measuredValue);
                        break;
                    case "12":
                        arg.Variables.GetVariable("Simulation_Dielectricity_Value").SetOfflineValue(measuredValue);
                        break;
                    case "0":
                        arg.Variables.GetVariable("Level_SimulationPhysical_Value").SetOfflineValue(measuredValue);
                        break;
                    case "6":
                        arg.Variables.GetVariable("Level_SimulationHeight_Value").SetOfflineValue(measuredValue);
                        break;
                    case "1":
                        arg.Variables.GetVariable("Level_SimulationPercent_Value").SetOfflineValue(measuredValue);
                        break;
                    case "2":
                        arg.Variables.GetVariable("Level_SimulationLinPercent_Value").SetOfflineValue(measuredValue);
                        break;
                    case "11":
                        arg.Variables.GetVariable("Level_SimulationReliability_Value").SetOfflineValue(measuredValue);
                        break;
                    case "5":
                        arg.Variables.GetVariable("Simulation_Temperature_Value").SetOfflineValue(measuredValue);
                        break;
                    case "4":
                        arg.Variables.GetVariable("MainCurrentOutput_Simulation_Value").SetOfflineValue(measuredValue);
                        break;
                    case "20":
                        arg.Variables.GetVariable("SecondCurrentOutput_Simulation_Value").SetOfflineValue(measuredValue);
                        break;
                    case "7":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(measuredValue);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                        }
                        break;
                    case "8":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(measuredValue);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                        }
                        break;
                    case "9":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(measuredValue);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(measuredValue);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a selection code to the live variable that holds the reading for it, using the same
        /// family and bus-type split as PostEditSimulationEnabled. A Puls device whose code has no
        /// case falls through to the Flex check. Null comes back when neither table has the code.
        /// </summary>
        private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
        {
            // The sub-device id is rebuilt from arg here, while the bus type is taken from the
            // caller.
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (IsPuls(subDevId))
            {
                switch (selectionId)
                {
                    case 0:
                        return arg.Variables.GetVariable("Distance");
                    case 1:
                        return arg.Variables.GetVariable("Percent");
                    case 2:
                        return arg.Variables.GetVariable("LinPercent");
                    case 4:
                        return arg.Variables.GetVariable("Current");
                    case 7:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            return arg.Variables.GetVariable("PA_FB1_Out_Value");
                        }
                        return arg.Variables.GetVariable("FF_FB1_Out_Value");
                    case 8:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            return arg.Variables.GetVariable("PA_FB2_Out_Value");
                        }
                        return arg.Variables.GetVariable("FF_FB2_Out_Value");
                    case 9:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            return arg.Variables.GetVariable("PA_FB3_Out_Value");
                        }
                        return arg.Variables.GetVariable("FF_FB3_Out_Value");
                }
            }
            if (IsFlex(subDevId))
            {
                switch (selectionId)
                {
                    // Example: code 13 reads Value1 and code 17 reads Value2 of the
                    // Interface_PhysicalDistanceAndHeightValues group. The Level_ codes 0 and 6
                    // follow the same Value1/Value2 pattern.
                    case 13:
                        return arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Value1");
                    case 17:
                        return arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Value2");
                    case 14:
                        return arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Value1");
                    case 15:
                        return arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Value2");
                    case 18:
                        return arg.Variables.GetVariable("Interface_ReliabilityValue_Value");
                    case 19:
                        return arg.Variables.GetVariable("LayerThicknessValue_Value");
                    case 12:
                        return arg.Variables.GetVariable("DielectricityValue_Value");
                    case 0:
                        return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1");
                    case 6:
                        return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value2");
                    case 1:
                        return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value1");
                    case 2:
                        return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2");
                    case 11:
                        return arg.Variables.GetVariable("Level_ReliabilityValue_Value");
                    case 5:
                        return arg.Variables.GetVariable("ElectronicTemperatureValue_Value");
                    case 4:
                        return arg.Variables.GetVariable("MainCurrentValue_Value");
                    case 20:
                        return arg.Variables.GetVariable("SecondCurrent_Value_Value");
                    case 7:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            return arg.Variables.GetVariable("PA_FB1_Out_Value");
                        }
                        return arg.Variables.GetVariable("FF_FB1_Out_Value");
                    case 8:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            return arg.Variables.GetVariable("PA_FB2_Out_Value");
                        }
                        return arg.Variables.GetVariable("FF_FB2_Out_Value");
                    case 9:
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            return arg.Variables.GetVariable("PA_FB3_Out_Value");
                        }
                        return arg.Variables.GetVariable("FF_FB3_Out_Value");
                }
            }
            // Reached for unknown codes or when the device is neither family; callers must treat
            // null as having no source.
            return null;
        }

        /// <summary>
        /// Each of the three public wrappers only passes one protocol's ok and error counter names
        /// to GetRs484Statistics, and its UsedVariables attribute lists the same two names.
        /// </summary>
        [DtmFunction("Anzeige Modbus RS484 Statistik")]
        [UsedVariables("ModbusCommunicationStatistics_AsciiOkCounter,ModbusCommunicationStatistics_AsciiErrorCounter")]
        [UsedFunctions("")]
        public string GetRs484AsciiStatistics(DtmMethodArgument arg)
        {
            return GetRs484Statistics(arg, "ModbusCommunicationStatistics_AsciiOkCounter", "ModbusCommunicationStatistics_AsciiErrorCounter");
        }

        /// <summary>
        /// RTU counter pair.
        /// </summary>
        [DtmFunction("Anzeige Modbus RS484 Statistik")]
        [UsedVariables("ModbusCommunicationStatistics_RtuOkCounter,ModbusCommunicationStatistics_RtuErrorCounter")]
        [UsedFunctions("")]
        public string GetRs485RtuStatistics(DtmMethodArgument arg)
        {
            return GetRs484Statistics(arg, "ModbusCommunicationStatistics_RtuOkCounter", "ModbusCommunicationStatistics_RtuErrorCounter");
        }

        /// <summary>
        /// Levelmaster counter pair.
        /// </summary>
        [DtmFunction("Anzeige Modbus RS484 Statistik")]
        [UsedVariables("ModbusCommunicationStatistics_LevelmasterOkCounter,ModbusCommunicationStatistics_LevelmasterErrorCounter")]
        [UsedFunctions("")]
        public string GetRs485LevelmasterStatistics(DtmMethodArgument arg)
        {
            return GetRs484Statistics(arg, "ModbusCommunicationStatistics_LevelmasterOkCounter", "ModbusCommunicationStatistics_LevelmasterErrorCounter");
        }

        /// <summary>
        /// Builds one line of text from an ok counter and an error counter, both looked up by name.
        /// </summary>
        private string GetRs484Statistics(DtmMethodArgument arg, string okVariable, string errorVariable)
        {
            // Returned unchanged if either counter is missing or not yet fully loaded.
            string result = "---";
            InstanceVariable okVariable1 = arg.Variables.GetVariable(okVariable);
            InstanceVariable errorVariable1 = arg.Variables.GetVariable(errorVariable);
            if (okVariable1 != null && errorVariable1 != null &&
                okVariable1.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded &&
                errorVariable1.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // Layout is dictionary text 510, colon, ok count, slash, dictionary text 6451,
                    // error count. With ok 120 and error 3 this gives "<text510>: 120 / <text6451>
                    // 3". Both counters are inserted as their string values, so no number
                    // formatting happens here.
                    result = string.Format("{0}: {1} / {2} {3}", arg.Dictionary.Text("Editor_sId_510"), arg.Variables.GetVariable(okVariable).ValueStr, arg.Dictionary.Text("6451"), arg.Variables.GetVariable(errorVariable).ValueStr);
                }
            return result;
        }
        #endregion


        #region Projekt3 Simulation Flex

        /// <summary>
        /// Implicit values: Level_Measurement_Metal_Vessel is 0, Level_Measurement_Non_Metal_Vessel
        /// is 1 and Demonstration is 2.
        /// </summary>
        public enum AppTypesSolidsFlex
        {
            Level_Measurement_Metal_Vessel,
            Level_Measurement_Non_Metal_Vessel,
            Demonstration
        }

        /// <summary>
        /// Probe codes are grouped by hundreds: 0 to 6 for rods, 100 to 117 for cables and 200 to
        /// 204 for coax probes. Every value is explicit, so inserting a member does not renumber
        /// the others.
        /// </summary>
        public enum ProbeTypesFlex
        {
            Rod_dia_8mm = 0,
            Rod_dia_8mm_hygienic = 1,
            Rod_dia_10mm_coated = 2,
            Rod_dia_12mm = 3,
            Rod_dia_16mm = 4,
            Rod_dia_16mm_HT = 5,
            Rod_dia_16mm_HT_Ref = 6,
            Cable_dia_2mm_CW = 100,
            Cable_dia_2mm_GW = 101,
            Cable_dia_2mm_CW_HT = 102,
            Cable_dia_2mm_GW_HT = 103,
            Cable_dia_2mm_CW_HT_Ref = 104,
            Cable_dia_2mm_GW_HT_Ref = 105,
            Cable_dia_4mm_GW = 106,
            Cable_dia_4mm_CW = 107,
            Cable_dia_4mm_GW_HT = 108,
            Cable_dia_4mm_CW_HT = 109,
            Cable_dia_4mm_CW_HT_Ref = 110,
            Cable_dia_4mm_GW_HT_Ref = 111,
            Cable_dia_4mm_solids_GW = 112,
            Cable_dia_4mm_coated_GW = 113,
            Cable_dia_6mm_solids_GW = 114,
            Cable_dia_6mm_coated_GW = 115,
            Cable_dia_11mm_coated_GW = 116,
            Cable_dia_4mm = 117,
            Coax_dia_21x8mm = 200,
            Coax_dia_42x16mm = 201,
            Coax_dia_42x16mm_HT = 202,
            Coax_dia_42x16mm_HT_Ref = 203,
            Coax_dia_21x6mm_HT = 204
        }
        #endregion

        #region 14.04.2015
        /// <summary>
        /// Explicit codes 0 to 5; the trailing comma after DemonstrationTest is allowed by C# and
        /// adds no member.
        /// </summary>
        public enum AppTypesSolids
        {
            Silo = 0,
            BunkerBig = 1,
            BunkerFastFilling = 2,
            ProfileRegistrationHeap = 3,
            BreakerMill = 4,
            DemonstrationTest = 5,
        }

        #endregion
        #endregion
    }
}

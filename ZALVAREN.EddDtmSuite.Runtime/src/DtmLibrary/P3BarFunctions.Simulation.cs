/*
 * Drives the simulation page: it finds which simulation enable parameter is switched on,
 * preselects a numeric measured-value id for it, shows or hides simulation controls by that id,
 * and seeds the chosen simulation value from the live measured value. GetActiveSimulationName is
 * the shared probe that the pre-edit and both visibility functions depend on. The integer in
 * Simulation_MeasuredValueSelection is the state tying them together: the pre-edit writes it,
 * SimulationValueVisible reads it to pick which controls are visible, and
 * PostEditSimulationEnabled reads it to choose both the source measured variable and the target
 * simulation variable. The name-to-id switch, the visibility switch and the id-to-variable switch
 * use the same id values, so adding a simulation means extending each of them. For ids 7, 8 and 9
 * the variable names also depend on the bus type derived from the device type id.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : P3Functions
    {
        /// <summary>
        /// Each member has an explicit number, and the declaration order does not follow it
        /// (DiffPressure is 1 but is listed after Level at 2). Any cast to or from int therefore
        /// relies on these values, not on position.
        /// </summary>
        public enum Application
        {
            Pressure = 0,
            Level = 2,
            DiffPressure = 1,
            Density = 3,
            Interface = 4,
            Flow = 5,
            DensityCompHeight = 6,
            PresAbsolute = 7
        }

        /// <summary>
        /// Kennzeichnet welcher Simulationswert freigegeben wird
        /// </summary>
        [DtmFunction(description: "Messwertauswahl vorbelegen")]
        [UsedVariables]
        [UsedFunctions("GetActiveSimulationName")]
        public void PreEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
        {
            // A null result means no simulation enable parameter is set. In that case the stored
            // selection is left as it was.
            string activeSimulationName = GetActiveSimulationName(arg);
            if (activeSimulationName != null)
            {
                // A name that no case lists keeps this initial 0, which is also the id used for
                // SimulationPhysical_Enable.
                int selectedSimulationId = 0;
                switch (activeSimulationName)
                {
                    case "SimulationFlow_Enable":
                        selectedSimulationId = 22;
                        break;

                    case "SimulationPhysical_Enable":
                        selectedSimulationId = 0;
                        break;

                    case "SimulationDifferentialPressure_Enable":
                        selectedSimulationId = 27;
                        break;

                    case "SimulationDensityValue_Enable":
                        selectedSimulationId = 25;
                        break;

                    case "SimulationSensorStaticPressureValue_Enable":
                        selectedSimulationId = 21;
                        break;

                    case "SimulationPercent_Enable":
                        selectedSimulationId = 1;
                        break;

                    case "????":
                        selectedSimulationId = 3;
                        break;

                    case "SimulationLinPercent_Enable":
                        selectedSimulationId = 2;
                        break;

                    case "SimulationSensorTemperatureValue_Enable":
                        selectedSimulationId = 26;
                        break;

                    case "Simulation_ElectronicTemperature_Enable":
                        selectedSimulationId = 5;
                        break;

                    case "MainCurrentOutput_Simulation_Enable":
                        selectedSimulationId = 4;
                        break;

                    case "SecondCurrentOutput_Simulation_Enable":
                        selectedSimulationId = 20;
                        break;

                    // The PA_ and FF_ enable names for the same block share one id.
                    // PostEditSimulationEnabled later picks the matching variable name by bus
                    // type.
                    case "PA_FB1_Simulate_Enabled":
                    case "FF_FB1_Simulate_EnableDisable":
                        selectedSimulationId = 7;
                        break;

                    case "PA_FB2_Simulate_Enabled":
                    case "FF_FB2_Simulate_EnableDisable":
                        selectedSimulationId = 8;
                        break;

                    case "PA_FB3_Simulate_Enabled":
                    case "FF_FB3_Simulate_EnableDisable":
                        selectedSimulationId = 9;
                        break;
                }

                // The stored id is the shared state that SimulationValueVisible and
                // PostEditSimulationEnabled read back.
                arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt = selectedSimulationId;
            }
        }

        /// <summary>
        /// Prüft ob das Control zum Ausführen der Simulation angezeigt werden soll
        /// </summary>
        [DtmFunction(description: "gibt an ob Simulation läuft")]
        [UsedVariables]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            // The selection control is shown only while no simulation is enabled and is hidden as
            // soon as one is active.
            string activeSimulationName = GetActiveSimulationName(arg);

            return activeSimulationName == null;
        }

        /// <summary>
        /// Returns the first parameter name, in the order GetParNameSimulationEnableValues lists
        /// them, whose variable holds the enabled value, and null if none does. If several are
        /// enabled, the earlier one in the list wins.
        /// </summary>
        private string GetActiveSimulationName(DtmMethodArgument arg)
        {
            //find an active simulation
            List<string> parNameList = GetParNameSimulationEnableValues(arg);

            foreach (string parName in parNameList)
            {
                // Names with no variable in this instance are skipped, so names absent on the
                // current device do not stop the search.
                InstanceVariable variable = arg.Variables.GetVariable(parName);
                if (variable != null)
                {
                    //handle the ff in a different way because here the values are 1,2,3
                    if (parName == "FF_FB1_Simulate_EnableDisable" ||
                        parName == "FF_FB2_Simulate_EnableDisable" ||
                        parName == "FF_FB3_Simulate_EnableDisable")
                    {
                        // Only 2 counts as active here; a value of 3 is treated like a disabled
                        // block.
                        if (variable.ValueInt == 2) // 1 = disable , 2 = enable , 3 = lastvalue
                        {
                            return parName;
                        }
                    }
                    else
                    {
                        // Any value other than 1 counts as inactive and the search moves on.
                        if (variable.ValueInt == 1) //0 = disable, 1 = enable
                        {
                            return parName;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Steuert die Sichtbarkeit der einzelnen Simulationswerten
        /// </summary>
        [DtmFunction(description: "steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            //set all simulation values invisible if no simulation is in progress
            if (GetActiveSimulationName(arg) == null)
            {
                // With no active simulation every value field is hidden. The *_Enable names are
                // not listed here, so they fall through to the id check below and the enable
                // control for the stored selection stays visible. Example: with no simulation
                // enabled and a stored id of 22, SimulationFlow_Enable is visible and
                // SimulationFlow_Value is hidden.
                switch (arg.ValueToCheck)
                {
                    case "SimulationFlow_Value":
                    case "SimulationPhysical_Value":
                    case "SimulationDifferentialPressure_Value":
                    case "SimulationDensityValue_Value":
                    case "SimulationSensorPressureValue_Value":
                    case "SimulationSensorStaticPressureValue_Value":
                    case "SimulationPercent_Value":
                    case "SimulationLinPercent_Value":
                    case "SimulationSensorTemperatureValue_Value":
                    case "Simulation_ElectronicTemperature_Value":
                    case "MainCurrentOutput_Simulation_Value":
                    case "SecondCurrentOutput_Simulation_Value":
                    case "PA_FB1_Simulate_Value":
                    case "PA_FB2_Simulate_Value":
                    case "PA_FB3_Simulate_Value":
                    case "FF_FB1_Simulate_SimulateValue":
                    case "FF_FB2_Simulate_SimulateValue":
                    case "FF_FB3_Simulate_SimulateValue":
                        return false;
                }
            }

            // This is read after the early hide, so during a simulation a listed control is
            // visible only when its id equals the stored id.
            int selectedSimulationId = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

            // Example: a stored id of 4 makes MainCurrentOutput_Simulation_Enable and
            // MainCurrentOutput_Simulation_Value visible and hides every other name listed in this
            // switch.
            switch (arg.ValueToCheck)
            {
                case "SimulationFlow_Value":
                case "SimulationFlow_Enable":
                    return selectedSimulationId == 22;

                case "SimulationPhysical_Value":
                case "SimulationPhysical_Enable":
                    return selectedSimulationId == 0;

                case "SimulationDifferentialPressure_Value":
                case "SimulationDifferentialPressure_Enable":
                    return selectedSimulationId == 27;

                case "SimulationDensityValue_Value":
                case "SimulationDensityValue_Enable":
                    return selectedSimulationId == 25;

                case "SimulationSensorStaticPressureValue_Value":
                case "SimulationSensorStaticPressureValue_Enable":
                    return selectedSimulationId == 21;

                case "SimulationPercent_Value":
                case "SimulationPercent_Enable":
                    return selectedSimulationId == 1;

                case "SimulationLinPercent_Value":
                case "SimulationLinPercent_Enable":
                    return selectedSimulationId == 2;

                case "SimulationSensorTemperatureValue_Value":
                case "SimulationSensorTemperatureValue_Enable":
                    return selectedSimulationId == 26;

                case "Simulation_ElectronicTemperature_Value":
                case "Simulation_ElectronicTemperature_Enable":
                    return selectedSimulationId == 5;

                case "MainCurrentOutput_Simulation_Enable":
                case "MainCurrentOutput_Simulation_Value":
                    return selectedSimulationId == 4;

                case "SecondCurrentOutput_Simulation_Enable":
                case "SecondCurrentOutput_Simulation_Value":
                    return selectedSimulationId == 20;

                // Both bus variants of a block answer to the same id, so PA_ and FF_ controls for
                // block 1 are shown under the same selection.
                case "PA_FB1_Simulate_Enabled":
                case "PA_FB1_Simulate_Value":
                case "FF_FB1_Simulate_EnableDisable":
                case "FF_FB1_Simulate_SimulateValue":
                    return selectedSimulationId == 7;

                case "PA_FB2_Simulate_Enabled":
                case "PA_FB2_Simulate_Value":
                case "FF_FB2_Simulate_EnableDisable":
                case "FF_FB2_Simulate_SimulateValue":
                    return selectedSimulationId == 8;

                case "PA_FB3_Simulate_Enabled":
                case "PA_FB3_Simulate_Value":
                case "FF_FB3_Simulate_EnableDisable":
                case "FF_FB3_Simulate_SimulateValue":
                    return selectedSimulationId == 9;
            }

            // Names not listed in this switch are always visible.
            return true;
        }

        /// <summary>
        /// Post Edit für die Auswahl des Simulationswertes
        /// </summary>
        [DtmFunction(description: "Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions]
        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            // The bus type decoded from the device type id decides, for ids 7 to 9, whether PA_ or
            // FF_ variables are read and written.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDeviceId.BusType;

            // The id stored in Simulation_MeasuredValueSelection picks both the source measured
            // variable and the simulation variable that it seeds.
            int selectedSimulationId = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

            InstanceVariable measuredValueVariable = GetMeasuredValueVariable(arg, selectedSimulationId, busType);

            // Copying happens only when the source exists and its data is fully loaded. An id that
            // GetMeasuredValueVariable does not map, such as 3, or a value that is not fully
            // loaded leaves the simulation value unchanged.
            if (measuredValueVariable != null && measuredValueVariable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                // The value is read as a double for every source, including current outputs and
                // temperatures.
                double value = measuredValueVariable.ValueDbl;

                // The id is matched as text, and each case is the string form of an id from
                // GetMeasuredValueVariable. Example: id 26 reads SensorTemperatureValue_Value and
                // writes it to SimulationSensorTemperatureValue_Value.
                switch (selectedSimulationId.ToString())
                {
                    case "22":
                        arg.Variables.GetVariable("SimulationFlow_Value").SetOfflineValue(value);
                        break;
                    case "0":
                        arg.Variables.GetVariable("SimulationPhysical_Value").SetOfflineValue(value);
                        break;
                    case "27":
                        arg.Variables.GetVariable("SimulationDifferentialPressure_Value").SetOfflineValue(value);
                        break;
                    case "25":
                        arg.Variables.GetVariable("SimulationDensityValue_Value").SetOfflineValue(value);
                        break;
                    case "21":
                        arg.Variables.GetVariable("SimulationSensorStaticPressureValue_Value").SetOfflineValue(value);
                        break;
                    case "1":
                        arg.Variables.GetVariable("SimulationPercent_Value").SetOfflineValue(value);
                        break;
                    case "2":
                        arg.Variables.GetVariable("SimulationLinPercent_Value").SetOfflineValue(value);
                        break;
                    case "26":
                        arg.Variables.GetVariable("SimulationSensorTemperatureValue_Value").SetOfflineValue(value);
                        break;
                    case "5":
                        arg.Variables.GetVariable("Simulation_ElectronicTemperature_Value").SetOfflineValue(value);
                        break;
                    case "4":
                        arg.Variables.GetVariable("MainCurrentOutput_Simulation_Value").SetOfflineValue(value);
                        break;
                    case "20":
                        arg.Variables.GetVariable("SecondCurrentOutput_Simulation_Value").SetOfflineValue(value);
                        break;
                    case "7":
                        // Only the pb bus type uses PA_ names; every other bus type falls through
                        // to the FF_ variable. Example: id 7 on pb copies PA_FB1_Out_Value into
                        // PA_FB1_Simulate_Value.
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(value);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(value);
                        }
                        break;
                    case "8":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(value);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(value);
                        }
                        break;
                    case "9":
                        if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(value);
                        }
                        else
                        {
                            arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(value);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a selection id to the live measured variable whose current value seeds the
        /// simulation. Ids 7 to 9 also depend on the bus type: pb chooses PA_ names and anything
        /// else chooses FF_ names. Ids that are not listed return null, which makes
        /// PostEditSimulationEnabled do nothing.
        /// </summary>
        private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
        {
            switch (selectionId)
            {
                case 22:
                    return arg.Variables.GetVariable("FlowValue_Value");

                case 0:
                    return arg.Variables.GetVariable("PhysicalPressureAndHeightValues_Value1");

                case 27:
                    return arg.Variables.GetVariable("PressureValue_Value");

                case 25:
                    return arg.Variables.GetVariable("DensityValue_Value");

                case 21:
                    return arg.Variables.GetVariable("SensorStaticPressureValue_Value");

                // Ids 1 and 2 read the first and second entries of the same
                // ProportionalValueAndLinValues group.
                case 1:
                    return arg.Variables.GetVariable("ProportionalValueAndLinValues_Value1");

                case 2:
                    return arg.Variables.GetVariable("ProportionalValueAndLinValues_Value2");

                case 26:
                    return arg.Variables.GetVariable("SensorTemperatureValue_Value");

                case 5:
                    return arg.Variables.GetVariable("ElectronicTemperatureValue_Value");

                case 4:
                    return arg.Variables.GetVariable("MainCurrentValue_Value");

                case 20:
                    return arg.Variables.GetVariable("SecondCurrent_Value_Value");

                case 7:
                    // This check must mirror the one in PostEditSimulationEnabled so that the
                    // source and the target variable belong to the same bus variant.
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        return arg.Variables.GetVariable("PA_FB1_Out_Value");
                    }
                    else
                    {
                        return arg.Variables.GetVariable("FF_FB1_Out_Value");
                    }

                case 8:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        return arg.Variables.GetVariable("PA_FB2_Out_Value");
                    }
                    else
                    {
                        return arg.Variables.GetVariable("FF_FB2_Out_Value");
                    }

                case 9:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        return arg.Variables.GetVariable("PA_FB3_Out_Value");

                    }
                    else
                    {
                        return arg.Variables.GetVariable("FF_FB3_Out_Value");
                    }
            }

            return null;
        }
    }
}

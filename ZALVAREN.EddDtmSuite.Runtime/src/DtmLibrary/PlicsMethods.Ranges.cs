/*
 * Decides which simulation fields a device configuration screen shows and supplies the numeric
 * limits and the maximum-adjustment check for measured values. Each method reads the current
 * instance variables through arg.Variables and branches on the measuring type, which it derives
 * from the device type id or from the SubDeviceType variable. The small Range… helpers return
 * their limits as strings. MeasurementValueRangeMinMax parses them back with Double.Parse and
 * combines them with unit conversion. ValidationCheckAdjustMaxRange checks a typed
 * maximum-adjustment value, stores the outcome in the AdjustMaxPhysical variable's Status and puts
 * any message in arg.OutParameter.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
		/// <summary>
		/// Returns whether the simulation field named in arg.ValueToCheck is visible. It looks at
		/// two things: whether a simulation is running, and which measured value is chosen in
		/// SimulationMeasuredValueSelection. The puls/son/flex, cap and pressure groups each have
		/// their own field list. Any other measuring type, or any field name not listed for the
		/// group, falls through to the final return and is shown.
		/// </summary>
		[DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("SimulationMeasuredValueSelection,PaSecondaryValue2Unit,")]
        [UsedFunctions("GetActiveSimulationName,GetParNameSimulationEnableValues,LevelValueVisible")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // A simulation counts as active whenever GetActiveSimulationName returns a non-null
            // name. Any name qualifies, including an empty string.
            bool simulationActive = (GetActiveSimulationName(arg) == null) ? false : true;
            // The measuring type comes from the context's DeviceTypeId, not from an instance
            // variable. The field lists below therefore depend on the device the method runs for.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        // While no simulation is active, every "…Value" field of this group is
                        // hidden whatever the selection is. The "…Enable" fields are not in this
                        // list. They go on to the selection test below and stay visible when their
                        // selection matches.
                        if (!simulationActive)
                        {
                            switch (arg.ValueToCheck)
                            {
                                case "SimulationPhysicalValue":
                                case "SimulationPercentValue":
                                case "SimulationLinPercentValue":
                                case "SimulationCurrentValue":
                                case "SimulationPaSecVal2Value":
                                case "SimulationFfSecVal2Value":
                                case "SimulationPaSecVal1Value":
                                case "SimulationFfSecVal1Value":
                                case "SimulationChannelOutValue":
                                case "SimulationFfPrimValValue":
                                case "SimulationLevelInterfaceValue":
                                    return false;
                            }
                        }
                        // The selection is read once and compared as a plain string. Each field is
                        // shown only for its own selection. For example, with sel "PaSecVal2",
                        // SimulationPaFfSecVal2Enable and SimulationPaSecVal2Value are shown and
                        // SimulationFfSecVal2Value is hidden. The shared Pa/Ff enable fields
                        // accept either of their two selections.
                        string sel = arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr;
                        switch (arg.ValueToCheck)
                        {
                            case "SimulationPhysicalEnable":
                            case "SimulationPhysicalValue":
                                return (sel == "Physical");
                            case "SimulationPercentEnable":
                            case "SimulationPercentValue":
                                return (sel == "Percent");
                            case "SimulationLinPercentEnable":
                            case "SimulationLinPercentValue":
                                return (sel == "LinPercent");
                            case "SimulationCurrentEnable":
                            case "SimulationCurrentValue":
                                return (sel == "Current");
                            case "SimulationPaFfSecVal2Enable":
                                return (sel == "PaSecVal2" || sel == "FfSecVal2");
                            case "SimulationPaSecVal2Value":
                                return (sel == "PaSecVal2");
                            case "SimulationFfSecVal2Value":
                                return (sel == "FfSecVal2");
                            case "SimulationPaFfSecVal1Enable":
                                return (sel == "PaSecVal1" || sel == "FfSecVal1");
                            case "SimulationPaSecVal1Value":
                                return (sel == "PaSecVal1");
                            case "SimulationFfSecVal1Value":
                                return (sel == "FfSecVal1");
                            case "SimulationChannelOutEnable":
                            case "SimulationChannelOutValue":
                                return (sel == "PaFbChannelVal");
                            case "SimulationFfPrimValEnable":
                            case "SimulationFfPrimValValue":
                                return (sel == "FfPrimVal");
                            case "SimulationLevelInterfaceEnable":
                            case "SimulationLevelInterfaceValue":
                                return (sel == "LevelInterface");
                        }
                        // Field names not handled in this group, such as any cap-only field name,
                        // leave the switch here and reach the final return true.
                        break;
                    }
                // The capacitive group has no level-interface fields. Instead it splits secondary
                // value 2 into a capacitance field and a level field, chosen by that value's unit.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    {
                        if (!simulationActive)
                        {
                            switch (arg.ValueToCheck)
                            {
                                case "SimulationPhysicalValue":
                                case "SimulationPercentValue":
                                case "SimulationLinPercentValue":
                                case "SimulationCurrentValue":
                                case "SimulationPaSecVal2CapValue":
                                case "SimulationPaSecVal2LevelValue":
                                case "SimulationFfSecVal2CapValue":
                                case "SimulationFfSecVal2LevelValue":
                                case "SimulationPaSecVal1Value":
                                case "SimulationFfSecVal1Value":
                                case "SimulationChannelOutValue":
                                case "SimulationFfPrimValValue":
                                    return false;
                            }
                        }
                        string sel = arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr;
                        switch (arg.ValueToCheck)
                        {
                            case "SimulationPhysicalEnable":
                            case "SimulationPhysicalValue":
                                return (sel == "Physical");
                            case "SimulationPercentEnable":
                            case "SimulationPercentValue":
                                return (sel == "Percent");
                            case "SimulationLinPercentEnable":
                            case "SimulationLinPercentValue":
                                return (sel == "LinPercent");
                            case "SimulationCurrentEnable":
                            case "SimulationCurrentValue":
                                return (sel == "Current");
                            case "SimulationPaFfSecVal2Enable":
                                return (sel == "PaSecVal2" || sel == "FfSecVal2");
                            case "SimulationPaSecVal2CapValue":
                                // When sel is "PaSecVal2", exactly one field of this pair is
                                // visible. The Cap field shows when PaSecondaryValue2Unit equals
                                // the Capacity code. The Level field shows for any other unit
                                // code.
                                return (sel == "PaSecVal2" && arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueInt == (int)DtmUnitCodes.Capacity);
                            case "SimulationPaSecVal2LevelValue":
                                return (sel == "PaSecVal2" && arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueInt != (int)DtmUnitCodes.Capacity);
                            case "SimulationFfSecVal2CapValue":
                                // Same split for the Ff variant, but it reads
                                // FfSecondaryValue2Unit. The two secondary-value-2 units can
                                // therefore differ, and each one only affects its own pair of
                                // fields.
                                return (sel == "FfSecVal2" && arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt == (int)DtmUnitCodes.Capacity);
                            case "SimulationFfSecVal2LevelValue":
                                return (sel == "FfSecVal2" && arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt != (int)DtmUnitCodes.Capacity);
                            case "SimulationPaFfSecVal1Enable":
                                return (sel == "PaSecVal1" || sel == "FfSecVal1");
                            case "SimulationPaSecVal1Value":
                                return (sel == "PaSecVal1");
                            case "SimulationFfSecVal1Value":
                                return (sel == "FfSecVal1");
                            case "SimulationChannelOutEnable":
                            case "SimulationChannelOutValue":
                                return (sel == "PaFbChannelVal");
                            case "SimulationFfPrimValEnable":
                            case "SimulationFfPrimValValue":
                                return (sel == "FfPrimVal");
                        }
                        break;
                    }

                // The pressure group adds a Flow selection. It splits secondary value 1 into a
                // level field and a pressure field, and LevelValueVisible decides between them.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        if (!simulationActive)
                        {
                            switch (arg.ValueToCheck)
                            {
                                case "SimulationPhysicalValue":
                                case "SimulationPercentValue":
                                case "SimulationLinPercentValue":
                                case "SimulationCurrentValue":
                                case "SimulationPaSecVal2Value":
                                case "SimulationFfSecVal2Value":
                                case "SimulationPaSecVal1LevelValue":
                                case "SimulationPaSecVal1PressureValue":
                                case "SimulationFfSecVal1LevelValue":
                                case "SimulationFfSecVal1PressureValue":
                                case "SimulationChannelOutValue":
                                case "SimulationFfPrimValValue":
                                case "SimulationFlowValue":
                                    return false;
                            }
                        }
                        string sel = arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr;
                        switch (arg.ValueToCheck)
                        {
                            case "SimulationPhysicalEnable":
                            case "SimulationPhysicalValue":
                                return (sel == "Physical");
                            case "SimulationPercentEnable":
                            case "SimulationPercentValue":
                                return (sel == "Percent");
                            case "SimulationLinPercentEnable":
                            case "SimulationLinPercentValue":
                                return (sel == "LinPercent");
                            case "SimulationCurrentEnable":
                            case "SimulationCurrentValue":
                                return (sel == "Current");
                            case "SimulationPaFfSecVal2Enable":
                                return (sel == "PaSecVal2" || sel == "FfSecVal2");
                            case "SimulationPaSecVal2Value":
                                return (sel == "PaSecVal2");
                            case "SimulationFfSecVal2Value":
                                return (sel == "FfSecVal2");
                            case "SimulationPaFfSecVal1Enable":
                                return (sel == "PaSecVal1" || sel == "FfSecVal1");
                            case "SimulationPaSecVal1LevelValue":
                                // LevelValueVisible and its negation guard the Level and Pressure
                                // fields. With a matching selection exactly one of the pair is
                                // visible. LevelValueVisible is called once for each field
                                // checked, so its result must not change between the two calls.
                                return (sel == "PaSecVal1" && LevelValueVisible(arg.Variables));
                            case "SimulationPaSecVal1PressureValue":
                                return (sel == "PaSecVal1" && !LevelValueVisible(arg.Variables));
                            case "SimulationFfSecVal1LevelValue":
                                return (sel == "FfSecVal1" && LevelValueVisible(arg.Variables));
                            case "SimulationFfSecVal1PressureValue":
                                return (sel == "FfSecVal1" && !LevelValueVisible(arg.Variables));
                            case "SimulationChannelOutEnable":
                            case "SimulationChannelOutValue":
                                return (sel == "PaFbChannelVal");
                            case "SimulationFfPrimValEnable":
                            case "SimulationFfPrimValValue":
                                return (sel == "FfPrimVal");
                            case "SimulationFlowEnable":
                            case "SimulationFlowValue":
                                return (sel == "Flow");
                        }
                        break;
                    }
            }

            // Reached for measuring types outside the three groups and for unlisted field names.
            // Both of those cases therefore count as visible.
            return true;
        }


		/// <summary>
		/// Upper limit for Uword37, returned as a string. When ApprovalSil equals
		/// EnableWhgApprovalSil60, this method and RangeMinUword37 both return "60", so 60 is the
		/// only value inside the range. Any other ApprovalSil value gives the range 0 to 65535.
		/// </summary>
		[DtmFunction("Grenzwert Uword37")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public string RangeMaxUword37(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalSil").ValueInt == (int)ApprovalSilCheckboxSelLevels.EnableWhgApprovalSil60)
            {
                return "60";
            }
            else
                return "65535";
        }

        /// <summary>
        /// Lower-limit counterpart of RangeMaxUword37. The ApprovalSil comparison must stay the
        /// same in both methods, or the pinned range becomes inconsistent, for example min 60 with
        /// max 65535.
        /// </summary>
        [DtmFunction("Grenzwert Uword37")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public string RangeMinUword37(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalSil").ValueInt == (int)ApprovalSilCheckboxSelLevels.EnableWhgApprovalSil60)
            {
                return "60";
            }
            else
                return "0";
        }

        /// <summary>
        /// Lower limit of the linearised percent value, returned as a string. Only the Liquid
        /// application type looks at LinearisationTypeSel. Volume gives "0", Flowrate and Mass give
        /// "-110", and every other linearisation gives "-10". Any non-liquid application keeps the
        /// initial "-10".
        /// </summary>
        [DtmFunction("Grenzwert Messwert LinProzent")]
        [UsedVariables("ApplicationType,LinearisationTypeSel")]
        [UsedFunctions("")]
        public string RangeMinLinPercent(DtmMethodArgument arg)
        {
            // The initial value is the result for every application type other than Liquid,
            // because the switch below only runs for Liquid.
            string outString = "-10";
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == (int)ApplicationTypeSelLevels.Liquid)
            {
                switch (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt)
                {
                    case (int)LinTypeSelLevels.Volume:
                        outString = "0";
                        break;
                    case (int)LinTypeSelLevels.Flowrate:
                    case (int)LinTypeSelLevels.Mass:
                        outString = "-110";
                        break;
                    default:
                        outString = "-10";
                        break;
                }
            }
            return outString;
        }

        /// <summary>
        /// Returns AdjustMinPhysicalRangeMin as stored, with no unit conversion.
        /// MeasurementValueRangeMinMax treats this value as Pascal. ToString uses the current
        /// culture, the same culture that Double.Parse in the callers uses.
        /// </summary>
        [DtmFunction("Grenzwert Min Messwert Druck")]
        [UsedVariables("AdjustMinPhysicalRangeMin")]
        [UsedFunctions("")]
        public string RangeMinPressure(DtmMethodArgument arg)
        {
            double absMinPressure = 0;
            absMinPressure = arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl;
            return (absMinPressure.ToString());
        }

        /// <summary>
        /// Maximum counterpart: returns AdjustMaxPhysicalRangeMax unconverted, which is also
        /// treated as Pascal by its callers.
        /// </summary>
        [DtmFunction("Grenzwert Max Messwert Druck")]
        [UsedVariables("AdjustMaxPhysicalRangeMax")]
        [UsedFunctions("")]
        public string RangeMaxPressure(DtmMethodArgument arg)
        {
            double absMaxPressure = 0;
            absMaxPressure = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;
            return (absMaxPressure.ToString());
        }

        /// <summary>
        /// Lower limit of the current output, derived from the CurrentMinSel selection. Sel38 gives
        /// "3.8" and Sel40 gives "4".
        /// </summary>
        [DtmFunction("Grenzwert Min Messwert Strom")]
        [UsedVariables("CurrentMinSel")]
        [UsedFunctions("")]
        public string RangeMinCurrent(DtmMethodArgument arg)
        {
            double ampereMin = 0;
            // A selection other than Sel38 or Sel40 leaves ampereMin at its initial 0, so the
            // method returns "0".
            switch (arg.Variables.GetVariable("CurrentMinSel").ValueInt) 
            {
                case (int)CurrentMinMaxSelLevels.Sel38:
                    ampereMin = 3.8;
                    break;
                case (int)CurrentMinMaxSelLevels.Sel40:
                    ampereMin = 4;
                    break;
            }
            return (ampereMin.ToString());
        }

        /// <summary>
        /// Upper limit of the current output, derived from CurrentMaxSel. Sel200 gives "20" and
        /// Sel205 gives "20.5". Any other selection returns "0", which makes min and max in the
        /// Current case both fall to 0 or below.
        /// </summary>
        [DtmFunction("Grenzwert Max Messwert Strom")]
        [UsedVariables("CurrentMaxSel")]
        [UsedFunctions("")]
        public string RangeMaxCurrent(DtmMethodArgument arg)
        {
            double ampereMax = 0;
            switch (arg.Variables.GetVariable("CurrentMaxSel").ValueInt)
            {
                case (int)CurrentMinMaxSelLevels.Sel200:
                    ampereMax = 20;
                    break;
                case (int)CurrentMinMaxSelLevels.Sel205:
                    ampereMax = 20.5;
                    break;
            }
            return (ampereMax.ToString());
        }

		/// <summary>
		/// Sets min and max for the parameter par, based on the measuring type and par.Name.
		/// Distances are taken in meters and pressures in Pascal, then converted into the unit the
		/// parameter is displayed in. When a name or measuring type matches no case, both ref
		/// values keep whatever the caller passed in. The method always returns true.
		/// </summary>
		[DtmFunction("")]
        [UsedVariables("AdjustMaxPhysicalRangeMax,DeviceUnit,FfSecondaryValue2Unit,FfSecondaryValue1Unit,Density,DensityUnitSel,AdjustMaxPhysicalRangeMin")]
        [UsedFunctions("UnitConversionTable.ConvertUnit,RangeMinCurrent,RangeMaxCurrent,RangeMaxPressure,RangeMinPressure,LevelValueVisible,RangeMinLinPercent")]
        public override bool MeasurementValueRangeMinMax(DtmMethodArgument arg, Parameter par, ref double min, ref double max)
        {
            // maxPressure also holds the distance limit in the puls/son/flex branch. Despite the
            // name, it is only a holding variable for the limit before conversion.
            double maxPressure = 0;
            double minPressure = 0;
            // unitCode starts as Unknown. Every branch that reads it assigns it from a unit
            // variable first, so the initial value is never used in a conversion.
            int unitCode = (int)DtmUnitCodes.Unknown;

            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    switch (par.Name)
                    {
                        // Distance uses DeviceUnit and FfSecVal2 uses FfSecondaryValue2Unit. Both
                        // get min 0 and, as max, AdjustMaxPhysicalRangeMax converted from meters.
                        case "Distance":
                        case "FfSecVal2":
                            min = 0;
                            maxPressure = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;
                            if (par.Name == "Distance")
                            {
                                unitCode = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            }
                            else
                                unitCode = arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt;
                            // AdjustMaxPhysicalRangeMax is treated as meters. The conversion only
                            // runs when the target unit differs, so a meter display uses the
                            // stored value unchanged.
                            if (unitCode != (int)DtmUnitCodes.Meter)
                            {
                                max = UnitConversionTable.ConvertUnit(maxPressure, (int)DtmUnitCodes.Meter, unitCode);
                            }
                            else
                                max = maxPressure;
                            break;
                        case "Percent":
                        case "LinPercent":
                        case "FfSecVal1":
                        case "FfPrimVal":
                            // Percentage-type values in this group get the fixed range -10 to 110,
                            // regardless of device settings.
                            min = -10;
                            max = 110;
                            break;
                        case "Current":
                            // The current limits go through string and back through Double.Parse.
                            // For example, Sel38 and Sel205 give min 3.8 and max 20.5.
                            min = Double.Parse(RangeMinCurrent(arg));
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    switch (par.Name)
                    {
                        // For relative and absolute pressure, SensorValue takes DeviceUnit and
                        // FfSecVal1 takes FfSecondaryValue1Unit. The range comes from the stored
                        // Pascal limits.
                        case "SensorValue":
                        case "FfSecVal1":
                            maxPressure = Double.Parse(RangeMaxPressure(arg));
                            minPressure = Double.Parse(RangeMinPressure(arg));
                            if (par.Name == "SensorValue")
                            {
                                unitCode = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            }
                            else
                                unitCode = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
                            // The limits are stored in Pascal, so a Pascal display unit needs no
                            // conversion and goes to the else branch.
                            if (unitCode != (int)DtmUnitCodes.PressurePascal)
                            {
                                // When level values are visible, the pressure limits are converted
                                // into a level unit using the density. The density is first
                                // brought to kg/m³ if DensityUnitSel holds another unit, because
                                // the conversion takes the density in kg/m³.
                                if (LevelValueVisible(arg.Variables))
                                {
                                    double Density = arg.Variables.GetVariable("Density").ValueDbl;
                                    if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != (int)DtmUnitCodes.DensityKgm3)
                                    {
                                        Density = UnitConversionTable.ConvertUnit(Density, arg.Variables.GetVariable("DensityUnitSel").ValueInt, (int)DtmUnitCodes.DensityKgm3);
                                    };
                                    min = UnitConversionTable.ConvertUnit(minPressure, (int)DtmUnitCodes.PressurePascal, unitCode, Density);
                                    max = UnitConversionTable.ConvertUnit(maxPressure, (int)DtmUnitCodes.PressurePascal, unitCode, Density);
                                }
                                else
                                {
                                    min = UnitConversionTable.ConvertUnit(minPressure, (int)DtmUnitCodes.PressurePascal, unitCode);
                                    max = UnitConversionTable.ConvertUnit(maxPressure, (int)DtmUnitCodes.PressurePascal, unitCode);
                                };
                            }
                            else
                            {
                                // With a Pascal display unit, the stored limits are used as they
                                // are.
                                min = minPressure;
                                max = maxPressure;
                            }
                            break;
                        case "Percent":
                        case "LinPercent":
                        case "FfSecVal2":
                        case "FfPrimVal":
                            min = -10;
                            max = 110;
                            break;
                        case "Current":
                            min = Double.Parse(RangeMinCurrent(arg));
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                    }
                    break;
                // Differential pressure adds a Level parameter. LinPercent and FfPrimVal get their
                // lower limit from RangeMinLinPercent instead of the fixed -10.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    switch (par.Name)
                    {
                        // Level always uses DeviceUnit. Otherwise it follows the same Pascal,
                        // density and unit path as SensorValue below.
                        case "Level":
                            maxPressure = Double.Parse(RangeMaxPressure(arg));
                            minPressure = Double.Parse(RangeMinPressure(arg));
                            unitCode = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            if (unitCode != (int)DtmUnitCodes.PressurePascal)
                            {
                                if (LevelValueVisible(arg.Variables))
                                {
                                    double Density = arg.Variables.GetVariable("Density").ValueDbl;
                                    if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != (int)DtmUnitCodes.DensityKgm3)
                                    {
                                        Density = UnitConversionTable.ConvertUnit(Density, arg.Variables.GetVariable("DensityUnitSel").ValueInt, (int)DtmUnitCodes.DensityKgm3);
                                    };
                                    min = UnitConversionTable.ConvertUnit(minPressure, (int)DtmUnitCodes.PressurePascal, unitCode, Density);
                                    max = UnitConversionTable.ConvertUnit(maxPressure, (int)DtmUnitCodes.PressurePascal, unitCode, Density);
                                }
                                else
                                {
                                    min = UnitConversionTable.ConvertUnit(minPressure, (int)DtmUnitCodes.PressurePascal, unitCode);
                                    max = UnitConversionTable.ConvertUnit(maxPressure, (int)DtmUnitCodes.PressurePascal, unitCode);
                                };
                            }
                            else
                            {
                                min = minPressure;
                                max = maxPressure;
                            }
                            break;
                        case "SensorValue":
                        case "FfSecVal1":
                            maxPressure = Double.Parse(RangeMaxPressure(arg));
                            minPressure = Double.Parse(RangeMinPressure(arg));
                            if (par.Name == "SensorValue")
                            {
                                unitCode = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            }
                            else
                                unitCode = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
                            if (unitCode != (int)DtmUnitCodes.PressurePascal)
                            {
                                if (LevelValueVisible(arg.Variables))
                                {
                                    double Density = arg.Variables.GetVariable("Density").ValueDbl;
                                    if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != (int)DtmUnitCodes.DensityKgm3)
                                    {
                                        Density = UnitConversionTable.ConvertUnit(Density, arg.Variables.GetVariable("DensityUnitSel").ValueInt, (int)DtmUnitCodes.DensityKgm3);
                                    };
                                    min = UnitConversionTable.ConvertUnit(minPressure, (int)DtmUnitCodes.PressurePascal, unitCode, Density);
                                    max = UnitConversionTable.ConvertUnit(maxPressure, (int)DtmUnitCodes.PressurePascal, unitCode, Density);
                                }
                                else
                                {
                                    min = UnitConversionTable.ConvertUnit(minPressure, (int)DtmUnitCodes.PressurePascal, unitCode);
                                    max = UnitConversionTable.ConvertUnit(maxPressure, (int)DtmUnitCodes.PressurePascal, unitCode);
                                };
                            }
                            else
                            {
                                min = minPressure;
                                max = maxPressure;
                            }
                            break;
                        case "Percent":
                        case "FfSecVal2":
                            min = -10;
                            max = 110;
                            break;
                        // The upper limit stays fixed at 110. For example, a Liquid application
                        // with Flowrate linearisation gets the range -110 to 110, and Volume gets
                        // 0 to 110.
                        case "LinPercent":
                        case "FfPrimVal":
                            min = Double.Parse(RangeMinLinPercent(arg));
                            max = 110;
                            break;
                        case "Current":
                            min = Double.Parse(RangeMinCurrent(arg));
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                    }
                    break;
                // Capacitive devices handle four names together. FfSecVal2 takes
                // FfSecondaryValue2Unit and the other three take DeviceUnit.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    switch (par.Name)
                    {
                        case "Level":
                        case "Capacitance":
                        case "FfSecVal2":
                        case "SensorValue":
                            if (par.Name == "FfSecVal2")
                                unitCode = arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt;
                            else
                                unitCode = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                            // The Capacity unit takes the stored limits from
                            // AdjustMaxPhysicalRangeMin and AdjustMaxPhysicalRangeMax. Meter gives
                            // the fixed range 0 to 32.
                            if (unitCode == (int)DtmUnitCodes.Capacity)
                            {
                                min = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMin").ValueDbl;
                                max = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;
                            }
                            else if (unitCode == (int)DtmUnitCodes.Meter)
                            {
                                min = 0;
                                max = 32;
                            }
                            else
                            {
                                min = 0;
                                // Any unit other than Capacity or Meter gets 32 meters converted
                                // to feet as its maximum, whatever that unit actually is.
                                max = UnitConversionTable.ConvertUnit(32, (int)DtmUnitCodes.Meter, (int)DtmUnitCodes.Feet);
                            }

                            break;
                        case "Percent":
                        case "LinPercent":
                        case "FfSecVal1":
                        case "FfPrimVal":
                            min = -10;
                            max = 110;
                            break;
                        case "Current":
                            min = Double.Parse(RangeMinCurrent(arg));
                            max = Double.Parse(RangeMaxCurrent(arg));
                            break;
                    }
                    break;
            }
            // The return value does not report whether any case matched. Callers cannot use it to
            // tell set limits from untouched ones.
            return true;
        }


		/// <summary>
		/// Checks the maximum-adjustment value the user typed in arg.ValueToCheck. The value must
		/// parse, pass the range check for the AdjustMaxPhysical parameter and differ from
		/// AdjustMinPhysical. With WHG approval it must also keep the order the measuring type
		/// requires. On success or a range failure, the AdjustMaxPhysical status is set. The
		/// equal-value and order failures return early with only a message in arg.OutParameter.
		/// </summary>
		[DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("AdjustMinPhysical,ApprovalWhg,SubDeviceType,AdjustMaxPhysical,Density,DensityUnitSel,AdjustMinPhysicalRangeMin,AdjustMaxPhysicalRangeMax,DeviceUnit,AdjustMaxPhysicalRangeMin")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        public virtual bool ValidationCheckAdjustMaxRange(DtmMethodArgument arg)
        {
            // The comparison uses the currently stored minimum adjustment, not a value being
            // edited at the same time.
            double minVal =arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl;
            double maxVal = 0;
            bool valid = true;

            try
            {
                // A value that fails to parse makes valid false and skips the range and equality
                // checks. maxVal then stays 0 and is used nowhere else.
                maxVal =  DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                valid = false;
            }

            if (valid)
            {
                // The range check runs against the AdjustMaxPhysical parameter definition. The
                // parsed number is turned back into a string with the current culture for that
                // check.
                RangeChecker rangeChecker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                valid = rangeChecker.CheckRanges(arg.ParameterList.Items.GetItemByName("AdjustMaxPhysical"), maxVal.ToString());
                // The equality test runs even when CheckRanges has already failed, so equal values
                // always give message 3608. This path returns false without setting Status.
                if (minVal == maxVal)
                 {
                     arg.OutParameter = arg.Dictionary.Text("3608");
                     return false;
                }

            }
            if (valid)
            {
                // The order checks run only when ApprovalWhg is enabled. Here the measuring type
                // comes from the SubDeviceType variable, not from the context's device type id.
                if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == (int)DtmApprovalWhgLevels.EnableWhgApproval)
                {
                    ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
                    switch (subDeviceId.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            // For puls, son and flex, the maximum must be smaller than the
                            // minimum. For example, min 5 with max 1 passes, and max 5 or max 7 is
                            // rejected with message 2046.
                            if (maxVal >= minVal)
                            {
                                arg.OutParameter = arg.Dictionary.Text("2046");
                                return false;
                            }
                            else
                                break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            // For barRel, barAbs and cap, the maximum must exceed the minimum. For
                            // example, min 0 with max 2 passes. barDif and unknown types have no
                            // case here, so no order test applies to them.
                            if (minVal >= maxVal)
                            {
                                arg.OutParameter = arg.Dictionary.Text("2046");
                                return false;
                            }
                            else
                                break;
                    }
                }
            }
            // Only this path and the invalid branch below write Status. A success marks
            // AdjustMaxPhysical as validModified.
            if (valid)
            {
                arg.Variables.GetVariable("AdjustMaxPhysical").Status = InstanceDataStatusTypes.validModified;
                return (true);
            }
            else
            {
                // Reached after a parse or range-check failure. The message shows the permitted
                // range converted into DeviceUnit.
                arg.Variables.GetVariable("AdjustMaxPhysical").Status = InstanceDataStatusTypes.invalidModified;
                ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                double rangeMin = 0;
                double rangeMax = 0;
                switch (subDeviceId.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        // For pressure types the density is always passed through ConvertUnit to
                        // kg/m³, even when it is already in kg/m³. The range limits are then
                        // converted from Pascal with that density.
                        double Density = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("Density").ValueDbl, arg.Variables.GetVariable("DensityUnitSel").ValueInt, (int)DtmUnitCodes.DensityKgm3);
                        rangeMin = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl, (int)DtmUnitCodes.PressurePascal, arg.Variables.GetVariable("DeviceUnit").ValueInt, Density);
                        rangeMax = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl, (int)DtmUnitCodes.PressurePascal, arg.Variables.GetVariable("DeviceUnit").ValueInt, Density);
                        break;
                    default:
                        // Other measuring types convert from meters. Note that the lower bound
                        // here is read from AdjustMaxPhysicalRangeMin, not from
                        // AdjustMinPhysicalRangeMin as in the pressure case.
                        rangeMin = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMin").ValueDbl, (int)DtmUnitCodes.Meter, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                        rangeMax = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl, (int)DtmUnitCodes.Meter, arg.Variables.GetVariable("DeviceUnit").ValueInt);
                        break;
                }
                // Each limit is formatted with at most three decimals and without trailing zeros,
                // using the current culture. For example, 0.12345 and 20 give "0.123...20".
                arg.OutParameter = arg.Dictionary.Text("jdoe_sId_31", String.Format("{0:0.###}", rangeMin) + "..." + String.Format("{0:0.###}", rangeMax));
                return (false);
            }

        }

    }
}

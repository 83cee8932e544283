using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// What the device screens (ZALVAREN.EddDtmSuite.APP) call on the method classes: a variable of a block changed by
    /// the user, the test functions offered in DTM test mode, and the curve table editor of the
    /// linearisation assistant filled from the device data.
    /// </summary>
    public partial class DtmMethodsBase
    {
        /// <summary>Sets the variable of block blockIndex of blockType ("" for none) offline to the value, when it exists.</summary>
        public void ChangeVariable(string name, string blockType, int blockIndex, string value, DtmMethodArgument arg, Parameters parameterList)
        {
            InstanceVariable variable = arg.Variables.GetVariable(name, blockType, blockIndex);
            if (variable != null)
            {
                variable.SetOfflineValue(value);
            }
        }

        /// <summary>Whether the device offers the device test; no method class of this library does.</summary>
        public virtual bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>Whether the device offers the SIL proof test; no method class of this library does.</summary>
        public virtual bool SILProofTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>Whether the device offers the WHG proof test; no method class of this library does.</summary>
        public virtual bool WHGProofTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>Whether the device offers the proof test of SIL and WHG; no method class of this library does.</summary>
        public virtual bool DeviceFunctionSilWhgTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// The curve table editor of a MET-V2 measuring point (function block arg.BlockNo) with its
        /// units, scaling and adjustment. Sensor types 1 and 2 measure the height (pressure), the
        /// others the distance. The table is that of LT block 127 + block number.
        /// </summary>
        public static void InitLinTabManagerV2Met(DtmMethodArgument arg, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit)
        {
            InstanceVariables variables = arg.Variables;
            int fb = arg.BlockNo;
            int sensorType = variables.GetVariable("FbSensorType", "FB", fb)?.ValueInt ?? 0;
            adjustUnit = variables.GetVariable("FbUnitSel", "FB", fb)?.ValueInt ?? 0;
            scalingUnit = variables.GetVariable("FbScalingUnitSel", "FB", fb)?.ValueInt ?? 0;
            scalingFormat = variables.GetVariable("FbScalingFormat", "FB", fb)?.ValueInt ?? 0;
            scaleMax = (float) (variables.GetVariable("FbScalingMax", "FB", fb)?.ValueDbl ?? 0d);
            adjustMax = (float) (variables.GetVariable("FbAdjustMaxPhysical", "FB", fb)?.ValueDbl ?? 0d);
            adjustMin = (float) (variables.GetVariable("FbAdjustMinPhysical", "FB", fb)?.ValueDbl ?? 0d);
            ltm = NewLinTabManagerPlicsLight(arg, sensorType == 1 || sensorType == 2, ref emptyDistOrHeight, adjustMin, adjustMax, scaleMax, scalingUnit, scalingFormat,
                variables.GetVariable("LinTabX", "LT", 127 + fb) as InstanceVariableArray, variables.GetVariable("LinTabY", "LT", 127 + fb) as InstanceVariableArray);
        }

        /// <summary>InitLinTabManagerV2 for a PULS of the P3 platform, which measures the distance.</summary>
        public static void InitLinTabManagerV2PulsP3(DtmMethodArgument arg, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit)
        {
            InitLinTabManagerP3(arg, false, ref emptyDistOrHeight, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);
        }

        /// <summary>
        /// The curve table editor of a P3 device with its device unit, scaling and adjustment (0 %
        /// and 100 % of the physical adjustment) and its table LinTabX/LinTabY. Pressure devices
        /// measure the height, the others the distance.
        /// </summary>
        public static void InitLinTabManagerV2(DtmMethodArgument arg, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit)
        {
            ZalvarenSubDeviceId.MeasuringTypes measType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).MeasType;
            bool pressure = measType == ZalvarenSubDeviceId.MeasuringTypes.barRel || measType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || measType == ZalvarenSubDeviceId.MeasuringTypes.barDif;
            InitLinTabManagerP3(arg, pressure, ref emptyDistOrHeight, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);
        }

        private static void InitLinTabManagerP3(DtmMethodArgument arg, bool pressure, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit)
        {
            P3Functions p3 = GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions ?? new P3Functions();
            InstanceVariables variables = arg.Variables;
            adjustUnit = VariableOf(variables, p3.GetParNameDeviceUnit())?.ValueInt ?? 0;
            scalingUnit = VariableOf(variables, p3.GetParNameScalingUnit(arg))?.ValueInt ?? 0;
            scalingFormat = VariableOf(variables, p3.GetParNameScalingFormat(arg))?.ValueInt ?? 0;
            scaleMax = (float) (VariableOf(variables, p3.GetParNameMaxScale(arg))?.ValueDbl ?? 0d);
            double phys0 = 0;
            double phys100 = 0;
            NormalizePhysAdjTo100Percent(
                VariableOf(variables, p3.GetParNameMinPhysicalValue())?.ValueDbl ?? 0d,
                VariableOf(variables, p3.GetParNameMaxPhysicalValue())?.ValueDbl ?? 0d,
                VariableOf(variables, p3.GetParNameMinPercentValue())?.ValueDbl ?? 0d,
                VariableOf(variables, p3.GetParNameMaxPercentValue())?.ValueDbl ?? 100d,
                ref phys0, ref phys100);
            adjustMin = (float) phys0;
            adjustMax = (float) phys100;
            ltm = NewLinTabManagerPlicsLight(arg, pressure, ref emptyDistOrHeight, adjustMin, adjustMax, scaleMax, scalingUnit, scalingFormat,
                variables.GetVariable("LinTabX") as InstanceVariableArray, variables.GetVariable("LinTabY") as InstanceVariableArray);
            if (!P3Functions.IsPulsP3(arg.Context.DeviceTypeId))
            {
                // The lin table is in percent of the vessel height, from the vessel's bottom (for a
                // distance sensor the empty distance), as its lin table page (LinTabManagerBar,
                // LinTabManager) shows it; a PULS's is in percent of the adjustment.
                float vesselHeight = (float) (variables.GetVariable("LinarizationCurve_VesselHeight")?.ValueDbl ?? 0d);
                for (int i = 0; i < ltm.ScaledTable.Pts.Count; i++)
                {
                    ltm.ScaledTable.Pts[i].X = ltm.PercentTable.Pts[i].X / 100f * vesselHeight;
                }
            }
        }

        /// <summary>
        /// The editor of a table in percent (up to the first X of 100 %) for the adjustment: a
        /// height sensor takes adjustMin/adjustMax as the heights of 0 %/100 %; a distance sensor
        /// takes them as distances, counted from the empty distance (LinAssist_EmptyDistance, else
        /// the distance of 0 %), which becomes emptyDistOrHeight (for a height sensor: its 100 %
        /// height when there is no empty distance).
        /// </summary>
        private static LinTabManagerPlicsLightBase NewLinTabManagerPlicsLight(DtmMethodArgument arg, bool pressure, ref double emptyDistOrHeight, float adjustMin, float adjustMax, float scaleMax, int scalingUnit, int scalingFormat, InstanceVariableArray linTabX, InstanceVariableArray linTabY)
        {
            double emptyDistance = arg.Variables.GetVariable("LinAssist_EmptyDistance")?.ValueDbl ?? 0d;
            emptyDistOrHeight = emptyDistance > 0d ? emptyDistance : (pressure ? adjustMax : adjustMin);
            LinTabManagerPlicsLightBase ltm;
            if (pressure)
            {
                ltm = new LinTabManagerPlicsLightForPressureMeasurement();
                ltm.Adj0Height = adjustMin;
                ltm.Adj100Height = adjustMax;
            }
            else
            {
                ltm = new LinTabManagerPlicsLightForDistanceMeasurement();
                ltm.VesselH = (float) emptyDistOrHeight;
                ltm.AdjDist0 = adjustMin;
                ltm.AdjDist100 = adjustMax;
            }
            ltm.Scale0 = 0f;
            ltm.Scale100 = scaleMax;
            ltm.ScalingUnit = scalingUnit;
            ltm.ScalingFormat = scalingFormat;
            if (linTabX != null && linTabY != null && linTabX.Variables != null && linTabY.Variables != null)
            {
                for (int i = 0; i < linTabX.Variables.Count && i < linTabY.Variables.Count; i++)
                {
                    float x = (float) linTabX.Variables[i].ValueDbl;
                    ltm.InitPercentTablePoint(x, (float) linTabY.Variables[i].ValueDbl, i);
                    if (x >= 100f)
                    {
                        break;
                    }
                }
            }
            ltm.CalculateToScaledTable();
            return ltm;
        }

        private static InstanceVariable VariableOf(InstanceVariables variables, string name)
        {
            return string.IsNullOrEmpty(name) ? null : variables.GetVariable(name);
        }
    }
}

/*
 * Decides which physical values, channels and flow variants a P3 pressure transmitter shows, using
 * the integer in ApplicationConfigPressure_ActiveApplication compared with
 * P3BarFunctions.Application members. ActiveApplication reads that value, IsApplication tests it
 * against a list, and most public predicates pass their own list of applications. Separate static
 * helpers classify a sub-device ID string by measuring type and platform. AllScalingUnitsSel
 * builds a unit selection list from a fixed sequence of HART codes. No state is kept between
 * calls; each call reads the variables afresh.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Which physical values a P3 pressure transmitter offers, following its active application
    /// (ApplicationConfigPressure_ActiveApplication, see P3BarFunctions.Application).
    /// </summary>
    public partial class P3Functions
    {
        /// <summary>The active application; -1 when the device has none.</summary>
        protected static int ActiveApplication(DtmMethodArgument arg)
        {
            InstanceVariable application = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication");
            // A missing variable yields -1, which IsApplication compares like any other value, so
            // the result then depends only on whether some listed Application member equals -1.
            return application == null ? -1 : application.ValueInt;
        }

        private static bool IsApplication(DtmMethodArgument arg, params P3BarFunctions.Application[] applications)
        {
            // The active value is read once, before the loop, so each call looks the variable up a
            // single time however many applications are listed.
            int active = ActiveApplication(arg);
            // With an empty params array the loop never runs and the method returns false.
            foreach (P3BarFunctions.Application application in applications)
            {
                if (active == (int) application)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ListItemPhysicalValueHeightVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.Level, P3BarFunctions.Application.Interface, P3BarFunctions.Application.DensityCompHeight);
        }

        public bool ListItemPhysicalValuePressureVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.Pressure, P3BarFunctions.Application.PresAbsolute);
        }

        public bool ListItemPhysicalValueProcessPressureVisible(DtmMethodArgument arg)
        {
            // This is the exact negation of the test in ListItemPhysicalValueDiffPressureVisible,
            // so for any active application exactly one of the two is true.
            return !IsApplication(arg, P3BarFunctions.Application.DiffPressure, P3BarFunctions.Application.Flow);
        }

        public bool ListItemPhysicalValueDiffPressureVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.DiffPressure, P3BarFunctions.Application.Flow);
        }

        public bool ListItemPhysicalValueDensityVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.Density);
        }

        public bool ListItemPhysicalValueInterfaceVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.Interface);
        }

        public bool ListItemPhysicalValueDensityCompHeightVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.DensityCompHeight);
        }

        public bool IsFlowApplication(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.Flow);
        }

        /// <summary>A flow application whose flow unit group (FlowUnitGroupSel) is the mass.</summary>
        public bool IsFlowMassFlow(DtmMethodArgument arg)
        {
            InstanceVariable group = arg.Variables.GetVariable("FlowUnitGroupSel");
            // IsFlowApplication is checked first and short-circuits. A missing FlowUnitGroupSel
            // gives false, never an exception.
            return this.IsFlowApplication(arg) && group != null && group.ValueInt == (int) P3BarFunctions.Device.FlowUnitGroups.Mass;
        }

        public bool IsFlowVolumeFlow(DtmMethodArgument arg)
        {
            // A flow application whose FlowUnitGroupSel is missing or is any group other than Mass
            // counts as volume flow. For example, a missing group variable makes IsFlowMassFlow
            // false, so this returns true.
            return this.IsFlowApplication(arg) && !this.IsFlowMassFlow(arg);
        }

        /// <summary>The static pressure belongs to a differential pressure measurement.</summary>
        public bool StaticPressureVisible(DtmMethodArgument arg)
        {
            // Uses the same two applications as ListItemPhysicalValueDiffPressureVisible, so both
            // always agree.
            return IsApplication(arg, P3BarFunctions.Application.DiffPressure, P3BarFunctions.Application.Flow);
        }

        public bool IsDensityVisible(DtmMethodArgument arg)
        {
            return IsApplication(arg, P3BarFunctions.Application.Density, P3BarFunctions.Application.DensityCompHeight);
        }

        /// <summary>Applications measured with the differential pressure channel.</summary>
        public bool ChannelDiffPressureVisible(DtmMethodArgument arg)
        {
            // A superset of the differential pressure list, adding Density, Interface and
            // DensityCompHeight.
            return IsApplication(arg, P3BarFunctions.Application.DiffPressure, P3BarFunctions.Application.Flow, P3BarFunctions.Application.Density, P3BarFunctions.Application.Interface, P3BarFunctions.Application.DensityCompHeight);
        }


        /// <summary>A Puls radar of the P3 platform.</summary>
        public static bool IsPulsP3(string subDeviceId)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(subDeviceId);
            // The platform test is an exact, case-sensitive string comparison with "P3".
            return IsPuls(id) && id.Plattform == "P3";
        }

        /// <summary>A pressure transmitter (relative or absolute) of the P3 platform.</summary>
        public static bool IsBar80(string subDeviceId)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(subDeviceId);
            // barDif is left out here; IsDif80 covers it.
            return (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) && id.Plattform == "P3";
        }

        /// <summary>A differential pressure transmitter of the P3 platform.</summary>
        public static bool IsDif80(string subDeviceId)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(subDeviceId);
            return id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && id.Plattform == "P3";
        }

        /// <summary>Every unit of the device's unit table, for the full export list.</summary>
        public SelectionList AllScalingUnitsSel(DtmMethodArgument arg)
        {
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList list = new SelectionList();
            // The list shows the units in the order of this array, not sorted by code.
            foreach (int hartCode in new[] { 45, 44, 47, 48, 49, 7, 8, 6, 11, 12, 237, 41, 43, 40, 42, 46, 112, 57, 32, 33, 35, 61, 60, 62, 63, 17, 19, 24, 28, 16, 73, 75 })
            {
                // Each HART code is mapped to the device's own unit code for this context. That
                // code, as decimal text, becomes the item key, and its entry in the unit table
                // becomes the shown text.
                int code = UnitList.GetUnitCodeFromHart(hartCode, arg.Context);
                list.Items.Add(new SelctionListItem(code.ToString(), units.Unit(code)));
            }
            return list;
        }
    }
}

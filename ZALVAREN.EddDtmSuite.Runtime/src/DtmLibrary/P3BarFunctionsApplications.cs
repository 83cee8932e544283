using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions
    {
        /// <summary>The flow unit groups (FlowUnitGroupSel).</summary>
        public static class Device
        {
            public enum FlowUnitGroups { Volume = 0, Mass = 1, Consumption = 2, NaturalGas = 3 }
        }

        /// <summary>True when the device unit (DeviceUnits_PhysicalValueUnit) is a length.</summary>
        public bool IsDistanceUnit(DtmMethodArgument arg)
        {
            InstanceVariable unit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit");
            if (unit == null)
            {
                return false;
            }
            switch (new UnitList(arg.Context.TypeData.UnitTableSelection).GetHartUnit(unit.ValueInt))
            {
                case 44:
                case 45:
                case 47:
                case 48:
                case 49:
                    return true;
            }
            return false;
        }

        public bool HeightValueVisible(DtmMethodArgument arg)
        {
            return this.ListItemPhysicalValueHeightVisible(arg);
        }

        public bool IsAppDensityCompHeightVisible(DtmMethodArgument arg)
        {
            return this.IsDifOrEldif(arg);
        }

        /// <summary>Revision 2 devices have a firmware version of 2 or more (FirmwareVersion, composite).</summary>
        public bool IsBarRevision2(DtmMethodArgument arg)
        {
            InstanceVariable version = arg.Variables.GetVariable("DeviceVersionInfo_SW_VersionSystem");
            return version != null && version.ValueInt >= 2;
        }

        /// <summary>The units of the physical value: lengths for a level, pressures otherwise.</summary>
        public SelectionList PhysicalUnitList(DtmMethodArgument arg)
        {
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int[] hartCodes = this.ListItemPhysicalValueHeightVisible(arg) ? new[] { 45, 49, 48, 44, 47 } : new[] { 7, 8, 6, 11, 12, 237, 1, 4 };
            int[] codes = new int[hartCodes.Length];
            for (int i = 0; i < hartCodes.Length; i++)
            {
                codes[i] = UnitList.GetUnitCodeFromHart(hartCodes[i], arg.Context);
            }
            SelectionList list = new SelectionList();
            foreach (int code in this.CheckSiLimited(codes, arg))
            {
                list.Items.Add(new SelctionListItem(code.ToString(), units.Unit(code)));
            }
            return list;
        }

        /// <summary>
        /// The values the HART dynamic variables can be assigned: the physical values the active
        /// application offers (0 process pressure, 1 differential pressure, 2 height, 3 density,
        /// 4 interface, 5 flow, 6 density compensated height).
        /// </summary>
        public SelectionList DeviceVariableCodeListPV(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2913")), new BoolFunction(this.ListItemPhysicalValueProcessPressureVisible), arg);
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10139")), new BoolFunction(this.ListItemPhysicalValueDiffPressureVisible), arg);
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("131")), new BoolFunction(this.ListItemPhysicalValueHeightVisible), arg);
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2914")), new BoolFunction(this.ListItemPhysicalValueDensityVisible), arg);
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3517")), new BoolFunction(this.ListItemPhysicalValueInterfaceVisible), arg);
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")), new BoolFunction(this.IsFlowApplication), arg);
            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("Dev1_sId_150317_105416")), new BoolFunction(this.ListItemPhysicalValueDensityCompHeightVisible), arg);
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        public SelectionList DeviceVariableCodeListSV(DtmMethodArgument arg)
        {
            return this.DeviceVariableCodeListPV(arg);
        }

        public SelectionList DeviceVariableCodeListTV(DtmMethodArgument arg)
        {
            return this.DeviceVariableCodeListPV(arg);
        }

        public SelectionList DeviceVariableCodeListQV(DtmMethodArgument arg)
        {
            return this.DeviceVariableCodeListPV(arg);
        }

        /// <summary>The variables that switch a simulation on, in order of priority.</summary>
        public List<string> GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            return new List<string> { "Simulation_Enable", "PA_FB1_Simulate_EnableDisable", "PA_FB2_Simulate_EnableDisable", "FF_FB1_Simulate_EnableDisable", "FF_FB2_Simulate_EnableDisable", "FF_FB3_Simulate_EnableDisable" };
        }

        /// <summary>The picture group of a sensor type reported by the device (its high byte).</summary>
        public int PictureSensorType(DtmMethodArgument arg, int sensorType)
        {
            return sensorType >> 8;
        }
    }

    /// <summary>The method class of the 1x generation of the P3 pressure transmitters.</summary>
    public class P3Bar1xFunctions : P3BarFunctions
    {
        /// <summary>The device has a display (DisplayConfig_PictureSelection exists).</summary>
        public bool DisplayVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DisplayConfig_PictureSelection") != null;
        }

        /// <summary>The three-wire versions are those with a digital bus (Modbus or SDI-12).</summary>
        public bool IsThreeWireVersion(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId.BusTypes bus = SubDeviceId(arg).BusType;
            return bus == ZalvarenSubDeviceId.BusTypes.modbus || bus == ZalvarenSubDeviceId.BusTypes.sdi;
        }
    }
}

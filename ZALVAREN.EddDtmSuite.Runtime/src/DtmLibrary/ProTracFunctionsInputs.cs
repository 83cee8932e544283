using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions
    {
        /// <summary>Units of a ProTrac weigh scale: mass per length of the belt, mass per volume.</summary>
        public enum Units
        {
            kgdm = 73, kgcm = 74, kgmm = 75, gJl = 76, gJdl = 77, gJcl = 78, gJml = 79,
            lbuft = 80, lbin = 81, lbyd = 82, stuft = 83, stin = 84, styd = 85, tnuft = 86, tnin = 87, tnyd = 88,
            lbPft = 247, kgPm = 248
        }

        /// <summary>The vapor compensation (OptVaporcomp).</summary>
        public enum VaporComp { off = 0, on = 1 }

        public bool InpFlowMeterVisible(DtmMethodArgument arg)
        {
            return this.IsPossibleInputForApplication(arg, InputTypes.flow);
        }

        public bool InpProcessSpeedVisible(DtmMethodArgument arg)
        {
            return this.IsPossibleInputForApplication(arg, InputTypes.processSpeed);
        }

        public bool InpTemperatureVisible(DtmMethodArgument arg)
        {
            return this.IsPossibleInputForApplication(arg, InputTypes.temperature);
        }

        public bool InpAnalogFlowMeterVisible(DtmMethodArgument arg)
        {
            return this.IsPossibleInputForApplication(arg, InputTypes.flow);
        }

        public bool InpAnalogProcessSpeedVisible(DtmMethodArgument arg)
        {
            return this.IsPossibleInputForApplication(arg, InputTypes.processSpeed);
        }

        public bool XRaySuppressionInfoVisible(DtmMethodArgument arg)
        {
            return this.IsPossibleInputForApplication(arg, InputTypes.xRaySuppression);
        }

        /// <summary>The weigh scale is adjusted in a mass flow unit (HART 70 to 75: g/s to kg/h).</summary>
        public bool WeighAdjustUnitMassFlow(DtmMethodArgument arg)
        {
            InstanceVariable unit = arg.Variables.GetVariable("WeighCalibrationUnit");
            return unit != null && unit.ValueInt >= 70 && unit.ValueInt <= 75;
        }

        /// <summary>The belt load unit that goes with a mass flow unit: kg/m for metric, lb/ft otherwise.</summary>
        public int MassLayerUnit(int massFlowUnit)
        {
            return massFlowUnit >= 70 && massFlowUnit <= 75 ? (int) Units.kgPm : (int) Units.lbPft;
        }

        /// <summary>
        /// Unit of the process value: the density unit for a density, the weigh scale's unit for a
        /// mass flow or weigh scale, percent (57) otherwise.
        /// </summary>
        public int GetProcessValueUnit(DtmMethodArgument arg)
        {
            InstanceVariable unit = null;
            switch ((Applications) arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case Applications.density:
                case Applications.densitySlave:
                    unit = arg.Variables.GetVariable("DensityUnitSel");
                    break;
                case Applications.massFlow:
                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    unit = arg.Variables.GetVariable("WeighCalibrationUnit");
                    break;
            }
            return unit == null ? 57 : unit.ValueInt;
        }

        /// <summary>The device types with the ST31 or fiber pictures form the soli and fiber class.</summary>
        public ProtracDeviceClass GetDeviceClass(string deviceTypeId)
        {
            string ext = GetStandardPicExtFromDevType(new ZalvarenSubDeviceId(deviceTypeId).DeviceTypeNo);
            return ext == "_ST31" || ext == "_Fiber" ? ProtracDeviceClass.soliAndFiber : ProtracDeviceClass.other;
        }

        /// <summary>Suffix of the device type's pictures (the level picture's); other types have none.</summary>
        public string GetStandardPicExtFromDevType(string deviceTypeNo)
        {
            switch (deviceTypeNo)
            {
                case "202": case "211": case "206": return "_ST31";
                case "203": case "210": return "_MT31";
                case "197": case "196": case "204": case "209": return "_MT32";
                case "200": case "223": case "201": case "222": return "_Fiber";
                default: return "";
            }
        }
    }
}

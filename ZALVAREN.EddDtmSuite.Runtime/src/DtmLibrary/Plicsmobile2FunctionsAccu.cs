using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class Plicsmobile2Functions
    {
        /// <summary>The device runs on a rechargeable battery (MaxBatteryCapacity above 0).</summary>
        public bool BatteryAvailable(DtmMethodArgument arg)
        {
            InstanceVariable capacity = arg.Variables.GetVariable("MaxBatteryCapacity");
            return capacity != null && capacity.ValueDbl > 0;
        }

        /// <summary>The battery status can be sent to the VIS portal.</summary>
        public bool AccuStateVis(DtmMethodArgument arg)
        {
            return this.BatteryAvailable(arg);
        }

        /// <summary>The first memory block already sending the battery status to VIS; 0 when none.</summary>
        public int AccuStateVisAvailable(DtmMethodArgument arg)
        {
            return this.FirstMemoryBlock(arg, true);
        }

        /// <summary>The first unused memory block that could send the battery status; 0 when none.</summary>
        public int AccuStateVisPossible(DtmMethodArgument arg)
        {
            return this.FirstMemoryBlock(arg, false);
        }

        /// <summary>
        /// Makes memory block mbNo a VIS block sending the battery status (file type 60).
        /// </summary>
        public void SetNewVisAccuMbBlock(DtmMethodArgument arg, int mbNo, bool modified)
        {
            new BlockBuilder(arg.Variables, arg.ParameterList).CreateBlock(mbNo, new BlockDefMBStatus(),
                modified ? InstanceVariables.InstanceDataStatusTypes.validModified : InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
            InstanceVariable fileType = arg.Variables.GetVariable("MbFileType", Kz_Mb, mbNo);
            if (fileType != null)
            {
                fileType.ValueInt = 60;
            }
            InstanceVariable scheme = arg.Variables.GetVariable("MbPowerScheme", Kz_Mb, mbNo);
            if (scheme != null)
            {
                scheme.ValueInt = (int) PowerSchemePr.Vis;
            }
        }

        /// <summary>The shortest recording interval (seconds) of memory block mbNo; at least 1.</summary>
        public int GetMinIntervallTime(DtmMethodArgument arg, int mbNo)
        {
            InstanceVariable interval = arg.Variables.GetVariable("MbInterval", Kz_Mb, mbNo);
            return interval == null ? 1 : System.Math.Max(1, interval.ValueInt);
        }

        private int FirstMemoryBlock(DtmMethodArgument arg, bool visAccu)
        {
            InstanceVariable max = arg.Variables.GetVariable("MaxMbCount");
            int count = max == null ? 0 : max.ValueInt;
            for (int blockNo = 1; blockNo <= count; blockNo++)
            {
                InstanceVariable type = arg.Variables.GetVariable("MbType", Kz_Mb, blockNo);
                InstanceVariable scheme = arg.Variables.GetVariable("MbPowerScheme", Kz_Mb, blockNo);
                InstanceVariable fileType = arg.Variables.GetVariable("MbFileType", Kz_Mb, blockNo);
                bool isVisAccu = scheme != null && scheme.ValueInt == (int) PowerSchemePr.Vis && fileType != null && (fileType.ValueInt == 60 || fileType.ValueInt == 61);
                if (visAccu ? isVisAccu : (type == null || type.ValueInt == 0))
                {
                    return blockNo;
                }
            }
            return 0;
        }
    }
}

using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods
    {
        /// <summary>The current output block is a tendency relay (AbType 13).</summary>
        public bool AbTendenceRelais(DtmMethodArgument arg)
        {
            InstanceVariable type = arg.Variables.GetVariable("AbType", Kz_Ab, arg.BlockNo);
            return type != null && type.ValueInt == 13;
        }

        /// <summary>The current sensor block does not compute a difference (FbType 7).</summary>
        public bool IsNotFbDifference(DtmMethodArgument arg)
        {
            InstanceVariable type = arg.Variables.GetVariable("FbType", Kz_Fb, arg.BlockNo);
            return type == null || type.ValueInt != (int) BlockDefFB.FbApplications.Difference;
        }

        /// <summary>The current sensor block measures a flow by differential pressure.</summary>
        public bool CheckIfDifDurchfluss(DtmMethodArgument arg)
        {
            InstanceVariable application = arg.Variables.GetVariable("FbApplicationType", Kz_Fb, arg.BlockNo);
            return application != null && application.ValueInt == (int) BlockDefFB.FbApplications.Flow;
        }

        /// <summary>
        /// A scaling value to check (ValueToCheck), minimum or maximum, holds at most five digits in
        /// the block's scaling format (FbScalingFormat decimal places), so it is checked again when
        /// the format changes.
        /// </summary>
        public bool FbScalingMaxValidation(DtmMethodArgument arg)
        {
            int format = arg.Variables.GetVariable("FbScalingFormat", Kz_Fb, arg.BlockNo).ValueInt;
            double value;
            try
            {
                value = DoubleParse(arg.ValueToCheck);
            }
            catch (System.FormatException)
            {
                return false;
            }
            return DocumentationUtil.FormattedValue(System.Math.Abs(value), format).Replace(".", "").Replace(",", "").Length <= 5;
        }
    }

    public partial class MetV2Functions
    {
        /// <summary>FbList: bit n - 1 set for each sensor block n that exists (hex, two bytes).</summary>
        public bool SetApplicationFbList(DtmMethodArgument arg)
        {
            ByteArray list = new ByteArray("0000");
            Group group = arg.Variables.Groups[Kz_Fb];
            if (group != null)
            {
                foreach (Block block in group.Blocks)
                {
                    int no;
                    if (int.TryParse(block.Name, out no) && no >= 1 && no <= 16)
                    {
                        list.SetBit(no - 1, true);
                    }
                }
            }
            InstanceVariable fbList = arg.Variables.GetVariable("FbList");
            if (fbList != null)
            {
                fbList.SetOfflineValue(list.StringValue);
            }
            return true;
        }

        /// <summary>MaxRelaisCount: the number of relay outputs (AbType 1, 8 or 13).</summary>
        public bool SetMaxRelaisCount(DtmMethodArgument arg)
        {
            return this.SetOutputCount(arg, "MaxRelaisCount", 1, 8, 13);
        }

        /// <summary>MaxCurrentCount: the number of current outputs (AbType 3 or 10).</summary>
        public bool SetMaxCurrentCount(DtmMethodArgument arg)
        {
            return this.SetOutputCount(arg, "MaxCurrentCount", 3, 10);
        }

        /// <summary>The display shows the first sensor block's value again (DisplayValueSel 0).</summary>
        public bool SetDefaultDisplayView(DtmMethodArgument arg)
        {
            InstanceVariable display = arg.Variables.GetVariable("DisplayValueSel");
            if (display != null)
            {
                display.SetOfflineValue(0);
            }
            return true;
        }

        private bool SetOutputCount(DtmMethodArgument arg, string name, params int[] types)
        {
            int count = 0;
            Group group = arg.Variables.Groups[Kz_Ab];
            if (group != null)
            {
                foreach (Block block in group.Blocks)
                {
                    InstanceVariable type = block.Variables.GetItemByID("AbType");
                    if (type != null && System.Array.IndexOf(types, type.ValueInt) >= 0)
                    {
                        count++;
                    }
                }
            }
            InstanceVariable target = arg.Variables.GetVariable(name);
            if (target != null)
            {
                target.SetOfflineValue(count);
            }
            return true;
        }
    }
}

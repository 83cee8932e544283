using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The functions of the first plicsmobile generation, as far as its messages need them.
    /// </summary>
    public class PlicsmobileFunctions : MetScanPrMethods
    {
    }

    public partial class MetScanPrMethods
    {
        /// <summary>The WHG approval rows are shown when the device type has the approval.</summary>
        public bool ApprovalWhgVisible(DtmMethodArgument arg)
        {
            return arg.Context.TypeData.ApprovalWhg;
        }

        /// <summary>The unit of the value a message block takes from its source function block: the scaled value's unit.</summary>
        public int GetUnitForInputValue(int sourceBlock, InstanceVariables variables)
        {
            InstanceVariable unit = variables.GetVariable("FbScalingUnitSel", VarCat.FB, sourceBlock);
            return unit == null ? 0 : unit.ValueInt;
        }

        /// <summary>
        /// The unit of the value a message block sends from function block fbNo: 0 the physical value,
        /// 1 and 2 percent (57), 3 the scaled value; 0 for any other selection.
        /// </summary>
        public int GetUnitForOutValue(int valueSel, int fbNo, InstanceVariables variables)
        {
            InstanceVariable unit = null;
            switch (valueSel)
            {
                case 0:
                    unit = variables.GetVariable("FbUnitSel", VarCat.FB, fbNo);
                    break;
                case 1:
                case 2:
                    return 57;
                case 3:
                    unit = variables.GetVariable("FbScalingUnitSel", VarCat.FB, fbNo);
                    break;
            }
            return unit == null ? 0 : unit.ValueInt;
        }
    }

    public partial class Plicsmobile2Functions
    {
        /// <summary>The name of the power scheme of the message block arg.BlockNo; "" when it has none.</summary>
        public string GetPowerSchemeText(DtmMethodArgument arg)
        {
            InstanceVariable scheme = arg.Variables.GetVariable("MbPowerScheme", Kz_Mb, arg.BlockNo);
            return scheme == null ? "" : ((PowerSchemePr)scheme.ValueInt).ToString();
        }
    }
}

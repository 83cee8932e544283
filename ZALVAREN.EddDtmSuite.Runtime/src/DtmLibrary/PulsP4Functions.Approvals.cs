using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions
    {
        /// <summary>True when the device has the overfill protection (WHG) approval (variable ApprovalWhg set).</summary>
        public bool IsWHG(DtmMethodArgument arg)
        {
            InstanceVariable whg = arg.Variables.GetVariable("ApprovalWhg");
            return whg != null ? whg.ValueInt != 0 : arg.Context.TypeData.ApprovalWhg;
        }
    }
}

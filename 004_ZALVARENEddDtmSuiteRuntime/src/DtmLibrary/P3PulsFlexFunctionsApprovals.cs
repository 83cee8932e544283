using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions
    {
        /// <summary>The device has no overfill protection (WHG) approval.</summary>
        public bool IsNotWHG(DtmMethodArgument arg)
        {
            InstanceVariable whg = arg.Variables.GetVariable("ApprovalWhg");
            return whg == null || whg.ValueInt != 1;
        }

        /// <summary>The device has neither a SIL nor a WHG approval.</summary>
        public bool IsNotSilOrWhg(DtmMethodArgument arg)
        {
            return this.IsNotSIL(arg) && this.IsNotWHG(arg);
        }

        /// <summary>The application may be changed: not fixed by a SIL approval (locked devices keep it).</summary>
        public bool ApplicationNotLocked(DtmMethodArgument arg)
        {
            return this.IsNotSIL(arg);
        }

        /// <summary>
        /// The volumes (percent of the table) at the lower fading-out height and at the top one,
        /// into LinAssistentFadeOutRangeV2 and LinAssistentFadeOutRangeV1.
        /// </summary>
        public void GetLinAssistentFadingOutVol(DtmMethodArgument arg, LinTabManager manager, float height)
        {
            double span = manager.Adj100Height - manager.Adj0Height;
            InstanceVariable lower = arg.Variables.GetVariable("LinAssistentFadeOutRangeV2");
            if (lower != null)
            {
                lower.ValueDbl = span <= 0 ? 0.0 : 100.0 * (height - manager.Adj0Height) / span;
            }
            InstanceVariable upper = arg.Variables.GetVariable("LinAssistentFadeOutRangeV1");
            if (upper != null)
            {
                upper.ValueDbl = 100.0;
            }
        }

        /// <summary>Writes the manager's adjustment back: the 0 % and 100 % levels as physical adjustment.</summary>
        public void SaveLinTabManager(DtmMethodArgument arg, LinTabManager manager)
        {
            InstanceVariable min = arg.Variables.GetVariable(this.GetParNameMinPhysicalValue());
            InstanceVariable max = arg.Variables.GetVariable(this.GetParNameMaxPhysicalValue());
            if (min != null)
            {
                min.SetOfflineValue((double) manager.Adj0Height);
            }
            if (max != null)
            {
                max.SetOfflineValue((double) manager.Adj100Height);
            }
        }
    }
}

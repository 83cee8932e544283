using System;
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

        /// <summary>
        /// The manager with the device's values, as P3BarFunctions.InitLinTabManager fills it: the
        /// adjustment normalised to 0 % and 100 % (distances, as the sensor measures them), the
        /// scaling, the socket and vessel height, and the lin table (LinTabX/LinTabY, percent of
        /// the vessel) up to its first point at 100 %.
        /// </summary>
        public override void InitLinTabManager(DtmMethodArgument arg, object ltmObject)
        {
            LinTabManager ltm = (LinTabManager)ltmObject;
            double dist0 = 0;
            double dist100 = 100;
            NormalizePhysAdjTo100Percent(
                arg.Variables.GetVariable(GetParNameMinPhysicalValue()).ValueDbl,
                arg.Variables.GetVariable(GetParNameMaxPhysicalValue()).ValueDbl,
                arg.Variables.GetVariable(GetParNameMinPercentValue()).ValueDbl,
                arg.Variables.GetVariable(GetParNameMaxPercentValue()).ValueDbl,
                ref dist0, ref dist100);
            ltm.AdjDist0 = (float)dist0;
            ltm.AdjDist100 = (float)dist100;

            ltm.ScalingUnit = arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = arg.Variables.GetVariable(GetParNameScalingFormat(arg)).ValueInt;
            ltm.Scale0 = (float)arg.Variables.GetVariable(GetParNameMinScale(arg)).ValueDbl;
            ltm.Scale100 = (float)arg.Variables.GetVariable(GetParNameMaxScale(arg)).ValueDbl;
            if (Single.IsNaN(ltm.Scale0)) ltm.Scale0 = 0;
            if (Single.IsNaN(ltm.Scale100)) ltm.Scale100 = 0;

            ltm.SocketH = (float)arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            ltm.VesselH = (float)arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

            InstanceVariableArray linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            for (int i = 0; i < linTabX.Variables.Count; i++)
            {
                float x = (float)linTabX.Variables[i].ValueDbl;
                ltm.InitPercentTablePoint(x, (float)linTabY.Variables[i].ValueDbl, i);
                if (x >= 100)
                {
                    break;
                }
            }
            ltm.CalculateToScaledTank();
        }

        /// <summary>
        /// Writes the manager's adjustment back as InitLinTabManager reads it: the distances of
        /// the 0 % and 100 % levels.
        /// </summary>
        public void SaveLinTabManager(DtmMethodArgument arg, LinTabManager manager)
        {
            arg.Variables.GetVariable(this.GetParNameMinPhysicalValue()).SetOfflineValue((double) manager.AdjDist0);
            arg.Variables.GetVariable(this.GetParNameMaxPhysicalValue()).SetOfflineValue((double) manager.AdjDist100);
            arg.Variables.GetVariable(this.GetParNameMinPercentValue()).SetOfflineValue(0.0);
            arg.Variables.GetVariable(this.GetParNameMaxPercentValue()).SetOfflineValue(100.0);
        }
    }
}

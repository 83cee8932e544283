using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// MET V2 members the device model (ZALVAREN.EddDtmSuite) calls.
    /// </summary>
    public partial class MetV2Functions
    {
        /// <summary>
        /// The scaling unit group follows the scaling unit selection read from the device.
        /// </summary>
        public virtual void SetScalingUnitGroupSelMET(DtmMethodArgument arg)
        {
            PostEditScalingUnitGroup(arg);
        }

        /// <summary>
        /// NAMUR state (0 ok, 1 function check, 2 maintenance, 3 out of specification, 4 failure)
        /// of a device state code: 0 ok, 27 out of specification, 28 function check, 29
        /// maintenance, any other failure.
        /// </summary>
        public virtual int GetNamurStatusFromState(DtmMethodArgument arg, string state)
        {
            switch (DtmMethodsBase.IntParse(state))
            {
                case 0: return 0;
                case 28: return 1;
                case 29: return 2;
                case 27: return 3;
                default: return 4;
            }
        }

        public virtual string GetNamurStateAscii(string namurState)
        {
            switch (DtmMethodsBase.IntParse(namurState))
            {
                case 0: return "OK";
                case 1: return "C";
                case 2: return "M";
                case 3: return "S";
                default: return "F";
            }
        }

        /// <summary>
        /// After a configuration reset of a MET 8xx the changed parameters are marked for download.
        /// </summary>
        public virtual void PostEditConfigurationMet8xx(DtmMethodArgument arg)
        {
            foreach (InstanceVariable variable in arg.Variables.Variables)
            {
                if (variable.Status == InstanceVariables.InstanceDataStatusTypes.Modified)
                    variable.SetOfflineChanged();
            }
        }

        /// <summary>
        /// The trend can be stopped by a break condition when the description has the parameter.
        /// </summary>
        public virtual bool TrendStopConditionBreakAvailable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("TrendStopConditionBreak") != null;
        }

        /// <summary>
        /// The sensor state of a measurement loop is shown for a loop that has a sensor.
        /// </summary>
        public virtual bool FbMwSensorStateVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("EbMwStatistics", "EB", arg.BlockNo) != null || arg.Variables.GetVariable("EbMwStatistics") != null;
        }
    }
}

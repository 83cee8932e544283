using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// PLICSMOBILE 2 members the device model (ZALVAREN.EddDtmSuite) calls.
    /// </summary>
    public partial class Plicsmobile2Functions
    {
        private static bool IsSet(DtmMethodArgument arg, string name)
        {
            InstanceVariable variable = arg.Variables.GetVariable(name);
            return variable != null && variable.ValueInt != 0;
        }

        /// <summary>The mobile radio pages are shown when the device has a radio module.</summary>
        public bool MobileRadioVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("MobileRadioFrequencyBand") != null;
        }

        public bool NoSimCardAvailable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SimCardAvailable") != null && !IsSet(arg, "SimCardAvailable");
        }

        public bool NoSimCardPinActivated(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SimCardPinActivated") != null && !IsSet(arg, "SimCardPinActivated");
        }

        /// <summary>
        /// The unit classification of a CB block's value follows its value selection (0: the
        /// sensor value without unit); the status is that of the selection.
        /// </summary>
        public void CbValueSelUnitAndStatus(DtmMethodArgument arg, int blockNo, int valueSelection, out int unitClassification, out InstanceVariables.InstanceDataStatusTypes status)
        {
            InstanceVariable selection = arg.Variables.GetVariable("CbValueSel", "CB", blockNo);
            unitClassification = valueSelection;
            status = selection?.Status ?? InstanceVariables.InstanceDataStatusTypes.InvalidData;
        }

        /// <summary>
        /// The message list entries are read with the blocks; nothing is left to derive.
        /// </summary>
        public void GetMessageListInfos(DtmMethodArgument arg)
        {
        }

        /// <summary>
        /// The APN of the PPP modem is kept as read; editing it stays with the description.
        /// </summary>
        public void GetPppModemApnPostUpload(DtmMethodArgument arg)
        {
        }

        /// <summary>
        /// A sensor address of a measurement loop outside 0..15 is set back to 0.
        /// </summary>
        public void PreEditFbSensorAddess(DtmMethodArgument arg)
        {
            InstanceVariable address = arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo);
            if (address != null && (address.ValueInt < 0 || address.ValueInt > 15))
                address.ValueInt = 0;
        }

        public void PreEditFbValueSelCheck_SensorValue(DtmMethodArgument arg) { CheckValueSel(arg, "FbValueSelSensorValue"); }
        public void PreEditFbValueSelCheck_Pv(DtmMethodArgument arg) { CheckValueSel(arg, "FbValueSelPv"); }
        public void PreEditFbValueSelCheck_Sv(DtmMethodArgument arg) { CheckValueSel(arg, "FbValueSelSv"); }
        public void PreEditFbValueSelCheck_Tv(DtmMethodArgument arg) { CheckValueSel(arg, "FbValueSelTv"); }
        public void PreEditFbValueSelCheck_Qv(DtmMethodArgument arg) { CheckValueSel(arg, "FbValueSelQv"); }

        /// <summary>
        /// A value selection below 0 is not valid and is set back to 0.
        /// </summary>
        private static void CheckValueSel(DtmMethodArgument arg, string name)
        {
            InstanceVariable selection = arg.Variables.GetVariable(name, "FB", arg.BlockNo);
            if (selection != null && selection.ValueInt < 0)
                selection.ValueInt = 0;
        }
    }
}

using System.Linq;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Functions of the fourth PULS generation: the setup and proof test assistants keep their
    /// work in progress in the device, as "id=value" lines of their variables.
    /// </summary>
    public partial class PulsP4Functions : P3PulsFlexFunctions
    {
        private const string SetupAssistPrefix = "SetupAssist_";

        public string GetSetupAssistSwitchPointCurveNo(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SetupAssist_SwitchPointCurveNo")?.ValueInt.ToString() ?? "0";
        }

        public string GetSetupAssistRangeValueCurveNo(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SetupAssist_RangeValueCurveNo")?.ValueInt.ToString() ?? "0";
        }

        /// <summary>
        /// The SIL function check curve is there when the description has its parameter.
        /// </summary>
        public bool SilFunctionCheckCurveSupported(DtmMethodArgument arg)
        {
            return IsPuls4x(arg.Context?.DeviceTypeId) && arg.Variables.GetVariable("SilFunctionTestCurve") != null;
        }

        /// <summary>
        /// The setup assistant's variables as the block written to the device.
        /// </summary>
        public byte[] SetupAssistWriteWorkInProgressData(DtmMethodArgument arg)
        {
            string text = string.Join("\n", arg.Variables.Variables.Cast<InstanceVariable>()
                .Where(v => v.ID.StartsWith(SetupAssistPrefix))
                .Select(v => v.ID + "=" + v.ValueStr));
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Puts the values of a block read from the device (hex) back into the assistant's variables.
        /// </summary>
        public void SetupAssistReadWorkInProgressData(DtmMethodArgument arg, string hexData)
        {
            string text = Encoding.UTF8.GetString(ByteArray.HexToBytes(hexData)).TrimEnd('\0');
            foreach (string line in text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator <= 0)
                    continue;
                arg.Variables.GetVariable(line.Substring(0, separator))?.SetOnlineValue(line.Substring(separator + 1));
            }
        }

        /// <summary>
        /// The empty block that clears the proof test assistant's work in progress.
        /// </summary>
        public byte[] ProofAssistDeleteWorkInProgressData()
        {
            return new byte[0];
        }
    }

    /// <summary>
    /// Functions of the FMCW radar devices.
    /// </summary>
    public partial class P3FmcwFunctions : P3PulsFlexFunctions
    {
    }
}

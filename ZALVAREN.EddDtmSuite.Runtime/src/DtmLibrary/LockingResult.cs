using System.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The result of locking a SIL device: its serial number, and the SIL and non-SIL parameters
    /// verified, kept as text for the documentation.
    /// </summary>
    public class LockingResult
    {
        public string DeviceSnr { get; set; }
        public bool Success { get; set; }
        public string[] NoneSilName { get; set; } = new string[0];
        public string[] NoneSilValue { get; set; } = new string[0];
        public string[] VerifyName { get; set; } = new string[0];
        public string[] VerifyValue { get; set; } = new string[0];

        /// <summary>
        /// "serial;success" then one "name=value" line per SIL and then per non-SIL parameter.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.Append(DeviceSnr).Append(';').Append(Success ? "1" : "0");
            for (int i = 0; i < VerifyName.Length; i++)
                text.Append('\n').Append("SIL:").Append(VerifyName[i]).Append('=').Append(VerifyValue[i]);
            for (int i = 0; i < NoneSilName.Length; i++)
                text.Append('\n').Append(NoneSilName[i]).Append('=').Append(NoneSilValue[i]);
            return text.ToString();
        }
    }
}

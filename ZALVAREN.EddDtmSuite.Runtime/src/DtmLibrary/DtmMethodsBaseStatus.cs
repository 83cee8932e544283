using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class DtmMethodsBase
    {
        /// <summary>
        /// Quality of a fieldbus output status byte (variable Variable): its top two bits give bad,
        /// uncertain or good. "" when the variable is missing.
        /// </summary>
        public string GetFbOutState(DtmMethodArgument arg, string Variable)
        {
            InstanceVariable status = arg.Variables.GetVariable(Variable);
            if (status == null)
            {
                return "";
            }
            switch ((status.ValueInt >> 6) & 3)
            {
                case 0:
                    return "Bad";
                case 1:
                    return "Uncertain";
                default:
                    return "Good";
            }
        }

        /// <summary>
        /// The NAMUR NE 107 category of a status number: 0 ok, 1 function check, 2 maintenance
        /// required, 3 out of specification, 4 failure; "" for any other number.
        /// </summary>
        public virtual string NamurStatusText(DtmMethodArgument arg, string statusNo)
        {
            switch (statusNo)
            {
                case "0": return "OK";
                case "1": return "Function check";
                case "2": return "Maintenance required";
                case "3": return "Out of specification";
                case "4": return "Failure";
                default: return "";
            }
        }

        /// <summary>True when the device has the SIL approval.</summary>
        public bool CheckSil(DtmMethodArgument arg)
        {
            return this.IsSIL(arg);
        }

        /// <summary>
        /// The lock state of a P3 device from its lock value (0 parameterization, 1 locked or SIL
        /// verification, 2 and more SIL safe operation) and its SIL approval (1).
        /// </summary>
        public DtmContext.DeviceLockStates MappingDeviceLockStatesToP3(int lockValue, int approvalSil)
        {
            if (approvalSil != 1)
            {
                return lockValue == 0 ? DtmContext.DeviceLockStates.parameterizationNotSIL : DtmContext.DeviceLockStates.lockedNotSIL;
            }
            switch (lockValue)
            {
                case 0: return DtmContext.DeviceLockStates.parameterizationSIL;
                case 1: return DtmContext.DeviceLockStates.verifySIL;
                default: return DtmContext.DeviceLockStates.safeOperatingModeSIL;
            }
        }

        /// <summary>Quality text of a PA/FF status byte given as a value (Bad, Uncertain, Good).</summary>
        public string PaOutStatusQualityText(DtmMethodArgument arg, string statusValue)
        {
            switch ((StatusByte(statusValue) >> 6) & 3)
            {
                case 0: return "Bad";
                case 1: return "Uncertain";
                default: return "Good";
            }
        }

        /// <summary>The substatus (bits 2 to 5) of a PA/FF status byte given as a value.</summary>
        public string PaOutStatusSubstatusText(DtmMethodArgument arg, string statusValue)
        {
            return ((StatusByte(statusValue) >> 2) & 0xF).ToString();
        }

        /// <summary>
        /// The measured value status (flags: 1 invalid, 2 upper bounded, 4 lower bounded, 16 error,
        /// 32 fixed) of a PA/FF status byte: bad is an error, uncertain invalid, and the limit bits
        /// give the bound or a fixed value.
        /// </summary>
        public string PaOutStatusToVvoStatus(string statusValue)
        {
            int status = StatusByte(statusValue);
            int result = 0;
            switch ((status >> 6) & 3)
            {
                case 0: result |= 16; break;
                case 1: result |= 1; break;
            }
            switch (status & 3)
            {
                case 1: result |= 4; break;
                case 2: result |= 2; break;
                case 3: result |= 32; break;
            }
            return result.ToString();
        }

        /// <summary>A copy of the device data to be saved as a backup.</summary>
        public static InstanceVariables CreateBackupParameterset(InstanceVariables devData, DtmMethodArgument arg)
        {
            return InstanceVariables.DeSerialize(devData.Serialize());
        }

        private static int StatusByte(string statusValue)
        {
            int value;
            return int.TryParse((statusValue ?? "").Trim(), out value) ? value & 0xFF : 0;
        }

        /// <summary>The substatus (bits 2 to 5) of a fieldbus output status byte, as a number.</summary>
        public string GetFbOutSubState(DtmMethodArgument arg, string Variable)
        {
            InstanceVariable status = arg.Variables.GetVariable(Variable);
            return status == null ? "" : ((status.ValueInt >> 2) & 0xF).ToString();
        }
    }
}

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The one data set of the lock-and-verify steps that the device model (ZALVAREN.EddDtmSuite) hands between
    /// them, and whether the PIN given is the emergency code.
    /// </summary>
    public partial class SilLockAndVerifyData
    {
        private static SilLockAndVerifyData instance;

        public static SilLockAndVerifyData GetInstance()
        {
            return instance ?? (instance = new SilLockAndVerifyData());
        }

        public bool IsEmergencyCode { get; set; }
    }
}

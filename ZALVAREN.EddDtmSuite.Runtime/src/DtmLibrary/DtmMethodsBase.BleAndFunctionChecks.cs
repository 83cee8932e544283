namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Device function members the device model (ZALVAREN.EddDtmSuite) calls.
    /// </summary>
    public partial class DtmMethodsBase
    {
        /// <summary>
        /// Devices that carry their Bluetooth module inside (no PLICSCOM): the lock/unlock V2
        /// products, PULS Air and PULS 42.
        /// </summary>
        public static bool IsDeviceWithIntegratedBle(DtmMethodArgument arg)
        {
            string id = arg?.Context?.DeviceTypeId;
            return P3Functions.IsLockUnlockV2(id) || P3Functions.IsAura(id) || P3Functions.IsPuls42(id);
        }

        /// <summary>
        /// True when these functions have a public method of the given name.
        /// </summary>
        public bool IsFunctionAvailable(string functionName)
        {
            return !string.IsNullOrEmpty(functionName) && GetType().GetMethod(functionName) != null;
        }
    }
}

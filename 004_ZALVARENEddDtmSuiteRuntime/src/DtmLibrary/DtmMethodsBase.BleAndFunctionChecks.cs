using System;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Device function members the device model (010) calls.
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

    public partial class ProTracFunctions
    {
        /// <summary>
        /// A peak time of the device (seconds since 1970) as sortable date text; the text itself
        /// when it is no number.
        /// </summary>
        public string PeakValTimeStr(string value)
        {
            if (!double.TryParse((value ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                return value;
            return new DateTime(1970, 1, 1).AddSeconds(seconds).ToString("s", CultureInfo.InvariantCulture);
        }
    }

    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Days, hours, minutes and seconds of an operating time, e.g. "3 d 04:05:06".
        /// </summary>
        public static string FormatTimeSpan(this TimeSpan span, TextProvider textProvider)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} d {1:00}:{2:00}:{3:00}", (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds);
        }
    }
}

using System.Runtime.InteropServices.ComTypes;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Signal strength buckets ordered from none to best, so a higher value means a stronger
    /// signal.
    /// </summary>
    public enum RssiCategory
    {

        /// <summary>
        /// There is no RSSI category for the value.
        /// </summary>
        None = 0,

        /// <summary>
        /// The value is RSSI is weak.
        /// </summary>
        Weak,

        /// <summary>
        /// The value is RSSI is middle.
        /// </summary>
        Middle,

        /// <summary>
        /// The value is RSSI is good.
        /// </summary>
        Good,

        /// <summary>
        /// The value is RSSI is the best.
        /// </summary>
        Best
    }
}

using System;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class OsSpecificMethods
    {
        /// <summary>
        /// Gives days since the base date as a double; 36 hours after the base gives 1.5. The long
        /// cast drops fractions below one millisecond.
        /// </summary>
        public static double ToOADate(DateTime t)
        {
            // Result of this method will be returned in milliseconds
            long ms = (long)t.Subtract(new DateTime(1899, 12, 30, 0, 0, 0)).TotalMilliseconds;
            // Converting now from milli to day
            return ms / (1000.0 * 60 * 60 * 24);
        }

        /// <summary>
        /// The inverse: 1.5 gives the base plus 36 hours. The result is truncated to whole
        /// milliseconds.
        /// </summary>
        public static DateTime FromOADate(double t)
        {
            // Converting to milliseconds first, then calculating back relative to 1899/12/30 00:00
            double ms = t * 1000.0 * 60 * 60 * 24;
            DateTime r = new DateTime(1899, 12, 30, 0, 0, 0);

            return r.AddMilliseconds((long)ms);
        }

        /// <summary>
        /// Convert to String in short format (e.g. "6/10/2012")
        /// </summary>
        public static string ToShortDateString(DateTime t)
        {
            // "d" and "t" follow the current culture's short patterns.
            return t.ToString("d");
        }

        /// <summary>
        /// Convert to String in short format (e.g. "11:52")
        /// </summary>
        public static string ToShortTimeString(DateTime t)
        {
            return t.ToString("t");
        }
    }
}

using System;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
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

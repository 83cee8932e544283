using System;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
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
}

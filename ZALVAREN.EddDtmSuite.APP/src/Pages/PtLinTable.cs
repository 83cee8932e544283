using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The points of a ProTrac lin table, one row per point: active sign, count rate, process
    /// value, the temperature (density tables) and the date.
    /// </summary>
    class PtLinTable : List<PtLinTableItem>, IGridTableDataServer
    {
        public bool WithTemperature { get; set; }

        public string[] GetDataRow(int rowNo)
        {
            if (rowNo < 0 || rowNo >= Count)
                return null;
            var item = this[rowNo];
            var row = new List<string> { item.IsActive ? GridTable.IsActiveSign : "", item.PulseRate.ToString("0", CultureInfo.CurrentCulture), item.ProcessValue.ToString("0.00", CultureInfo.CurrentCulture) };
            if (WithTemperature)
                row.Add(item.Temperature.ToString("0.0", CultureInfo.CurrentCulture));
            row.Add(item.Date == default ? "" : item.Date.ToString("g", CultureInfo.CurrentCulture));
            return row.ToArray();
        }

        /// <summary>
        /// The date of a point as the device keeps it, six bytes: the year since 2000, month, day,
        /// hour, minute and second; a slot without a date holds zeros.
        /// </summary>
        internal static DateTime ToDate(byte[] b)
        {
            return b.Length >= 6 && b[1] >= 1 && b[1] <= 12 && b[2] >= 1 && b[2] <= DateTime.DaysInMonth(2000 + b[0], b[1]) && b[3] < 24 && b[4] < 60 && b[5] < 60
                ? new DateTime(2000 + b[0], b[1], b[2], b[3], b[4], b[5]) : default;
        }

        internal static byte[] ToBytes(DateTime date)
        {
            return new[] { (byte)(date.Year - 2000), (byte)date.Month, (byte)date.Day, (byte)date.Hour, (byte)date.Minute, (byte)date.Second };
        }
    }
}

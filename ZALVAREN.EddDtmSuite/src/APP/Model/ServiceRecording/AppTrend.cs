/*
 * Writes a trend recording to a semicolon-separated text file. CreateFileHeader overwrites the
 * file with three header lines (device info, value names, units), and AddNewData then appends only
 * the rows added since its last call. CloseFile flushes any remaining rows, and NewFile starts
 * fresh data with a zero count.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording
{
    /// <summary>
    /// The trend file of a service recording: a text file with a header of the columns, and one
    /// line per recorded row, separated by semicolons.
    /// </summary>
    public class AppTrend : TrendFileBase
    {
        private DtmTrendData _data = new DtmTrendData();
        private int _rowsWritten;

        /// <summary>
        /// Null path or file name counts as empty, so Path.Combine gets no null.
        /// </summary>
        private string FullName => Path.Combine(Filepath ?? "", Filename ?? "");

        public override bool GetValue(out TrendData trendData)
        {
            // The recorder fills this same object, and AddNewData later reads its rows.
            trendData = _data;
            return _data != null;
        }

        public override void NewFile()
        {
            _data = new DtmTrendData();
            _rowsWritten = 0;
        }

        public override void CloseFile()
        {
            AddNewData();
        }

        public void CreateFileHeader()
        {
            var s = _data.trendSensorInfo;
            File.WriteAllLines(FullName, new[]
            {
                string.Join(";", _data.deviceTrendInfo.DtmVersion, s.DeviceName, s.DeviceTypeNo, s.SerialNumber, s.SerialNumberAscii, s.Tag, s.UnitTableSelection),
                "Time;" + string.Join(";", _data.alValueName.Cast<object>()),
                ";" + string.Join(";", _data.alValueUnits.Cast<object>())
            });
            // The header replaces the file, so none of its rows are written yet.
            _rowsWritten = 0;
        }

        /// <summary>
        /// Appends the rows recorded since the last call.
        /// </summary>
        public void AddNewData()
        {
            // With 5 rows and 5 written there is nothing to append.
            if (_data == null || string.IsNullOrEmpty(Filename) || _rowsWritten >= _data.Rows.Count)
                return;
            var lines = _data.Rows.Skip(_rowsWritten).Select(r =>
                r.Time.ToString("s", CultureInfo.InvariantCulture) + ";" +
                string.Join(";", r.Values.Select(v => v.ToString(CultureInfo.InvariantCulture))) + ";" +
                r.DeviceState + ";" + r.NamurState + ";" + r.DetailedState).ToList();
            File.AppendAllLines(FullName, lines);
            // With 3 written and 7 rows, rows 4 to 7 are appended and the count becomes 7.
            _rowsWritten = _data.Rows.Count;
        }
    }
}

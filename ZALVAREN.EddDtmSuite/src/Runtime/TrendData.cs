/*
 * Holds a device trend as columns described by parallel ArrayLists plus rows appended one at a
 * time. The count of alName fixes the number of columns, and AddData rejects any row whose value
 * count differs from it. addLastValueToMinMaxValue widens the column limits in alMinValue and
 * alMaxValue to the newest row only, so calling it after each AddData keeps the limits spanning
 * every row.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// The values of a trend: one row per recording time.
    /// </summary>
    public abstract class TrendData
    {
        public abstract int GetLength();
    }

    /// <summary>
    /// A device trend: the columns (names, units, limits, formats), the menu rows that group them,
    /// and the rows recorded so far.
    /// </summary>
    public class DtmTrendData : TrendData
    {
        public class DeviceTrendInfo
        {
            public string DtmVersion { get; set; }
        }

        public class TrendSensorInfo
        {
            public string DeviceName { get; set; }
            public string DeviceTypeNo { get; set; }
            public string SerialNumber { get; set; }
            public string SerialNumberAscii { get; set; }
            public string Tag { get; set; }
            public string UnitTableSelection { get; set; }
        }

        public class ColumnEntries
        {
            public ArrayList alId = new ArrayList();
            public ArrayList alTypeId = new ArrayList();
            public ArrayList alTypeIdNr = new ArrayList();
            public ArrayList alColType = new ArrayList();
            public ArrayList alBlockNr = new ArrayList();
            public ArrayList alFbNr = new ArrayList();
            public ArrayList alMmessGr = new ArrayList();
            public ArrayList alVisibleUnit = new ArrayList();
            public ArrayList alStorageUnit = new ArrayList();
            public ArrayList alUnitString = new ArrayList();
            public ArrayList alFormatDzp = new ArrayList();
            public ArrayList alScaleMin = new ArrayList();
            public ArrayList alScaleMax = new ArrayList();
        }

        public class MenuEntries
        {
            public ArrayList alIsParent = new ArrayList();
            public ArrayList alParentPosition = new ArrayList();
            public ArrayList alValueId = new ArrayList();
            public ArrayList alStatusId = new ArrayList();
            public ArrayList alText = new ArrayList();
            public ArrayList alTextId = new ArrayList();
            public ArrayList alMstNr = new ArrayList();
            public ArrayList alTypeNr = new ArrayList();
            public ArrayList alIndexOfCol = new ArrayList();
            public ArrayList alUserVisibility = new ArrayList();
        }

        /// <summary>
        /// One recorded row.
        /// </summary>
        public class Row
        {
            public DateTime Time;
            /// <summary>
            /// AddData enforces one value per entry of alName, but it does not check the length of
            /// Quality against it.
            /// </summary>
            public double[] Values;
            public int[] Quality;
            public string DeviceState;
            public string NamurState;
            public string DetailedState;
        }

        public DeviceTrendInfo deviceTrendInfo = new DeviceTrendInfo();
        public TrendSensorInfo trendSensorInfo = new TrendSensorInfo();
        public ColumnEntries ColEntry = new ColumnEntries();
        public MenuEntries MenuEntry = new MenuEntries();

        /// <summary>
        /// Its count is the number of values AddData demands for every row.
        /// </summary>
        public ArrayList alName = new ArrayList();
        public ArrayList alValueName = new ArrayList();
        public ArrayList alValueNameNr = new ArrayList();
        public ArrayList alParentName = new ArrayList();
        public ArrayList alParentNameNr = new ArrayList();
        public ArrayList alValueUnits = new ArrayList();
        public ArrayList alValueUnitStrings = new ArrayList();
        public ArrayList alMinValue = new ArrayList();
        public ArrayList alMaxValue = new ArrayList();
        public ArrayList alFormat = new ArrayList();
        public ArrayList alUserVisibility = new ArrayList();

        /// <summary>
        /// The list reference cannot be replaced, but rows can still be added or removed through
        /// it, and GetLength follows its count.
        /// </summary>
        public readonly List<Row> Rows = new List<Row>();

        public override int GetLength()
        {
            return Rows.Count;
        }

        public void AddData(DateTime time, double[] values, int[] quality, string deviceState, string namurState, string detailedState)
        {
            // For example, with three names in alName a two-value array throws here and no row is
            // added. A null array fails on Length before this check.
            if (values.Length != alName.Count)
                throw new ArgumentException("One value per column is needed.", nameof(values));
            // The row keeps the caller's arrays themselves, so changing them afterwards changes
            // the stored row.
            Rows.Add(new Row { Time = time, Values = values, Quality = quality, DeviceState = deviceState, NamurState = namurState, DetailedState = detailedState });
        }

        /// <summary>
        /// Widens the column limits so that they hold the last row's values.
        /// </summary>
        public void addLastValueToMinMaxValue()
        {
            // With no rows there is no last row to index.
            if (Rows.Count == 0)
                return;
            double[] last = Rows[Rows.Count - 1].Values;
            // The loop stops at the shortest of the row and the two limit lists, so columns beyond
            // a shorter limit list are left as they are instead of throwing.
            for (int i = 0; i < last.Length && i < alMinValue.Count && i < alMaxValue.Count; i++)
            {
                // Example: with limits 0 and 10 and a last value of -2, the minimum becomes -2 and
                // the maximum stays 10.
                if (last[i] < Convert.ToDouble(alMinValue[i])) alMinValue[i] = last[i];
                if (last[i] > Convert.ToDouble(alMaxValue[i])) alMaxValue[i] = last[i];
            }
        }
    }
}

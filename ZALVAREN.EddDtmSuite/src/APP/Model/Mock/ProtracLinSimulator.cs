/*
 * Simulates a device's calibration tables and a timed data collection, answering read and write
 * requests on VvoDataItem objects by their Id. The constructor picks a fixed point table from the
 * application type stored in the device model. Read serves point counts, per-index values, active
 * flags and packed timestamps from that table. Write only starts or stops the data collection.
 * Collection progress lives in the fields and is advanced only when read: each DataCollect read
 * calls CalcDataCollect, which derives remaining seconds, count rate and accuracy from the end
 * time that Write set. CreateDemoData is separate and static, and fills an InstanceVariables set
 * directly with level and density points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    internal class ProtracLinSimulator
    {
        /// <summary>
        /// Ids this simulator answers; each one has a case in Read, and Write refuses the four
        /// result ids of the data collection.
        /// </summary>
        public static string[] ParamList = new string[] {
            "DensityCalibrationPoints",
            "DensityCalibrationPointX",
            "DensityCalibrationPointY",
            "DensityCalibrationProcessTemp",
            "DensityCalibrationPointActive",
            "DensityCalibrationPointDate",
            "LevelCalibrationPointDate",
            "LevelCalibrationPoints",
            "LevelCalibrationPointX",
            "LevelCalibrationPointY",
            "LevelCalibrationPointActive",
            "DataCollectNotAvailable",
            "DataCollectStart",
            "DataCollectStatus",
            "DataCollectCountRate",
            "DataCollectAccuracy",
            "DataCollectNumberOfSecondsRemaining",
            "WeighCalibrationPoints",
            "WeighCalibrationPointDate",
            "WeighCalibrationPointActive",
            "WeighCalibrationPointFlow",
            "WeighCalibrationPointCountRate",
            "WeighCalibrationPointPeriod",
            "WeighCalibrationPointMass",
            "WeighCalibrationPointSpeed"
        };

        /// <summary>
        /// Built once in the constructor; its Count is what every ...CalibrationPoints id reports,
        /// and item.ItemNo indexes into it.
        /// </summary>
        List<SimuPtLinTableItem> list;
        Applications currentApplication;
        /// <summary>
        /// Collection progress, recomputed by CalcDataCollect on each DataCollect read;
        /// dataCollectCrFinal is the count rate reached at the end and dataCollectDuration the run
        /// length in seconds.
        /// </summary>
        float dataCollectCr = 0f;
        float dataCollectCrFinal = 1676f;
        float dataCollectAccuracy = 0f;
        /// <summary>
        /// 0 initially or after a stop write, 1 after a start write, 2 once the end time has
        /// passed.
        /// </summary>
        int dataCollectState = 0;
        double dataCollectSeconds = 0;
        double dataCollectDuration = 20;
        /// <summary>
        /// Starts at construction time, so a DataCollect read before any start already finds the
        /// time elapsed and reports state 2 with the final values.
        /// </summary>
        DateTime dataCollectEndTime = DateTime.UtcNow;

        public ProtracLinSimulator()
        {
            // Level is the fallback when the device model has no ApplicationTypeSel variable.
            currentApplication = Applications.level;

            var appTypeSel = DeviceDataModel.DeviceModel.DevData.GetVariable("ApplicationTypeSel");
            if (appTypeSel != null)
            {
                // The integer is cast straight to Applications; a value that is neither level nor
                // weighScale, even one outside the enum, takes the final else branch below.
                currentApplication = (Applications)appTypeSel.ValueInt;
            }
            list = new List<SimuPtLinTableItem>();

            // Level gets five points, the fourth inactive, with PulseRate rising as ProcessValue
            // falls.
            if (currentApplication == Applications.level)
            {
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 12, 55, 11), IsActive = true, ProcessValue = 10, PulseRate = 1000 });
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 15, 00), IsActive = true, ProcessValue = 6.56f, PulseRate = 1603 });
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 25, 00), IsActive = true, ProcessValue = 1.28f, PulseRate = 4860 });
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 35, 00), IsActive = false, ProcessValue = 1.1f, PulseRate = 7860 });
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 51, 00), IsActive = true, ProcessValue = 0, PulseRate = 10200 });
            }
            else if (currentApplication == Applications.weighScale)
            {
                // Weigh scale gets two points that also carry mass and period, served through the
                // Weigh... ids.
                list.Add(new SimuPtLinTableItem() {
                    Date = new DateTime(2016, 2, 12, 12, 55, 11), 
                    IsActive = true, 
                    ProcessValue = 1.270588f, 
                    PulseRate = 2000,
                    WeighCalibrationPointMass = 12,
                    WeighCalibrationPointPeriod = 34,
                });
                list.Add(new SimuPtLinTableItem() {  Date = new DateTime(2016, 2, 12, 13, 15, 00),
                    IsActive = true, 
                    ProcessValue = 0.74f, 
                    PulseRate = 4000,
                    WeighCalibrationPointMass = 7,
                    WeighCalibrationPointPeriod = 34,
                });
            }
            else
            {
                // Every other application, density included, gets three points with a process
                // temperature.
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 11, 12, 55, 11), IsActive = true, ProcessValue = 1.1f, PulseRate = 3412, Temperature = 20 });
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 12, 55, 11), IsActive = true, ProcessValue = 1, PulseRate = 5470, Temperature = 22 });
                list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 15, 21), IsActive = true, ProcessValue = 0.91f, PulseRate = 11605, Temperature = 21 });
            }
        }

        /// <summary>
        /// Stores nothing for calibration ids; only DataCollectStart changes state. Status is reset
        /// to 0 first, so an id not listed simply succeeds.
        /// </summary>
        internal void Write(VvoDataItem item)
        {
            item.VvoStatus = 0;
            switch (item.Id)
            {
                case "DataCollectStart":
                    // A start while already running keeps the existing end time, so repeated
                    // starts do not extend the run; from state 0 or 2 a new run of
                    // dataCollectDuration seconds begins.
                    if (((VvoDataItemInt)item).Value == 1 && dataCollectState != 1)
                    {
                        dataCollectState = 1;
                        dataCollectEndTime = DateTime.UtcNow.AddSeconds(dataCollectDuration);
                    }
                    // Writing 0 stops the run, but a later read still moves state to 2 through
                    // CalcDataCollect once the old end time is past.
                    if (((VvoDataItemInt)item).Value == 0)
                    {
                        dataCollectState = 0;
                    }
                    break;
                case "DataCollectStatus":
                case "DataCollectCountRate":
                case "DataCollectAccuracy":
                case "DataCollectNumberOfSecondsRemaining":
                    // These ids are results of the collection and are answered with status 144
                    // instead of being written.
                    item.VvoStatus = 144;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Answers one item by Id, casting it to the item type each id expects (int, float or byte
        /// array); status stays 0 unless the index is out of range.
        /// </summary>
        internal void Read(VvoDataItem item)
        {
            item.VvoStatus = 0;
            switch (item.Id)
            {
                // All three count ids return the same table size whatever the id's prefix: 5 for
                // level, 2 for weigh scale, 3 otherwise.
                case "DensityCalibrationPoints":
                case "LevelCalibrationPoints":
                case "WeighCalibrationPoints":
                    ((VvoDataItemInt)item).Value = list.Count;
                    break;
                case "DensityCalibrationPointX":
                case "LevelCalibrationPointX":
                case "DensityCalibrationPointY":
                case "LevelCalibrationPointY":
                case "DensityCalibrationProcessTemp":
                case "WeighCalibrationPointFlow":
                case "WeighCalibrationPointCountRate":
                case "WeighCalibrationPointPeriod":
                case "WeighCalibrationPointMass":
                case "WeighCalibrationPointSpeed":
                    // Indexes up to 31 are accepted; 32 and above get status 132 and leave Value
                    // untouched. An index inside that range but past the table reads as 0.
                    if (item.ItemNo < 32)
                    {
                        float e = 0;
                        if (item.ItemNo < list.Count)
                        {
                            // The field is chosen by how the id ends: X gives PulseRate, Y gives
                            // ProcessValue and Temp gives Temperature. The weigh ids map flow to
                            // ProcessValue and count rate to PulseRate, and speed is always 0. For
                            // example, LevelCalibrationPointX with ItemNo 2 in level mode gives
                            // 4860.
                            if (item.Id.EndsWith("X")) e = list[(int)item.ItemNo].PulseRate;
                            else if (item.Id.EndsWith("Y")) e = list[(int)item.ItemNo].ProcessValue;
                            else if (item.Id.EndsWith("Temp")) e = list[(int)item.ItemNo].Temperature;
                            else if (item.Id.EndsWith("WeighCalibrationPointFlow")) e = list[(int)item.ItemNo].ProcessValue;
                            else if (item.Id.EndsWith("WeighCalibrationPointCountRate")) e = list[(int)item.ItemNo].PulseRate;
                            else if (item.Id.EndsWith("WeighCalibrationPointMass")) e = list[(int)item.ItemNo].WeighCalibrationPointMass;
                            else if (item.Id.EndsWith("WeighCalibrationPointPeriod")) e = list[(int)item.ItemNo].WeighCalibrationPointPeriod;
                            else if (item.Id.EndsWith("WeighCalibrationPointSpeed")) e = 0;
                        }
                        ((VvoDataItemFloat)item).Value = e;
                    }
                    else
                    {
                        item.VvoStatus = 132;
                    }
                    break;
                case "LevelCalibrationPointActive":
                case "DensityCalibrationPointActive":
                case "WeighCalibrationPointActive":
                    // Same 32-entry range check, but for an index past the table the int Value is
                    // not assigned at all.
                    if (item.ItemNo < 32)
                    {
                        if(item.ItemNo < list.Count)
                            ((VvoDataItemInt)item).Value = list[(int)item.ItemNo].IsActive ? 1 : 0;
                    }
                    else
                    {
                        item.VvoStatus = 132;
                    }
                    break;
                case "DensityCalibrationPointDate":
                case "LevelCalibrationPointDate":
                case "WeighCalibrationPointDate":
                    if (item.ItemNo < 32)
                    {
                        // The timestamp is packed as six bytes: year minus 2000, then month, day,
                        // hour, minute and second. The byte cast only holds years 2000 to 2255.
                        List<byte> lstBytes = new List<byte>();
                        if (item.ItemNo < list.Count)
                        {
                            lstBytes.Add((byte)(list[(int)item.ItemNo].Date.Year - 2000));
                            lstBytes.Add((byte)(list[(int)item.ItemNo].Date.Month));
                            lstBytes.Add((byte)(list[(int)item.ItemNo].Date.Day));
                            lstBytes.Add((byte)(list[(int)item.ItemNo].Date.Hour));
                            lstBytes.Add((byte)(list[(int)item.ItemNo].Date.Minute));
                            lstBytes.Add((byte)(list[(int)item.ItemNo].Date.Second));
                        }
                        else
                        {
                            // Rows past the table read as six zero bytes rather than an empty
                            // array.
                            lstBytes = new List<byte>() { 0, 0, 0, 0, 0, 0 };
                        }
                        ((VvoDataItemByteArray)item).Value = lstBytes.ToArray();
                    }
                    else
                    {
                        item.VvoStatus = 132;
                    }
                    break;

                // Reports 1 only when the run has finished (state 2), and 0 while it is running or
                // stopped.
                case "DataCollectStart":
                    // Each DataCollect read recomputes progress first, so values follow wall-clock
                    // time rather than a timer.
                    CalcDataCollect();
                    ((VvoDataItemInt)item).Value = dataCollectState == 2 ? 1 : 0;
                    break;
                case "DataCollectStatus":
                    CalcDataCollect();
                    ((VvoDataItemInt)item).Value = dataCollectState;
                    break;
                case "DataCollectCountRate":
                    CalcDataCollect();
                    ((VvoDataItemFloat)item).Value = dataCollectCr;
                    break;
                case "DataCollectAccuracy":
                    CalcDataCollect();
                    ((VvoDataItemFloat)item).Value = dataCollectAccuracy;
                    break;
                // Truncated to whole seconds; reads 0 once the run has finished.
                case "DataCollectNumberOfSecondsRemaining":
                    CalcDataCollect();
                    ((VvoDataItemInt)item).Value = (int)dataCollectSeconds;
                    break;
                // Always 0, and does not touch the collection state.
                case "DataCollectNotAvailable":
                    ((VvoDataItemInt)item).Value = 0;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Derives progress from the seconds left, s, with a duration of 20. Count rate is 1676 ×
        /// (1 − e^(10(s−20)/20)) and accuracy is 101 − 100 × (1 − e^(10(s−20)/20)). At s = 20 this
        /// gives 0 and 101. At s = 10, e^−5 ≈ 0.0067, giving about 1664.7 and 1.67. At s ≤ 0 the
        /// values snap to 1676 and 1.
        /// </summary>
        private void CalcDataCollect()
        {
            // The int cast truncates toward zero, so 0.9 s left already counts as 0 and finishes
            // the run.
            dataCollectSeconds = (int)dataCollectEndTime.Subtract(DateTime.UtcNow).TotalSeconds;
            if (dataCollectSeconds <= 0)
            {
                dataCollectSeconds = 0;
                // Sets state 2 whatever the current state is, including after a stop write.
                dataCollectState = 2;
                dataCollectCr = dataCollectCrFinal;
                dataCollectAccuracy = 1;
            }
            else
            {
                dataCollectCr = dataCollectCrFinal * (float)(1d - Math.Exp(10d * (dataCollectSeconds - dataCollectDuration) / dataCollectDuration));
                dataCollectAccuracy = 101f - 100f * (float)(1d - Math.Exp(10d * (dataCollectSeconds- dataCollectDuration) / dataCollectDuration));
            }
        }

        /// <summary>
        /// Writes straight into an InstanceVariables set rather than through Read. Four level
        /// points go into the X, Y and Active arrays, and two density points into X, Y, Temp and
        /// Active; the point counts are then set. Each array must already hold at least that many
        /// entries, and its Variables must be a List&lt;InstanceVariable&gt;, because elements are
        /// indexed after that cast. Dates are not written.
        /// </summary>
        internal static void CreateDemoData(InstanceVariables DevData)
        {
            List<SimuPtLinTableItem> list = new List<SimuPtLinTableItem>();
            list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 12, 55, 11), IsActive = true, ProcessValue = 100, PulseRate = 100 });
            list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 15, 00), IsActive = true, ProcessValue = 65.6f, PulseRate = 1103 });
            list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 25, 00), IsActive = true, ProcessValue = 12.8f, PulseRate = 3860 });
            list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 51, 00), IsActive = true, ProcessValue = 0, PulseRate = 10200 });

            InstanceVariableArray linList = DevData.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
            InstanceVariableArray linYList = DevData.GetVariable("LevelCalibrationPointY") as InstanceVariableArray;
            InstanceVariableArray linActive = DevData.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;

            for (int i = 0; i < list.Count; i++)
            {
                ((List<InstanceVariable>)linList.Variables)[i].ValueDbl = list[i].PulseRate;
                ((List<InstanceVariable>)linYList.Variables)[i].ValueDbl = list[i].ProcessValue;
                ((List<InstanceVariable>)linActive.Variables)[i].ValueInt = list[i].IsActive ? 1 : 0;
            }
            DevData.GetVariable("LevelCalibrationPoints").ValueInt = list.Count;

            list = new List<SimuPtLinTableItem>();
            list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 12, 55, 11), IsActive = true, ProcessValue = 1.1f, PulseRate = 1600, Temperature = 20 });
            list.Add(new SimuPtLinTableItem() { Date = new DateTime(2016, 2, 12, 13, 15, 21), IsActive = true, ProcessValue = 0.91f, PulseRate = 13412, Temperature = 21 });
            linList = DevData.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
            linYList = DevData.GetVariable("DensityCalibrationPointY") as InstanceVariableArray;
            InstanceVariableArray linTemp = DevData.GetVariable("DensityCalibrationProcessTemp") as InstanceVariableArray;
            linActive = DevData.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;

            for (int i = 0; i < list.Count; i++)
            {
                ((List<InstanceVariable>)linList.Variables)[i].ValueDbl = list[i].PulseRate;
                ((List<InstanceVariable>)linYList.Variables)[i].ValueDbl = list[i].ProcessValue;
                ((List<InstanceVariable>)linTemp.Variables)[i].ValueDbl = list[i].Temperature;
                ((List<InstanceVariable>)linActive.Variables)[i].ValueInt = list[i].IsActive ? 1 : 0;
            }
            DevData.GetVariable("DensityCalibrationPoints").ValueInt = list.Count;
            // The weigh count is set to 2 even though no weigh point values are written here.
            DevData.GetVariable("WeighCalibrationPoints").ValueInt = 2;
        }

        /// <summary>
        /// The numbering must match the integers stored in ApplicationTypeSel, because the
        /// constructor casts that value directly.
        /// </summary>
        enum Applications
        {
            undefined = 0,
            level = 1,
            density = 2,
            pointLevel = 3,
            massFlow = 4,
            weighScale = 5,
            summationSlave = 6,
            xRayAlarm = 7,
            stdSlave = 8,
            vaporCompensation = 9,
            weighScaleSumSlave = 10,
            normCompensation = 11
        }
    }

    /// <summary>
    /// One calibration row: PulseRate is served as the X value and the weigh count rate, and
    /// ProcessValue as the Y value and the weigh flow.
    /// </summary>
    class SimuPtLinTableItem
    {
        public bool IsActive { get; set; }
        public float PulseRate { get; set; }
        public float ProcessValue { get; set; }
        public float Temperature { get; set; }
        public DateTime Date { get; set; }
        public float WeighCalibrationPointPeriod { get; set; }
        public float WeighCalibrationPointMass { get; set; }
    }
}

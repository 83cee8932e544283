using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    /// <summary>
    /// A demo device: its identification, the devices behind it, and its VVO data, the parameter
    /// values that VvoStackMock reads and writes by name.
    /// </summary>
    public class SimuVvoDevice : VvoDevice
    {
        public SimuVvoDevice(string deviceName, string serialNumber, string deviceTag, string dtmId)
            : base(deviceName, serialNumber, deviceTag, dtmId)
        {
            VvoData = new Dictionary<string, object>();
            ManufacturerId = 98;
        }

        public Dictionary<string, object> VvoData { get; set; }

        /// <summary>
        /// The device sits behind a PLICSCOM and is addressed with one leading subaddress byte.
        /// </summary>
        public bool WithPlicscom3 { get; set; }
        public long ManufacturerId { get; set; }
        public long DeviceTypeId { get; set; }
        public string ConfigInfo { get; set; }

        /// <summary>
        /// Address and channel of a device behind a gateway.
        /// </summary>
        public int MySubAddress { get; set; }
        public string MyChannel { get; set; }

        public List<SimuVvoDevice> SubDevice { get; set; }

        /// <summary>
        /// Takes the data of the catalogue device with the same DTM id, when there is one, and
        /// puts this device's own identification over it.
        /// </summary>
        public void InitVvoData()
        {
            var data = new Dictionary<string, object>();
            var template = SimuDeviceList.SimuDevices?.FirstOrDefault(d => d?.FrontDevice != null && d.FrontDevice.DtmId == DtmId)?.FrontDevice;
            if (template != null)
            {
                foreach (var entry in template.VvoData)
                    data[entry.Key] = entry.Value is byte[] bytes ? bytes.ToArray() : entry.Value;
            }
            // Values added before (such as a sub-device list) stay.
            foreach (var entry in VvoData)
                data[entry.Key] = entry.Value;

            data["DeviceName"] = DeviceName;
            data["DeviceTag"] = DeviceTag;
            data["Identification.DeviceName"] = DeviceName;
            data["Identification.DeviceTag"] = DeviceTag;
            ulong serial;
            if (ulong.TryParse(SerialNumber, out serial))
            {
                data["DeviceIdentification.SerialNumber"] = serial;
                data["Serialnumber"] = (uint)serial;
            }
            ulong dtm;
            if (ulong.TryParse(DtmId, out dtm))
                data["DeviceIdentification.DTM_ID"] = dtm;
            if (!data.ContainsKey("DeviceIdentification.ManufacturerID"))
                data["DeviceIdentification.ManufacturerID"] = (ulong)ManufacturerId;
            if (DeviceTypeId != 0)
                data["DeviceIdentification.DeviceType"] = (ulong)DeviceTypeId;

            VvoData = data;
            if (SubDevice != null)
            {
                foreach (var sub in SubDevice)
                    sub.InitVvoData();
            }
        }

        /// <summary>
        /// The device behind this one at the subaddress: the first byte selects the channel when
        /// sub-devices have one, the next the sub-address; null when none matches.
        /// </summary>
        internal SimuVvoDevice GetSubDevice(byte[] subaddress)
        {
            if (SubDevice == null || subaddress == null || subaddress.Length == 0)
                return null;
            foreach (var sub in SubDevice)
            {
                if (sub.MyChannel == null)
                {
                    if (subaddress.Length == 1 && subaddress[0] == (byte)sub.MySubAddress)
                        return sub;
                }
                else if (subaddress.Length == 2 && subaddress[0].ToString() == sub.MyChannel && subaddress[1] == (byte)sub.MySubAddress)
                {
                    return sub;
                }
            }
            return null;
        }

        /// <summary>
        /// Linearisation table of the FMCW radar level sensors: level to volume in percent.
        /// </summary>
        public static void AddLintabP3Fmcw(Dictionary<string, object> vvoData)
        {
            AddPointPairs(vvoData, "LinarizationPoints", "FirstLevelValue", "SecondLevelValue", "FirstVolumeValue", "SecondVolumeValue");
        }

        /// <summary>
        /// Linearisation table of the guided wave radar sensors.
        /// </summary>
        public static void AddLintabP3Flex(Dictionary<string, object> vvoData)
        {
            var points = LinearPoints();
            // Points are read in pairs, so an odd count gets an empty point after the last.
            for (int i = 0; i < points.Length + points.Length % 2; i++)
            {
                vvoData[$"LinTabX[{i}]"] = i < points.Length ? points[i][0] : 0f;
                vvoData[$"LinTabY[{i}]"] = i < points.Length ? points[i][1] : 0f;
            }
        }

        /// <summary>
        /// Sensor linearisation table of the pressure sensors.
        /// </summary>
        public static void AddLintabP3Bar(Dictionary<string, object> vvoData)
        {
            AddPointPairs(vvoData, "SensorLinearizationPoints", "FirstInputValue", "SecondOutputValue", "FirstOutputValue", "SecondInputValue");
        }

        /// <summary>
        /// Three points of a table from 0 to 100 %: an item n"And"n+1 holds points n-1 and n.
        /// </summary>
        private static float[][] LinearPoints()
        {
            return new[] { new[] { 0f, 0f }, new[] { 50f, 40f }, new[] { 100f, 100f } };
        }

        private static void AddPointPairs(Dictionary<string, object> vvoData, string prefix, string firstIn, string secondIn, string firstOut, string secondOut)
        {
            var points = LinearPoints();
            for (int no = 1; no < points.Length; no += 2)
            {
                vvoData[$"{prefix}{no}And{no + 1}_{firstIn}"] = points[no - 1][0];
                vvoData[$"{prefix}{no}And{no + 1}_{firstOut}"] = points[no - 1][1];
                vvoData[$"{prefix}{no}And{no + 1}_{secondIn}"] = points[no][0];
                vvoData[$"{prefix}{no}And{no + 1}_{secondOut}"] = points[no][1];
            }
            if (points.Length % 2 == 1)
            {
                int no = points.Length;
                vvoData[$"{prefix}{no}And{no + 1}_{firstIn}"] = points[no - 1][0];
                vvoData[$"{prefix}{no}And{no + 1}_{firstOut}"] = points[no - 1][1];
                vvoData[$"{prefix}{no}And{no + 1}_{secondIn}"] = 0f;
                vvoData[$"{prefix}{no}And{no + 1}_{secondOut}"] = 0f;
            }
        }
    }
}

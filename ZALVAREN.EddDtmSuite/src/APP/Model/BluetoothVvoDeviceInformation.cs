/*
 * Holds identity strings read from a device's information characteristics and splits combined
 * values into their parts. SetCombinedTagAndDevicename splits "Name(Tag)", and
 * DeviceIdentify.SetCombinedDtmIdAndSerialNumber splits "Id_Serial". All fields start as empty
 * strings, and input that does not fit the expected shape leaves them unchanged.
 */
using System;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class BluetoothDeviceInformation
    {
        string deviceName;
        string deviceTag;
        DeviceIdentify connectedDevice;
        DeviceIdentify bluetoothDevice;
        string bluetoothModulVersion;

        public string DeviceName { get { return deviceName; } set { deviceName = value; } }
        public string DeviceTag { get { return deviceTag; } set { deviceTag = value; } }
        public DeviceIdentify ConnectedDevice { get { return connectedDevice; } set { connectedDevice = value; } }
        public DeviceIdentify BluetoothDevice { get { return bluetoothDevice; } set { bluetoothDevice = value; } }
        public string BluetoothModulVersion { get { return bluetoothModulVersion; } set { bluetoothModulVersion = value; } }

        public BluetoothDeviceInformation()
        {
            deviceName = string.Empty;
            deviceTag = string.Empty;
            bluetoothModulVersion = string.Empty;
            connectedDevice = new DeviceIdentify();
            bluetoothDevice = new DeviceIdentify();
        }

        /// <summary>
        /// Example: " Sensor (42) " is trimmed and '(' is found at index 7, so DeviceName becomes
        /// "Sensor" and DeviceTag "42". The name is set only when at least two characters precede
        /// '('; "(42)" sets only the tag. Parentheses are stripped only when the tag ends with ")";
        /// "AB(42" leaves the tag as "(42".
        /// </summary>
        public void SetCombinedTagAndDevicename(string s)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                s = s.Trim();
                if (s.Contains("("))
                {
                    int pos = s.IndexOf('(');
                    if (pos > 1)
                    {
                        deviceName = s.Substring(0, pos).TrimEnd();
                    }
                    deviceTag = s.Substring(pos);
                    if (deviceTag.StartsWith("(") && deviceTag.EndsWith(")"))
                        deviceTag = deviceTag.Substring(1, deviceTag.Length - 2);
                }
                else
                {
                    deviceName = s;
                }
            }
        }
    }

    public class DeviceIdentify
    {
        string dtmID;
        string serialNumber;

        public string DtmID { get { return dtmID; } set { dtmID = value; } }
        public string SerialNumber { get { return serialNumber; } set { serialNumber = value; } }

        /// <summary>
        /// Needs exactly one underscore with non-blank text on both sides. "AB_123" sets both
        /// parts; "A_B_C" splits into three parts, and "AB_" has an empty side, so both are
        /// ignored.
        /// </summary>
        public void SetCombinedDtmIdAndSerialNumber(string s)
        {
            if (!string.IsNullOrWhiteSpace(s) && s.Contains("_"))
            {
                string[] splitted = s.Split('_');
                if (splitted.Length == 2)
                {
                    if (!string.IsNullOrWhiteSpace(splitted[0]) && !string.IsNullOrWhiteSpace(splitted[1]))
                    {
                        this.dtmID = splitted[0].Trim();
                        this.serialNumber = splitted[1].Trim();
                    }
                }
            }
        }

        public DeviceIdentify()
        {
            dtmID = string.Empty;
            serialNumber = string.Empty;
        }


    }

}

/*
 * Device model for a gateway: it holds a list of sub-devices and a flag to skip scanning them.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class VvoGatewayDevice : VvoDevice
    {
        public List<VvoDevice> SubDevices { get; set; }
        public bool SkipSubDeviceScan { get; set; }

        /// <summary>
        /// Both constructors start with an empty sub-device list; this one also blanks the
        /// identifying strings.
        /// </summary>
        public VvoGatewayDevice() : base()
        {
            DeviceName = "";
            SerialNumber = "";
            DeviceTag = "";
            DtmId = "";
            SkipSubDeviceScan = false;
            SubDevices = new List<VvoDevice>();
        }

        public VvoGatewayDevice(string deviceName, string serialNumber, string deviceTag, string dtmId) : base(deviceName, serialNumber, deviceTag, dtmId)
        {
            SubDevices = new List<VvoDevice>();
        }
    }
}

using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Per fieldbus, which VVO3 parameter version a device's firmware versions use.
    /// </summary>
    public class DeviceRevisionInfos
    {
        public DeviceRevisionInfos()
        {
            this.HartDeviceRevisions = new DeviceRevisionCollection();
            this.HartSilDeviceRevisions = new DeviceRevisionCollection();
            this.PaDeviceRevisions = new DeviceRevisionCollection();
            this.FfDeviceRevisions = new DeviceRevisionCollection();
            this.ModbusDeviceRevisions = new DeviceRevisionCollection();
            this.SDIDeviceRevisions = new DeviceRevisionCollection();
        }

        public DeviceRevisionCollection HartDeviceRevisions { get; set; }

        public DeviceRevisionCollection HartSilDeviceRevisions { get; set; }

        public DeviceRevisionCollection PaDeviceRevisions { get; set; }

        public DeviceRevisionCollection FfDeviceRevisions { get; set; }

        public DeviceRevisionCollection ModbusDeviceRevisions { get; set; }

        public DeviceRevisionCollection SDIDeviceRevisions { get; set; }
    }

    /// <summary>
    /// From firmware version FromFirmwareVersion on, the device uses VVO3 version VvoRevision.
    /// </summary>
    public class DeviceRevision
    {
        [XmlAttribute]
        public int FromFirmwareVersion { get; set; }

        [XmlAttribute]
        public int VvoRevision { get; set; }
    }

    public class DeviceRevisionCollection : CollectionBase<DeviceRevision>
    {
        /// <summary>
        /// The VVO3 version of the entry with the highest FromFirmwareVersion not above the given
        /// version; 1 when there is none.
        /// </summary>
        public int GetVvoRevisionByFirmwareVersion(int firmwareVersion)
        {
            int best = -1;
            int revision = 1;
            foreach (DeviceRevision entry in this)
            {
                if (entry.FromFirmwareVersion <= firmwareVersion && entry.FromFirmwareVersion > best)
                {
                    best = entry.FromFirmwareVersion;
                    revision = entry.VvoRevision;
                }
            }
            return revision;
        }
    }
}

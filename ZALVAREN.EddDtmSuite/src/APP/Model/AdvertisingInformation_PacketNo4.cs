using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Manufacturer Specific Data 4D 04 04...Advertising Packet_4
    /// </summary>
    public class AdvertisingInformation_PacketNo4 : AdvertisingInformation_PacketBase
    {
        private uint manufacturerIdFromSubdevice;
        private uint dtmIdFromSubDevice;
        private uint deviceTypeFromSubdevice;
        private uint serialnumberFromSubDevice;

        /// <summary>
        /// Hersteller-ID des Subdevices
        /// </summary>
        public uint ManufacturerIdFromSubdevice { get { return this.manufacturerIdFromSubdevice; } }

        /// <summary>
        /// DTM-ID des Subdevices
        /// <para>Ein eindeutiger Identifier für das DTM</para>
        /// </summary>
        public uint DtmIdFromSubDevice { get { return this.dtmIdFromSubDevice; } }

        /// <summary>
        /// Seriennummer des Subdevices
        /// </summary>
        public uint SerialnumberFromSubDevice { get { return this.serialnumberFromSubDevice; } }

        /// <summary>
        /// Device-Typ des Subdevices
        /// </summary>
        public uint DeviceTypeFromSubdevice { get { return this.deviceTypeFromSubdevice; } }

        /// <summary>
        /// Konstruktor zur Erstellung von Paket Typ 4 aus Bytefeld
        /// </summary>
        /// <param name="adManuSpecific_Data"></param>
        public AdvertisingInformation_PacketNo4(byte[] adManuSpecific_Data)
        {
            // This packet has no advertising-set byte. Four 32-bit little-endian values follow the
            // type: manufacturer 3–6, DTM ID 7–10, serial number 11–14 and device type 15–18, so
            // 19 bytes are needed.
            this.advertisingPaketId = adManuSpecific_Data[2];
            this.manufacturerIdFromSubdevice = Convert.ToUInt32(adManuSpecific_Data[3]) + (Convert.ToUInt32(adManuSpecific_Data[4]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[5]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[6]) << 24);
            this.dtmIdFromSubDevice = Convert.ToUInt32(adManuSpecific_Data[7]) + (Convert.ToUInt32(adManuSpecific_Data[8]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[9]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[10]) << 24);
            // In the byte layout the serial number comes before the device type, in the opposite
            // order to the properties.
            this.serialnumberFromSubDevice = Convert.ToUInt32(adManuSpecific_Data[11]) + (Convert.ToUInt32(adManuSpecific_Data[12]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[13]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[14]) << 24);
            // Example: 0x02 0x00 0x00 0x00 at indexes 15–18 gives device type 2.
            this.deviceTypeFromSubdevice = Convert.ToUInt32(adManuSpecific_Data[15]) + (Convert.ToUInt32(adManuSpecific_Data[16]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[17]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[18]) << 24);
        }

    }
}

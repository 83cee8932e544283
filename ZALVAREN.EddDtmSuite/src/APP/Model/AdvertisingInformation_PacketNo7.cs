using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Manufacturer Specific Data 4D 04 07...Advertising Packet_7
    /// <para>Advertising Set 3</para>
    /// </summary>
    public class AdvertisingInformation_PacketNo7 : AdvertisingInformation_PacketBase
    {
        private uint manufacturerIdFromDeviceWithBluetooth;
        private uint dtmIdFromDeviceWithBluetooth;
        private uint deviceTypeFromDeviceWithBluetooth;

        /// <summary>
        /// Hersteller-ID des Beacon-Devices
        /// </summary>
        public uint ManufacturerIdFromDeviceWithBluetooth { get { return this.manufacturerIdFromDeviceWithBluetooth; } }

        /// <summary>
        /// DTM-Id des Beacon-Devices
        /// <para>Ein eindeutiger Identifier für das DTM</para>
        /// </summary>
        public uint DtmIdFromDeviceWithBluetooth { get { return this.dtmIdFromDeviceWithBluetooth; } }

        /// <summary>
        /// Device=Typ des Beacon-Geräts
        /// </summary>
        public uint DeviceTypeFromDeviceWithBluetooth { get { return this.deviceTypeFromDeviceWithBluetooth; } }

        /// <summary>
        /// Konstruktor zur Erstellung von Paket Typ 7 aus Bytefeld
        /// </summary>
        /// <param name="adManuSpecific_Data"></param>
        public AdvertisingInformation_PacketNo7(byte[] adManuSpecific_Data)
        {
            // Holds the same three identity values as packet 1, but one byte lower because there
            // is no set byte: 3–6, 7–10 and 11–14, so 15 bytes are needed. In set 3 it replaces
            // packet 1.
            this.advertisingPaketId = adManuSpecific_Data[2];
            this.manufacturerIdFromDeviceWithBluetooth = Convert.ToUInt32(adManuSpecific_Data[3]) + (Convert.ToUInt32(adManuSpecific_Data[4]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[5]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[6]) << 24);
            this.dtmIdFromDeviceWithBluetooth = Convert.ToUInt32(adManuSpecific_Data[7]) + (Convert.ToUInt32(adManuSpecific_Data[8]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[9]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[10]) << 24);
            // Example: 0x05 0x01 0x00 0x00 at indexes 11–14 gives 0x105, i.e. 261.
            this.deviceTypeFromDeviceWithBluetooth = Convert.ToUInt32(adManuSpecific_Data[11]) + (Convert.ToUInt32(adManuSpecific_Data[12]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[13]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[14]) << 24);
        }
    }
}

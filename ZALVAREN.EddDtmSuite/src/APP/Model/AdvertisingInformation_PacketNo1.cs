using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Manufacturer Specific Data 4D 04 01...Advertising Packet_1
    /// </summary>
    public class AdvertisingInformation_PacketNo1 : AdvertisingInformation_PacketBase
    {
        private uint advertisingSet;
        private uint manufacturerIdFromDeviceWithBluetooth;
        private uint dtmIdFromDeviceWithBluetooth;
        private uint deviceTypeFromDeviceWithBluetooth;

        /// <summary>
        /// Advertising Set
        /// </summary>
        public uint AdvertisingSet { get { return this.advertisingSet; } }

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
        /// Konstruktor zur Erstellung von Paket Typ 1 aus Bytefeld
        /// </summary>
        /// <param name="adManuSpecific_Data"></param>
        public AdvertisingInformation_PacketNo1(byte[] adManuSpecific_Data)
        {
            // Layout: index 2 holds the type and index 3 the advertising set. Three 32-bit
            // little-endian values follow at 4–7, 8–11 and 12–15, so 16 bytes are needed.
            this.advertisingPaketId = adManuSpecific_Data[2];
            // A value of 1 or 2 decides which packets make the set complete.
            this.advertisingSet = Convert.ToUInt32(adManuSpecific_Data[3]);
            // The bytes are assembled little-endian as uint: 0x34 0x12 0x00 0x00 gives 0x00001234,
            // and a high byte at bit 24 stays unsigned.
            this.manufacturerIdFromDeviceWithBluetooth = Convert.ToUInt32(adManuSpecific_Data[4]) + (Convert.ToUInt32(adManuSpecific_Data[5]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[6]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[7]) << 24);
            this.dtmIdFromDeviceWithBluetooth = Convert.ToUInt32(adManuSpecific_Data[8]) + (Convert.ToUInt32(adManuSpecific_Data[9]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[10]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[11]) << 24);
            this.deviceTypeFromDeviceWithBluetooth = Convert.ToUInt32(adManuSpecific_Data[12]) + (Convert.ToUInt32(adManuSpecific_Data[13]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[14]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[15]) << 24);
        }
    }
}

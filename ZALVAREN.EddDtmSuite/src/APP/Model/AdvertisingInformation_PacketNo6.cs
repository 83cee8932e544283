using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Manufacturer Specific Data 4D 04 06...Advertising Packet_6
    /// </summary>
    public class AdvertisingInformation_PacketNo6 : AdvertisingInformation_PacketBase
    {
        private uint advertisingSet;
        private uint numericSerialnumber;

        /// <summary>
        /// Advertising Set
        /// </summary>
        public uint AdvertisingSet { get { return advertisingSet; } }

        /// <summary>
        /// Numerische Seriennummer
        /// </summary>
        public uint NumericSerialnumber { get { return numericSerialnumber; } }

        /// <summary>
        /// Konstruktor zur Erstellung von Paket Typ 6 aus Bytefeld
        /// </summary>
        /// <param name="adManuSpecific_Data"></param>
        public AdvertisingInformation_PacketNo6(byte[] adManuSpecific_Data)
        {
            this.advertisingPaketId = adManuSpecific_Data[2];
            // A value of 3 marks advertising set 3, which needs packets 2, 3 and 7 to be complete.
            this.advertisingSet = Convert.ToUInt32(adManuSpecific_Data[3]);
            // The serial number is little-endian at indexes 4–7, so 8 bytes are needed. 0x01 0x00
            // 0x00 0x00 gives 1.
            this.numericSerialnumber = Convert.ToUInt32(adManuSpecific_Data[4]) + (Convert.ToUInt32(adManuSpecific_Data[5]) << 8) + (Convert.ToUInt32(adManuSpecific_Data[6]) << 16) + (Convert.ToUInt32(adManuSpecific_Data[7]) << 24);
        }
    }
}

using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Manufacturer Specific Data 4D 04 03...Advertising Packet_3
    /// </summary>
    public class AdvertisingInformation_PacketNo3 : AdvertisingInformation_PacketBase
    {
        private string deviceName;

        /// <summary>
        /// Device-Name
        /// </summary>
        public string DeviceName { get { return deviceName; } }

        /// <summary>
        /// Konstruktor zur Erstellung von Paket Typ 3 aus Bytefeld
        /// </summary>
        /// <param name="adManuSpecific_Data"></param>
        public AdvertisingInformation_PacketNo3(byte[] adManuSpecific_Data)
        {
            this.advertisingPaketId = adManuSpecific_Data[2];
            // Reads Length - 5 bytes from index 3, so the last two bytes are not part of the name,
            // and trailing zeros are trimmed. With 5 bytes the count is 0 and the name is empty.
            this.deviceName =  AdvertisingPacketManager.ISO_8859_1.GetString(adManuSpecific_Data, 3, adManuSpecific_Data.Length - 5).TrimEnd('\0');
        }
    }
}

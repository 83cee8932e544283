namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Manufacturer Specific Data 4D 04 08...Advertising Packet_8
    /// </summary>
    public class AdvertisingInformation_PacketNo8 : AdvertisingInformation_PacketBase
    {
        /// <summary>
        /// Rohbytes
        /// </summary>
        public byte[] RawData
        {
            get;
            private set;
        }

        /// <summary>
        /// Konstruktor zur Erstellung von Paket Typ 8 aus Bytefeld
        /// </summary>
        /// <param name="adManuSpecific_Data"></param>
        public AdvertisingInformation_PacketNo8(byte[] adManuSpecific_Data)
        {
            this.advertisingPaketId = adManuSpecific_Data[2];

            // Payload byte at input index 3 becomes index 0. Only the caller's length check above
            // 3 applies.
            RawData = new byte[adManuSpecific_Data.Length];
            //Messdaten beginnen im Datenbüschel ab Index 3
            for (int i = 3; i < adManuSpecific_Data.Length; i++)
            {
                RawData[i - 3] = adManuSpecific_Data[i];
            }
        }

    }
}

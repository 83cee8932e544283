using System;
using System.Text;

namespace ZALVAREN.EddDtmSuite.APP.Model
{ 
    /// <summary>
    /// Manufacturer Specific Data 4D 04 02...Advertising Packet_2
    /// </summary>

    public class AdvertisingInformation_PacketNo2 : AdvertisingInformation_PacketBase
    {
        private uint bluetoothConnectionInfo;
        private string deviceTag;
        
        /// <summary>
        /// Device Tag
        /// </summary>
        public string DeviceTag { get { return deviceTag; } }

        /// <summary>
        /// Bluetooth Connection Info: Bit0 BLE Connection established?
        /// </summary>
        public uint BluetoothConnectionInfo { get { return bluetoothConnectionInfo; } }
       
        /// <summary>
        /// Konstruktor zur Erstellung von Paket Typ 2 aus Bytefeld
        /// </summary>
        /// <param name="adManuSpecific_Data"></param>
        public AdvertisingInformation_PacketNo2(byte[] adManuSpecific_Data)
        {
            this.advertisingPaketId = adManuSpecific_Data[2];
            // Only bit 0 is evaluated, as the connectable flag.
            this.bluetoothConnectionInfo = Convert.ToUInt32(adManuSpecific_Data[3]);
            
               StringBuilder stringBuilder = new StringBuilder();
                // The tag runs from index 4 up to the first zero byte or the end of the block.
                for (int i = 4; i < adManuSpecific_Data.Length; i++)
                {
                    if (adManuSpecific_Data[i] == 0)
                    {
                        //Stringende erreicht
                        break;
                    }
                    // Bytes below 32 become spaces. Every other byte becomes the character with
                    // the same code, so 0x41 gives 'A'.
                    if (adManuSpecific_Data[i]<32) stringBuilder.Append(" ");
                    else stringBuilder.Append(Convert.ToChar(adManuSpecific_Data[i]));
                   }

            this.deviceTag = stringBuilder.ToString();
        }
    }
}

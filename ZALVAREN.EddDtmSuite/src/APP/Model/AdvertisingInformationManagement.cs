/*
 * Turns a set of manufacturer-specific advertising byte arrays received from one Bluetooth Smart
 * device into one combined view. The constructor walks the input once and sorts each array by the
 * type id at index 2 into one of eight packet fields. It then decides completeness from the
 * advertising set carried in packet 1 or, when packet 1 is absent, in packet 6. The public
 * properties read straight from those fields, so all state is fixed once construction ends.
 * Identity values come from packet 1 when it is present and from packet 7 otherwise.
 */
using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Management-Klasse für empfangene Advertising-Informationen von Bluetooth Smart Geräten. 
    /// </summary>
    public class AdvertisingInformationManagement
    {
        /// <summary>
        /// Kept as passed in; it is enumerated only once, in the constructor.
        /// </summary>
        private System.Collections.IEnumerable advertisingInformation;
        /// <summary>
        /// Stays false unless one of the advertising-set rules in the constructor finds every
        /// packet that set needs.
        /// </summary>
        private bool isAdvertisingInformationComplete = false;
        /// <summary>
        /// Each packet field holds the last array seen with its type id, or null when none passed
        /// the length checks; a later duplicate replaces an earlier one.
        /// </summary>
        private AdvertisingInformation_PacketNo1 packet1;
        private AdvertisingInformation_PacketNo2 packet2;
        private AdvertisingInformation_PacketNo3 packet3;
        private AdvertisingInformation_PacketNo4 packet4;
        private AdvertisingInformation_PacketNo5 packet5;
        private AdvertisingInformation_PacketNo6 packet6;
        private AdvertisingInformation_PacketNo7 packet7;
        private AdvertisingInformation_PacketNo8 packet8;

        /// <summary>
        /// Kennung Vollständigkeit der übergebenen Informationen
        /// </summary>
        public bool IsAdvertisingInformationComplete => isAdvertisingInformationComplete;

        /// <summary>
        /// Hersteller-ID des Beacon-Devices
        /// </summary>
        public UInt32 ManufacturerIdFromDeviceWithBluetooth =>
            (packet1 != null)? packet1.ManufacturerIdFromDeviceWithBluetooth : packet7.ManufacturerIdFromDeviceWithBluetooth;

        /// <summary>
        /// DTM-Id des Beacon-Devices
        /// </summary>
        public UInt32 DtmIdFromDeviceWithBluetooth =>
             (packet1 != null) ? packet1.DtmIdFromDeviceWithBluetooth : packet7.DtmIdFromDeviceWithBluetooth;

        /// <summary>
        /// Device-Typ des Beacon-Geräts
        /// </summary>
        public UInt32 DeviceTypeFromDeviceWithBluetooth =>
              (packet1 != null) ? packet1.DeviceTypeFromDeviceWithBluetooth : packet7.DeviceTypeFromDeviceWithBluetooth;

        /// <summary>
        /// Device-Tag des Beacon-Geräts
        /// </summary>
        public string DeviceTag => packet2.DeviceTag;

        /// <summary>
        /// Kennung ob das Beacon-Device per Bluetooth Smart verbindbar ist
        /// </summary>
        public Boolean BluetoothConnectable =>
            ((packet2.BluetoothConnectionInfo & 0x01) == 0x01) | DeviceDataModel.IgnoreBluetoothConnectableInfo ? true : false;

        /// <summary>
        /// Device-Name
        /// </summary>
        public string DeviceName => packet3.DeviceName;

        /// <summary>
        /// Hersteller-ID des Subdevices
        /// </summary>
        public UInt32? ManufacturerIdFromSubdevice => (packet4 != null) ? (UInt32?)packet4.ManufacturerIdFromSubdevice : null;

        /// <summary>
        /// DTM-ID des Subdevices
        /// </summary>
        public UInt32? DtmIdFromSubDevice => (packet4 != null) ? (UInt32?)packet4.DtmIdFromSubDevice : null;

        /// <summary>
        /// Device-Typ des Subdevices
        /// </summary>
        public UInt32? DeviceTypeFromSubdevice => (packet4 != null) ? (UInt32?)packet4.DeviceTypeFromSubdevice : null;

        /// <summary>
        /// Seriennummer des Subdevices
        /// </summary>
        public UInt32? SerialnumberFromSubDevice => (packet4 != null) ? (UInt32?)packet4.SerialnumberFromSubDevice : null;

        /// <summary>
        /// verschlüsselte Messdaten im float-Format
        /// </summary>
        public byte[] EncrypedFloatMeasurementData => packet5?.RawData;

        /// <summary>
        /// Seriennummer als numerischer Wert
        /// </summary>
        public UInt32? NumericSerialnumber => packet6?.NumericSerialnumber;

        /// <summary>
        /// verschlüsselte Messdaten im enum-Format
        /// </summary>
        public byte[] EncrypedEnumMeasurementData => packet8?.RawData;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="AdvertisingInformation"></param>
        public AdvertisingInformationManagement(System.Collections.IEnumerable AdvertisingInformation)
        {
            this.isAdvertisingInformationComplete = false;

            this.advertisingInformation = AdvertisingInformation;

            // The foreach casts every element to byte[], so the input is expected to hold byte
            // arrays only.
            foreach (byte[] adInfo in advertisingInformation)
            {
                    // Length > 3 makes indices 2 and 3 readable before HasRequiredLength reads the
                    // type id; unlike AdvertisingPacketManager, bytes 0 and 1 are not compared
                    // with 0x4D 0x04 here.
                    if ((adInfo.Length > 3) && HasRequiredLength(adInfo))
                    {
                        // Ids other than 0x01 to 0x08 are dropped without notice.
                        switch (adInfo[2])
                        {
                            case 0x01:
                                packet1 = new AdvertisingInformation_PacketNo1(adInfo);
                                break;
                            case 0x02:
                                packet2 = new AdvertisingInformation_PacketNo2(adInfo);
                                break;
                            case 0x03:
                                packet3 = new AdvertisingInformation_PacketNo3(adInfo);
                                break;
                            case 0x04:
                                packet4 = new AdvertisingInformation_PacketNo4(adInfo);
                                break;
                            case 0x05:
                                packet5 = new AdvertisingInformation_PacketNo5(adInfo);
                                break;
                            case 0x06:
                                packet6 = new AdvertisingInformation_PacketNo6(adInfo);
                                break;
                            case 0x07:
                                packet7 = new AdvertisingInformation_PacketNo7(adInfo);
                                break;
                            case 0x08:
                                packet8 = new AdvertisingInformation_PacketNo8(adInfo);
                                break;
                        }
                    }
            }

            // Packet 1 takes precedence: when it is present, packets 6 and 7 are not consulted,
            // and an AdvertisingSet other than 1 or 2 leaves the flag false.
            if (packet1 != null)
            {
                if (packet1.AdvertisingSet == 0x01)
                {
                    if ((packet1 != null) & (packet2 != null) & (packet3 != null)) this.isAdvertisingInformationComplete = true; else this.isAdvertisingInformationComplete = false;
                }

                if (packet1.AdvertisingSet == 0x02)
                {
                    // Set 2 also needs packet 4, which carries the subdevice values.
                    if ((packet1 != null) & (packet2 != null) & (packet3 != null) & (packet4 != null)) this.isAdvertisingInformationComplete = true; else this.isAdvertisingInformationComplete = false;
                }
            }
            else if (packet6 != null)
            {
                // Without packet 1, only set 3 from packet 6 can complete. For example, packets 2,
                // 3, 6 (set 3) and 7 give true, while 2, 3 and 6 (set 3) alone give false.
                if (packet6.AdvertisingSet == 0x03)
                {
                    // Packet 7 takes the place of packet 1 here, which matches the packet7
                    // fallback of the identity properties.
                    if ((packet2 != null) & (packet3 != null) & (packet7 != null)) this.isAdvertisingInformationComplete = true; else this.isAdvertisingInformationComplete = false;
                }
            }
            else
                this.isAdvertisingInformationComplete = false;

        }

        /// <summary>
        /// Prüft, ob das Bytefeld die für den Paket-Typ erforderliche Länge hat
        /// </summary>
        /// <param name="adInfo"></param>
        /// <returns></returns>
        private static bool HasRequiredLength(byte[] adInfo)
        {
            // Each threshold is one past the highest index the packet constructor reads, and the
            // thresholds mirror AdvertisingPacketManager.HasRequiredLength, so a layout change
            // needs both updated.
            switch (adInfo[2])
            {
                // Packet 1 reads a 32-bit little-endian value from indices 12 to 15, so 16 bytes
                // are needed.
                case 0x01: return adInfo.Length >= 16;
                // Packet 3 decodes Length - 5 bytes from index 3; 5 is the smallest length that
                // gives a non-negative count, and at that length the name is empty.
                case 0x03: return adInfo.Length >= 5;
                case 0x04: return adInfo.Length >= 19;
                case 0x06: return adInfo.Length >= 8;
                case 0x07: return adInfo.Length >= 15;
                // Types 2, 5 and 8 read at most index 3 before looping to Length, and the caller's
                // Length > 3 check already covers that.
                default: return true;
            }
        }
    }
}

/*
 * Checks a single manufacturer-specific advertising array for the 0x4D 0x04 prefix and a
 * type-dependent minimum length, then builds the matching packet object from the type id at index
 * 2. It returns the packet through the common base type, or null. It also holds the ISO-8859-1
 * encoding that packet 3 uses to decode the device name.
 */
using System.Text;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Manufacturer Specific Data Advertising Packet Manager
    /// </summary>
    public static class AdvertisingPacketManager
    {
        /// <summary>
        /// Resolve Manufacturer Specific Advertising Data
        /// </summary>
        /// <param name="manufacturerSpecificAdvertisingData"></param>
        /// <returns></returns>
        public static AdvertisingInformation_PacketBase ResolveManufacturerSpecificData(byte[] manufacturerSpecificAdvertisingData)
        {
            // Stays null for null input, fewer than four bytes, a wrong prefix, a packet that is
            // too short, or a type id outside 0x01 to 0x08.
            AdvertisingInformation_PacketBase advPaket = null;

            if ((manufacturerSpecificAdvertisingData != null) && (manufacturerSpecificAdvertisingData.Length > 3))
            {
                // The && chain short-circuits, so HasRequiredLength reads data[2] only after the
                // length check has passed.
                if ((manufacturerSpecificAdvertisingData[0] == 0x4D) && (manufacturerSpecificAdvertisingData[1] == 0x04) && HasRequiredLength(manufacturerSpecificAdvertisingData))
                {
                    // For example, 4D 04 06 03 followed by four serial bytes (length 8) yields a
                    // PacketNo6 with AdvertisingSet 3, while the same bytes cut to length 7 yield
                    // null.
                    switch (manufacturerSpecificAdvertisingData[2])
                    {
                        case 0x01:
                            advPaket = new AdvertisingInformation_PacketNo1(manufacturerSpecificAdvertisingData);
                            break;
                        case 0x02:
                            advPaket = new AdvertisingInformation_PacketNo2(manufacturerSpecificAdvertisingData);
                            break;
                        case 0x03:
                            advPaket = new AdvertisingInformation_PacketNo3(manufacturerSpecificAdvertisingData);
                            break;
                        case 0x04:
                            advPaket = new AdvertisingInformation_PacketNo4(manufacturerSpecificAdvertisingData);
                            break;
                        case 0x05:
                            advPaket = new AdvertisingInformation_PacketNo5(manufacturerSpecificAdvertisingData);
                            break;
                        case 0x06:
                            advPaket = new AdvertisingInformation_PacketNo6(manufacturerSpecificAdvertisingData);
                            break;
                        case 0x07:
                            advPaket = new AdvertisingInformation_PacketNo7(manufacturerSpecificAdvertisingData);
                            break;
                        case 0x08:
                            advPaket = new AdvertisingInformation_PacketNo8(manufacturerSpecificAdvertisingData);
                            break;
                    }
                }
            }
           
            // The base type exposes only AdvertisingPaketId, so callers cast to the concrete class
            // to reach the other values.
            return advPaket;
        }

        /// <summary>
        /// Prüft, ob das Bytefeld die für den Paket-Typ erforderliche Länge hat
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool HasRequiredLength(byte[] data)
        {
            // Uses the same thresholds as AdvertisingInformationManagement.HasRequiredLength;
            // types without a case pass, since their constructors read at most index 3 before
            // looping to Length.
            switch (data[2])
            {
                case 0x01: return data.Length >= 16;
                case 0x03: return data.Length >= 5;
                case 0x04: return data.Length >= 19;
                case 0x06: return data.Length >= 8;
                case 0x07: return data.Length >= 15;
                default: return true;
            }
        }

        /// <summary>
        /// Codierung ISO8859-1 (im EDD-Standard verwendete Codierung)
        /// </summary>
        internal static Encoding ISO_8859_1 = Encoding.GetEncoding("iso-8859-1");
    }
}

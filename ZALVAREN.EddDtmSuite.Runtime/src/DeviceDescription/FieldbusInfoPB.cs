/*
 * PB field bus info holding process channels, modules and a bus master configuration part.
 * BuildInitialBusMasterConfigurationPart assembles a hex-character string from three inputs: fixed
 * header and footer templates chosen by sub device type and generation, the device type id placed
 * into the header, and the ConfigurationData of every module in array order. Each section gets a
 * four-hex-digit length prefix, and the whole result gets one more. The string is returned and not
 * stored in BusMasterConfigurationPart.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FieldbusInfoPB : FieldbusInfo
        {
        string busMasterConfigurationPart;

        [XmlArrayItem(typeof(PbProcessChannel))]
        public PbProcessChannel[] channels;

        [XmlArrayItem(typeof(PbModule))]
        public PbModule[] modules;


        [XmlAttribute()]
        public string BusMasterConfigurationPart
            {
            get { return busMasterConfigurationPart; }
            set { busMasterConfigurationPart = value; }
            }

        /// <summary>
        /// Empty arrays and an empty configuration part mean the module loop below always has an
        /// array to iterate on a constructed instance.
        /// </summary>
        public FieldbusInfoPB()
            {
            channels = new PbProcessChannel[0];
            modules = new PbModule[0];
            BusMasterConfigurationPart = "";
            }

        public string BuildInitialBusMasterConfigurationPart(string deviceTypeId, string subDeviceType, string generation)
            {
            // uint.Parse runs before the generation check. A non-numeric or negative subDeviceType
            // therefore throws even when the generation is unknown.
            uint sdt = uint.Parse(subDeviceType);
            string header;
            string footer;
            // Sub device types 72000 to 72999 inclusive take this header and footer whatever the
            // generation, so an unknown generation still yields a result for them.
            if ((sdt >= 72000) && (sdt <= 72999))//Specialdevices (booklings etc.)
                {
                header = "08640A0B$$$$000000080541000001";
                footer = "140E14030000000000000000";
                }
            else
                {
                // Outside that range only "P2" and "P3" are handled, matched exactly and
                // case-sensitively. Any other generation, including null, returns an empty string.
                switch (generation)
                    {
                    case "P2":
                        header = "08640A0B$$$$00000000";
                        footer = "0E0840030000000000000000";
                        break;
                    case "P3":
                        header = "08640A0B$$$$000000080541000001";
                        // For P3, sub device types 12161–12168 and 12171–12172 inclusive take the
                        // first footer. For example, 12170 falls in neither range and takes the
                        // second.
                        if (((sdt >= 12161) && (sdt <= 12168))
                            || ((sdt >= 12171) && (sdt <= 12172)))
                            footer = "140E14030000000000000000";
                        else
                            footer = "1A1414030000000000000000";
                        break;
                    default:
                        return "";
                    }
                }


            // The three description sections stay empty, so each contributes only its length
            // prefix "0002" (0 characters / 2 + 2).
            string sectionHeader = "8C";
            string sectionStatus = "00";
            string sectionButtonDescription = "";
            string sectionModuleDescription = "";
            string sectionParameterDescription = "";

            string moduleData = "";
            // Modules are concatenated in array order. Lengths below count characters / 2, so
            // ConfigurationData must be hex text with an even number of characters for the
            // prefixes to be right.
            foreach (PbModule mod in modules)
                moduleData += mod.ConfigurationData;

            // For example, "4660" becomes "1234". A value above 65535 yields more than four
            // digits; this lengthens the header, and its length prefix reflects that.
            int deviceTypeInt = int.Parse(deviceTypeId);
            string headerP3 = header.Replace("$$$$", string.Format("{0:X4}", deviceTypeInt));

            // The order is fixed: section header, status, footer, then the length-prefixed header,
            // module data and three description sections. Each prefix is the section's byte count
            // plus 2 for the prefix itself. For example, the 20-character P2 header gives 10 + 2 =
            // 12, written "000C".
            string configurationPartString = sectionHeader
                + sectionStatus
                + footer
                + string.Format("{0:X4}", headerP3.Length / 2 + 2) + headerP3
                + string.Format("{0:X4}", moduleData.Length / 2 + 2) + moduleData
                + string.Format("{0:X4}", sectionButtonDescription.Length / 2 + 2) + sectionButtonDescription
                + string.Format("{0:X4}", sectionModuleDescription.Length / 2 + 2) + sectionModuleDescription
                + string.Format("{0:X4}", sectionParameterDescription.Length / 2 + 2) + sectionParameterDescription;
            // The outer prefix counts everything after it in the same way plus its own two bytes,
            // so the result starts with its total byte count.
            configurationPartString = string.Format("{0:X4}", (configurationPartString.Length / 2 + 2)) + configurationPartString;

            return configurationPartString;
            }


          
        }
    }

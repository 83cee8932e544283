/*
 * Top-level holder for field bus infos, with Items starting empty. The four XmlArrayItem
 * attributes let the serializer write each entry under its concrete type and rebuild that type
 * when reading.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FieldbusInfos
        {
        [XmlArrayItem(typeof(FieldbusInfo))]
        [XmlArrayItem(typeof(FieldbusInfoPB))]
        [XmlArrayItem(typeof(FieldbusInfoHART))]
        [XmlArrayItem(typeof(FieldbusInfoModbus))]
        public FieldbusInfoCollection Items;

        public FieldbusInfos()
            {
            Items = new FieldbusInfoCollection();
            }
        }
    }

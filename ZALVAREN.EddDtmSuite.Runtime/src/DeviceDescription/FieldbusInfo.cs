/*
 * Base for per-fieldbus description data with a Name attribute. Its three XML-structure methods
 * return empty strings here. They are virtual, but none of the subclasses shown overrides them.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FieldbusInfo
        {
        string name;
        public virtual string BusInformationXmlStructure()
            {
            return "";
            }

        public virtual string InternalTopologyXmlStructure()
            {
            return "";
            }

        public virtual string ExportedVariablesXmlStructure()
            {
            return "";
            }

        [XmlAttribute()]
        public string Name
            {
            get { return name; }
            set { name = value; }
            }
        }
    }

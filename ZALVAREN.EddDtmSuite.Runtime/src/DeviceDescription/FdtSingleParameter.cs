/*
 * A flat XML element of seven string attributes that describes one parameter. Each attribute
 * defaults to empty, so one missing from the XML reads back as empty rather than null.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FdtSingleParameter
        {
        [XmlAttribute()]
        public string Name = "";

        [XmlAttribute()]
        public string Id = "";

        [XmlAttribute()]
        public string SemanticInformation = "";

        [XmlAttribute()]
        public string DataType = "";

        [XmlAttribute()]
        public string ItemType = "";

        [XmlAttribute()]
        public string ItemKind = "";

        [XmlAttribute()]
        public string ParameterReference = "";
        }
    }

using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The colours of the status LED for the device states.
    /// </summary>
    public class LedColorMap
    {
        [XmlElement("Led")]
        public List<LedColor> Items { get; set; } = new List<LedColor>();
    }

    public class LedColor
    {
        [XmlAttribute]
        public string State { get; set; }

        [XmlAttribute]
        public string Color { get; set; }
    }
}

using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// An index byte with a fixed value.
    /// </summary>
    public class VvoIndexConst : VvoIndex
    {
        [XmlAttribute]
        public int IndexValue { get; set; }
    }
}

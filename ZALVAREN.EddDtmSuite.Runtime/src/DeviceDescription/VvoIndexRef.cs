using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// An index byte read from the value of another device variable.
    /// </summary>
    public class VvoIndexRef : VvoIndex
    {
        [XmlAttribute]
        public string VariableReference { get; set; }
    }
}

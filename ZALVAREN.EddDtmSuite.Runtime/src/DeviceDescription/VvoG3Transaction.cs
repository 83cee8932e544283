using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// A transaction of the third VVO generation: addressed by its 16-bit transaction index alone.
    /// </summary>
    public class VvoG3Transaction : Transaction
    {
        [XmlAttribute]
        public int Index { get; set; }

        /// <summary>
        /// The transaction goes to the device in a telegram of its own.
        /// </summary>
        [XmlAttribute]
        public bool CommunicateSeparately { get; set; }
    }
}

/*
 * Maps an XML table of error codes for XmlSerializer: each ErrorCode element carries a numeric
 * Code attribute and repeated Reason and Removal elements, and each of those holds a LabelId
 * attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The device error codes with the text ids of their reasons and their removal.
    /// </summary>
    public class DeviceErrorCodes
    {
        /// <summary>
        /// XmlElement with no wrapper makes each ErrorCode child one item, so a table with none
        /// leaves the initialised empty list.
        /// </summary>
        [XmlElement("ErrorCode")]
        public List<DeviceErrorCode> Items { get; set; } = new List<DeviceErrorCode>();
    }

    public class DeviceErrorCode
    {
        [XmlAttribute("Code")]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Reason elements sit directly inside ErrorCode and keep their document order.
        /// </summary>
        [XmlElement("Reason")]
        public List<DeviceErrorText> ReasonTexte { get; set; } = new List<DeviceErrorText>();

        [XmlElement("Removal")]
        public List<DeviceErrorText> RemovalTexte { get; set; } = new List<DeviceErrorText>();
    }

    public class DeviceErrorText
    {
        [XmlAttribute]
        public string LabelId { get; set; }
    }
}

using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The icon file of each supported DTM id, read from the device icon table:
    /// &lt;DeviceIconInfos&gt;&lt;DeviceIcon DtmId="..." Icon="..."/&gt;...&lt;/DeviceIconInfos&gt;.
    /// A DTM id not in the table is a device this app does not support.
    /// </summary>
    public class DeviceIconInfos : Dictionary<string, string>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (empty)
                return;
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "DeviceIcon")
                {
                    string dtmId = reader.GetAttribute("DtmId");
                    if (!string.IsNullOrEmpty(dtmId))
                        this[dtmId] = reader.GetAttribute("Icon") ?? "";
                }
                reader.Skip();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var entry in this)
            {
                writer.WriteStartElement("DeviceIcon");
                writer.WriteAttributeString("DtmId", entry.Key);
                writer.WriteAttributeString("Icon", entry.Value);
                writer.WriteEndElement();
            }
        }
    }
}

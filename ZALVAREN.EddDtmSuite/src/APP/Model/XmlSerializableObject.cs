/*
 * Gives derived classes an XML string round trip. Serialize writes the instance's runtime type,
 * while DeSerialize reads back as T. SerializationContainer wraps one device object.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class XmlSerializableObject<T>
    {
        public string Serialize()
        {
            XmlSerializer s = new XmlSerializer(this.GetType());

            StringWriter w = new StringWriter();
            s.Serialize(w, this);
            return w.ToString();
        }

        public static T DeSerialize(string content)
        {
            XmlSerializer s = new XmlSerializer(typeof(T));

            StringReader r = new StringReader(content);
            return (T)s.Deserialize(r);
        }
    }

    public class SerializationContainer : XmlSerializableObject<SerializationContainer>
    {
        /// <summary>
        /// The element name written selects which of the two device types is used when reading the
        /// content back.
        /// </summary>
        [XmlElement(typeof(VvoDevice))]
        [XmlElement(typeof(VvoGatewayDevice))]

        public object Content{ get; set; }
    }

}

using System;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite
{
    /// <summary>
    /// Reads the bundled XML files into their classes. Kept here, below ZALVAREN.EddDtmSuite,
    /// because both ZALVAREN.EddDtmSuite and the styles of this part read such files.
    /// </summary>
    public static class GenericSerialization
    {
        /// <summary>
        /// Deserializes the XML in the stream as the given type; null when the stream is null or its
        /// XML does not fit the type.
        /// </summary>
        public static object ReadObjectFromXml(Stream stream, Type type)
        {
            if (stream == null)
            {
                return null;
            }

            try
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}

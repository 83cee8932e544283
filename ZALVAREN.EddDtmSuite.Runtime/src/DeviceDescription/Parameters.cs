/*
 * Holds a device description's parameter list and reads it from XML text; the constructor starts
 * Items as an empty collection, so a fresh instance is usable.
 */
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// The parameter list of a device description.
    /// </summary>
    public class Parameters
    {
        public Parameters()
        {
            this.Items = new ParameterCollection();
        }

        [XmlArrayItem(typeof(Parameter))]
        public ParameterCollection Items { get; set; }

        public static Parameters DeSerialize(string content)
        {
            using (StringReader reader = new StringReader(content))
            {
                // XmlSerializer throws InvalidOperationException when the text is not a valid
                // Parameters document.
                return (Parameters) new XmlSerializer(typeof(Parameters)).Deserialize(reader);
            }
        }
    }
}

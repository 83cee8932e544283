/*
 * Adds the HART byte length and command number to the channel attributes inherited from
 * ProcessChannel. Both are kept as raw strings and written as XML attributes.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class HARTProcessChannel : ProcessChannel
        {
        string byteLength;
        string commandNumber;

        [XmlAttribute()]
        public string ByteLength
            {
            get { return byteLength; }
            set { byteLength = value; }
            }


        [XmlAttribute()]
        public string CommandNumber
            {
            get { return commandNumber; }
            set { commandNumber = value; }
            }
        }
    }

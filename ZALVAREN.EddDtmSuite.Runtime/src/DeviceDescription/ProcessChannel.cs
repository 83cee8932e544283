/*
 * Base for the HART, Modbus and PB channel classes. It holds the channel reference, status
 * channel, data type and signal type as string XML attributes that every derived channel inherits.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class ProcessChannel
        {
        /// <summary>
        /// No field has a default, so each stays null until it is set or read from XML.
        /// </summary>
        string channelReference;
        string statusChannel;
        string dataType;
        string signalType;

        [XmlAttribute()]
        public string ChannelReference
            {
            get { return channelReference; }
            set { channelReference = value; }
            }

        [XmlAttribute()]
        public string StatusChannel
            {
            get { return statusChannel; }
            set { statusChannel = value; }
            }

        [XmlAttribute()]
        public string DataType
            {
            get { return dataType; }
            set { dataType = value; }
            }

        [XmlAttribute()]
        public string SignalType
            {
            get { return signalType; }
            set { signalType = value; }
            }
        }
    }

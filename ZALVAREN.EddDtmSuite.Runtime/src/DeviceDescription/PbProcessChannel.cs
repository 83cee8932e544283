/*
 * Extends ProcessChannel with a channel number, a DP bit position and length, four DPV1 values and
 * status logic text for one PB channel. All are stored as unparsed strings and written as XML
 * attributes.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class PbProcessChannel : ProcessChannel
        {
        /// <summary>
        /// Values that look numeric, such as positions and lengths, stay strings. No field is
        /// initialized, so absent attributes remain null.
        /// </summary>
        string number;
        string dpBitPosition;
        string dpBitLength;
        string dpv1Api;
        /// <summary>
        /// The DPV1 values are independent attributes; nothing here checks that they are consistent
        /// with each other.
        /// </summary>
        string dpv1SlotNumber;
        string dpv1Index;
        string dpv1BitPosition;
        string statusInformationLogic;

        [XmlAttribute()]
        public string Number
            {
            get { return number; }
            set { number = value; }
            }

        [XmlAttribute()]
        public string DpBitPosition
            {
            get { return dpBitPosition; }
            set { dpBitPosition = value; }
            }

        [XmlAttribute()]
        public string DpBitLength
            {
            get { return dpBitLength; }
            set { dpBitLength = value; }
            }

        [XmlAttribute()]
        public string Dpv1Api
            {
            get { return dpv1Api; }
            set { dpv1Api = value; }
            }

        [XmlAttribute()]
        public string Dpv1SlotNumber
            {
            get { return dpv1SlotNumber; }
            set { dpv1SlotNumber = value; }
            }

        [XmlAttribute()]
        public string Dpv1Index
            {
            get { return dpv1Index; }
            set { dpv1Index = value; }
            }

        [XmlAttribute()]
        public string Dpv1BitPosition
            {
            get { return dpv1BitPosition; }
            set { dpv1BitPosition = value; }
            }

        [XmlAttribute()]
        public string StatusInformationLogic
            {
            get { return statusInformationLogic; }
            set { statusInformationLogic = value; }
            }
        }
    }

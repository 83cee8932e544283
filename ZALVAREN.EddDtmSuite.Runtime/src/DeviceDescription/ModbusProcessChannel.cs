/*
 * Adds four Modbus-specific string attributes to the shared channel attributes from
 * ProcessChannel. Values are stored unparsed, so address and quantity are not checked for being
 * numeric here.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class ModbusProcessChannel : ProcessChannel
        {
        /// <summary>
        /// None of these fields is initialized, so an attribute absent from the XML stays null.
        /// </summary>
        string iecDataType;
        string modbusDataTypes;
        string address;
        string quantity;

        [XmlAttribute()]
        public string IecDataType
            {
            get { return iecDataType; }
            set { iecDataType = value; }
            }

        [XmlAttribute()]
        public string ModbusDataTypes
            {
            get { return modbusDataTypes; }
            set { modbusDataTypes = value; }
            }
        [XmlAttribute()]
        public string Address
            {
            get { return address; }
            set { address = value; }
            }
        [XmlAttribute()]
        public string Quantity
            {
            get { return quantity; }
            set { quantity = value; }
            }
        }
    }

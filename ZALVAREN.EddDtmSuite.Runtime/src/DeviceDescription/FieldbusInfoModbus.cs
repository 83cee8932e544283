/*
 * Modbus variant of FieldbusInfo; the serializer writes each element of channels as a
 * ModbusProcessChannel item.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class FieldbusInfoModbus : FieldbusInfo
        {
        [XmlArrayItem(typeof(ModbusProcessChannel))]
        public ModbusProcessChannel[] channels;
        }
    }

using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// An index byte taken from the block or item number of the value, plus an offset.
    /// </summary>
    public class VvoIndexEnum : VvoIndex
    {
        public enum IndexEnumType
        {
            None,
            Calc,
            BlockNo,
            X,
            SmgV2,
            DisplayUnitBarF,
            EnumTransactionNb
        }

        [XmlAttribute]
        public IndexEnumType IndexType { get; set; }

        [XmlAttribute]
        public int Offset { get; set; }
    }
}

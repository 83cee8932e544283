using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// What an echo curve request (or false signal action) of a P3 device asks for, handed to the
    /// device layer as XML.
    /// </summary>
    public class RequestEchoCurvesP3
    {
        [XmlAttribute]
        public bool EchoCurve { get; set; }

        [XmlAttribute]
        public bool FalseSignal { get; set; }

        [XmlAttribute]
        public int FalseSignalAction { get; set; }

        [XmlAttribute]
        public double FalseSignalFunctionDistance { get; set; }

        [XmlAttribute]
        public double FalseSignalFunctionRangeFrom { get; set; }

        [XmlAttribute]
        public double FalseSignalFunctionRangeTo { get; set; }

        [XmlAttribute]
        public int UnitCode { get; set; }

        public string SerializeXml()
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(RequestEchoCurvesP3)).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }
}

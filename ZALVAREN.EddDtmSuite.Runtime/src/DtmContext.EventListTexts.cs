namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System.Xml.Serialization;

    /// <summary>
    /// The event list texts the device documentation of ZALVAREN.EddDtmSuite.APP takes from the context: the labels and
    /// the value lists of the event list. They are not saved with the context; until the app sets
    /// them they are null and the documentation goes without them.
    /// </summary>
    public partial class DtmContext
    {
        [XmlIgnore]
        public DtmContextData EventListLabels { get; set; }

        [XmlIgnore]
        public DtmContextData EventListEnums { get; set; }
    }

    /// <summary>Data the context keeps for its callers, handed back as it was given.</summary>
    public class DtmContextData
    {
        private readonly object data;

        public DtmContextData(object data)
        {
            this.data = data;
        }

        public object GetData()
        {
            return this.data;
        }
    }
}

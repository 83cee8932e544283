/*
 * Holds startup switches; ComtestAvailable is skipped by XML serialization and can only be set
 * from inside this assembly.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class DtmStartOptions
    {
        public bool SynchronizedMode { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool ComtestAvailable { get; internal set; }
    }
}

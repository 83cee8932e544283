/*
 * Describes one version dependency as an XML element with four attributes. FromVersion, ToVersion
 * and DeviceTypes start as "*", so an element that omits them keeps "*" after deserialization.
 * Parameter.CompareTo compares all four values pairwise.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
    {
    public class Dependency
        {
        /// <summary>
        /// Name has no default and stays null unless it is set.
        /// </summary>
        string name;
        string deviceTypes;
        string fromVersion;
        string toVersion;

        [XmlAttribute()]
        public string Name
            {
            get { return name; }
            set { name = value; }
            }

        [XmlAttribute()]
        public string FromVersion
            {
            get { return fromVersion; }
            set { fromVersion = value; }
            }

        [XmlAttribute()]
        public string ToVersion
            {
            get { return toVersion; }
            set { toVersion = value; }
            }

        [XmlAttribute()]
        public string DeviceTypes
            {
            get { return deviceTypes; }
            set { deviceTypes = value; }
            }

        public Dependency()
            {
            fromVersion = "*";
            toVersion = "*";
            deviceTypes = "*";
            }
        }
    }

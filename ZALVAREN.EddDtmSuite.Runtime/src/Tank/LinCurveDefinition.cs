/*
 * Holds a linearisation curve as two parallel point arrays, a point count and the volumes at 0 %
 * and 100 %, and turns it to and from XML text. Both directions use an XmlSerializer built for
 * this base type. The XmlInclude list lets a derived tank definition be written and read back as
 * its own type. DeSerialize gives null for text the serializer rejects.
 */
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    /// <summary>
    /// A linearisation curve of up to 33 points (height xp, volume yp, in percent when calculated),
    /// stored in the device as XML text.
    /// </summary>
    [XmlInclude(typeof(TankDefinitionLy))]
    [XmlInclude(typeof(TankDefinitionSt))]
    [XmlInclude(typeof(TankDefinitionSphere))]
    [XmlInclude(typeof(TankDefinitionSegment))]
    [XmlInclude(typeof(TankDefinitionFormula))]
    [XmlInclude(typeof(TankDefinitionIsco))]
    [XmlInclude(typeof(TankDefinitionMcert))]
    public class LinCurveDefinition
    {
        /// <summary>
        /// Parallel arrays: entry i of xp pairs with entry i of yp. TankDefinitionSt.Calculate
        /// writes indices 0 to 32, so arrays set through Xp and Yp need at least 33 entries.
        /// </summary>
        protected double[] xp = new double[33];
        protected double[] yp = new double[33];
        /// <summary>
        /// Point count; TankDefinitionSt.Calculate sets it to 33.
        /// </summary>
        protected int np;
        protected double vol_0;
        protected double vol_100;

        public double[] Xp
        {
            get { return this.xp; }
            set { this.xp = value; }
        }

        public double[] Yp
        {
            get { return this.yp; }
            set { this.yp = value; }
        }

        [XmlAttribute]
        public int Np
        {
            get { return this.np; }
            set { this.np = value; }
        }

        [XmlAttribute]
        public double Vol_0
        {
            get { return this.vol_0; }
            set { this.vol_0 = value; }
        }

        [XmlAttribute]
        public double Vol_100
        {
            get { return this.vol_100; }
            set { this.vol_100 = value; }
        }

        /// <summary>Full name of the definition's type, e.g. "...Tank.TankDefinitionMcert".</summary>
        [XmlIgnore]
        public string TypeId
        {
            // Read from the runtime type, so a deserialized TankDefinitionSt reports its own name
            // and not this base class.
            get { return this.GetType().FullName; }
        }

        public string Serialize()
        {
            using (StringWriter writer = new StringWriter())
            {
                // The serializer is built for the base type. An instance of a derived type can
                // still be written, with its type name, because that type is listed in XmlInclude
                // above.
                new XmlSerializer(typeof(LinCurveDefinition)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>Null when the text is no curve definition.</summary>
        public static LinCurveDefinition DeSerialize(string content)
        {
            try
            {
                using (StringReader reader = new StringReader(content))
                {
                    return (LinCurveDefinition) new XmlSerializer(typeof(LinCurveDefinition)).Deserialize(reader);
                }
            }
            catch (System.InvalidOperationException)
            {
                // XmlSerializer reports malformed XML or an unexpected root element as
                // InvalidOperationException. Other exceptions still propagate.
                return null;
            }
        }
    }
}

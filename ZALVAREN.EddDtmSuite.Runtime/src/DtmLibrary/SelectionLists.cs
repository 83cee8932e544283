/*
 * Root container for serializing every selection list together with a version attribute.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The container of the different selection lists
    /// </summary>
    public class SelectionLists
    {
        private String version;
        /// <summary>
        /// XmlArrayItem makes each entry a SelectionList element; Version defaults to "0.0.0".
        /// </summary>
        [XmlArrayItem(typeof(SelectionList))]
        public SelectionListCollection Items;

        public SelectionLists()
        {
            this.Items = new SelectionListCollection();
            this.version = "0.0.0";
        }

        [XmlAttribute]
        public String Version
        {
            get { return this.version; }
            set { this.version = value; }
        }
    }
}

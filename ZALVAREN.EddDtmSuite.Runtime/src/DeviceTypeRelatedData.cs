/*
 * Holds per-device-type settings that XmlSerializer reads and writes as attributes of one element.
 * Because the serializer builds the object through the parameterless constructor, any attribute
 * missing from the XML keeps its constructor default.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class DeviceTypeRelatedData
	{
        string unitTableSelection;
        string dtmTypeName;
        bool plattformSupport;
        bool approvalSil;
        bool approvalWhg;

		/// <summary>
		/// The unit table defaults to "HART", DtmTypeName stays null, and both approvals stay false
		/// until they are set.
		/// </summary>
		public DeviceTypeRelatedData()
		{
            unitTableSelection = "HART";
            plattformSupport = false;
		}

        [XmlAttribute]
        public string UnitTableSelection
        {
			get { return unitTableSelection; }
			set { this.unitTableSelection = value; }
        }

        /// <summary>
        /// XmlSerializer writes no attribute for a null string, so an unset name is left out of the
        /// output.
        /// </summary>
        [XmlAttribute]
        public string DtmTypeName
        {
			get { return dtmTypeName; }
            set { dtmTypeName = value; }
        }

        [XmlAttribute]
        public bool PlattformSupport
        {
			get { return plattformSupport; }
            set { plattformSupport = value; }
        }

        [XmlAttribute]
        public bool ApprovalSil
        {
			get { return approvalSil; }
            set { approvalSil = value; }
        }

        [XmlAttribute]
        public bool ApprovalWhg
        {
			get { return approvalWhg; }
            set { approvalWhg = value; }
        }
	}
}

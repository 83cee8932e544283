/*
 * Holds a serializable table of units: a container with a collection of unit entries, each with an
 * ID, a label, the codes UnitCodeHart and UnitCodePAFF, and a country limitation number. No XML
 * markings are set, so the serializer writes every public property as an element.
 */
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    //================================================
    // Class GlobalUnits
    //================================================
    public class GlobalUnits
    {
        #region ### Members ###

        private GlobalUnitCollection items;
        #endregion

        #region ### Element Properties ###

        public GlobalUnitCollection Items
        {
            get { return this.items; }
            set { this.items = value; }
        }
        #endregion

        #region ### Constructor ###

        /// <summary>
        /// Starts with an empty collection so that entries can be added straight away.
        /// </summary>
        public GlobalUnits()
        {
            this.items = new GlobalUnitCollection();
        }
        #endregion
	}


    //================================================
    // Class GlobalUnit
    //================================================
    public class GlobalUnit
    {
        #region ### Members ###

        private string id;
        private string label;
        private int unitCodeHart;
        private int unitCodePaFf;
        private int countryLimitation;
        #endregion

		#region ### Element Properties ###

        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public string Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        public int UnitCodeHart
        {
            get { return this.unitCodeHart; }
            set { this.unitCodeHart = value; }
        }

        public int UnitCodePAFF
        {
            get { return this.unitCodePaFf; }
            set { this.unitCodePaFf = value; }
        }

        public int CountryLimitation
        {
            get { return this.countryLimitation; }
            set { this.countryLimitation = value; }
        }
        #endregion

        #region ### Constructor ###

        /// <summary>
        /// ID and label start empty, while the three numbers keep the int default 0, which reads
        /// the same as an explicitly set 0.
        /// </summary>
        public GlobalUnit()
        {
            this.id = string.Empty;
            this.label = string.Empty;
        }
        #endregion
    }
}

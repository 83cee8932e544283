using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Attributes zur Kennzeichnung exportierbarer Auswahllisten für das DD-Support Modul
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DDExportableUnitList : System.Attribute
    {
        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        public DDExportableUnitList()
        {
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public bool IsDDExportableUnitList
        {
            // Constant true. Like DDExportableList, this attribute carries no data beyond being
            // present on a method.
            get { return true; }
        }
    }

}

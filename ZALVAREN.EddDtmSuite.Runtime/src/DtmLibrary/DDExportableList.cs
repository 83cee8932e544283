using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Attributes zur Kennzeichnung exportierbarer Auswahllisten für das DD-Support Modul
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DDExportableList : System.Attribute
    {
        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        public DDExportableList()
        {
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public bool IsDDExportableList
        {
            // Always true. Applying the attribute to a method is the only thing that distinguishes
            // that method.
            get { return true; }
        }
    }

}

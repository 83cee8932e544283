using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Attributes für Funktionen (optional)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DtmMethodInfo : System.Attribute
    {
        /// <summary>
        /// Optional method-only attribute carrying a description, stored unchanged. Unlike
        /// DtmFunctionAttribute, it has no flag property.
        /// </summary>
        private String description;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="descr">Description of the Function</param>
        public DtmMethodInfo(String descr)
        {
            this.description = descr;
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public String Description
        {
            get { return this.description; }
        }
    }

}

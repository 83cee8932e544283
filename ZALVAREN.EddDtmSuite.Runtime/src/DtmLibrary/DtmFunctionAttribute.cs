using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Attributes zur Kennzeichnung nativer Funktionen
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DtmFunctionAttribute : System.Attribute
    {
        /// <summary>
        /// Applies to methods only. The description is stored as given, null included.
        /// </summary>
        private String description;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="description">Description of the Function</param>
        public DtmFunctionAttribute(String description)
        {
            this.description = description;
        }

        public DtmFunctionAttribute() : this(null)
        {
        }

        public DtmFunctionAttribute(String description, String[] usedVariables, String[] usedFunctions) : this(description)
        {
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public bool IsDtmFunction
        {
            // Always true. What marks a method is the presence of this attribute, not this value.
            get { return true; }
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

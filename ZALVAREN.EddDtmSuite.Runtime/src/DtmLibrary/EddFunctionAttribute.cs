using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Attributes zur Kennzeichnung EDD-nativer Funktionen
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EddFunctionAttribute : System.Attribute
    {
        /// <summary>
        /// Method-only marker for EDD-native functions. The description is stored unchanged, null
        /// included.
        /// </summary>
        private String description;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="descr">Description of the Function</param>
        public EddFunctionAttribute(String descr)
        {
            this.description = descr;
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public bool IsEddFunction
        {
            // Constant true. Only the attribute's presence on a method carries information.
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

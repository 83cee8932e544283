using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Attributes zur Übergabe genutzter Funktionen
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UsedFunctions : System.Attribute
    {
        private String list;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="FunctionName">Kommaseparierte Funktionsliste</param>
        public UsedFunctions(String FunctionName)
        {
            this.list = FunctionName;
        }

        public UsedFunctions() : this("")
        {
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public String Variables
        {
            // Returns the function list despite being named Variables. The string is kept exactly
            // as it was passed to the constructor.
            get { return this.list; }
        }
    }

}

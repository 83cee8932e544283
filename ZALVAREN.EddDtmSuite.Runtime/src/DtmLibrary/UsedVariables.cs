using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Definition eines Attributes zur Übergabe genutzter Variablen
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UsedVariables : System.Attribute
    {
        /// <summary>
        /// The comma-separated list is kept as one raw string. No splitting, trimming or null check
        /// happens here.
        /// </summary>
        private String list;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="VarName">Kommaseparierte Variablenliste</param>
        public UsedVariables(String VarName)
        {
            this.list = VarName;
        }

        public UsedVariables() : this("")
        {
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public String Variables
        {
            get { return this.list;}
        }
    }

}

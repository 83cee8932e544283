using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Tags a method with one platform type. P2 is 0, so it is also the value of an unset Types
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DDExportablePlattformType : System.Attribute
    {
        /// <summary>
        /// Eumeration of the type
        /// </summary>
        public enum Types
        {
            P2 = 0,
            P3 = 1
        }

        private Types plattformType;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="type">plattform type</param>
        public DDExportablePlattformType(Types type)
        {
            this.plattformType = type;
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public Types PlattformType
        {
            get { return this.plattformType; }
        }
    }

}

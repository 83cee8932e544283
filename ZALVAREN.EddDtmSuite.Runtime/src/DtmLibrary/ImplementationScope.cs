using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Tags a method with an implementation scope. The property holding it is named PlattformType,
    /// although it returns ImplementationScope.Types. Prototype is 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ImplementationScope : System.Attribute
    {
        /// <summary>
        /// Eumeration of the type
        /// </summary>
        public enum Types
        {
            Prototype = 0,
            Generic = 1,
            P2Only = 2,
            P3Only = 3,
            METOnly = 4,
            ProtracOnly = 5
        }

        private Types plattformType;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="type">implementation scope</param>
        public ImplementationScope(Types type)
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

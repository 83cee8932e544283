using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Tags a method with one fieldbus type. The enum values are numbered explicitly, so reordering
    /// the members keeps their numbers, and Global is 0, the default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DDExportableFieldbusType : System.Attribute
    {
        /// <summary>
        /// Eumeration of the types
        /// </summary>
        public enum Types
        {
            Global = 0,
            HART = 1,
            Profibus = 2,
            FF = 3,
            Profibus_FF = 4,
            Modbus = 5,
            Bluetooth = 6,
            SDI = 7
        }

        private Types fieldbusType;

        /// <summary>
        /// Konstruktor der Attributklasse
        /// </summary>
        /// <param name="fieldbusTypes">fieldbus type</param>
        public DDExportableFieldbusType(Types fieldbusTypes)
        {
            this.fieldbusType = fieldbusTypes;
        }

        /// <summary>
        /// Property der Attributklasse
        /// </summary>
        public Types FieldbusType
        {
            get { return this.fieldbusType; }
        }
    }

}

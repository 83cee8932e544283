using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{    
    /// <summary>
    /// Definition eines Block-Parameters
    /// </summary>
    public class BlockParameter
    {
        /// <summary>
        /// A named default value for one block parameter. All values are kept as strings.
        /// </summary>
        private String name;
        private String defaultValue;
        private String deviceTypes;

        /// <summary>
        /// Konstruktor der BlockParameter-Klasse 
        /// </summary>
        /// <param name="name">Name des internen BlockParameters</param>
        /// <param name="defaultValue">Wert des internen BlockParameters</param>
        public BlockParameter(String name, String defaultValue)
        {
            this.name = name;
            this.defaultValue = defaultValue;
            // The two-argument form sets DeviceTypes to "*" instead of a list of type names.
            this.deviceTypes = "*";
        }

        /// <summary>
        /// Konstruktor der BlockParameter-Klasse 
        /// </summary>
        /// <param name="name">Name des internen BlockParameters</param>
        /// <param name="defaultValue">Wert des internen BlockParameters</param>
        /// <param name="deviceTypes">Names der Gerätetypen für deren Verwendung das Blockparameter notwendig ist</param>        
        public BlockParameter(String name, String defaultValue, String deviceTypes)
        {
            this.name = name;
            this.defaultValue = defaultValue;
            // deviceTypes is a semicolon-separated list, as in the "140;160;340;360;840;860" used
            // by BlockDefEB.
            this.deviceTypes = deviceTypes;
        }

        /// <summary>
        /// Property der Blockparameterklasse
        /// </summary>
        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Property der Blockparameterklasse
        /// </summary>
        public String DefaultValue
        {
            get { return this.defaultValue; }
            set { this.defaultValue = value; }
        }

        /// <summary>
        /// Property der Blockparameterklasse
        /// </summary>
        public String DeviceTypes
        {
            get { return this.deviceTypes; }
            set { this.deviceTypes = value; }
        }
    }

    /// <summary>
    /// Basisklasse für die EB-Blockparameter
    /// </summary>
    public class BlockDefEB
    {
        /// <summary>
        /// Enumeration of the electronic types
        /// </summary>
        public enum EbTypes
        {
            Undefined = 0,
            Contact = 1,
            Current = 2,
            Voltage = 3,
            Hart = 4,
            Profibus = 5,
            FF = 6
        }

        /// <summary>
        /// Enumeration of sensor values
        /// </summary>
        public enum SensorValues
        {
            /// <summary>
            /// Phys, Temp and Primary to Forth carry the same numbers as BlockDefFB.OutValues Phys,
            /// Temperature and Pv to Qv.
            /// </summary>
            Undefined = -1,
            Phys = 0,
            Temp = 5,
            DistLevelFlex67 = 9,
            Primary = 11,
            Secondary = 12,
            Third = 13,
            Forth = 14
        }

        /// <summary>
        /// Filled by the base constructor. Derived constructors append their parameters after the
        /// five standard ones.
        /// </summary>
        protected BlockParameterCollection Items;

        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        /// <param name="type">Typ der Electronics-Box</param>
        public BlockDefEB(String type)
        {
            // The type string is the number of an EbTypes member written as text. The derived
            // blocks pass "1" for Contact, "2" for Current and "4" for Hart.
            this.Items = new BlockParameterCollection();
            this.Items.Add(new BlockParameter("EbType", type));
            this.Items.Add(new BlockParameter("EbValueSel", "0"));
            // Starts at -1, like FbChangeCounter.
            this.Items.Add(new BlockParameter("EbChangeCounter", "-1"));

            // These two have empty defaults and are limited to the listed device types. The other
            // standard parameters use the "*" default.
            this.Items.Add(new BlockParameter("EbMwStatistics", "", "140;160;340;360;840;860"));
            this.Items.Add(new BlockParameter("EbMwState", "", "140;160;340;360;840;860"));
        }

        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        /// <param name="type">Typ der Electronics-Box</param>
        public BlockDefEB(String type, String valueSel)
        {
            // Builds the same standard set as the other constructor. Only EbValueSel comes from
            // the caller instead of being "0".
            this.Items = new BlockParameterCollection();
            this.Items.Add(new BlockParameter("EbType", type));
            this.Items.Add(new BlockParameter("EbValueSel", valueSel));
            this.Items.Add(new BlockParameter("EbChangeCounter", "-1"));

            this.Items.Add(new BlockParameter("EbMwStatistics", "", "140;160;340;360;840;860"));
            this.Items.Add(new BlockParameter("EbMwState", "", "140;160;340;360;840;860"));
        }
        
        /// <summary>
        /// Methode für Zugriff auf die internen Parameter
        /// </summary>
        /// <returns>interne Parameterliste</returns>        
        public BlockParameterCollection GetBlockParameter()
        {
            // Returns the block's own collection, not a copy, so changes made by the caller alter
            // this block.
            return this.Items;
        }
    }

    /// <summary>
    /// Klasse mit Blockparameter für einen digitalen Kontakteingang
    /// </summary>
    public class BlockDefEbDigital : BlockDefEB
    {
        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        public BlockDefEbDigital() :
            base("1")
        {
            //Referenz: Standard Parameter anzeigen, von Dialog aus editierbar
            this.Items.Add(new BlockParameter("EbMwDigitalInput", "", "140;160;340;360;840;860"));
        }
    }

    /// <summary>
    /// Klasse mit Blockparameter für einen Stromeingang
    /// </summary>
    public class BlockDefEbStrom : BlockDefEB
    {
        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        public BlockDefEbStrom() :
            base("2")
        {
            //Standard Parameter für einen Stromeingang, Default Wertebereich: 4-20mA
            this.Items.Add(new BlockParameter("EbUnitSel", "39"));
            this.Items.Add(new BlockParameter("EbRangeMax", "20"));
            this.Items.Add(new BlockParameter("EbRangeMin", "4"));
            this.Items.Add(new BlockParameter("EbSensorTypeSel", "10")); //passiv
        }
    }

    /// <summary>
    /// Klasse mit Blockparameter für einen HART-Eingang
    /// </summary>
    public class BlockDefEbHart : BlockDefEB
    {
        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        public BlockDefEbHart() :
            base("4")
        {
            //HART Parameter
            this.Items.Add(new BlockParameter("EbSensorAddress", "0"));
            // Numeric fields start at "0", and the descriptive text fields start at "---".
            this.Items.Add(new BlockParameter("EbSensorSerialnumber", "0"));
            this.Items.Add(new BlockParameter("EbSensorTag", ""));
            this.Items.Add(new BlockParameter("EbUnitSel", "0"));
            this.Items.Add(new BlockParameter("EbSensorTypeSel", "0")); //aktiv
            this.Items.Add(new BlockParameter("EbSensorSerialnumberText", "---"));
            this.Items.Add(new BlockParameter("EbSensorTypeText", "---"));
            this.Items.Add(new BlockParameter("EbSensorTypeId", "0"));
        }
    }

    /// <summary>
    /// Klasse mit Blockparameter für einen HART-Eingang
    /// </summary>
    public class BlockDefEbHartPRad : BlockDefEB
    {
        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        public BlockDefEbHartPRad(String addr, String valueSel) :
            base("4", valueSel)
        {
            //HART Parameter
            this.Items.Add(new BlockParameter("EbSensorAddress", addr));
            // Differs from BlockDefEbHart: the address and EbValueSel come from the caller, and
            // neither EbUnitSel nor EbSensorTypeId is added.
            this.Items.Add(new BlockParameter("EbSensorSerialnumber", "0"));
            this.Items.Add(new BlockParameter("EbSensorTag", ""));
            this.Items.Add(new BlockParameter("EbSensorTypeSel", "0")); //aktiv
            this.Items.Add(new BlockParameter("EbSensorSerialnumberText", "---"));
            this.Items.Add(new BlockParameter("EbSensorTypeText", "---"));
        }
    }

    /// <summary>
    /// Klasse mit Blockparameter für einen Schalteingang
    /// </summary>
    public class BlockDefEbSchaltPRad : BlockDefEB
    {
        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        public BlockDefEbSchaltPRad() :
            base("1")
        {
            //Schalteingang Parameter
            this.Items.Add(new BlockParameter("EbSensorTypeSel", "7"));
            // A contact-type block ("1") with a fixed EbSensorTypeSel of 7 and no address, unit or
            // range parameters.
            this.Items.Add(new BlockParameter("EbSensorTypeText", "---"));
        }
    }

    /// <summary>
    /// Klasse mit Blockparameter für einen HART-Eingang mit mobilem Sensor
    /// </summary>
    public class BlockDefEbHartPMobile : BlockDefEB
    {
        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        public BlockDefEbHartPMobile() :
            base("4")
        {
            //HART Parameter
            this.Items.Add(new BlockParameter("EbSensorAddress", "0"));
            this.Items.Add(new BlockParameter("EbSensorSerialnumber", "0"));
            this.Items.Add(new BlockParameter("EbSensorTag", ""));
            this.Items.Add(new BlockParameter("EbUnitSel", "0"));
            // Unlike BlockDefEbHart, this block adds a range with defaults from 0 to 1.
            this.Items.Add(new BlockParameter("EbRangeMax", "1"));
            this.Items.Add(new BlockParameter("EbRangeMin", "0"));
            this.Items.Add(new BlockParameter("EbSensorTypeSel", "0"));
            this.Items.Add(new BlockParameter("EbSensorSerialnumberText", "---"));
            this.Items.Add(new BlockParameter("EbSensorTypeText", "---"));
            this.Items.Add(new BlockParameter("EbSensorTypeId", "0"));
        }
    }

    /// <summary>
    /// Klasse mit Blockparameter für einen HART-Eingang mit mobilem Sensor
    /// </summary>
    public class BlockDefEbHartPMobile2
    {
        /// <summary>
        /// Not derived from BlockDefEB, so it has no EbType, EbValueSel, EbChangeCounter or EbMw
        /// parameters and shares no base type with the other blocks. Only GetBlockParameter matches
        /// them by name.
        /// </summary>
        protected BlockParameterCollection Items;

        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den EB-Standard-Parametern 
        /// </summary>
        public BlockDefEbHartPMobile2()
        {
            this.Items = new BlockParameterCollection();

            //HART Parameter
            this.Items.Add(new BlockParameter("EbValueSel_0", "255"));
            // Eight indexed slots, 0 to 7, each with EbValueSel 255 and EbUnitSel 0. Each name is
            // the base name, an underscore and the index.
            this.Items.Add(new BlockParameter("EbValueSel_1", "255"));
            this.Items.Add(new BlockParameter("EbValueSel_2", "255"));
            this.Items.Add(new BlockParameter("EbValueSel_3", "255"));
            this.Items.Add(new BlockParameter("EbValueSel_4", "255"));
            this.Items.Add(new BlockParameter("EbValueSel_5", "255"));
            this.Items.Add(new BlockParameter("EbValueSel_6", "255"));
            this.Items.Add(new BlockParameter("EbValueSel_7", "255"));

            this.Items.Add(new BlockParameter("EbUnitSel_0", "0"));
            this.Items.Add(new BlockParameter("EbUnitSel_1", "0"));
            this.Items.Add(new BlockParameter("EbUnitSel_2", "0"));
            this.Items.Add(new BlockParameter("EbUnitSel_3", "0"));
            this.Items.Add(new BlockParameter("EbUnitSel_4", "0"));
            this.Items.Add(new BlockParameter("EbUnitSel_5", "0"));
            this.Items.Add(new BlockParameter("EbUnitSel_6", "0"));
            this.Items.Add(new BlockParameter("EbUnitSel_7", "0"));
        }

        /// <summary>
        /// Methode für Zugriff auf die internen Parameter
        /// </summary>
        /// <returns>interne Parameterliste</returns>        
        public BlockParameterCollection GetBlockParameter()
        {
            // Returns the live collection, not a copy.
            return this.Items;
        }
    }
}

using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Basisklasse für die FB-Blockparameter
    /// </summary>
    public class BlockDefFB
    {
        /// <summary>
        /// Enumeration of field applications
        /// </summary>
        public enum DeviceApplications
        {
            Standard = 0,
            Interface = 1,
            PressVessel = 2,
            Density = 3
        }

        /// <summary>
        /// Enumeration of field applications
        /// </summary>
        public enum FbApplications
        {
            /// <summary>
            /// Values are explicit and not contiguous; 4 is unused.
            /// </summary>
            Undefined = 0,
            Generic = 1,
            Level = 2,
            Pressure = 3,
            Interface = 5,
            Temperature = 6,
            Difference = 7,
            Flow = 8
        }

        /// <summary>
        /// Enumeration of field applications
        /// </summary>
        public enum MetApplications
        {
            Standard = 0,
            Interface = 1,
            PressurizedVessel = 2
        }

        /// <summary>
        /// Enumeration of the output values
        /// </summary>
        public enum OutValues
        {
            /// <summary>
            /// Numbers are explicit and sparse: 6, 8, 9 and 15 to 18 are unused, and the digital
            /// and battery values start at 1000.
            /// </summary>
            Phys = 0, // physikalischer Messwert
            Percent = 1, // Prozentwert 0-100%
            LinPercent = 2, // linearisierter Prozentwert
            Scaled = 3, // skalierter Wert
            Current = 4, // Stromwert 0-24 mA
            Temperature = 5, // Temperaturwert
            LevelHeight = 7, // Füllhöhe
            SensorValue = 10,
            Pv = 11, // primary value
            Sv = 12, // secondary value
            Tv = 13, // third value
            Qv = 14, // forth value

            Totalizer1 = 19,
            Totalizer2 = 20,
            DigitalValue = 1000, // Diskretwert 0/1
            BatteryState = 1001 // Batteriestatus
        }

        /// <summary>
        /// Enumeration of field applications
        /// </summary>
        public enum SensorTypes
        {
            /// <summary>
            /// Declared out of numeric order, but the explicit values mean declaration order has no
            /// effect. 9, 11 and 12 are unused.
            /// </summary>
            Undefined = 0,
            Son = 3,
            Puls = 4,
            Flex = 5,
            Bar = 1,
            Dif = 2,
            Cap = 6,
            Switch = 7,
            Temp = 8,
            Current = 10,
            HART = 13,
            InterfaceFlex = 14,
            Radiometrie = 15
        }

        protected BlockParameterCollection Items;

        /// <summary>
        /// Konstruktor der Block-Klasse. Erstellt einen Block mit den FB-Standard-Parametern 
        /// </summary>
        /// <param name="type">Typ der Anwendung (VL-; RODIS- oder HAT)</param>
        /// <param name="tag">Bezeichnungstext</param>
        public BlockDefFB(String type, String tag)
        {
            // Every default is a string. Scaling defaults to 0 to 100, percent adjustment to 0 to
            // 100, and physical adjustment and its range to 0 to 1.
            this.Items = new BlockParameterCollection();
            this.Items.Add(new BlockParameter("FbType", type));
            this.Items.Add(new BlockParameter("FbTag", tag));
            this.Items.Add(new BlockParameter("FbScalingUnitSel", "0"));
            this.Items.Add(new BlockParameter("FbScalingUserDefinedUnit", ""));
            this.Items.Add(new BlockParameter("FbScalingMin", "0"));
            this.Items.Add(new BlockParameter("FbScalingMax", "100"));
            this.Items.Add(new BlockParameter("FbScalingUnitGroupSel", "0"));
            this.Items.Add(new BlockParameter("FbScalingFormat", "2"));
            this.Items.Add(new BlockParameter("FbIntegrationTime", "0"));
            this.Items.Add(new BlockParameter("FbAdjustMinPhysical", "0"));
            this.Items.Add(new BlockParameter("FbAdjustMaxPhysical", "1"));
            this.Items.Add(new BlockParameter("FbAdjustPhysRangeMax", "1"));
            this.Items.Add(new BlockParameter("FbAdjustPhysRangeMin", "0"));
            this.Items.Add(new BlockParameter("FbAdjustMinPercent", "0"));
            this.Items.Add(new BlockParameter("FbAdjustMaxPercent", "100"));
            this.Items.Add(new BlockParameter("FbAdjustFormat", "3"));
            this.Items.Add(new BlockParameter("FbChangeDate", "0"));
            // Starts at -1, as EbChangeCounter does.
            this.Items.Add(new BlockParameter("FbChangeCounter", "-1"));
            this.Items.Add(new BlockParameter("FbDensity", "1"));
            this.Items.Add(new BlockParameter("FbDensityUnitSel", "96"));
            this.Items.Add(new BlockParameter("FbDkValue", "1"));
            this.Items.Add(new BlockParameter("FbLinearisationTypeSel", "0"));
            this.Items.Add(new BlockParameter("FbOptSuppressNegValues", "0"));
            this.Items.Add(new BlockParameter("FbApprovalWhg", "0"));
            // The only default derived from an enum: FbApplications.Generic becomes "1".
            this.Items.Add(new BlockParameter("FbApplicationType", ((int)FbApplications.Generic).ToString()));
        }

        /// <summary>
        /// Methode für Zugriff auf die internen Parameter
        /// </summary>
        /// <returns>interne Parameterliste</returns>        
        public BlockParameterCollection GetBlockParameter()
        {
            // Returns the live collection, not a copy, so changes made by the caller alter this
            // block.
            return this.Items;
        }

    }
}

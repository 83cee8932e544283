namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für MET 625
    /// </summary>
    public class DefaultBlockConfigMet625
    {
        /// <summary>
        /// The variables
        /// </summary>
        private readonly InstanceVariables variables;

        /// <summary>
        /// The parameters
        /// </summary>
        private readonly Parameters parameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultBlockConfigMet625"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigMet625(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            // Unlike MET 624, each output, display, process image and command block here is passed
            // its own position number rather than a fixed "1" or "0".
            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            // Erstellen der Ethernet-Messblöcke, Index 0 (Prozessdaten 1), Index 1 (Prozessdaten 2)
            for (int iterator = 1; iterator <= 2; iterator++)
            {
                builder.CreateBlock(iterator, new BlockDefEbHart());
            }

            // Erstellen des Ethernet-Messblocks, Index 2 (Status-Prozessdaten)
            builder.CreateBlock(16, new BlockDefEbStrom());

            // Erstellen der Funktionsblöcke für Prozessvariable, Index 0, Index 1 (Prozessvariable 12), Index 2 (Prozessvariable 3)
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG No. 1"));
            builder.CreateBlock(2, new BlockDefFbStandard("2", "TAG No. 2"));
            // The difference block takes only a tag. It sits at number 3, after the two standard
            // function blocks.
            builder.CreateBlock(3, new BlockDefFbDifference("TAG No. 3"));

            // Erstellen des Failure-Signal-Abbilders
            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            // Erstellen der Relaisabbilder, Index 0, Index 1, Index 2 (Prozessausgang Relais123)
            for (int iterator = 8; iterator <= 10; iterator++)
            {
                // iterator - 7 maps blocks 8, 9 and 10 to "1", "2" and "3".
                builder.CreateBlock(iterator, new BlockDefAbStandardRelais((iterator - 7).ToString()));
            }

            // Erstellen der Stromausgangsabbilder, Index 0, Index 1, Index 2 (Analogausgang 123)
            for (int iterator = 2; iterator <= 4; iterator++)
            {
                // iterator - 1 maps blocks 2, 3 and 4 to "1", "2" and "3".
                builder.CreateBlock(iterator, new BlockDefAbStromStd((iterator - 1).ToString()));
            }

            // Erstellen der Displayabbilder, Index 0, Index 1, Index 2 (Displayabbilder 123)
            for (int iterator = 18; iterator <= 20; iterator++)
            {
                // iterator - 17 maps blocks 18, 19 and 20 to "1", "2" and "3".
                builder.CreateBlock(iterator, new BlockDefAbDis((iterator - 17).ToString()));
            }

            // Erstellen der Prozessbilder, Index 0, Index 1, Index 2, Index 3, Index 4, Index 5 (Prozessbild 123456)
            for (int iterator = 1; iterator <= 6; iterator++)
            {
                // Images 1 to 3 get their own number, the same numbers as function blocks 1 to 3;
                // images 4 to 6 get "0".
                if (iterator <= 3)
                {
                    builder.CreateBlock(iterator, new BlockDefPB((iterator).ToString()));
                }
                else
                {
                    builder.CreateBlock(iterator, new BlockDefPB("0"));
                }
            }

            // Erstellen der Linearisation-Tabellen, Index 0, Index 1, Index 2 (Linearisation-Tabelle 123)
            for (int iterator = 128; iterator <= 130; iterator++)
            {
                builder.CreateBlock(iterator, new BlockDefLT());
                // Element 1 of both axes is set to 100 after each of tables 128 to 130 is created.
                this.variables.GetVariable("LinTabX", "LT", iterator, 1).ValueDbl = 100;
                this.variables.GetVariable("LinTabY", "LT", iterator, 1).ValueDbl = 100;
            }

            // Erstellen der Trendblöcke, Index 0, Index 1, Index 2 (CorrTrend 123)
            builder.CreateBlock(0, new BlockDefTB("34"));
            // Trend blocks start at 0. Block 0 gets TrendMaxMemory "34", and blocks 1 and 2 get
            // "33".
            builder.CreateBlock(1, new BlockDefTB("33"));
            builder.CreateBlock(2, new BlockDefTB("33"));

            // Erstellen der Meldeblöcke Index 0...14 (Status-Mw 0...14)
            for (int iterator = 1; iterator <= 15; iterator++)
            {
                builder.CreateBlock(iterator, new BlockDefMB(0, 0));
            }

            // Erstellen der Commandblöcke, Index 0, Index 1, Index 2 (Command 123)
            for (int iterator = 1; iterator <= 3; iterator++)
            {
                // Command blocks 1 to 3 are passed "1" to "3".
                builder.CreateBlock(iterator, new BlockDefCB((iterator).ToString()));
            }
        }
    }
}

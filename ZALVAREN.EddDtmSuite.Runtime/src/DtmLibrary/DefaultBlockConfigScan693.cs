namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für SCANplus 693
    /// </summary>
    public class DefaultBlockConfigScan693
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
        /// Initializes a new instance of the <see cref="DefaultBlockConfigScan693"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigScan693(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            // This layout has fifteen channels, so most groups below run over fifteen numbers. No
            // relay or current-output blocks are created.
            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            // Erstellen der Ethernet-Messblöcke, Index 0...14 (Prozessdaten 1...15)
            for (int iterator = 1; iterator < 16; iterator++)
            {
                // iterator < 16 covers blocks 1 to 15.
                builder.CreateBlock(iterator, new BlockDefEbHart());
            }

            // Erstellen des Ethernet-Messblocks, Index 2 (Status-Prozessdaten)
            builder.CreateBlock(16, new BlockDefEbStrom());

            // Erstellen der Funktionsblöcke für Prozessvariablen, Index 0...14 (Prozessvariable 1...15)
            for (int iterator = 1; iterator < 16; iterator++)
            {
                // The tag text follows the block number, so block 7 gets "TAG No. 7".
                builder.CreateBlock(iterator, new BlockDefFbStandard(iterator.ToString(), "TAG No. " + iterator.ToString()));
            }

            // Erstellen des Failure-Signal-Abbilders
            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            // Erstellen der DisplayAbbilder, Index 0...14 (Display 1...15)
            for (int iterator = 18; iterator <= 32; iterator++)
            {
                // iterator - 17 maps displays 18 to 32 onto "1" to "15".
                builder.CreateBlock(iterator, new BlockDefAbDis((iterator - 17).ToString()));
            }

            // Erstellen der Prozessbilder, Index 0...29 (Prozessbild 1...30)
            for (int iterator = 1; iterator <= 30; iterator++)
            {
                // Images 1 to 15 get their own number; images 16 to 30 get "0".
                if (iterator <= 15)
                {
                    builder.CreateBlock(iterator, new BlockDefPB(iterator.ToString()));
                }
                else
                {
                    builder.CreateBlock(iterator, new BlockDefPB("0"));
                }
            }

            // Erstellen der Linearisation-Tabellen, Index 0...14 (Linearisation-Tabelle 1...15)
            for (int iterator = 128; iterator <= 142; iterator++)
            {
                // There are fifteen tables, 128 to 142, and each has element 1 of both axes set to
                // 100.
                builder.CreateBlock(iterator, new BlockDefLT());
                this.variables.GetVariable("LinTabX", "LT", iterator, 1).ValueDbl = 100;
                this.variables.GetVariable("LinTabY", "LT", iterator, 1).ValueDbl = 100;
            }

            // Erstellen der Trendblöcke, Index 0...14 (CorrTrend 1...15)
            builder.CreateBlock(0, new BlockDefTB("16"));
            // Block 0 gets TrendMaxMemory "16" and blocks 1 to 14 get "6", giving fifteen trend
            // blocks numbered 0 to 14.
            for (int iterator = 1; iterator <= 14; iterator++)
            {
                builder.CreateBlock(iterator, new BlockDefTB("6"));
            }

            // Erstellen der Meldeblöcke Index 0...14 (Status-Mw 0...14)
            for (int iterator = 1; iterator <= 15; iterator++)
            {
                builder.CreateBlock(iterator, new BlockDefMB(0, 0));
            }

            // Erstellen der Commandblöcke, Index 0...14 (Command 1..15)
            for (int iterator = 1; iterator <= 15; iterator++)
            {
                // Command blocks 1 to 15 are passed their own number.
                builder.CreateBlock(iterator, new BlockDefCB((iterator).ToString()));
            }
        }
    }
}

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für MET 624
    /// </summary>
    public class DefaultBlockConfigMet624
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
        /// Initializes a new instance of the <see cref="DefaultBlockConfigMet624"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigMet624(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            // One builder serves every block below. Blocks of different kinds reuse the same
            // numbers: 1 is used for measuring, function, failure-signal, process-image, trend and
            // command blocks.
            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            // Erstellen des Ethernet-Messblocks, Index 0 (Prozessdaten 1)
            builder.CreateBlock(1, new BlockDefEbHart());

            // Erstellen des Ethernet-Messblocks, Index 2 (Status-Prozessdaten)
            builder.CreateBlock(16, new BlockDefEbStrom());

            // Erstellen des Funktionsblocks für Prozessvariable, Index 0 (Prozessvariable 1)
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG No. 1"));
            // These lines change FB 1 after its CreateBlock call, so keep them after that call.
            builder.variables.GetVariable("FbType", "FB", 1).ValueInt = 2 /*FbQ_Classic*/;
            builder.variables.GetVariable("FbSensorType", "FB", 1).ValueInt = 10 /*FbS_FlowrateType*/;
            builder.variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = 39 /*FbC_Qunit_m3h*/;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueInt = 4 /*FbS_Qmin4mA*/;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueInt = 20 /*FbS_Qmax20mA*/;
            // 16 is the number given to the BlockDefEbStrom block above, so change both together.
            builder.variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt = 16;

            // Erstellen des Failure-Signal-Abbilders
            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            // Erstellen des Relaisabbilder, Index 0 (Prozessausgang Relais1)
            builder.CreateBlock(8, new BlockDefAbStandardRelais("1"));

            // Erstellen des Relaisabbilder, Index 1 (Prozessausgang Relais2), Index 2 (Prozessausgang Relais3)
            builder.CreateBlock(9, new BlockDefAbStandardRelais("0"));
            // Only relay block 8 is passed "1"; blocks 9 and 10 get "0".
            builder.CreateBlock(10, new BlockDefAbStandardRelais("0"));

            // Erstellen des Stromausgangsabbilder, Index 0, Index 1, Index 2 (Analogausgang 123)
            for (int iterator = 2; iterator <= 4; iterator++)
            {
                // All three current-output blocks, 2 to 4, are passed "1".
                builder.CreateBlock(iterator, new BlockDefAbStromStd("1"));
            }

            // Erstellen des Displayabbilder, Index 0 (Displayabbilder 1)
            builder.CreateBlock(18, new BlockDefAbDis("1"));

            // Erstellen des Prozessbild, Index 0, Index 1, Index 2, Index 3, Index 4, Index 5 (Prozessbild 123456)
            for (int iterator = 1; iterator <= 6; iterator++)
            {
                // Only process image 1 is passed "1"; images 2 to 6 get "0".
                if (iterator == 1)
                {
                    builder.CreateBlock(iterator, new BlockDefPB("1"));
                }
                else
                {
                    builder.CreateBlock(iterator, new BlockDefPB("0"));
                }
            }

            // Erstellen der Linearisation-Tabelle, Index 0, Index 1, Index 2 (Linearisation-Tabelle 123)
            for (int iterator = 128; iterator <= 130; iterator++)
            {
                builder.CreateBlock(iterator, new BlockDefLT());
                // Element 1 of both axes is set to 100 right after each of tables 128 to 130 is
                // created.
                this.variables.GetVariable("LinTabX", "LT", iterator, 1).ValueDbl = 100;
                this.variables.GetVariable("LinTabY", "LT", iterator, 1).ValueDbl = 100;
            }

            // Erstellen der Trendblöcke, Index 0, Index 1, Index 2 (CorrTrend 123)
            builder.CreateBlock(0, new BlockDefTB("34"));
            // Trend blocks are numbered from 0, unlike the other kinds here. Block 0 gets a
            // TrendMaxMemory of "34", and blocks 1 and 2 get "33".
            builder.CreateBlock(1, new BlockDefTB("33"));
            builder.CreateBlock(2, new BlockDefTB("33"));

            // Erstellen der Meldeblöcke Index 0...14 (Status-Mw 0...14)
            for (int iterator = 1; iterator <= 15; iterator++)
            {
                // Fifteen message blocks, 1 to 15, are all built with 0 and 0.
                builder.CreateBlock(iterator, new BlockDefMB(0, 0));
            }

            // Erstellen der Commandblöcke, Index 0 (Command 0)
            builder.CreateBlock(1, new BlockDefCB("1"));
        }
    }
}

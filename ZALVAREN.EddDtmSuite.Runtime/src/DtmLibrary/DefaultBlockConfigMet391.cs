namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für MET 391
    /// </summary>
    public class DefaultBlockConfigMet391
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
        /// Initializes a new instance of the <see cref="DefaultBlockConfigMet391"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigMet391(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            bool sil = false;
            // Any ApprovalSil value other than 1 counts as non-SIL and selects the relay layout in
            // the else branch.
            sil = this.variables.GetVariable("ApprovalSil").ValueInt == 1;

            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            // Erstellen der Ethernet-Messblöcke, Index 0 (Prozessdaten 1)
            builder.CreateBlock(1, new BlockDefEbHart());

            // Erstellen des Ethernet-Messblocks, Index 2 (Status-Prozessdaten)
            builder.CreateBlock(16, new BlockDefEbStrom());

            // Erstellen der Ethernet-Digital-Messblöcke, Index 10...14 (DigIn 1...4)
            for (int iterator = 11; iterator <= 14; iterator++)
            {
                // Four digital input blocks, 11 to 14.
                builder.CreateBlock(iterator, new BlockDefEbDigital());
            }

            // Erstellen des Funktionsblocks für Prozessvariable, Index 0 (Prozessvariable 1)
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG No. 1"));
            // These lines change FB 1 after its CreateBlock call, so keep them after that call.
            builder.variables.GetVariable("FbType", "FB", 1).ValueInt = 2 /*FbQ_Classic*/;
            builder.variables.GetVariable("FbSensorType", "FB", 1).ValueInt = 10 /*FbS_FlowrateType*/;
            builder.variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = 39 /*FbC_Qunit_m3h*/;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueInt = 4 /*FbS_Qmin4mA*/;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueInt = 20 /*FbS_Qmax20mA*/;
            // 16 is the number of the BlockDefEbStrom block above, so change both together.
            builder.variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt = 16;

            // Erstellen des Failure-Signal-Abbilders
            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            // Erstellen der Relaisabbilder, Index 0...5 (Prozessausgang Relais1...6)
            if (sil)
            {
                // With SIL, all six relay blocks, 8 to 13, are passed "1".
                builder.CreateBlock(8, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(9, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(10, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(11, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(12, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(13, new BlockDefAbStandardRelais("1"));
            }
            else
            {
                // Erstellen der Relaisabbilder, Index 0 (Prozessausgang Relais1)
                builder.CreateBlock(8, new BlockDefAbStandardRelais("1"));

                // Erstellen der Relaisabbilder, Index 1...5 (Prozessausgang Relais2...6)
                builder.CreateBlock(9, new BlockDefAbStandardRelais("0"));
                // Without SIL, relay blocks 9 to 13 are passed "0".
                builder.CreateBlock(10, new BlockDefAbStandardRelais("0"));
                builder.CreateBlock(11, new BlockDefAbStandardRelais("0"));
                builder.CreateBlock(12, new BlockDefAbStandardRelais("0"));
                // Without SIL, number 13 is the sixth relay, so in this branch the relay blocks
                // are 8 to 13.
                builder.CreateBlock(13, new BlockDefAbStandardRelais("0"));
            }

            // Erstellen des Stromausgangsabbilder, Index 0 (Analogausgang 1)
            builder.CreateBlock(2, new BlockDefAbStromStd("1"));

            // Erstellen des Displayabbilder, Index 0 (Displayabbilder 1)
            builder.CreateBlock(18, new BlockDefAbDis("1"));

            // Erstellen des Prozessbild, Index 0, Index 1, Index 2, Index 3 (Prozessbild 1...4)
            for (int iterator = 1; iterator <= 4; iterator++)
            {
                // Only process image 1 is passed "1"; images 2 to 4 get "0".
                if (iterator == 1)
                {
                    builder.CreateBlock(iterator, new BlockDefPB("1"));
                }
                else
                {
                    builder.CreateBlock(iterator, new BlockDefPB("0"));
                }
            }

            // Erstellen der Linearisation-Tabelle, Index 0 (Linearisation-Tabelle 1)
            for (int iterator = 128; iterator <= 128; iterator++)
            {
                // The loop runs once, for table 128 only, and sets element 1 of both axes to 100.
                builder.CreateBlock(iterator, new BlockDefLT());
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
                // Fifteen message blocks, 1 to 15, are all built with 0 and 0.
                builder.CreateBlock(iterator, new BlockDefMB(0, 0));
            }

            // Erstellen der Commandblöcke, Index 0 (Command 0)
            builder.CreateBlock(1, new BlockDefCB("1"));
        }
    }
}

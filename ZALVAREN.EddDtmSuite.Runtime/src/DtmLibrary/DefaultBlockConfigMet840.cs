namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für MET 840
    /// </summary>
    public class DefaultBlockConfigMet840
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
        /// Initializes a new instance of the <see cref="DefaultBlockConfigMet840"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigMet840(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            // Two measuring blocks, 16 and 17, each feed one standard function block. This
            // configuration creates no process image, message or command blocks.
            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            // Erstellen der Ethernet-Messblöcke, Index 0 (Prozessdaten 1)
            builder.CreateBlock(16, new BlockDefEbStrom());

            // Erstellen der Ethernet-Messblöcke, Index 1 (Prozessdaten 2)
            builder.CreateBlock(17, new BlockDefEbStrom());

            // Erstellen des Funktionsblocks für Prozessvariable, Index 0 (Prozessvariable 1)
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG"));
            // These lines change FB 1 after its CreateBlock call, so keep them after that call.
            builder.variables.GetVariable("FbType", "FB", 1).ValueInt = 2 /*FbQ_Classic*/;
            builder.variables.GetVariable("FbSensorType", "FB", 1).ValueInt = 10 /*FbS_FlowrateType*/;
            builder.variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = 39 /*FbC_Qunit_m3h*/;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueInt = 4 /*FbS_Qmin4mA*/;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueInt = 20 /*FbS_Qmax20mA*/;
            // 16 ties FB 1 to the first BlockDefEbStrom block, so change both together.
            builder.variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt = 16;
            // 57 is also the TrendValueUnit default in BlockDefTB.
            builder.variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt = 57;

            // Erstellen des Funktionsblocks für Prozessvariable, Index 1 (Prozessvariable 2)
            builder.CreateBlock(2, new BlockDefFbStandard("2", "TAG"));
            // FB 2 gets the same values as FB 1 except the source block, and they likewise must
            // follow its CreateBlock call.
            builder.variables.GetVariable("FbType", "FB", 2).ValueInt = 2 /*FbQ_Classic*/;
            builder.variables.GetVariable("FbSensorType", "FB", 2).ValueInt = 10 /*FbS_FlowrateType*/;
            builder.variables.GetVariable("FbUnitSel", "FB", 2).ValueInt = 39 /*FbC_Qunit_m3h*/;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 2).ValueInt = 4 /*FbS_Qmin4mA*/;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 2).ValueInt = 20 /*FbS_Qmax20mA*/;
            // 17 ties FB 2 to the second BlockDefEbStrom block, so change both together.
            builder.variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt = 17;
            builder.variables.GetVariable("FbScalingUnitSel", "FB", 2).ValueInt = 57;

            // Erstellen des Funktionsblocks für Prozessvariable, Index 3 (Differenz)
            builder.CreateBlock(3, new BlockDefFbDifference("TAG"));

            // Erstellen des Failure-Signal-Abbilders
            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            // Erstellen der Relaisabbilder, Index 0, Index 1, Index 2 (Prozessausgang Relais123)
            for (int iterator = 8; iterator <= 10; iterator++)
            {
                // iterator - 7 maps relays 8 to 10 onto "1" to "3".
                builder.CreateBlock(iterator, new BlockDefAbStandardRelais((iterator - 7).ToString()));
            }

            // Erstellen der Stromausgangsabbilder, Index 0, Index 1, Index 2 (Analogausgang 123)
            for (int iterator = 2; iterator <= 4; iterator++)
            {
                // iterator - 1 maps current outputs 2 to 4 onto "1" to "3".
                builder.CreateBlock(iterator, new BlockDefAbStromStd((iterator - 1).ToString()));
            }

            // Erstellen der Displayabbilder, Index 0, Index 1, Index 2 (Displayabbilder 123)
            for (int iterator = 18; iterator <= 20; iterator++)
            {
                // iterator - 17 maps displays 18 to 20 onto "1" to "3".
                builder.CreateBlock(iterator, new BlockDefAbDis((iterator - 17).ToString()));
            }

            // Erstellen der Linearisation-Tabelle, Index 0, Index 1, Index 2 (Linearisation-Tabelle 123)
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
        }
    }
}

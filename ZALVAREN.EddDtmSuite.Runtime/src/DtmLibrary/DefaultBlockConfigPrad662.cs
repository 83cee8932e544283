/*
 * Builds one fixed default layout for this unit. It creates fifteen input blocks, then fifteen
 * function blocks: three groups of four plus three single ones. Outputs, displays and process
 * images are then given the numbers 1, 5, 9 (the first of each group) and 13, 14, 15 (the
 * singles). Message and command blocks come last. There is no branching, so every call creates the
 * same set.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für Switching-Unit 662
    /// </summary>
    public class DefaultBlockConfigPrad662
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
        /// Initializes a new instance of the <see cref="DefaultBlockConfigPrad662"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigPrad662(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            // One builder shares the variables and parameters across all blocks created below.
            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            for (int pradBlockCounter = 1; pradBlockCounter <= 15; pradBlockCounter++)
            {
                // All fifteen input blocks receive "0" for both arguments.
                builder.CreateBlock(pradBlockCounter, new BlockDefEbHartPRad("0", "0"));
            }

            for (int iterator1 = 1; iterator1 <= 3; iterator1++)
            {
                for (int iterator2 = 1; iterator2 <= 4; iterator2++)
                {
                    // Maps the group and its position to a running index. Example: iterator1 = 2
                    // and iterator2 = 3 give (1 × 4) + 3 = 7. Indices 1..12 are each hit once, and
                    // all four blocks of a group share the tag number of that group.
                    int index = ((iterator1 - 1) * 4) + iterator2;
                    builder.CreateBlock(index, new BlockDefFBC6X(index.ToString(), "TAG No. " + iterator1.ToString()));
                }
            }

            // Indices 13..15 continue the numbering, with tags 4..6.
            builder.CreateBlock(13, new BlockDefFBC6X("13", "TAG No. 4"));
            builder.CreateBlock(14, new BlockDefFBC6X("14", "TAG No. 5"));
            builder.CreateBlock(15, new BlockDefFBC6X("15", "TAG No. 6"));

            builder.CreateBlock(1, new BlockDefFailureSignalAB());
            // Relays at 8, 9 and 10 get the second arguments 13, 14 and 15, the numbers of the
            // three single function blocks.
            builder.CreateBlock(8, new BlockDefAbRelais("1", "13"));
            builder.CreateBlock(9, new BlockDefAbRelais("1", "14"));
            builder.CreateBlock(10, new BlockDefAbRelais("1", "15"));
            // The three current outputs get 1, 5 and 9, the first index of each group of four.
            builder.CreateBlock(2, new BlockDefAbStromStd("1"));
            builder.CreateBlock(3, new BlockDefAbStromStd("5"));
            builder.CreateBlock(4, new BlockDefAbStromStd("9"));

            // Displayabbilder
            for (int iterator = 0; iterator < 3; iterator++)
            {
                // iterator 0..2 gives indices 18..20 with "1", "5" and "9".
                builder.CreateBlock(iterator + 18, new BlockDefAbDis(((iterator * 4) + 1).ToString()));
            }

            for (int iterator = 0; iterator < 3; iterator++)
            {
                // Indices 21..23 get "13", "14" and "15".
                builder.CreateBlock(iterator + 21, new BlockDefAbDis((iterator + 13).ToString()));
            }

            // Prozessbilder
            for (int iterator = 0; iterator <= 3; iterator++)
            {
                // The bound is <= 3, so this runs four times: indices 1..4 get "1", "5", "9" and
                // "13".
                builder.CreateBlock(iterator + 1, new BlockDefPB(((iterator * 4) + 1).ToString()));
            }

            for (int iterator = 0; iterator <= 3; iterator++)
            {
                // Indices 4..7 get "13".."16". Index 4 is passed again with "13", as in the loop
                // above.
                builder.CreateBlock(iterator + 4, new BlockDefPB((iterator + 13).ToString()));
            }

            // Meldeblöcke Index 0...14 (Status-Mw 0...14)
            for (int iterator = 1; iterator <= 15; iterator++)
            {
                // Fifteen message blocks, 1..15, all with arguments (0, 0).
                builder.CreateBlock(iterator, new BlockDefMB(0, 0));
            }

            // Commandblöcke, Index 0...5 (Command 1..6)
            for (int iterator = 1; iterator <= 6; iterator++)
            {
                // Six command blocks, each given its own index as a string.
                builder.CreateBlock(iterator, new BlockDefCB((iterator).ToString()));
            }
        }
    }
}

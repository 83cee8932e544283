/*
 * Chooses a default block set from the device type id given to the constructor.
 * CreateConfiguration creates one BlockBuilder over the shared variables and parameters and
 * switches on the exact id string. Four ids add blocks; any other id, null included, adds nothing.
 * Whether a block created twice at the same index replaces or adds depends on BlockBuilder.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für Vegaswitch-Serie
    /// </summary>
    public class DefaultBlockConfigPrad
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
        /// The devTypeId
        /// </summary>
        private readonly string devTypeId;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultBlockConfigPrad"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="devTypeId">The device type identifier.</param>
        public DefaultBlockConfigPrad(InstanceVariables variables, Parameters parameters, string devTypeId)
        {
            this.variables = variables;
            this.parameters = parameters;
            // Stored unchanged and only read in CreateConfiguration, so the chosen layout is fixed
            // for the lifetime of the object.
            this.devTypeId = devTypeId;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            // One builder serves every block added below, so they all write into the same
            // variables and parameters.
            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            // A string switch compares the exact characters, so an id with extra spaces or other
            // text falls through to default.
            switch (this.devTypeId)
            {
                // Each index 1..4 gets one block whose first argument equals the index. The second
                // arguments run 2, 1, 0, 3.
                case "170610":
                    builder.CreateBlock(1, new BlockDefEbHartPRad("1", "2"));
                    builder.CreateBlock(2, new BlockDefEbHartPRad("2", "1"));
                    builder.CreateBlock(3, new BlockDefEbHartPRad("3", "0"));
                    builder.CreateBlock(4, new BlockDefEbHartPRad("4", "3"));
                    return;
                case "170620":
                    // For each index 1..4 this makes four calls with the same first argument and
                    // second arguments 2, 1, 0, 3, so sixteen calls cover four indices.
                    for (int pradBlockCounter = 1; pradBlockCounter <= 4; pradBlockCounter++)
                    {
                        builder.CreateBlock(pradBlockCounter, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "2"));
                        builder.CreateBlock(pradBlockCounter, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "1"));
                        builder.CreateBlock(pradBlockCounter, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "0"));
                        builder.CreateBlock(pradBlockCounter, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "3"));
                    }

                    // Same pattern shifted by 4: counter 1 gives index 5 with first argument "1",
                    // and counter 4 gives index 8 with "4". The first argument restarts at 1
                    // instead of following the index.
                    for (int pradBlockCounter = 1; pradBlockCounter <= 4; pradBlockCounter++)
                    {
                        builder.CreateBlock(pradBlockCounter + 4, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "2"));
                        builder.CreateBlock(pradBlockCounter + 4, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "1"));
                        builder.CreateBlock(pradBlockCounter + 4, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "0"));
                        builder.CreateBlock(pradBlockCounter + 4, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "3"));
                    }

                    // Shifted by 8, covering indices 9..12 with first arguments again 1..4.
                    for (int pradBlockCounter = 1; pradBlockCounter <= 4; pradBlockCounter++)
                    {
                        builder.CreateBlock(pradBlockCounter + 8, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "2"));
                        builder.CreateBlock(pradBlockCounter + 8, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "1"));
                        builder.CreateBlock(pradBlockCounter + 8, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "0"));
                        builder.CreateBlock(pradBlockCounter + 8, new BlockDefEbHartPRad(pradBlockCounter.ToString(), "3"));
                    }

                    // Indices 13..15 follow the twelve blocks above with different block types:
                    // one EbStrom and two EbSchaltPRad.
                    builder.CreateBlock(13, new BlockDefEbStrom());
                    builder.CreateBlock(14, new BlockDefEbSchaltPRad());
                    builder.CreateBlock(15, new BlockDefEbSchaltPRad());
                    return;
                // Builds exactly the same four blocks as 170610.
                case "170611":
                    builder.CreateBlock(1, new BlockDefEbHartPRad("1", "2"));
                    builder.CreateBlock(2, new BlockDefEbHartPRad("2", "1"));
                    builder.CreateBlock(3, new BlockDefEbHartPRad("3", "0"));
                    builder.CreateBlock(4, new BlockDefEbHartPRad("4", "3"));
                    return;
                // Only one block is created for this id.
                case "170621":
                    builder.CreateBlock(1, new BlockDefEbHartPRad("1", "2"));
                    // Both break and return end the method here, since nothing follows the switch.
                    break;
                default:
                    // Unknown ids leave the configuration without any blocks from this class.
                    break;
            }
        }
    }
}

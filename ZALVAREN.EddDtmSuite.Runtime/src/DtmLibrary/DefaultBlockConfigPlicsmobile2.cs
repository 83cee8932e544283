namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für PLICS mobile 2
    /// </summary>
    public class DefaultBlockConfigPlicsmobile2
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
        /// Initializes a new instance of the <see cref="DefaultBlockConfigPlicsmobile2"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigPlicsmobile2(InstanceVariables variables, Parameters parameters)
        {
            this.variables = variables;
            this.parameters = parameters;
        }

        /// <summary>
        ///   Erstellt die Konfiguration gemäß dem alten C++ Code
        /// </summary>
        public void CreateConfiguration()
        {
            BlockBuilder builder = new BlockBuilder(this.variables, this.parameters);

            for (int pradBlockCounter = 1; pradBlockCounter <= 15; pradBlockCounter++)
            {
                builder.CreateBlock(pradBlockCounter, new BlockDefEbHartPMobile2());
            }

            for (int pradBlockCounter = 1; pradBlockCounter <= 16; pradBlockCounter++)
            {
                // There are sixteen function blocks but only fifteen measuring blocks. Tags follow
                // the block number, for example "TAG No. 16".
                builder.CreateBlock(pradBlockCounter, new BlockDefFBPMobile2(pradBlockCounter.ToString(), "TAG No. " + pradBlockCounter.ToString()));
            }

            for (int pradBlockCounter = 1; pradBlockCounter <= 15; pradBlockCounter++)
            {
                builder.CreateBlock(pradBlockCounter, new BlockDefMB(0, 0));
            }

            // After the fifteen standard message blocks, number 16 gets a storage message block.
            // Process image 16 is passed "16", the same number as function block 16.
            builder.CreateBlock(16, new BlockDefMBStorage());
            builder.CreateBlock(16, new BlockDefPB("16"));

            for (int pradBlockCounter = 1; pradBlockCounter <= 15; pradBlockCounter++)
            {
                // Command blocks 1 to 15 are passed their own number.
                builder.CreateBlock(pradBlockCounter, new BlockDefCB(pradBlockCounter.ToString()));
            }
        }
    }
}

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    /// <summary>
    ///   Default Konfiguration für PLICSmobile
    /// </summary>
    public class DefaultBlockConfigPlicsmobile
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
        /// Initializes a new instance of the <see cref="DefaultBlockConfigPlicsmobile"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="parameters">The parameters.</param>
        public DefaultBlockConfigPlicsmobile(InstanceVariables variables, Parameters parameters)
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

            // This configuration has four measuring blocks, 1 to 4, and no function blocks.
            for (int pradBlockCounter = 1; pradBlockCounter <= 4; pradBlockCounter++)
            {
                builder.CreateBlock(pradBlockCounter, new BlockDefEbHartPMobile());
            }

            for (int pradBlockCounter = 1; pradBlockCounter <= 15; pradBlockCounter++)
            {
                // Fifteen message blocks reuse numbers 1 to 15 alongside the measuring blocks, and
                // both arguments are 0.
                builder.CreateBlock(pradBlockCounter, new BlockDefMB(0, 0));
            }

            // There is a single command block, number 1.
            builder.CreateBlock(1, new BlockDefCB("1"));
        }
    }
}

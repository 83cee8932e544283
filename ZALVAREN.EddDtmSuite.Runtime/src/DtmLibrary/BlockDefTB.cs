/*
 * Builds a default list of trend-block parameters, each a name paired with a string value. Only
 * TrendMaxMemory comes from the caller. All other values are fixed literals, and GetBlockParameter
 * hands the finished list to whoever builds the block.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;


    /// <summary>
    ///   Klasse zum setzen der Messblock Parameter in Instanziierung
    /// </summary>
    public class BlockDefTB
    {
        /// <summary>
        /// TrendOverview[TbIndex] as container
        /// </summary>
        protected BlockParameterCollection Items;

        /// <summary>
        /// Initialisierung der Default-Messblock-Parameter
        /// </summary>
        public BlockDefTB(string trendMaxMemory)
        {
            // Each constructor call creates its own collection, so no two instances share a
            // parameter list. Entries are added in a fixed order, which is the order a reader of
            // the collection will see.
            Items = new BlockParameterCollection();
            Items.Add(new BlockParameter("TrendActive", "0"));
            Items.Add(new BlockParameter("TrendSourceBlock", "0"));
            Items.Add(new BlockParameter("TrendSourceType", "2"));
            Items.Add(new BlockParameter("TrendModeSel", "0"));
            // TbChangeCounter starts at -1 rather than 0, the only negative default in this list.
            Items.Add(new BlockParameter("TbChangeCounter", "-1"));
            Items.Add(new BlockParameter("TrendTriggerDifference", "1"));
            Items.Add(new BlockParameter("TrendCount", "0"));
            Items.Add(new BlockParameter("TrendConditionMaxCount", "0"));
            // This is the only value taken from the constructor. This constructor does no check on
            // it, so whatever string is given, including null, is passed on to the parameter.
            Items.Add(new BlockParameter("TrendMaxMemory", trendMaxMemory));
            Items.Add(new BlockParameter("TrendValueSel", "1"));
            Items.Add(new BlockParameter("TrendValueUnit", "57"));
            Items.Add(new BlockParameter("TrendSamplerateSel", "60"));
            Items.Add(new BlockParameter("TrendStartConditionSel", "0"));
            Items.Add(new BlockParameter("TrendStartConditionThreshold", "0"));
            Items.Add(new BlockParameter("TrendStopConditionSel", "0"));
            Items.Add(new BlockParameter("TrendStopConditionThreshold", "100"));
            Items.Add(new BlockParameter("TrendStartConditionEnabled", "0"));
            Items.Add(new BlockParameter("TrendStopConditionEnabled", "0"));
            Items.Add(new BlockParameter("TrendStopIfFull", "0"));
            // This is the only entry built with a third argument. What that string means is
            // decided by BlockParameter.
            Items.Add(new BlockParameter("TrendActionMw", "0", "140;160;340;360;840;860"));
        }

        /// <summary>
        /// Liefert Liste der Messblock-Parameter
        /// </summary>
        /// <returns>Liste der Messblock-Parameter</returns>
        public BlockParameterCollection GetBlockParameter()
        {
            // Returns the instance's own collection, not a copy. Anything the caller adds or
            // changes also alters this object's parameters.
            return this.Items;
        }
    }
}

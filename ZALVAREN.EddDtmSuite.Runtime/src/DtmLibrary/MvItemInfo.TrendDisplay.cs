namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The last value and unit the trend of the device model (ZALVAREN.EddDtmSuite) shows for an item.
    /// </summary>
    public partial class MvItemInfo
    {
        public string ValueText { get; set; } = "";

        public string UnitText { get; set; } = "";
    }

    public partial class MvItemInfoList
    {
        /// <summary>
        /// Number of the block (measurement loop) the list stands for.
        /// </summary>
        public int ItemNo { get; set; }
    }
}

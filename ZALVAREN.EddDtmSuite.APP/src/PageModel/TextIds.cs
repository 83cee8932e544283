namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Ids of the texts of the device dictionary that the popups use.
    /// </summary>
    internal static class TextIds
    {
        public const string GELB = "GELB";
        public const string BUTTON_NCAN = "BUTTON_NCAN";
        public const string Roland_sId_151222_132541 = "Roland_sId_151222_132541";
        public const string Roland_sId_151222_132627 = "Roland_sId_151222_132627";
        public const string FritschA_sId_210205_090322 = "FritschA_sId_210205_090322";
    }
}

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Identifies a device description page and the function block it is shown for.
    /// </summary>
    public interface IPageInfo
    {
        int BlockIndex { get; set; }

        int BlockNo { get; set; }

        string BlockType { get; set; }

        string Id { get; set; }
    }
}

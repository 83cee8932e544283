namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A page model bound to one function block of the device.
    /// </summary>
    public interface IBlockPageViewModel
    {
        int PageBlockNo { get; }
    }
}

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the details of a device state in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class DeviceStateDetailPage : GenericPageView
    {
        public DeviceStateDetailPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}

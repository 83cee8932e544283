namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the device state list in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class DeviceStateListPage : GenericPageView
    {
        public DeviceStateListPage(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}

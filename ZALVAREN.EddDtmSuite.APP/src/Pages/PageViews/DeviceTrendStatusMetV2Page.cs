namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the trend status page of a MET V2 device in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class DeviceTrendStatusMetV2Page : GenericPageView
    {
        public DeviceTrendStatusMetV2Page(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}

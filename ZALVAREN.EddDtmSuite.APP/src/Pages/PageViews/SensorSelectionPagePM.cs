namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the sensor selection page of a PLICSMOBILE in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class SensorSelectionPagePM : GenericPageView
    {
        public SensorSelectionPagePM(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}

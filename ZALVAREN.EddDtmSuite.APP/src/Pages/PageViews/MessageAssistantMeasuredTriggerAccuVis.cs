namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the battery trigger page of the message assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class MessageAssistantMeasuredTriggerAccuVis : GenericPageView
    {
        public MessageAssistantMeasuredTriggerAccuVis(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}

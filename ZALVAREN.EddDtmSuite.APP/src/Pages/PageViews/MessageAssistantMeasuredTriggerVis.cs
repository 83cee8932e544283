namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the measured-value trigger page of the message assistant in its plainest form: the elements of its page, as the generic page shows them.
    /// </summary>
    public class MessageAssistantMeasuredTriggerVis : GenericPageView
    {
        public MessageAssistantMeasuredTriggerVis(IPageViewModel model, ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
        }
    }
}

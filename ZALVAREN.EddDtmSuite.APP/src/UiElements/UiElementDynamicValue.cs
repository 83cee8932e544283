namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A value that is shown and refreshed but not edited.
    /// </summary>
    public class UiElementDynamicValue : UiElementTextBox
    {
        /// <summary>Whether a separator line is drawn below the row.</summary>
        public bool SeparatorIsVisible { get; set; }
    }
}

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A button that runs the tap command; it starts the action named by <see cref="Function"/>.
    /// </summary>
    public class UIElementButton : UiElement
    {
        /// <summary>The id of the action the button starts.</summary>
        public string Function { get; set; }
    }
}

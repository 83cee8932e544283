namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// How the options of a radio button element are laid out.
    /// </summary>
    public enum EditSize
    {
        Default,
        InlineRadioButtons,
    }
}

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A tappable row with an information text; the style names its layout.
    /// </summary>
    public class UIElementComplexButton : UIElementButton
    {
        private string _info;

        public string Info
        {
            get => _info;
            set => SetProperty(ref _info, value);
        }

        public string Style { get; set; }
    }
}

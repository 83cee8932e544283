namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A row that opens a sub page; it may show a status icon and a sub text.
    /// </summary>
    public class UIElementMenuItem : UiElement
    {
        private string _subText;

        public string SubText
        {
            get => _subText;
            set => SetProperty(ref _subText, value);
        }

        private bool _subTextVisible;

        public bool SubTextVisible
        {
            get => _subTextVisible;
            set => SetProperty(ref _subTextVisible, value);
        }

        private bool _showStatusIcon;

        public bool ShowStatusIcon
        {
            get => _showStatusIcon;
            set => SetProperty(ref _showStatusIcon, value);
        }

        private string _statusIconValue;

        public string StatusIconValue
        {
            get => _statusIconValue;
            set => SetProperty(ref _statusIconValue, value);
        }
    }
}

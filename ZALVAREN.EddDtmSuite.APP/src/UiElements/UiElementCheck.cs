namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A value that is on or off, shown as a switch.
    /// </summary>
    public class UiElementCheck : UiElement
    {
        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }
    }
}

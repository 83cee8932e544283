namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A date or time shown as text and edited in the date and time popup.
    /// </summary>
    public class UiElementDateTimePicker : UiElement
    {
        private string _displayValue;

        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }
    }
}

using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A text box whose value is a colour, shown in a box beside the text.
    /// </summary>
    public class UiElementColor : UiElementTextBox
    {
        private Color _selectedColor;

        public Color SelectedColor
        {
            get => _selectedColor;
            set => SetProperty(ref _selectedColor, value);
        }
    }
}

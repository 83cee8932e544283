using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A list of colours, the chosen one shown in a box beside the text.
    /// </summary>
    public class UiElementColorList : UiElementList
    {
        private Color _selectedColor;

        public Color SelectedColor
        {
            get => _selectedColor;
            set => SetProperty(ref _selectedColor, value);
        }
    }
}

using System.Collections.Generic;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A menu row that shows the chosen colours in boxes.
    /// </summary>
    public class UIElementColorMenuItem : UIElementMenuItem
    {
        private List<Color> _selectedColors;

        public List<Color> SelectedColors
        {
            get => _selectedColors;
            set => SetProperty(ref _selectedColors, value);
        }
    }
}

using System;
using System.Globalization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Helpers
{
    /// <summary>
    /// One-way converter from an option's IsSelected to the selected or unselected radio glyph.
    /// </summary>
    public class OptionGlyphConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isSelected && isSelected ? JalvaVioIcon.RadioButtonSelected : JalvaVioIcon.RadioButtonUnselected;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Globalization;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Converters
{
    /// <summary>
    /// Negates a bool in both directions; anything that is not true becomes true.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}

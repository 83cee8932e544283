/*
 * Maps a boolean state to an opacity-like number for one-way bindings.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Helpers
{
    class StateValueConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing requires value to be a boxed bool.
            bool state = (bool)value;

            // The ternary's common type is double, so true gives 0.8 and false gives 1.0.
            return state ? 0.8 : 1;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

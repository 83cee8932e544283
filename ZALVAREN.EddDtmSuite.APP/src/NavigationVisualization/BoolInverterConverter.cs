/*
 * One-way converter that returns the negation of a bool. value must be a boxed bool, or the cast
 * throws, and ConvertBack throws NotImplementedException.
 */
using System;

using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.NavigationVisualization
{
    class BoolInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

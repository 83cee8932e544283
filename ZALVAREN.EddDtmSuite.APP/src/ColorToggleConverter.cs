/*
 * Turns a boolean binding into a color, picking between the app's progress color and white.
 */
using System;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class ColorToggleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var hidden = (bool)value;
            var param = (string)parameter == "white";
            // Example: true with parameter "white" gives white; false with "white" gives the
            // progress color.
            return (hidden != param) ? AppConstants.ProgressForeColor : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

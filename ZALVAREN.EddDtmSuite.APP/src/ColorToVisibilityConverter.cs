/*
 * Turns a bound Color into a visibility flag: true only when the value is a Color other than
 * ZalvarenColors.TransparentColor, and false for null, non-Color values or transparent.
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class ColorToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool visible = false;

            if (value is Color && (Color)value != ZalvarenColors.TransparentColor)
            {
                visible = true;
            }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

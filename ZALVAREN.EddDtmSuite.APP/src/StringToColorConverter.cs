/*
 * Parses the text of the bound value as a hex color through ZalvarenColors.FromHex.
 */
using System;
using System.Globalization;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any exception here, including the one ToString raises on a null value, falls back to
            // the disabled foreground color instead of breaking the binding.
            try
            {
                return ZalvarenColors.FromHex(value.ToString());
            }
            catch
            {
                return ZalvarenColors.DisabledForegroundColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

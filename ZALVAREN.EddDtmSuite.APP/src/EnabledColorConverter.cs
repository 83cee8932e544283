/*
 * Maps a bound bool to a foreground color, the default one for true and the disabled one for
 * false. A null or non-bool value makes the cast throw, and ConvertBack is not implemented.
 */
using System;
using System.Globalization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class EnabledColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? ZalvarenColors.DefaultForegroundColor : ZalvarenColors.DisabledForegroundColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

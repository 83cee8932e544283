/*
 * Maps a bound bool to a background color: true gives the parametrization page background, false a
 * fixed light grey (248, 248, 248). A null or non-bool value makes the cast throw.
 */
using System;
using System.Globalization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class DeviceBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? ZalvarenColors.ParametrizationPageBackgroundColor : Color.FromRgb(248, 248, 248);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Maps a bound bool to a text color: the parametrization page background color for true and the
 * parametrization text color for false. A null or non-bool value makes the cast throw.
 */
using System;
using System.Globalization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class SelectedItemTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool) value ? ZalvarenColors.ParametrizationPageBackgroundColor : ZalvarenColors.ParametrizationTextColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

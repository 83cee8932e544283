using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// An expanded expander shows an arrow up, a collapsed one an arrow down.
    /// </summary>
    public class BoolToExpanderArrowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool expanded && expanded ? "▲" : "▼";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

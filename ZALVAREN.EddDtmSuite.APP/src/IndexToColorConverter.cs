/*
 * Picks a color out of a bound list by the position named in the converter parameter, and falls
 * back to the transparent color when that position does not hold a Color.
 */
using System;
using System.Collections;
using System.Globalization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class IndexToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index;

            // All checks must pass: the value is an IList, the parameter text parses as an int,
            // the index is in range and the item is a Color. For example, "2" with a three-item
            // list reads item 2. A null parameter throws in ToString rather than falling back.
            if (value is IList && Int32.TryParse(parameter.ToString(), out index) && index >= 0 && index < ((IList)value).Count && ((IList)value)[index] is Color)
            {
                return ((IList)value)[index];
            }
            else
            {
                return ZalvarenColors.TransparentColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

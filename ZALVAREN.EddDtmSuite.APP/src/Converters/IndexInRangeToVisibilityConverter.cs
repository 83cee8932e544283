/*
 * Gives a bool for a binding. It is true only when the bound value is a non-generic ICollection,
 * the parameter is a boxed int, and the index lies within the collection.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Visible when the index given as parameter lies within the bound collection.
    /// </summary>
    public class IndexInRangeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ICollection collection && parameter is int index)
            {
                // With 3 items, index 2 gives true, and 3 or -1 give false.
                return index >= 0 && index < collection.Count;
            }

            // A parameter given as the string "1" is not an int, so it ends here too.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

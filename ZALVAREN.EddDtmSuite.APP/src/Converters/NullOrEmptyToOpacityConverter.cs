/*
 * Maps a bound value to opacity 0.0 or 1.0. Only null, "" and a non-generic ICollection with no
 * items give 0.0.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Null, an empty string or an empty collection give opacity 0, anything else 1.
    /// </summary>
    public class NullOrEmptyToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return 0.0;
                case string text:
                    // A string of spaces such as " " is not empty, so it stays visible.
                    return string.IsNullOrEmpty(text) ? 0.0 : 1.0;
                case ICollection collection:
                    return collection.Count == 0 ? 0.0 : 1.0;
                default:
                    // Every other value gives 1.0, including 0, false and an empty generic
                    // enumerable that is not an ICollection.
                    return 1.0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

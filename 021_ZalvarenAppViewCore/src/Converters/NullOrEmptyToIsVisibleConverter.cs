using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Converters
{
    /// <summary>
    /// Shows a view only when its value is there: null, an empty text and an empty collection
    /// give false.
    /// </summary>
    public class NullOrEmptyToIsVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return false;
                case string text:
                    return text.Length > 0;
                case IEnumerable items:
                    return items.GetEnumerator().MoveNext();
                default:
                    return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Converters
{
    /// <summary>
    /// Shows a view only when its value is there: null, an empty text and an empty collection
    /// give false. With HideWhenNullOrEmpty off it is the other way round.
    /// </summary>
    public class NullOrEmptyToIsVisibleConverter : IValueConverter
    {
        public bool HideWhenNullOrEmpty { get; set; } = true;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return HasValue(value) == HideWhenNullOrEmpty;
        }

        private static bool HasValue(object value)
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

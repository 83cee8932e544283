using System;
using System.Globalization;
using Xamarin.Forms;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;

namespace Zalvaren.App.View.Core.Converters
{
    /// <summary>
    /// Shows a missing or empty text as the translation of the resource id given as converter
    /// parameter.
    /// </summary>
    public class NullToTranslatedPlaceholderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null || value as string == string.Empty
                ? Ioc.Current.GetInstance<ILocalizationManager>().GetRessource(parameter as string)
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

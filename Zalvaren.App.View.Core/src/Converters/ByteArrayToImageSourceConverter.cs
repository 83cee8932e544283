/*
 * Turns a byte array from a binding into an ImageSource for one-way bindings; any other value,
 * including null, yields null.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource result = null;
            if (value != null)
            {
                byte[] imageAsBytes = value as byte[];
                if (imageAsBytes != null)
                    result = ImageSource.FromStream
                    (
                        () => new MemoryStream(imageAsBytes)
                    );
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

using System;
using System.Globalization;
using CyraRen;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Turns a NAMUR status icon id (for example "ok", "error", "maintenance", as given by the
    /// device functions' status icon ids) into the status image; no id or "unvisible" gives no image.
    /// </summary>
    public class NamurIconSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var iconId = value?.ToString();
            if (string.IsNullOrWhiteSpace(iconId) || iconId == "unvisible")
            {
                return null;
            }

            return DtmPicturesLib.GetImage($"Namur.{iconId}.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Globalization;
using CyraRen;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Turns the DTM id of a device into its product picture; no id gives no picture.
    /// </summary>
    public class DeviceListItemImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dtmId = value?.ToString();
            if (string.IsNullOrWhiteSpace(dtmId))
            {
                return null;
            }

            return DtmPicturesLib.GetImage($"Devices.{dtmId}.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

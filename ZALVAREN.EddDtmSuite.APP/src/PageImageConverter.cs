/*
 * Builds a Xamarin.Forms image source from one of several bound shapes: a picture name, an
 * OverlayPictureSource array or string array indexed by an int parameter, or raw bytes. Named
 * pictures are resolved through DtmPicturesLib.GetImage. Raw bytes are wrapped in a MemoryStream
 * that is created only when the image loads. Blank names, out-of-range indexes and any other value
 * type yield null.
 */
using System;
using System.Globalization;
using System.IO;
using CyraRen;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class PageImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var imageAsString = value as string;

            if (imageAsString != null)
            {
                imageAsString = value as string;

                // Whitespace-only names yield no image instead of reaching the picture library.
                if (string.IsNullOrWhiteSpace(imageAsString))
                    return null;

                return DtmPicturesLib.GetImage(imageAsString);
            }

            var imageSource = value as OverlayPictureSource[];
            if (imageSource != null)
            {
                // The parameter must be a boxed int. A string such as "1" coming from XAML fails
                // this check and returns null.
                if (parameter is int && (int)parameter >= 0 && (int)parameter < imageSource.Length)
                {
                    int index = (int)parameter;

                    // An overlay without a path is drawn from its stored bytes. The lambda
                    // captures the array and reads it each time the stream is requested.
                    if (imageSource[index].Path == null)
                    {
                        return ImageSource.FromStream(() => new MemoryStream(imageSource[index].PictureBytes));
                    }
                    else
                    {
                        return DtmPicturesLib.GetImage(imageSource[index].Path);
                    }
                }

                return null;
            }

            var imageOriginalPath = value as string[];
            if (imageOriginalPath != null)
            {
                // Same index rule as for overlays. Index 0 of a two-path array loads the first
                // path.
                if (parameter is int && (int)parameter >= 0 && (int)parameter < imageOriginalPath.Length)
                {
                    int index = (int)parameter;
                    return DtmPicturesLib.GetImage(imageOriginalPath[index]);
                }

                return null;
            }

            // Bytes are checked last, so a string or array value never reaches this branch.
            var imageAsBytes = value as byte[];
            if (imageAsBytes != null)
            {
                if (value != null)
                {
                    return ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

// Stands in for Xamarin.Essentials: the desktop settings the stand-ins read (data folder, idiom, display).
using System;
using System.Globalization;
using System.IO;

namespace Xamarin.Essentials
{
    static class Settings
    {
        // JALVAVIO_DATA names the data folder; the default is a folder under the user's local app data.
        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("JALVAVIO_DATA");
                if (string.IsNullOrWhiteSpace(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "JalvaVio");
                return folder;
            }
        }

        public static string SubFolder(string name)
        {
            var path = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        // JALVAVIO_IDIOM=Phone|Tablet, Phone by default.
        public static bool IsTablet =>
            string.Equals(Environment.GetEnvironmentVariable("JALVAVIO_IDIOM")?.Trim(), "Tablet", StringComparison.OrdinalIgnoreCase);

        // JALVAVIO_DISPLAY=<width>x<height>@<density> in pixels; the default depends on the idiom.
        public static DisplayInfo Display
        {
            get
            {
                var text = Environment.GetEnvironmentVariable("JALVAVIO_DISPLAY");
                if (string.IsNullOrWhiteSpace(text))
                    text = IsTablet ? "2560x1600@2" : "1080x1920@2.625";
                var sizeAndDensity = text.Split('@');
                var size = sizeAndDensity[0].Split('x', 'X');
                var width = double.Parse(size[0], CultureInfo.InvariantCulture);
                var height = double.Parse(size[1], CultureInfo.InvariantCulture);
                var density = sizeAndDensity.Length > 1 ? double.Parse(sizeAndDensity[1], CultureInfo.InvariantCulture) : 1.0;
                return new DisplayInfo(width, height, density,
                    width > height ? DisplayOrientation.Landscape : DisplayOrientation.Portrait);
            }
        }
    }
}

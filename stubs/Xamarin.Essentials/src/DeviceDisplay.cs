// Stands in for Xamarin.Essentials.DeviceDisplay: the display info is fixed from the setting JALVAVIO_DISPLAY.
namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Fixed from Settings in this stub, unlike Xamarin.Essentials, which reports the real
        /// screen.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => Settings.Display;
    }
}

// Stands in for the Android screen of Xamarin.Forms: sizes from the same display setting as Xamarin.Essentials.
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalvaVio.App.Host.Headless
{
    sealed class HeadlessDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        /// <summary>
        /// The orientation is read once here and never updated, unlike the Android one, which
        /// follows rotation.
        /// </summary>
        public HeadlessDeviceInfo() =>
            CurrentOrientation = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape
                ? Xamarin.Forms.Internals.DeviceOrientation.Landscape
                : Xamarin.Forms.Internals.DeviceOrientation.Portrait;

        public override Size PixelScreenSize => new Size(DeviceDisplay.MainDisplayInfo.Width, DeviceDisplay.MainDisplayInfo.Height);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => DeviceDisplay.MainDisplayInfo.Density;
    }
}

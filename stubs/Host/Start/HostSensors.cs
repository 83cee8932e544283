// Stands in for the Android head's sensor and NFC plugins (DeviceMotion, Orientation, ZalvarenNfcReader): a desktop has none of them.
using System;
using Xamarin.Essentials;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.CrossPlatformPlugins.Enums;

namespace JalvaVio.App.Host.Start
{
    // No accelerometer: as on a phone without one, it turns active and reports nothing.
    public class HostDeviceMotion : IDeviceMotion
    {
        public bool IsActive { get; private set; }

        public void Start() => IsActive = true;

        public void Stop() => IsActive = false;

        public event EventHandler DeviceMotionValuesChanged
        {
            add { }
            remove { }
        }
    }

    // The display is fixed (JALVAVIO_DISPLAY), so the orientation never changes.
    public class HostOrientation : IOrientation
    {
        public event EventHandler OrientationChanged
        {
            add { }
            remove { }
        }

        public OrientationEnum GetOrientation() =>
            DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape ? OrientationEnum.LandscapeLeft : OrientationEnum.Portrait;

        public void StartOrientationListener()
        {
        }

        public void NotifyConfigurationChanged(bool isPortrait)
        {
        }
    }

    // No NFC adapter: reading is not available and a scan does not start.
    public class HostNfcReader : INfcReader
    {
        public bool ReadingAvailable => false;

        public bool HasFoundTag { get; set; }

        public Action<NfcTagInfo> OnTagFound { get; set; }

        public Action<NfcTagInfo, string> OnError { get; set; }

        public Action OnCancelled { get; set; }

        public bool StartScan(string userMessage, NfcFunction nfcFunction) => false;

        public void CancelScan()
        {
        }
    }
}

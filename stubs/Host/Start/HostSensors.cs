// Stands in for the Android head's sensor and NFC plugins (DeviceMotion, Orientation, ZalvarenNfcReader): a desktop has none of
// them; a sensor's NFC tag can be given as its text in the setting JALVAVIO_NFC_TAG.
using System;
using System.Text;
using System.Threading.Tasks;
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

    // No NFC adapter, unless JALVAVIO_NFC_TAG gives the text that a sensor's tag holds ("<device name> <serial number>"):
    // then reading is available, and each scan reads that tag.
    public class HostNfcReader : INfcReader
    {
        public static string TagText => Environment.GetEnvironmentVariable("JALVAVIO_NFC_TAG");

        public bool ReadingAvailable => !string.IsNullOrEmpty(TagText);

        public bool HasFoundTag { get; set; }

        public Action<NfcTagInfo> OnTagFound { get; set; }

        public Action<NfcTagInfo, string> OnError { get; set; }

        public Action OnCancelled { get; set; }

        // As the phone's reader: the tag's memory, read with status 0, is handed over from another thread.
        public bool StartScan(string userMessage, NfcFunction nfcFunction)
        {
            var text = TagText;
            if (string.IsNullOrEmpty(text))
                return false;
            Task.Run(() => OnTagFound?.Invoke(new NfcTagInfo { Data = Encoding.UTF8.GetBytes(text), ReadStatus = 0 }));
            return true;
        }

        public void CancelScan()
        {
        }
    }
}

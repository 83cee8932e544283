/*
 * Drives one NFC sensor-activation scan from the permission check to a result screen. The page
 * sets CheckPermission, and optionally NavigateToDeviceList, then calls InitScan. If a permission
 * request is still open, the page later reports the answer through PermissionGranted or
 * PermissionDenied. The reader is created on first use, and its error, tag and cancel callbacks
 * are posted to the main thread. There, TagFound parses the tag and ShowResult swaps the scan view
 * for the result view. ScanViewIsVisible doubles as the flag that a scan is running, and
 * CancelScan checks it before it stops the reader.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.Styles;

namespace NormeBex.View.ViewModel.MENU
{
    /// <summary>
    /// Activates a sensor by NFC: once the permission is there, the reader scans for the sensor's
    /// tag; a read tag shows its serial number and offers the diagnostics device list, a failed
    /// one shows the error.
    /// </summary>
    public class NfcSensorActivationViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the answer type of the page's CheckPermission delegate, and InitScan picks its
        /// branch from it. noNfc is also what InitScan uses when no delegate is set.
        /// </summary>
        public enum NfcPermissionResult
        {
            hasPermission,
            permissionRequested,
            noPermission,
            noNfc
        }

        private readonly ILocalizationManager _localizer;
        private INfcReader _nfcReader;
        private bool _scanViewIsVisible;
        private bool _resultViewIsVisible;
        private bool _isSuccess;
        private string _resultMessage;
        private string _serialnumber;
        private string _deviceName;
        private string _errorText;

        public NfcSensorActivationViewModel(ILocalizationManager localizer)
        {
            _localizer = localizer;
            InfoText = _localizer.GetRessource("DevA_sId_230817_130510");
            CancelText = _localizer.GetRessource("12");
            NoNfcPermissionText = _localizer.GetRessource("DevA_sId_230816_131848");
            DeviceListButtonLabel = _localizer.GetRessource("KopfL_sId_180410_112102");
            SensorActivationImage = ImageManager.SensorActivation;

            // Cancel stops a running scan and then shows a failed result, so a cancel ends on the
            // result view with any earlier serial number and device name cleared.
            CancelCommand = new Command(() =>
            {
                CancelScan();
                ShowResult(false, _localizer.GetRessource("Kopf_sId_171018_224"), null);
            });
            // If NavigateToDeviceList is unset, the null-conditional call makes the command do
            // nothing.
            DeviceListCommand = new Command(() => NavigateToDeviceList?.Invoke());
        }

        public Action NavigateToDeviceList { get; set; }

        public Func<NfcPermissionResult> CheckPermission { get; set; }

        public string NoNfcPermissionText { get; }
        public string InfoText { get; }
        public string CancelText { get; }
        public string DeviceListButtonLabel { get; }
        public ImageSource SensorActivationImage { get; }
        public ICommand CancelCommand { get; }
        public ICommand DeviceListCommand { get; }

        /// <summary>
        /// This is computed on each read but raises no change by itself. InitScan raises it, so
        /// NavigateToDeviceList must be set before InitScan for the link to show.
        /// </summary>
        public bool DeviceListLinkVisible => NavigateToDeviceList != null;

        public bool ScanViewIsVisible
        {
            get => _scanViewIsVisible;
            set => SetProperty(ref _scanViewIsVisible, value);
        }

        public bool ResultViewIsVisible
        {
            get => _resultViewIsVisible;
            set => SetProperty(ref _resultViewIsVisible, value);
        }

        /// <summary>
        /// A change of IsSuccess also notifies the glyph and its colour, because both are computed
        /// from it.
        /// </summary>
        [DependentProperties(nameof(ActivationResultGlyph), nameof(ActivationResultGlyphColor))]
        public bool IsSuccess
        {
            get => _isSuccess;
            set => SetProperty(ref _isSuccess, value);
        }

        public string ActivationResultGlyph => IsSuccess ? JalvaVioIcon.Check : JalvaVioIcon.Error;

        public Color ActivationResultGlyphColor => IsSuccess ? ZalvarenColors.SuccessColor : ZalvarenColors.ErrorColor;

        public string ResultMessage
        {
            get => _resultMessage;
            set => SetProperty(ref _resultMessage, value);
        }

        public string Serialnumber
        {
            get => _serialnumber;
            set => SetProperty(ref _serialnumber, value);
        }

        public string DeviceName
        {
            get => _deviceName;
            set => SetProperty(ref _deviceName, value);
        }

        /// <summary>
        /// ErrorTextIsVisible is derived from this text, so a null or empty value hides the error
        /// line.
        /// </summary>
        [DependentProperties(nameof(ErrorTextIsVisible))]
        public string ErrorText
        {
            get => _errorText;
            set => SetProperty(ref _errorText, value);
        }

        public bool ErrorTextIsVisible => !string.IsNullOrEmpty(ErrorText);

        /// <summary>
        /// The reader is fetched from the DependencyService on first use, and its three callbacks
        /// are set only then. Each callback posts its work to the main thread before it touches
        /// bound properties.
        /// </summary>
        private INfcReader NfcReader
        {
            get
            {
                if (_nfcReader == null)
                {
                    _nfcReader = DependencyService.Get<INfcReader>();
                    // A reader error is the one failure that passes the platform's error text on
                    // to ErrorText; every other failure passes null.
                    _nfcReader.OnError = (tag, error) => ThreadHelper.BeginInvokeOnMainThread(() =>
                        ShowResult(false, _localizer.GetRessource("DevB_sId_221010_144347"), error));
                    _nfcReader.OnTagFound = tag => ThreadHelper.BeginInvokeOnMainThread(() => TagFound(tag));
                    _nfcReader.OnCancelled = () => ThreadHelper.BeginInvokeOnMainThread(() =>
                        ShowResult(false, _localizer.GetRessource("Kopf_sId_171018_224"), null));
                }

                return _nfcReader;
            }
        }

        /// <summary>
        /// Asks the page for the permission; a request that is still open ends in PermissionGranted
        /// or PermissionDenied.
        /// </summary>
        public void InitScan()
        {
            OnPropertyChanged(nameof(DeviceListLinkVisible));
            // With no CheckPermission delegate the value falls to noNfc, and the switch takes its
            // default branch, as for a device without NFC.
            switch (CheckPermission?.Invoke() ?? NfcPermissionResult.noNfc)
            {
                case NfcPermissionResult.hasPermission:
                    PermissionGranted();
                    break;
                // The view is left as it is until the page reports the user's answer.
                case NfcPermissionResult.permissionRequested:
                    break;
                case NfcPermissionResult.noPermission:
                    PermissionDenied();
                    break;
                default:
                    ShowResult(false, _localizer.GetRessource("DevB_sId_201007_112313"), null);
                    break;
            }
        }

        public void PermissionGranted()
        {
            // If StartScan returns false, the result shows the same message as the default branch
            // of InitScan.
            if (NfcReader.StartScan(InfoText, NfcFunction.ActivateSensor))
            {
                ResultViewIsVisible = false;
                ScanViewIsVisible = true;
            }
            else
            {
                ShowResult(false, _localizer.GetRessource("DevB_sId_201007_112313"), null);
            }
        }

        public void PermissionDenied()
        {
            ShowResult(false, NoNfcPermissionText, null);
        }

        public void CancelScan()
        {
            // The reader is cancelled only while the scan view is shown, so a call made when the
            // result is up leaves the reader alone.
            if (ScanViewIsVisible)
            {
                NfcReader.CancelScan();
                ScanViewIsVisible = false;
            }
        }

        private void TagFound(NfcTagInfo tag)
        {
            // The scan is stopped as soon as any tag arrives, before its content is checked.
            NfcReader.CancelScan();
            // A missing payload or any non-zero read status is treated as an unreadable tag.
            if (tag.Data == null || tag.ReadStatus != 0)
            {
                ShowResult(false, _localizer.GetRessource("DevB_sId_221010_144347"), null);
                return;
            }

            // The payload is decoded as UTF-8, and padding NULs, spaces and line breaks are
            // trimmed from both ends.
            var text = Encoding.UTF8.GetString(tag.Data).Trim('\0', ' ', '\r', '\n');
            // The pattern takes the first run of eight or more digits, and the greedy match takes
            // the whole run. Example: for "Sensor X 12345678" the serial number is "12345678",
            // found at index 9.
            var serialNumber = Regex.Match(text, @"\d{8,}");
            // A tag without a serial number is no sensor's tag: it fails as an unreadable one.
            if (!serialNumber.Success)
            {
                ShowResult(false, _localizer.GetRessource("DevB_sId_221010_144347"), null);
                return;
            }

            Serialnumber = serialNumber.Value;
            // The device name is the text before the serial number, trimmed. Example: Substring(0,
            // 9) of "Sensor X 12345678" is "Sensor X ", which trims to "Sensor X". A text that
            // starts with the digits gives an empty name.
            DeviceName = text.Substring(0, serialNumber.Index).Trim('\0', ' ', '\r', '\n');
            ShowResult(true, _localizer.GetRessource("authora_sId_201007_110916"), null);
        }

        /// <summary>
        /// Every outcome passes through here. It hides the scan view, then sets the glyph state and
        /// the texts. On failure it clears the serial number and device name, so no earlier tag's
        /// data stays on screen. The result view is made visible last, once all its texts are set.
        /// </summary>
        private void ShowResult(bool success, string message, string error)
        {
            ScanViewIsVisible = false;
            IsSuccess = success;
            ResultMessage = message;
            ErrorText = error;
            if (!success)
            {
                Serialnumber = null;
                DeviceName = null;
            }

            ResultViewIsVisible = true;
        }
    }
}

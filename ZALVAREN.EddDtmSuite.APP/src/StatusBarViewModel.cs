/*
 * Holds the tag, primary value and status shown by the status bar and turns them into display
 * strings. DeviceValue joins the formatted value and its unit, and StatusIcon maps the NAMUR
 * status to an icon id name. The private setters are reached only through SetData, and they also
 * raise change notifications for the derived properties, so views bound to DeviceValue or
 * StatusIcon refresh. Two commands forward taps to the callbacks the constructor received.
 */
using System;
using System.Windows.Input;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Core.ViewModelBase;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The status bar above a device's menu: the device tag, its primary measured value and its
    /// NAMUR status. A tap on the status shows its details, a tap on the value lets the user
    /// choose which value is shown.
    /// </summary>
    public class StatusBarViewModel : ViewModelBase
    {
        private string _deviceTag;
        private MeasurementValue _deviceValueInfo;
        private DeviceStatus _deviceStatus;

        public StatusBarViewModel(DeviceDataModel dm, Action<string, string, string> showAlert, Action showMeasurementValueSelection)
        {
            StatusInfoCommand = new Command(() =>
            {
                // Without a status there is nothing to explain, so the tap is ignored; a null
                // showAlert is ignored as well.
                if (DeviceStatus != null)
                {
                    // The alert gets the NAMUR status text, the detail text and a dictionary text;
                    // that last argument is null when dm or its Dictionary is null.
                    showAlert?.Invoke(DeviceStatus.NamurStatusText, DeviceStatus.DetailStatus, dm?.Dictionary?.Text("5"));
                }
            });
            ValueSelectionCommand = new Command(() => showMeasurementValueSelection?.Invoke());
        }

        public ICommand StatusInfoCommand { get; }

        public ICommand ValueSelectionCommand { get; }

        public string DeviceTag
        {
            get => _deviceTag;
            private set => SetProperty(ref _deviceTag, value);
        }

        public MeasurementValue DeviceValueInfo
        {
            get => _deviceValueInfo;
            private set
            {
                SetProperty(ref _deviceValueInfo, value);
                // DeviceValue has no field of its own, so its change is announced here; for
                // example, FormattedValue "12.5" with Unit "m" shows as "12.5 m", and with an
                // empty unit just "12.5".
                OnPropertyChanged(nameof(DeviceValue));
            }
        }

        public DeviceStatus DeviceStatus
        {
            get => _deviceStatus;
            private set
            {
                SetProperty(ref _deviceStatus, value);
                // StatusIcon is derived from DeviceStatus, so bindings to it need this extra
                // notification.
                OnPropertyChanged(nameof(StatusIcon));
            }
        }

        /// <summary>The primary value with its unit.</summary>
        public string DeviceValue => DeviceValueInfo == null ? null
            : string.IsNullOrEmpty(DeviceValueInfo.Unit) ? DeviceValueInfo.FormattedValue : $"{DeviceValueInfo.FormattedValue} {DeviceValueInfo.Unit}";

        /// <summary>The status icon id of the NAMUR status.</summary>
        public string StatusIcon
        {
            get
            {
                switch (DeviceStatus?.NamurStatus)
                {
                    // No status set yields the "unvisible" icon id.
                    case null:
                        return DtmMethodsBase.StatusIconId.unvisible.ToString();
                    case NamurStatus.Ok:
                        return DtmMethodsBase.StatusIconId.ok.ToString();
                    case NamurStatus.FunctionCheck:
                        return DtmMethodsBase.StatusIconId.temporarilyInvalid.ToString();
                    case NamurStatus.MaintenanceRequired:
                        return DtmMethodsBase.StatusIconId.maintenance.ToString();
                    case NamurStatus.OutOfSpecification:
                        return DtmMethodsBase.StatusIconId.warning.ToString();
                    // Every NamurStatus value not listed above falls back to the error icon.
                    default:
                        return DtmMethodsBase.StatusIconId.error.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the tag, value and status in that order, and each setter raises its own
        /// notifications.
        /// </summary>
        public void SetData(MeasurementValue deviceValue, string tag, DeviceStatus deviceStatus)
        {
            DeviceTag = tag;
            DeviceValueInfo = deviceValue;
            DeviceStatus = deviceStatus;
        }
    }
}

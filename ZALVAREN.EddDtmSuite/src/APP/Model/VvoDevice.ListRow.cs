using System.Linq;
using Xamarin.Forms;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.View.Core.Styles;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// What a row of the device lists shows of a device: its address behind the Bluetooth device,
    /// name and serial number, the NAMUR state it advertises and its signal strength.
    /// </summary>
    public partial class VvoDevice
    {
        /// <summary>
        /// The bus address of the device behind its Bluetooth device (the last byte of the
        /// subaddress); empty for the Bluetooth device itself.
        /// </summary>
        public string Address => VvoSubaddress == null || VvoSubaddress.Length == 0 ? string.Empty : VvoSubaddress.Last().ToString();

        public string DeviceNameAndSerialNumber => $"{DeviceName} {(string.IsNullOrEmpty(SerialNumberAscii) ? SerialNumber : SerialNumberAscii)}";

        /// <summary>
        /// The status icon id of the advertised NAMUR state; "unvisible" when none is advertised.
        /// </summary>
        public string NamurIcon
        {
            get
            {
                if (ExposedNamurState == null)
                    return DtmMethodsBase.StatusIconId.unvisible.ToString();
                switch ((NamurStatus)ExposedNamurState.Value)
                {
                    case NamurStatus.Ok: return DtmMethodsBase.StatusIconId.ok.ToString();
                    case NamurStatus.FunctionCheck: return DtmMethodsBase.StatusIconId.temporarilyInvalid.ToString();
                    case NamurStatus.MaintenanceRequired: return DtmMethodsBase.StatusIconId.maintenance.ToString();
                    case NamurStatus.OutOfSpecification: return DtmMethodsBase.StatusIconId.warning.ToString();
                    case NamurStatus.Failure: return DtmMethodsBase.StatusIconId.error.ToString();
                    default: return DtmMethodsBase.StatusIconId.unvisible.ToString();
                }
            }
        }

        /// <summary>
        /// The signal strength bucket of the last RSSI reading in dBm; None for a device out of range.
        /// </summary>
        public RssiCategory RssiCategory
        {
            get
            {
                if (IsOutOfRange) return RssiCategory.None;
                if (Rssi >= -60) return RssiCategory.Best;
                if (Rssi >= -70) return RssiCategory.Good;
                if (Rssi >= -80) return RssiCategory.Middle;
                if (Rssi >= -90) return RssiCategory.Weak;
                return RssiCategory.None;
            }
        }

        /// <summary>
        /// The glyph of the signal strength bucket.
        /// </summary>
        public string RssiIcon
        {
            get
            {
                switch (RssiCategory)
                {
                    case RssiCategory.Best: return JalvaVioIcon.RssiCategoryBest;
                    case RssiCategory.Good: return JalvaVioIcon.RssiCategoryGood;
                    case RssiCategory.Middle: return JalvaVioIcon.RssiCategoryMiddle;
                    case RssiCategory.Weak: return JalvaVioIcon.RssiCategoryWeak;
                    default: return JalvaVioIcon.RssiCategoryNone;
                }
            }
        }

        /// <summary>
        /// The colour the icon mapping gives the signal strength glyph.
        /// </summary>
        public Color RssiIconColor => ZalvarenColors.GetColorForIcon(((int)RssiIcon[0]).ToString("X"));
    }
}

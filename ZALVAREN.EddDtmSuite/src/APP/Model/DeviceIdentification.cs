using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Finds out which device answers: from the Bluetooth device information, or over VVO from
    /// the device's own identification; a gateway is searched for the devices behind it.
    /// </summary>
    public class DeviceIdentification
    {
        /// <summary>
        /// Selections of CreateDeviceIdentificationFactory.
        /// </summary>
        public const string IdentBle = "Ble";
        public const string IdentSubdevice = "Subdevice";

        /// <summary>
        /// Type number in VVO2.29 of a display without HART, which has no sub-devices to scan.
        /// </summary>
        public const int P29Dis82NonHart = 2;

        public static readonly string[] DtmIdMetV2 = { "162140", "162160", "162340", "162360", "162840", "162860" };
        public static readonly string[] DtmIdMetV2WithHart = { "162160", "162360", "162860" };
        public static readonly string[] DtmIdDis82 = { "160820" };

        protected IBluetoothAdapter _bluetoothAdapter;

        /// <summary>
        /// A device that identifies with no DTM id stands for a device this app does not know.
        /// </summary>
        public static bool IsPlaceholderDtm(string dtmId)
        {
            return string.IsNullOrWhiteSpace(dtmId) || dtmId.Trim() == "0";
        }

        public DeviceIdentification InitializeBle(IBluetoothAdapter adapter)
        {
            _bluetoothAdapter = adapter;
            return this;
        }

        /// <summary>
        /// Null when nothing could be identified or the identification was cancelled.
        /// </summary>
        public VvoDevice Identify(CancellationToken cancelationToken, BluetoothDeviceInformation deviceInformation)
        {
            if (cancelationToken.IsCancellationRequested)
                return null;
            return DoIdentify(cancelationToken, deviceInformation);
        }

        /// <summary>
        /// From the Bluetooth device information: the connected device's DTM id and serial number,
        /// with the name and tag the Bluetooth device reports.
        /// </summary>
        protected virtual VvoDevice DoIdentify(CancellationToken cancelationToken, BluetoothDeviceInformation deviceInformation)
        {
            if (deviceInformation == null)
                deviceInformation = _bluetoothAdapter?.GetDeviceInformation();
            if (deviceInformation == null || deviceInformation.ConnectedDevice == null)
                return null;

            var connected = deviceInformation.ConnectedDevice;
            var bluetooth = deviceInformation.BluetoothDevice ?? new DeviceIdentify();
            if (string.IsNullOrEmpty(connected.DtmID) && string.IsNullOrEmpty(connected.SerialNumber))
                return null;

            bool sameDevice = connected.DtmID == bluetooth.DtmID && connected.SerialNumber == bluetooth.SerialNumber;
            return new VvoDevice(deviceInformation.DeviceName, connected.SerialNumber, deviceInformation.DeviceTag, connected.DtmID)
            {
                BluetoothDeviceDtmId = bluetooth.DtmID,
                BluetoothDeviceSerialNumber = bluetooth.SerialNumber,
                BluetoothDeviceVersion = deviceInformation.BluetoothModulVersion,
                IsBluetoothDevice = true,
                IsConnectable = true,
                // A display or gateway module in front of the device is addressed with one byte.
                VvoSubaddress = sameDevice ? new byte[0] : new byte[1]
            };
        }

        /// <summary>
        /// The plain identification knows no sub-devices.
        /// </summary>
        public virtual IEnumerable<VvoDevice> IdentifyAndSearchSubDevice(VvoGatewayDevice gateway, CancellationToken cancelationToken, Action<VvoDevice> newDeviceCallback, bool isUsedInParametrization = false)
        {
            return Enumerable.Empty<VvoDevice>();
        }
    }

    /// <summary>
    /// Identifies over VVO: reads the identification parameters of the addressed device, and the
    /// list of sub-addresses (VVO2.47) of a gateway.
    /// </summary>
    public class VvoDeviceIdentification : DeviceIdentification
    {
        private IVvoCommunication _vvoStack;

        public byte[] Subaddress { get; set; }

        public VvoDeviceIdentification()
        {
            Subaddress = new byte[0];
        }

        public DeviceIdentification Initialize(IVvoCommunication vvoStack)
        {
            _vvoStack = vvoStack;
            _bluetoothAdapter = vvoStack?.BluetoothAdapter;
            return this;
        }

        protected override VvoDevice DoIdentify(CancellationToken cancelationToken, BluetoothDeviceInformation deviceInformation)
        {
            return IdentifyAt(Subaddress, cancelationToken) ?? base.DoIdentify(cancelationToken, deviceInformation);
        }

        /// <summary>
        /// Reads DTM id, serial number, name and tag of the device at the subaddress; null when
        /// it does not answer.
        /// </summary>
        public VvoDevice IdentifyAt(byte[] subaddress, CancellationToken cancelationToken)
        {
            if (_vvoStack == null)
                return null;
            var dtmId = new VvoDataItemLong("DeviceIdentification.DTM_ID");
            var serialNumber = new VvoDataItemLong("DeviceIdentification.SerialNumber");
            var deviceName = new VvoDataItemString("Identification.DeviceName");
            var deviceTag = new VvoDataItemString("Identification.DeviceTag");
            var status = _vvoStack.Read(new VvoDataItem[] { dtmId, serialNumber, deviceName, deviceTag }, subaddress, cancelationToken);
            if (status.Status != CommunicationActionStatus.StatusValue.Ok || dtmId.VvoStatus != 0 || serialNumber.VvoStatus != 0)
                return null;

            return new VvoDevice(deviceName.VvoStatus == 0 ? deviceName.Value?.Trim() : "",
                serialNumber.Value.ToString(),
                deviceTag.VvoStatus == 0 ? deviceTag.Value?.Trim() : "",
                dtmId.Value.ToString())
            {
                VvoSubaddress = subaddress ?? new byte[0],
                IsConnectable = true
            };
        }

        /// <summary>
        /// VVO2.47 lists the devices behind the gateway as pairs of sub-address and type; each
        /// one that answers is reported with the gateway's Bluetooth address.
        /// </summary>
        public override IEnumerable<VvoDevice> IdentifyAndSearchSubDevice(VvoGatewayDevice gateway, CancellationToken cancelationToken, Action<VvoDevice> newDeviceCallback, bool isUsedInParametrization = false)
        {
            var results = new List<VvoDevice>();
            if (_vvoStack == null || gateway == null)
                return results;

            var gatewaySubaddress = gateway.VvoSubaddress ?? new byte[0];
            var list = new VvoDataItemByteArray("VVO2.47");
            var status = _vvoStack.Read(list, gatewaySubaddress, cancelationToken);
            if (status.Status != CommunicationActionStatus.StatusValue.Ok || list.VvoStatus != 0 || list.Value == null)
                return results;

            for (int i = 0; i + 1 < list.Value.Length && !cancelationToken.IsCancellationRequested; i += 2)
            {
                var subaddress = gatewaySubaddress.Concat(new[] { list.Value[i] }).ToArray();
                var device = IdentifyAt(subaddress, cancelationToken);
                if (device == null)
                    continue;
                device.BluetoothAddress = gateway.BluetoothAddress;
                device.BluetoothDeviceDtmId = gateway.BluetoothDeviceDtmId;
                device.BluetoothDeviceSerialNumber = gateway.BluetoothDeviceSerialNumber;
                device.IsBluetoothDevice = false;
                results.Add(device);
                newDeviceCallback?.Invoke(device);
            }
            return results;
        }
    }
}

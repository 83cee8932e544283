using System;
using System.ComponentModel;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// One RSSI reading of an advertising device.
    /// </summary>
    public class RssiMeasurement
    {
        public int Rssi { get; set; }
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// A device found by a scan or behind a gateway: its identification, the Bluetooth device it
    /// is reached through, its VVO subaddress there, and what its advertising shows.
    /// </summary>
    public partial class VvoDevice : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _deviceName;
        private string _deviceTag;
        private string _exposedPv;
        private uint? _exposedNamurState;
        private int _rssi;
        private double _isChecked;

        public VvoDevice()
        {
            VvoSubaddress = new byte[0];
            IsConnectable = true;
            DeviceAccessible = true;
        }

        public VvoDevice(string deviceName, string serialNumber, string deviceTag, string dtmId) : this()
        {
            DeviceName = deviceName;
            SerialNumber = serialNumber;
            DeviceTag = deviceTag;
            DtmId = dtmId;
        }

        public string DeviceName { get => _deviceName; set { _deviceName = value; SendPropertyChanged(nameof(DeviceName)); SendPropertyChanged(nameof(DeviceNameAndSerialNumber)); } }
        public string DeviceTag { get => _deviceTag; set { _deviceTag = value; SendPropertyChanged(nameof(DeviceTag)); } }
        public string SerialNumber { get; set; }
        public string SerialNumberAscii { get; set; }
        public string DtmId { get; set; }

        /// <summary>
        /// The Bluetooth device the device is reached through, and its identification.
        /// </summary>
        public BtAddress BluetoothAddress { get; set; }
        public string BluetoothDeviceDtmId { get; set; }
        public string BluetoothDeviceSerialNumber { get; set; }
        public string BluetoothDeviceVersion { get; set; }
        public bool IsBluetoothDevice { get; set; }

        /// <summary>
        /// The address of the device behind its Bluetooth device; empty for the device itself.
        /// </summary>
        public byte[] VvoSubaddress { get; set; }

        public string ExposedPv { get => _exposedPv; set { _exposedPv = value; SendPropertyChanged(nameof(ExposedPv)); } }
        public uint? ExposedNamurState { get => _exposedNamurState; set { _exposedNamurState = value; SendPropertyChanged(nameof(ExposedNamurState)); SendPropertyChanged(nameof(NamurIcon)); } }

        /// <summary>
        /// int.MinValue marks a device that was not seen for a while.
        /// </summary>
        public int Rssi { get => _rssi; set { _rssi = value; SendPropertyChanged(nameof(Rssi)); SendPropertyChanged(nameof(IsOutOfRange)); SendPropertyChanged(nameof(RssiIcon)); SendPropertyChanged(nameof(RssiIconColor)); } }
        public bool IsOutOfRange => Rssi == int.MinValue;

        public double IsChecked { get => _isChecked; set { _isChecked = value; SendPropertyChanged(nameof(IsChecked)); } }
        public bool IsConnectable { get; set; }
        public bool DeviceAccessible { get; set; }
        public bool IsHidden { get; set; }
        public bool IsDemoDevice { get; set; }
        public bool ScanFlag { get; set; }
        public DateTime LastScanTime { get; set; }
        public string ImagePath { get; set; }

        public void UpdateRssi(RssiMeasurement measurement)
        {
            if (measurement == null)
                return;
            Rssi = measurement.Rssi;
            LastScanTime = measurement.Timestamp;
        }

        public void SendPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public VvoDevice Clone()
        {
            var clone = (VvoDevice)MemberwiseClone();
            clone.PropertyChanged = null;
            clone.VvoSubaddress = VvoSubaddress?.ToArray();
            return clone;
        }

        /// <summary>
        /// The same device: same Bluetooth address, subaddress, serial number and DTM id.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as VvoDevice;
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return BluetoothAddress?.DeviceId == other.BluetoothAddress?.DeviceId
                   && (VvoSubaddress ?? new byte[0]).SequenceEqual(other.VvoSubaddress ?? new byte[0])
                   && SerialNumber == other.SerialNumber
                   && DtmId == other.DtmId;
        }

        public override int GetHashCode()
        {
            return (BluetoothAddress?.DeviceId ?? "").GetHashCode() ^ (SerialNumber ?? "").GetHashCode();
        }

        public override string ToString()
        {
            return $"{DeviceName} {SerialNumber}";
        }
    }
}

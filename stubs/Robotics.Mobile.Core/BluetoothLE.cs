// Stands in for the Robotics.Mobile.Core Bluetooth LE library: the called members only; the adapter finds no device.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Robotics.Mobile.Core.Bluetooth.LE
{
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected,
        Limited
    }

    public class DeviceDiscoveredEventArgs : EventArgs
    {
        public IDevice Device { get; set; }
    }

    public class DeviceConnectionEventArgs : EventArgs
    {
        public IDevice Device { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class CharacteristicReadEventArgs : EventArgs
    {
        public ICharacteristic Characteristic { get; set; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;
        event EventHandler<DeviceConnectionEventArgs> DeviceConnected;
        event EventHandler<DeviceConnectionEventArgs> DeviceDisconnected;
        event EventHandler ScanTimeoutElapsed;

        bool IsBluetoothAvailable { get; }
        bool IsScanning { get; }

        void Initialize();
        void StartScanningForDevices(int scanTime, CancellationToken cancel, bool allowDuplicates);
        void ConnectToDevice(IDevice device, bool autoconnect);
        void DisconnectDevice(IDevice device);
        void CloseDevice(IDevice device);
        void RefreshCache(IDevice device);
        void RemoveBonding(IDevice device);
    }

    public interface IDevice
    {
        event EventHandler ServicesDiscovered;

        string Identifier { get; }
        string Name { get; }
        string CompleteLocalName { get; }
        int Rssi { get; }
        DeviceState State { get; }
        bool IsBonded { get; }
        bool HasAdvertisingInformation { get; }
        IList<byte[]> AdvertisingInformation { get; }
        IList<IService> Services { get; }

        void DiscoverServices();
        bool CreateBond();
    }

    public interface IService
    {
        event EventHandler CharacteristicsDiscovered;

        Guid ID { get; }
        IList<ICharacteristic> Characteristics { get; }

        void DiscoverCharacteristics();
    }

    public interface ICharacteristic
    {
        event EventHandler<CharacteristicReadEventArgs> ValueUpdated;

        Guid ID { get; }
        string Uuid { get; }
        byte[] Value { get; }
        bool CanRead { get; }
        bool CanWrite { get; }

        Task<ICharacteristic> ReadAsync();
        void Write(byte[] data);
        void StartUpdates();
        void StopUpdates();
    }

    /// <summary>
    /// There is no Bluetooth radio here: a scan runs for its time, finds nothing and then reports
    /// that its time elapsed.
    /// </summary>
    public class Adapter : IAdapter
    {
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceConnectionEventArgs> DeviceConnected;
        public event EventHandler<DeviceConnectionEventArgs> DeviceDisconnected;
        public event EventHandler ScanTimeoutElapsed;

        public bool IsBluetoothAvailable => false;
        public bool IsScanning { get; private set; }

        public void Initialize()
        {
        }

        /// <summary>
        /// No device is ever found in this stub, so DeviceDiscovered is never raised. The
        /// continuation has no cancellation option, so ScanTimeoutElapsed is raised even when
        /// cancel fires.
        /// </summary>
        public void StartScanningForDevices(int scanTime, CancellationToken cancel, bool allowDuplicates)
        {
            IsScanning = true;
            Task.Delay(Math.Max(0, scanTime), cancel).ContinueWith(_ =>
            {
                IsScanning = false;
                ScanTimeoutElapsed?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Does nothing in this stub and never raises DeviceConnected or DeviceDisconnected.
        /// </summary>
        public void ConnectToDevice(IDevice device, bool autoconnect)
        {
        }

        public void DisconnectDevice(IDevice device)
        {
        }

        public void CloseDevice(IDevice device)
        {
        }

        public void RefreshCache(IDevice device)
        {
        }

        public void RemoveBonding(IDevice device)
        {
        }
    }
}

using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Interface handling bluetooth connections
    /// </summary>
    public interface IBluetoothAdapter
    {
        /// <summary>
        /// Scans for nearby Bluetooth devices
        /// </summary>
        /// <param name="scanTime">Time to scan in ms, -1 for infinity</param>
        void Scan(CancellationToken cancel, int scanTime = -1);

        /// <summary>
        /// Call before attempting to work with a Bluetooth object.
        /// </summary>
        void Initialize();

        /// <summary>
        /// True while a scan started by Scan is running.
        /// </summary>
        bool IsScanning();

        /// <summary>
        /// Connects to Bluetooth device with matching address
        /// </summary>
        /// <param name="address"></param>
        /// <param name="enableVvo">Enable VVO extension</param>
        /// <returns></returns>
        bool Connect(BtAddress address, bool enableVvo = false);

        /// <summary>
        /// Connect overload that can be cancelled; VVO encryption is allowed unless the caller
        /// passes false.
        /// </summary>
        bool Connect(BtAddress address, CancellationToken cancel, bool enableVvo = false, bool vvoEncryptionAllowed = true);

        /// <summary>
        /// Disconnects from currently connected Bluetooth device
        /// </summary>
        bool Disconnect(string reason = "");

        /// <summary>
        /// Determines whether if there's an active Bluetooth connection.
        /// </summary>
        /// <returns></returns>
        bool IsConnected();

        /// <summary>
        /// Pass a request to and recieves a response from the device.
        /// </summary>
        /// <param name="requestBytes">The request bytes.</param>
        /// <param name="responseBytes">The response bytes if the method succeded, otherwise it will be null.</param>
        /// <returns>The result state of the communication.</returns>
        CommunicationExecutionResultState Communicate(byte[] requestBytes, out byte[] responseBytes);

        /// <summary>
        /// Method for checking if the requested data is completely received.
        /// </summary>
        System.Func<byte[], bool> CheckIfCommunicationIsComplete { get; set; }

        /// <summary>
        /// Returns true whether or not the connection is active
        /// </summary>
        System.Action<bool> ConnectionStateChanged { get; set; }

        /// <summary>
        /// Gets the device information.
        /// </summary>
        /// <returns></returns>
        BluetoothDeviceInformation GetDeviceInformation();

        /// <summary>
        /// OnDataFound is called when a device is discovered
        /// </summary>
        event System.Action<string, string, int, IList<byte[]>> DeviceDiscovered;

        /// <summary>
        /// Gets value whether the Bluetooth is available on device.
        /// </summary>
        /// <value>
        ///   <c>true</c> if bluetooth is available; otherwise, <c>false</c>.
        /// </value>
        bool IsBluetoothAvailable { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to automatic connect to saved device.
        /// </summary>
        /// <value>
        /// <c>true</c> if automatic connect; otherwise, <c>false</c>.
        /// </value>
        bool AutoConnect { get; set; }

        /// <summary>
        /// Determines whether connect is in progress.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if connect is in progress; otherwise, <c>false</c>.
        /// </returns>
        bool IsConnectInProgress();

        /// <summary>
        /// Used to control if encryption of VVO messages is available.
        /// </summary>
        bool IsVvoEncryptionAvailable { get; }

        /// <summary>
        /// Starts VVO encryption and update encryption variable in DevData.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if succeeded; otherwise, <c>false</c>.
        /// </returns>
        bool StartVvoEncryption(DeviceDataModel deviceModel, byte[] hashTemp, CancellationToken cancel);

        /// <summary>
        /// Clears infomation for scanned Bluetooth devices.
        /// </summary>
        void ClearScanList();

        /// <summary>
        /// Returns the selected VVO characteristic that can control if the VVO communication is using INDICATION instead of NOTIFICATION.
        /// </summary>
        BluetoothVvoDeviceConnection.VvoCharacteristicsSelector SelectedVvoCharacteristic { get;}

    }
}

/*
 * Tracks the connection of one BLE device through a shared adapter and hands the connected device
 * to a BluetoothVvoDeviceConnection for VVO traffic. Callers state their intent with
 * ConnectRequest or DisconnectRequest. The adapter's connected and disconnected events, filtered
 * by device name, then move the private state, set IsConnected and raise ConnectionStateChanged.
 * EnableVvo, SwitchToBleEncryption, ReadDeviceInformation and DiscoverServices all dereference
 * VvoConnection, which is created only once a requested connection has been reported. Release
 * unhooks the event handlers; until it runs, the adapter keeps calling this instance.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Robotics.Mobile.Core.Bluetooth.LE;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;
using JalvaVio.App.View.Core;
using IAdapter = Robotics.Mobile.Core.Bluetooth.LE.IAdapter;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Logging;
using Xamarin.Forms;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public class BleDeviceManager
    {
        readonly IAppEventLogger _logger;

        /// <summary>
        /// Private connection state, written only by the constructor, the two request methods and
        /// the two adapter event handlers.
        /// </summary>
        enum BtConnectionStates
        {
            NoConnection = 0,
            Connecting = 1,
            ReadingDeviceServices = 2,
            Connected = 3
        }

        internal string Name { get; set; }

        internal BtAddress Address { get; private set; }

        IDevice device;

        internal IDevice Device => device;

        IAdapter adapter;

        internal Action<BleDeviceManager> ConnectionStateChanged { get; set; }

        internal BluetoothVvoDeviceConnection VvoConnection { get; private set; }

        internal bool VvoEncryptionAllowed { get; set; } = true;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Exposes the enum member name, for example "Connecting".
        /// </summary>
        public string ConnectionStateInfo => btConnectionState.ToString();

        IAppEventLogger logger;

        BtConnectionStates _btConnectionState;
        /// <summary>
        /// Set to true by ConnectRequest and to false by DisconnectRequest. DeviceConnected uses it
        /// to decide whether to accept a connect event or to disconnect the device again.
        /// </summary>
        public bool ConnectionRequested { get; private set; }

        BtConnectionStates btConnectionState
        {
            get => _btConnectionState;
            set
            {
                _btConnectionState = value;
            }
        }

        /// <summary>
        /// The adapter raises its events for every device, so the handlers subscribed here compare
        /// each event's device name with Name before acting.
        /// </summary>
        public BleDeviceManager(IDevice device, IAdapter adapter)
        {
            _logger = Ioc.Current.GetInstance<IAppEventLogger>();
            _btConnectionState = BtConnectionStates.NoConnection;
            this.device = device;
            this.adapter = adapter;
            Name = GetBleDeviceName(device);
            Address = new BtAddress(device.Identifier);
            adapter.DeviceConnected += DeviceConnected;
            adapter.DeviceDisconnected += DeviceDisconnected;
            logger = Ioc.Current.GetInstance<IAppEventLogger>();
        }


        /// <summary>
        /// Prefers the advertised complete local name and falls back to Name. The same rule sets
        /// Name and matches event devices, so both sides must keep using this method.
        /// </summary>
        internal static string GetBleDeviceName(IDevice device)
        {
            return device.CompleteLocalName ?? device.Name;
        }

        /// <summary>
        /// Stops VVO updates, disconnects and closes the device, then unsubscribes. It does not
        /// reset the state or IsConnected, and it raises no ConnectionStateChanged.
        /// </summary>
        public void Release()
        {
            VvoConnection?.StopVvoUpdate();
            adapter.DisconnectDevice(device);
            adapter.CloseDevice(device);
            adapter.DeviceConnected -= DeviceConnected;
            adapter.DeviceDisconnected -= DeviceDisconnected;
        }

        /// <summary>
        /// Auto-reset handle, set by the association handler once bonding reports Bonded. The
        /// background wait in EnableVvo consumes it.
        /// </summary>
        AutoResetEvent _waitForAssociation = new AutoResetEvent(false);

        /// <summary>
        /// A connection is started only from NoConnection, with autoconnect off. In every other
        /// state the call only records intent. The result arrives asynchronously through
        /// DeviceConnected.
        /// </summary>
        public void ConnectRequest()
        {
            ConnectionRequested = true;
            switch (btConnectionState)
            {
                case BtConnectionStates.NoConnection:
                    btConnectionState = BtConnectionStates.Connecting;
                    adapter.ConnectToDevice(device, autoconnect: false);
                    break;
                case BtConnectionStates.Connecting:
                case BtConnectionStates.ReadingDeviceServices:
                case BtConnectionStates.Connected:
                    break;
            }
        }

        /// <summary>
        /// Returns false when the peer is not VVO. On Android, when VVO-level encryption is
        /// unavailable, the method first makes sure the device is bonded. It does this through
        /// companion association when that is enabled, then through CreateBond polling. After that
        /// it starts VVO updates and pauses 200 ms before returning true.
        /// </summary>
        internal bool EnableVvo()
        {
            if (VvoConnection.IsVvo)
            {
                if (IsAndroid && !VvoConnection.IsVvoEncryptionAvailable)
                {
                    // The association work is only posted to the main thread. Execution continues
                    // straight to the IsBonded check below, which may run before association
                    // finishes.
                    if (!VvoConnection.Device.IsBonded &&
                        Ioc.Current.GetInstance<IPlatformSpecifics>().UseCompanionDevice)
                    {
                        //this can only be called in the main thread and it will set the _waitForAssociation handle to signal
                        ThreadHelper.BeginInvokeOnMainThread(async () =>
                        {
                            var associationRequest = DependencyService.Get<IAssociationRequest>();
                            // Bonding and NotBonded only log. Bonded reconnects the device if it
                            // is disconnected, rediscovers the VVO services and then signals
                            // _waitForAssociation.
                            associationRequest.AssociationProgress += (_, progress) =>
                            {
                                switch (progress.State)
                                {
                                    case DeviceBondState.Bonding:
                                        _logger.Log($"Bonding requested");
                                        break;
                                    case DeviceBondState.NotBonded:
                                        _logger.Log($"Bonding failed: {progress.ErrorMessage}");
                                        break;
                                    case DeviceBondState.Bonded:
                                        {
                                            _logger.Log($"Bonding successfull; device state: {VvoConnection.Device.State}");
                                            if (VvoConnection.Device.State == DeviceState.Disconnected)
                                            {
                                                try
                                                {
                                                    adapter.ConnectToDevice(VvoConnection.Device, autoconnect: false);
                                                }
                                                catch (Exception e)
                                                {
                                                    _logger.Log("Connect failed", e);
                                                }
                                                if (VvoConnection.Device == null)
                                                {
                                                    _logger.Log("Error: BLE device is null");
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        if (!VvoConnection.DiscoverVvoServicesAndCharacteristics())
                                                        {
                                                            _logger.Log("Error: no VVO Characteristic");
                                                            if (VvoConnection.Device.State == DeviceState.Connected)
                                                                DisconnectRequest();
                                                            // Leaves the Bonded case before the Set call below,
                                                            // so the handle is not signalled on this path.
                                                            break;
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        _logger.Log("GetServiceAsync/GetCharacteristicAsync failed", e);
                                                    }
                                                }
                                            }
                                            _waitForAssociation.Set();
                                            break;
                                        }
                                }
                            };
                            associationRequest.MakeRequest(VvoConnection.Device);

                            // The wait runs on a pool thread, so the main thread stays free while
                            // the lambda awaits the signal.
                            await Task.Run(() => _waitForAssociation.WaitOne());
                        });
                    }

                    if (!VvoConnection.Device.IsBonded)
                    {
                        if (VvoConnection.Device.CreateBond())
                        {
                            // Polls every 200 ms and blocks the calling thread. The loop ends when
                            // the device is bonded, when VvoConnection is cleared, or when
                            // IsConnected drops, for example after DeviceDisconnected. A bond
                            // taking about 1 s gives roughly five iterations.
                            do
                            {
                                Task.Delay(200).Wait();//wait until bonding has finished
                            }
                            while (VvoConnection != null && !VvoConnection.Device.IsBonded && IsConnected);
                        }
                    }
                }

                VvoConnection.StartVvoUpdate();
            }
            else
            {
                return false;
            }

            Task.Delay(200).Wait(); // might burns VVO but otherwise phantom commands via BT Terminal can be received
            return true;
        }

        /// <summary>
        /// Switches the connection to BLE encryption, then reruns the whole EnableVvo sequence,
        /// including the Android bonding path.
        /// </summary>
        internal bool SwitchToBleEncryption()
        {
            //assume that VVO is availible 
            VvoConnection.SwitchToBleEncryption();
            return EnableVvo();
        }

        /// <summary>
        /// DeviceInformation holds whatever the last read returned, null included. The result is
        /// true only when that value is non-null.
        /// </summary>
        internal bool ReadDeviceInformation()
        {
            VvoConnection.ReadDeviceInformation();
            DeviceInformation = VvoConnection.GetDeviceInformation();
            return DeviceInformation != null;
        }

        public BluetoothDeviceInformation DeviceInformation { get; private set; }

        internal void ClearCache()
        {
            adapter.RefreshCache(device);
        }

        internal void RemoveBonding()
        {
            adapter.RemoveBonding(device);
        }

        internal bool DiscoverServices()
        {
            return VvoConnection.DiscoverVvoServicesAndCharacteristics();
        }

        /// <summary>
        /// Intent is cleared first, so a connect event arriving later is disconnected by
        /// DeviceConnected. From NoConnection the method returns without calling the adapter. The
        /// device is disconnected but not closed, and VvoConnection is kept so the next connect can
        /// reuse it.
        /// </summary>
        public void DisconnectRequest()
        {
            logger.Log("DisconnectRequest " + Name);
            ConnectionRequested = false;
            switch (btConnectionState)
            {
                case BtConnectionStates.NoConnection:
                    return;
                case BtConnectionStates.Connecting:
                case BtConnectionStates.ReadingDeviceServices:
                case BtConnectionStates.Connected:
                    break;

            }
            btConnectionState = BtConnectionStates.NoConnection;
            VvoConnection?.StopVvoUpdate();
            adapter.DisconnectDevice(device);
            // Fixed 100 ms pause on the calling thread after asking the adapter to disconnect.
            Task.Delay(100).Wait();
            if(VvoConnection != null)
                VvoConnection.CheckIfCommunicationIsComplete = null;
            IsConnected = false;
            ConnectionStateChanged?.Invoke(this);
        }

        public bool IsAndroid { get; set; }

        /// <summary>
        /// Ignores null devices and devices whose name differs from Name. With a pending request,
        /// the state becomes Connected, and VvoConnection is created or repointed at the event's
        /// device. Without one, the device is disconnected. From ReadingDeviceServices the switch
        /// does nothing. In every matching case the stored device is replaced and listeners are
        /// notified, even when the connection was rejected.
        /// </summary>
        void DeviceConnected(object sender, DeviceConnectionEventArgs e)
        {
            if (null == e.Device)
                return;

            if (GetBleDeviceName(e.Device) != Name)
                return;

            logger.Log("DeviceConnected " + e.Device.Name + " " + e.Device.Identifier);
            switch (btConnectionState)
            {
                case BtConnectionStates.NoConnection:
                case BtConnectionStates.Connecting:
                case BtConnectionStates.Connected:
                    if (ConnectionRequested)
                    {
                        btConnectionState = BtConnectionStates.Connected;
                        IsConnected = true;

                        if(VvoConnection == null)
                            VvoConnection = new BluetoothVvoDeviceConnection()
                            {
                                Device = e.Device
                            };
                        else
                            VvoConnection.Device = e.Device;
                    }
                    else
                    {
                        // At this point device still holds the previously stored instance, because
                        // it is replaced only after the switch.
                        adapter.DisconnectDevice(device);
                    }
                    break;
            }
            // Later adapter calls such as DisconnectDevice and CloseDevice use the instance
            // reported by the adapter.
            device = e.Device;
            ConnectionStateChanged?.Invoke(this);
        }

        /// <summary>
        /// Every matching event returns the state to NoConnection from any state and clears
        /// IsConnected. ConnectionRequested stays as it was.
        /// </summary>
        void DeviceDisconnected(object sender, DeviceConnectionEventArgs e)
        {
            if (null == e.Device)
                return;

            if (GetBleDeviceName(e.Device) != Name)
                return;

            logger.Log($"DeviceDisconnected {Name} current state:{btConnectionState}");
            switch (btConnectionState)
            {
                case BtConnectionStates.NoConnection:
                    //this is correct behaviour is already back to disconnected state
                    break;
                case BtConnectionStates.Connecting:
                    //fall through
                case BtConnectionStates.Connected:
                    btConnectionState = BtConnectionStates.NoConnection;
                    break;
                case BtConnectionStates.ReadingDeviceServices:
                    btConnectionState = BtConnectionStates.NoConnection;
                    break;
            }

            IsConnected = false;
            // The handler stops updates and calls DisconnectDevice even though the adapter already
            // reported the disconnect, then pauses 100 ms.
            VvoConnection?.StopVvoUpdate();
            adapter.DisconnectDevice(device);
            Task.Delay(100).Wait();
            ConnectionStateChanged?.Invoke(this);
            // Closing happens after listeners have been notified.
            adapter.CloseDevice(device);
        }
    }
}

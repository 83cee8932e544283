using System.Threading;
using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Connecting to the selected device through the adapter PrepareForBleCommunication or
    /// PrepareForDemo made active, as the scan page, the dashboard and the sub-device scan call it.
    /// </summary>
    public partial class DeviceDataModel
    {
        /// <summary>
        /// Connects to the Bluetooth device at the address and checks that the device at the
        /// subaddress answers VVO requests; without skipDeviceIdentification it must also answer
        /// its identification. On success the reconnect manager watches the address and the model
        /// is Authenticated until the initial read makes it Ready.
        /// </summary>
        public bool ConnectToDeviceWithVvoCheck(BtAddress address, byte[] subaddress, CancellationToken cancel, bool skipDeviceIdentification = false)
        {
            BleConnectRunning = true;
            try
            {
                State = States.Connecting;
                if (!_bluetoothAdapter.IsConnected() && !_bluetoothAdapter.Connect(address, cancel, true))
                {
                    State = States.NotConnected;
                    return false;
                }
                VvoCommunication.Subaddress = subaddress ?? new byte[0];

                var check = CommunicationActionStatus.StatusValue.Ok;
                if (skipDeviceIdentification)
                {
                    // VVO1.93.0, the first identification read, is in the transactions of every
                    // platform; the answer counts, whatever its value.
                    check = VvoCommunication.VvoStack.Read(new VvoDataItemByteArray("VVO1.93.0"), VvoCommunication.Subaddress, cancel).Status;
                }
                else
                {
                    VvoDevice identified = new VvoDeviceIdentification().Initialize(VvoCommunication.VvoStack) is VvoDeviceIdentification ident ? ident.IdentifyAt(VvoCommunication.Subaddress, cancel) : null;
                    if (identified == null)
                        check = CommunicationActionStatus.StatusValue.CommunicationError;
                    else
                        DtmId = identified.DtmId;
                }

                if (check != CommunicationActionStatus.StatusValue.Ok || cancel.IsCancellationRequested)
                {
                    _bluetoothAdapter.Disconnect("ConnectToDeviceWithVvoCheck: no VVO answer");
                    State = States.NotConnected;
                    return false;
                }

                _bluetoothAdapter.ConnectionStateChanged = OnConnectionStateChanged;
                _reconnectManager.ActiveBtDeviceAddress = address;
                if (Scheduler != null)
                    Scheduler.IsConnected = true;
                State = States.Authenticated;
                return true;
            }
            finally
            {
                BleConnectRunning = false;
            }
        }

        public Task<bool> DisconnectAsync(string reason)
        {
            return Task.Run(() => Disconnect(reason));
        }
    }
}

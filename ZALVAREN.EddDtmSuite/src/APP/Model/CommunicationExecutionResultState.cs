using System.Linq;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Defines the communication result state from <see cref="IBluetoothAdapter.Communicate"/>
    /// </summary>
    public enum CommunicationExecutionResultState
    {
        /// <summary>
        /// Successfully.
        /// </summary>
        Ok,

        /// <summary>
        /// The <see cref="IBluetoothAdapter.Communicate"/> didn't got a response from the device.
        /// </summary>
        NoOrIncompleteResponse,

        /// <summary>
        /// There is no connection to the device.
        /// </summary>
        NoConnection
    }
}

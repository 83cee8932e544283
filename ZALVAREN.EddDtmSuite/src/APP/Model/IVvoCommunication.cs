/*
 * Contract for reading and writing VVO data items at a device subaddress, with cancellation, an
 * optional retry count and progress reporting. Callers set the Bluetooth adapter and the delegates
 * that map variable references to VVO indices and items. SetDeviceType and SetMaxVvoLen set the
 * device type and the maximum VVO length.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public interface IVvoCommunication
    {
        CommunicationActionStatus Read(VvoDataItem item, byte[] subaddress, CancellationToken cancel, int? retryAttempts = null, Action<ProgressInformation> progressCallback =null);
        CommunicationActionStatus Read(IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, int? retryAttempts = null, Action<ProgressInformation> progressCallback =null);
        CommunicationActionStatus Write(IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, Action<ProgressInformation> progressCallback = null);

        bool SetDeviceType(string DtmId);

        IBluetoothAdapter BluetoothAdapter { get; set; }

        Action<ProgressInformation> ProgressCallback { get; set; }
        Func<string, int, string, byte> EvaluateVvoIndexFromVariableReference { get; set; }
        Func<string, string, int, VvoDataItem> GetVvoItemFromVariable { get; set; }

        void SetMaxVvoLen(int maxVvoLen);
    }
}

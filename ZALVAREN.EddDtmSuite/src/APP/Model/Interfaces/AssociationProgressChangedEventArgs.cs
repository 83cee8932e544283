using System;

namespace ZALVAREN.EddDtmSuite.APP.Model.Interfaces
{
    /// <summary>
    /// A step of the companion association (bonding) of a Bluetooth device, with the error text
    /// of a failed one.
    /// </summary>
    public class AssociationProgressChangedEventArgs : EventArgs
    {
        public DeviceBondState State { get; set; }
        public string ErrorMessage { get; set; }
    }
}

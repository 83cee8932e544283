using Robotics.Mobile.Core.Bluetooth.LE;
using System;

namespace ZALVAREN.EddDtmSuite.APP.Model.Interfaces
{
    /// <summary>
    /// An interface for making an association request to a Bluetooth device.
    /// </summary>
    public interface IAssociationRequest
    {
        /// <summary>
        /// Raised when progress of the association process changes.
        /// </summary>
        /// <value>
        /// The association progress.
        /// </value>
        event EventHandler<AssociationProgressChangedEventArgs> AssociationProgress;

        /// <summary>
        /// Makes an association request.
        /// </summary>
        /// <param name="device">The device.</param>
        void MakeRequest(IDevice device);
    }
}

using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using System;

namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    /// <summary>
    /// Platform NFC reader. Results arrive through the callbacks, not through StartScan's return
    /// value.
    /// </summary>
    public interface INfcReader
    {
        /// <summary>
        /// When false, StartScan is not expected to succeed on this device.
        /// </summary>
        bool ReadingAvailable { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether [has found a tag].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [has found a tag]; otherwise, <c>false</c>.
        /// </value>
        bool HasFoundTag { get; set; }

        /// <summary>
        ///     Gets or sets the on tag found.
        /// </summary>
        /// <value>
        ///     The on tag found.
        /// </value>
        Action<NfcTagInfo> OnTagFound { get; set; }

        /// <summary>
        ///     Gets or sets the on error.
        /// </summary>
        /// <value>
        ///     The on error.
        /// </value>
        Action<NfcTagInfo, string> OnError { get; set; }

        /// <summary>
        ///     Gets or sets the on cancelled.
        /// </summary>
        /// <value>
        ///     The on cancelled.
        /// </value>
        Action OnCancelled { get; set; }

        /// <summary>
        /// Assign the callbacks before calling this, because a tag may be reported as soon as
        /// scanning begins. A false return means the scan did not start.
        /// </summary>
        bool StartScan(string userMessage, NfcFunction nfcFunction);
        /// <summary> Cancels the scan.</summary>
        void CancelScan();
    }

    /// <summary>
    /// Selects what a scan is meant to do with the tag it finds.
    /// </summary>
    public enum NfcFunction
    {
        ActivateSensor, ReadInfoTag
    }
}

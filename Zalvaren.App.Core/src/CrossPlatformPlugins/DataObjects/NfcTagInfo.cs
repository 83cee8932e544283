namespace Zalvaren.App.Core.CrossPlatformPlugins.DataObjects
{
    /// <summary>
    /// Data read from a single NFC tag and passed to INfcReader callbacks.
    /// </summary>
    public class NfcTagInfo
    {
        /// <summary>
        ///     Gets or sets the serialnumber.
        /// </summary>
        /// <value>
        ///     The serialnumber.
        /// </value>
        public byte[] Serialnumber { get; set; }

        /// <summary>
        /// Text identifier of the tag, kept alongside the raw Serialnumber bytes.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        ///     Gets or sets the data.
        /// </summary>
        /// <value>
        ///     The data.
        /// </value>
        public byte[] Data { get; set; }

        /// <summary>
        ///     Gets or sets the read status.
        /// </summary>
        /// <value>
        ///     The read status.
        /// </value>
        public byte ReadStatus { get; set; }
    }
}

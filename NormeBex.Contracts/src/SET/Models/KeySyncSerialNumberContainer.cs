using Tools.Service.Contract.KeySync.Dtos;

namespace NormeBex.Contracts.SET.Models
{
    /// <summary>
    /// Contains values for displaying the synced keys.
    /// </summary>
    public class KeySyncSerialNumberContainer
    {
        /// <summary>
        /// One row in the list of synced keys, holding the serial number and the key it belongs to.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Kept as text, so it is shown as given and not parsed as a date here.
        /// </summary>
        public string LastChangeDate { get; set; }

        public KeyItemDto KeyItem { get; set; }
    }
}

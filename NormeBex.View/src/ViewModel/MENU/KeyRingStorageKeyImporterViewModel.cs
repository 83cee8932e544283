using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Core.Parametrization;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.MENU
{
    /// <summary>
    /// The keys that the key ring of a former version still holds (serial number and user), shown
    /// once at the start; confirming imports them into the key ring the app reads now, then removes
    /// them from the old key ring.
    /// </summary>
    public class KeyRingStorageKeyImporterViewModel : ViewModelBase
    {
        private readonly KeyRingStorageManager _keyRingStorage;

        public KeyRingStorageKeyImporterViewModel(KeyRingStorageManager keyRingStorage)
        {
            _keyRingStorage = keyRingStorage;
            var oldKeys = _keyRingStorage.GetAllSerialNumbersOld() ?? new Dictionary<string, string>();
            OldKeys = oldKeys.Select(k => string.IsNullOrEmpty(k.Value) ? k.Key : k.Key + " (" + k.Value + ")").ToList();
        }

        public List<string> OldKeys { get; }

        /// <summary>
        /// The former key ring holds no PIN (only the random number and hash of an authentication), so
        /// each key comes in as its serial number and user name, with an empty PIN.
        /// </summary>
        public void ImportOldKeys()
        {
            foreach (var serialNumber in (_keyRingStorage.GetAllSerialNumbersOld() ?? new Dictionary<string, string>()).Keys)
            {
                if (_keyRingStorage.SearchKey(serialNumber, out _, out _, out var userName))
                {
                    _keyRingStorage.StoreUserAuthorization(serialNumber, string.Empty, userName);
                }
            }

            _keyRingStorage.ClearAllOld();
        }
    }
}

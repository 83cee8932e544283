using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Core.Parametrization;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.MENU
{
    /// <summary>
    /// The keys that the key ring of a former version still holds (serial number and user), shown
    /// once at the start; confirming removes them from the old key ring.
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

        public void ClearOldKeys()
        {
            _keyRingStorage.ClearAllOld();
        }
    }
}

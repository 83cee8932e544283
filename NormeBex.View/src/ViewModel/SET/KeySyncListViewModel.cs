/*
 * Lists the active key items by serial number. Each row carries the item itself and the time of
 * its latest change in local time. The constructor and DeleteKeyItem both start a reload without
 * waiting for it; the fetch comes from the sync manager, and the collection is changed only on the
 * main thread.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NormeBex.Contracts.SET.Models;
using Tools.Service.Contract.KeySync.Dtos;
using Tools.Service.Contract.KeySync.Helper;
using Xamarin.Forms;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// The active key items, one row per serial number; deleting one marks it as deleted and
    /// reloads the list.
    /// </summary>
    public class KeySyncListViewModel : ViewModelBase
    {
        private readonly IKeySyncManager _keySyncManager;

        public KeySyncListViewModel(IKeySyncManager keySyncManager)
        {
            _keySyncManager = keySyncManager;
            // The load is not awaited, so the list can still be empty when the page first binds to
            // it.
            LoadKeyItemsAsync().ConfigureAwait(false);
        }

        public ObservableCollection<KeySyncSerialNumberContainer> KeyItems { get; } = new ObservableCollection<KeySyncSerialNumberContainer>();

        public async Task LoadKeyItemsAsync()
        {
            var keyItems = await _keySyncManager.GetAllActiveKeyItemsAsync().ConfigureAwait(false);
            Device.BeginInvokeOnMainThread(() =>
            {
                KeyItems.Clear();
                // Rows are sorted by serial number as text, so "100" comes before "99".
                foreach (var keyItem in keyItems.OrderBy(k => k.SerialNumber))
                {
                    // The helper's UTC time is converted to local time and formatted with the
                    // culture's short general pattern.
                    KeyItems.Add(new KeySyncSerialNumberContainer
                    {
                        SerialNumber = keyItem.SerialNumber,
                        LastChangeDate = KeySyncHelper.GetMostRecentLastChangeDateUtc(keyItem).ToLocalTime().ToString("g"),
                        KeyItem = keyItem
                    });
                }
            });
        }

        public void DeleteKeyItem(KeyItemDto keyItem)
        {
            _keySyncManager.DeleteKeyItem(keyItem);
            // The reload fetches the active items again, so the deleted item leaves the list only
            // if the manager no longer returns it as active.
            LoadKeyItemsAsync().ConfigureAwait(false);
        }
    }
}

/*
 * Contract for storing and querying the account and the device identifier; AccountStoreManager
 * raises AccountChanged after each change to account data.
 */
using System;

namespace JalvaVio.App.Core.ServiceHelper
{
    public interface IAccountStoreManager
    {
        event AccountChangedEventHandler AccountChanged;

        void SetAccountData(string email, string password, bool validated);
        void DeleteAccountData();
        string GetAccountEmail();
        string GetAccountPassword();
        bool IsAccountStored();
        bool IsAccountStoredAndValid();
        void SetAccountNotValid();
        Guid GetDeviceIdentifier();
    }
}

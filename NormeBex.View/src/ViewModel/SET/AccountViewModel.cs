/*
 * Keeps the sign-in flag and the account e-mail in step with the account store, and tracks whether
 * a key sync is running. The constructor subscribes to both sources and also reads each of them
 * once, so the properties are correct before the first event arrives. Account changes are posted
 * to the main thread before they update the properties. SignOut clears the store, fires the change
 * event and refreshes at once.
 */
using System;
using Xamarin.Forms;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// The account page: whether an account is signed in, its e-mail, and sign-out, which is held
    /// back while a key sync runs.
    /// </summary>
    public class AccountViewModel : ViewModelBase
    {
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IKeySyncManager _keySyncManager;
        private bool _isSignedIn;
        private string _userName;
        private bool _isKeySyncRunning;

        public AccountViewModel(IAccountStoreManager accountStoreManager, IKeySyncManager keySyncManager, IDialogService dialogService)
        {
            _accountStoreManager = accountStoreManager;
            _keySyncManager = keySyncManager;
            DialogService = dialogService;

            // SignOut fires AccountChanged too, so a sign-out refreshes the state twice: once
            // directly and once through this posted call.
            _accountStoreManager.AccountChanged += () => Device.BeginInvokeOnMainThread(UpdateAccountState);
            _keySyncManager.OnSyncStatusChanged += (_, state) => IsKeySyncRunning = IsRunning(state);
            // The current state is read here because the event reports only later changes.
            IsKeySyncRunning = IsRunning(_keySyncManager.CurrentState);

            UpdateAccountState();
        }

        public IDialogService DialogService { get; set; }

        public bool IsSignedIn
        {
            get => _isSignedIn;
            set => SetProperty(ref _isSignedIn, value);
        }

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public bool IsKeySyncRunning
        {
            get => _isKeySyncRunning;
            set => SetProperty(ref _isKeySyncRunning, value);
        }

        public void UpdateAccountState()
        {
            IsSignedIn = _accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown();
            // UserName is cleared when no account is signed in, so the page shows no address then.
            UserName = IsSignedIn ? _accountStoreManager.GetAccountEmail() : null;
        }

        public void SignOut()
        {
            _accountStoreManager.Clear();
            _accountStoreManager.FireAccountChangedEvent();
            UpdateAccountState();
        }

        /// <summary>
        /// Any state at or above Running counts as running, so this test depends on the order of
        /// the enum's members.
        /// </summary>
        private static bool IsRunning(Zalvaren.App.Core.Enums.KeyItemSyncState state)
        {
            return state >= Zalvaren.App.Core.Enums.KeyItemSyncState.Running;
        }
    }
}

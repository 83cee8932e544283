/*
 * Binds two sync switches to values kept by the key sync manager, and tracks sign-in and key sync
 * state the same way AccountViewModel does. The constructor loads both switches into their fields
 * directly; after that, a changed value is stored through its setter. IsDevVersion is read once
 * from the app configuration.
 */
using Xamarin.Forms;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// Cloud synchronisation switches of a signed-in account (device data and key items), held
    /// back while a key sync runs; the key management entry is for internal builds only.
    /// </summary>
    public class CloudSynchronisationViewModel : ViewModelBase
    {
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IKeySyncManager _keySyncManager;
        private bool _isSignedIn;
        private bool _isKeySyncRunning;
        private bool _isDeviceDataSyncActive;
        private bool _isAccountKeyItemSyncActive;

        public CloudSynchronisationViewModel(IAccountStoreManager accountStoreManager, IKeySyncManager keySyncManager, IAppConfiguration appConfiguration)
        {
            _accountStoreManager = accountStoreManager;
            _keySyncManager = keySyncManager;
            IsDevVersion = appConfiguration.IsDev;

            // Writing the fields directly means the loaded values raise no change and are not
            // stored back during construction.
            _isDeviceDataSyncActive = _keySyncManager.ReadIsDeviceDataSyncActive();
            _isAccountKeyItemSyncActive = _keySyncManager.ReadIsAccountKeyItemSyncActive();

            _accountStoreManager.AccountChanged += () => Device.BeginInvokeOnMainThread(UpdateAccountState);
            // Any state at or above Running counts as running, as in AccountViewModel, and the
            // current state is read once because the event reports only later changes.
            _keySyncManager.OnSyncStatusChanged += (_, state) => IsKeySyncRunning = state >= KeyItemSyncState.Running;
            IsKeySyncRunning = _keySyncManager.CurrentState >= KeyItemSyncState.Running;

            UpdateAccountState();
        }

        public bool IsDevVersion { get; }

        public bool IsSignedIn
        {
            get => _isSignedIn;
            set => SetProperty(ref _isSignedIn, value);
        }

        public bool IsKeySyncRunning
        {
            get => _isKeySyncRunning;
            set => SetProperty(ref _isKeySyncRunning, value);
        }

        public bool IsDeviceDataSyncActive
        {
            get => _isDeviceDataSyncActive;
            set
            {
                // The value is stored only when SetProperty reports a change, so setting the same
                // value again does not write it.
                if (SetProperty(ref _isDeviceDataSyncActive, value))
                {
                    _keySyncManager.StoreIsDeviceDataSyncActive(value);
                }
            }
        }

        public bool IsAccountKeyItemSyncActive
        {
            get => _isAccountKeyItemSyncActive;
            set
            {
                if (SetProperty(ref _isAccountKeyItemSyncActive, value))
                {
                    _keySyncManager.StoreIsAccountKeyItemSyncActive(value);
                }
            }
        }

        public void UpdateAccountState()
        {
            // Only the sign-in flag is needed here; unlike AccountViewModel, no e-mail is read.
            IsSignedIn = _accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown();
        }
    }
}

/*
 * Presents the state of locally stored key items and their account sync as bindable properties for
 * a settings view. The constructor resolves its helpers, fills every property once and then
 * subscribes to three sources of change: account changes from the account store, sync state
 * changes from the key sync manager, and a KeyRingStorageChanged message from the messaging
 * center. Each source leads back to one of the Update methods, which set properties through
 * SetProperty. StartKeySync and DeleteKeyStorage only hand work to the managers, and their effects
 * come back through those subscriptions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.Core.Constants;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Core.ServiceHelper;
using NormeBex.Contracts.SET.Enums;
using NormeBex.Contracts.SET.Interfaces;
using Xamarin.Forms;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// View model whose public Update, Start and Delete methods are driven by the view, while the
    /// private handlers are driven by the managers it subscribes to.
    /// </summary>
    public class PinsAndCodeViewModel : ViewModelBase
    {
        private readonly IAccountStoreManager _accountStoreManager;
        /// <summary>
        /// Resolved from the Ioc container rather than injected; it supplies the active key item
        /// count and the bulk delete.
        /// </summary>
        private readonly KeyRingStorageManager _keyRingStorage;
        private readonly IKeySyncManager _keySyncManager;
        private readonly ILocalizationManager _localizer;
        /// <summary>
        /// Backing fields for the bindable properties; each is written only through SetProperty in
        /// its property setter.
        /// </summary>
        private bool _areSensorDataAvailable;
        private bool _isAccountKeyItemSyncActive;
        private bool _isKeySyncRunning;
        private bool _isSignedIn;
        private bool _isUpdatingSensorDataCount;
        private string _lastSyncDateDescription;
        private string _sensorDataDescription;
        private readonly IInfoService _infoService;
        private bool _isInHouseVersion;

        public PinsAndCodeViewModel(IAccountStoreManager accountStoreManager, IDialogService dialogService,
            IKeySyncManager keySyncManager)
        {
            _accountStoreManager = accountStoreManager;
            // Re-reads the sign-in state on the main thread each time the account store raises
            // AccountChanged.
            _accountStoreManager.AccountChanged += () => Device.BeginInvokeOnMainThread(UpdateAccountState);

            DialogService = dialogService;
            _keySyncManager = keySyncManager;

            _localizer = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<ILocalizationManager>();
            _keyRingStorage = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<KeyRingStorageManager>();
            _infoService = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IInfoService>();
            // In-house means any build whose info service does not report a production version.
            IsInHouseVersion = !_infoService.IsProductionVersion;

            // Fills the count, description and sync switch from storage before any handler is
            // attached, so the view starts with current values.
            UpdateSensorData();
            UpdateAccountState();

            _keySyncManager.OnSyncStatusChanged += KeySyncStateChanged;
            // The handler is only invoked for states at or above StartRequest in the enum order,
            // so a sync already running when this view model is built is shown as running; earlier
            // states are left to the last-sync text set just below.
            if (_keySyncManager.CurrentState >= KeyItemSyncState.StartRequest)
                KeySyncStateChanged(null, _keySyncManager.CurrentState);

            UpdateLastSyncDate();

            // Any component that publishes this message with the KeyRingStorageManager as sender
            // makes the item count and description be rebuilt.
            MessagingCenter.Subscribe<KeyRingStorageManager>(this,
                NormeBexConstants.MessagingCenter.KeyRingStorageChanged,
                x =>
                {
                    UpdateSensorData();
                });
        }

        /// <summary>
        ///     Gets or sets the dialog service.
        /// </summary>
        /// <value>The dialog service.</value>
        public IDialogService DialogService { get; set; }

        /// <summary>
        ///     Gets or sets the sensor data description.
        /// </summary>
        /// <value>The sensor data description.</value>
        public string SensorDataDescription
        {
            get { return _sensorDataDescription; }
            set { SetProperty(ref _sensorDataDescription, value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is sign in.
        /// </summary>
        /// <value><c>true</c> if this instance is sign in; otherwise, <c>false</c>.</value>
        public bool IsSignedIn
        {
            get { return _isSignedIn; }
            set { SetProperty(ref _isSignedIn, value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is updating sensor data count.
        /// </summary>
        /// <value><c>true</c> if this instance is updating sensor data count; otherwise, <c>false</c>.</value>
        public bool IsUpdatingSensorDataCount
        {
            get { return _isUpdatingSensorDataCount; }
            set { SetProperty(ref _isUpdatingSensorDataCount, value); }
        }

        public bool IsAccountKeyItemSyncActive
        {
            get { return _isAccountKeyItemSyncActive; }
            set
            {
                // Every assignment is also stored through the key sync manager, including the one
                // in UpdateSensorData that writes back the value it has just read.
                SetProperty(ref _isAccountKeyItemSyncActive, value);
                _keySyncManager.StoreIsAccountKeyItemSyncActive(value);
            }
        }

        public string LastSyncDateDescription
        {
            get { return _lastSyncDateDescription; }
            set { SetProperty(ref _lastSyncDateDescription, value); }
        }

        public bool IsKeySyncRunning
        {
            get { return _isKeySyncRunning; }
            set { SetProperty(ref _isKeySyncRunning, value); }
        }

        public bool AreSensorDataAvailable
        {
            get { return _areSensorDataAvailable; }
            set { SetProperty(ref _areSensorDataAvailable, value); }
        }

        public bool IsInHouseVersion
        {
            get { return _isInHouseVersion; }
            set { SetProperty(ref _isInHouseVersion, value); }
        }

        public void UpdateAccountState()
        {
            // True only when the account store reports an account that is both stored and valid.
            IsSignedIn = _accountStoreManager.IsAccountStoredAndValid();
        }

        private void UpdateSensorData()
        {
            // Raised before the count is read; it is not lowered anywhere in this class.
            IsUpdatingSensorDataCount = true;

            var itemCount = _keyRingStorage.CountAllActiveKeyItems();

            // The localized text is a format string whose first placeholder receives the active
            // item count.
            SensorDataDescription = string.Format(_localizer.GetRessource("KopfL_sId_180419_180812"), itemCount);
            // Reloads the stored sync switch so the view matches what the key sync manager last
            // persisted.
            IsAccountKeyItemSyncActive = _keySyncManager.ReadIsAccountKeyItemSyncActive();
            // Zero active items marks the sensor data as unavailable; any positive count marks it
            // available.
            AreSensorDataAvailable = itemCount > 0;
        }

        /// <summary>
        /// Sorts every sync state into finished or running; the sender argument is never read,
        /// which lets the constructor pass null.
        /// </summary>
        private void KeySyncStateChanged(object sender, KeyItemSyncState state)
        {
            switch (state)
            {
                // All terminal states, failed or not, refresh the last-sync text before clearing
                // the running flag.
                case KeyItemSyncState.NoSyncStarted:
                case KeyItemSyncState.SyncFinished:
                case KeyItemSyncState.SyncCanceledNoNetwork:
                case KeyItemSyncState.SyncCanceledServerError:
                case KeyItemSyncState.SyncCanceledUnknownError:
                    UpdateLastSyncDate();
                    IsKeySyncRunning = false;
                    break;

                // Intermediate steps only set the running flag and leave the last-sync text
                // unchanged.
                case KeyItemSyncState.StartRequest:
                case KeyItemSyncState.SendingKeyItemsToServer:
                case KeyItemSyncState.ReceivingKeyItemsFromServer:
                case KeyItemSyncState.WritingKeyItemsToDatabase:
                    IsKeySyncRunning = true;
                    break;

                default:
                    // A state outside both groups throws instead of leaving the flag stale.
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }

        /// <summary>
        /// Builds the last-sync text by comparing calendar dates only, ignoring the time of day.
        /// </summary>
        private void UpdateLastSyncDate()
        {
            var keySyncDate = _keySyncManager.LastKeySyncDate;

            if (keySyncDate.HasValue)
            {
                // A sync made today is shown with its time of day in the device's own time format.
                if (keySyncDate.Value.Date == DateTime.Today)
                {
                    var localTimeOfDayString = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<ILocalize>()
                                                                                                 .ConvertToDeviceTimeFormat(keySyncDate.Value);

                    LastSyncDateDescription = string.Format(_localizer.GetRessource("Kopf_sId_171018_245"),
                        localTimeOfDayString);
                }
                else if (keySyncDate.Value.Date == DateTime.Today.AddDays(-1))
                {
                    // A sync made on the day before today gets a fixed text without a number.
                    LastSyncDateDescription = _localizer.GetRessource("Kopf_sId_171018_247");
                }

                else
                {
                    // Any other date shows whole days between the two dates; a sync three days
                    // before today gives 3.
                    var days = (int)(DateTime.Today - keySyncDate.Value.Date).TotalDays;
                    LastSyncDateDescription = string.Format(_localizer.GetRessource("Kopf_sId_171018_246"), days);
                }
            }
            else
            {
                // Without a recorded sync date a fixed text is shown.
                LastSyncDateDescription = _localizer.GetRessource("KopfL_sId_180419_180847");
            }
        }

        public void StartKeySync()
        {
           // Progress and the final outcome arrive later through OnSyncStatusChanged and
           // KeySyncStateChanged.
           _keySyncManager.StartKeySync();
        }

        public void DeleteKeyStorage()
        {
            // Starts the physical delete of all key items and returns without waiting for it to
            // complete.
            _keyRingStorage.PhysicalDeleteAllKeyItemsAsync().ConfigureAwait(false);
        }
    }
}

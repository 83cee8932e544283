/*
 * Keeps the device's key ring in step with the server through a fixed chain. The chain asks
 * whether a sync is needed, exchanges key sync items and uploads the key items the server asks
 * for. On success it stores the sync date and runs a cleanup. Key ring change messages set
 * IsDirty, which drives a one-second timer that starts StartKeySync once about ten seconds pass
 * with no further change. CurrentState records each stage, raises OnSyncStatusChanged on every set
 * and blocks overlapping runs. Flags, dates and key items live in KeyRingStorageManager, to which
 * most members delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Framework.Common.Logging.Contract;
using Newtonsoft.Json;
using Tools.Service.Contract.KeySync;
using Tools.Service.Contract.KeySync.Dtos;
using Tools.Service.Contract.KeySync.Enums;
using JalvaVio.App.Core.Parametrization;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Xamarin.Forms;
using DateTime = System.DateTime;

namespace NormeBex.Business.SET
{
    public class KeySyncManager : IKeySyncManager
    {
        private readonly IAccountStoreManager _accountStoreManager;
        /// <summary>
        /// Resolved from Ioc.Current rather than injected; holds the key items, the sync flags and
        /// the last sync date.
        /// </summary>
        private readonly KeyRingStorageManager _keyRingStorageManager;


		private CancellationToken _cancelToken;
		private KeyItemSyncState _currentState;
		private bool _isDirty;
		private bool _isSyncTimerRunning;
        /// <summary>
        /// Counts the one-second ticks left before the timer may start a sync. Every IsDirty set,
        /// true or false, resets it to 10, so each new change pushes the sync back.
        /// </summary>
        private int _startSyncTimer;
        private readonly IDeviceKeyRepository _deviceKeyRepository;
        private readonly ILogger<KeySyncManager> _logger;


        public KeySyncManager(IAccountStoreManager accountStoreManager, ILogger<KeySyncManager> logger)
        {
            _keyRingStorageManager = Ioc.Current.GetInstance<KeyRingStorageManager>();
            _accountStoreManager = accountStoreManager;
            _deviceKeyRepository = Ioc.Current.GetInstance<IDeviceKeyRepository>();
            _logger = logger;
            // Setting Inactive raises OnSyncStatusChanged before any handler can be attached.
            // Assigning IsDirty false resets the countdown without starting a timer.
            CurrentState = KeyItemSyncState.Inactive;
            _startSyncTimer = 0;
            IsDirty = false;
        }

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                _startSyncTimer = 10;
                // A timer is started only when the flag is set and no timer is running, so
                // repeated changes never stack timers.
                if (value && !_isSyncTimerRunning)
                {
                    _isSyncTimerRunning = true;
                    // Trace after one change: the counter starts at 10. Ticks one to ten count it
                    // down to 0 and keep the timer alive. The eleventh tick finds IsDirty set and
                    // the counter at 0, starts the sync and stops the timer, about 11 seconds
                    // after the last change. If IsDirty was cleared in the meantime, the timer
                    // just stops.
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        if (IsDirty && _startSyncTimer <= 0)
                        {
                            // The task is not awaited, so the tick returns at once; the state
                            // check at the top of StartKeySync keeps a running sync from being
                            // started twice.
                            StartKeySync().ConfigureAwait(false);
                        }

                        if (_startSyncTimer > 0)
                        {
                            _startSyncTimer--;
                            return true;
                        }

                        _isSyncTimerRunning = false;
                        return false;
                    });
                }
                // The field is written after the timer is scheduled; the first tick comes a second
                // later and reads the new value.
                _isDirty = value;
            }
        }

		public event EventHandler<KeyItemSyncState> OnSyncStatusChanged;

		public IKeySyncManager SubscribeForKeyRingStorageChanged()
		{
			// A null source accepts the message from any KeyRingStorageManager. Each message marks
			// the ring dirty and restarts the countdown. Returning this allows chaining after
			// construction.
			MessagingCenter.Subscribe<KeyRingStorageManager>(this, NormeBexConstants.Messages.KeyRingStorageChanged, x => { IsDirty = true; }, null);
			return this;
		}
      
       
		
		public Task StartDailyKeySyncIfRequiredAsync()
		{
			var lastKeySyncDate = LastKeySyncDate;
			if (lastKeySyncDate.HasValue)
			{
				// Example: last sync yesterday at 08:00 and now 09:00 gives a cutoff of yesterday
				// 09:00, so the sync starts. A sync from yesterday at 10:00 would not start one.
				DateTime lastDate = DateTime.Now.AddDays(-1);
				if (lastKeySyncDate < lastDate)
					return StartKeySync();
			
			}
		    // bei einem neuen Endgerät am Tag des Downloads wird zum jetztigen Zeitpunkt kein sync anesetzt
            // der sync mit dem server ist manuell möglich 
			return Task.CompletedTask;
		}

		public KeyItemSyncState CurrentState
		{
			get => _currentState;
			set
			{
				_currentState = value;
				// Handlers run on whichever thread sets the state, which during a sync is a
				// thread-pool thread. They also run when the same value is set again.
				OnSyncStatusChanged?.Invoke(this, _currentState);
			}
		}

		public DateTime? LastKeySyncDate
		{
			get => _keyRingStorageManager.ReadLastKeySyncDate();
		}

		public void StoreIsAccountKeyItemSyncActive(bool active)
		{
			_keyRingStorageManager.StoreIsAccountKeyItemSyncActive(active);
		
		}

		public bool ReadIsAccountKeyItemSyncActive()
		{
			return _keyRingStorageManager.ReadIsAccountKeyItemSyncActive();
		
		}

		public void StoreIsDeviceDataSyncActive(bool active)
		{
			_keyRingStorageManager.StoreIsDeviceDataSyncActive(active);
		
		}

		public bool ReadIsDeviceDataSyncActive()
		{
			return _keyRingStorageManager.ReadIsDeviceDataSyncActive();
		
		}

        public async Task StartKeySync()
        {
            // States from Running (100) up are treated as a sync in progress, so a second run is
            // skipped while one is active.
            if (CurrentState >= KeyItemSyncState.Running)
            {
                return;
            }

            if (!_accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
            {
                return;
            }

            if (!ReadIsAccountKeyItemSyncActive())
            {
                return;
            }

            CurrentState = KeyItemSyncState.Running;
            _cancelToken = new CancellationToken();
            try
            {
                // The whole chain runs on a thread-pool thread, and the caller's task completes
                // only when the chain has finished.
                await Task.Run(async () =>
                {
                    IsKeySyncRequiredResponse isKeySyncRequiredResponse;
                    // Wenn Key geändert => IsKeySyncRequired ignorieren und gleich posten
                    if (IsDirty)
                    {
                        // This synthetic response passes the check below, so a dirty run never
                        // enters RunningIsRequired and goes straight to RunningGetKeyItems.
                        isKeySyncRequiredResponse = new IsKeySyncRequiredResponse()
                        {
                            IsKeySyncRequired = true,
                            Success = true,
                            KeySyncErrorStatus = KeySyncErrorStatus.None
                        };
                    }
                    else
                    {
                        CurrentState = KeyItemSyncState.RunningIsRequired;
                        //WSRequest - Item1
                        isKeySyncRequiredResponse = await GetIsKeySyncRequired(_cancelToken).ConfigureAwait(false);
                    }

                    // A null response means the request threw and was logged; it ends the run as
                    // InactiveWithErrorOnLastIsRequiredRun.
                    if (isKeySyncRequiredResponse != null &&
                        isKeySyncRequiredResponse.Success &&
                        isKeySyncRequiredResponse.KeySyncErrorStatus == KeySyncErrorStatus.None)
                    {
                        if (isKeySyncRequiredResponse.IsKeySyncRequired)
                        {
                            CurrentState = KeyItemSyncState.RunningGetKeyItems;

                            //WSRequest - Item2
                            var getKeySyncItemsResponse = await GetKeySyncItems(_cancelToken);
                            // Null means the exchange threw and was logged. Server key items were
                            // already merged into local storage inside GetKeySyncItems, so they
                            // stay even if the upload below fails.
                            if (getKeySyncItemsResponse != null && getKeySyncItemsResponse.KeySyncErrorStatus == KeySyncErrorStatus.None)
                            {
                                // A null or empty list means the server asks nothing of the
                                // device, which counts as a finished sync.
                                if (getKeySyncItemsResponse.RequiredKeyItemSerialNumbers != null && getKeySyncItemsResponse.RequiredKeyItemSerialNumbers.Any())
                                {
                                    CurrentState = KeyItemSyncState.RunningSetKeyItems;
                                    //WSRequest - Item3
                                    var setKeySyncItemsResponse = await SetKeySyncItemsAsync(getKeySyncItemsResponse.RequiredKeyItemSerialNumbers,
                                        _cancelToken).ConfigureAwait(false);
                                    if (setKeySyncItemsResponse != null &&
                                        setKeySyncItemsResponse.KeySyncErrorStatus == KeySyncErrorStatus.None)
                                    {
                                        await OnKeySyncSuccessAsync();
                                    }
                                    else
                                    {
                                        CurrentState = KeyItemSyncState.InactiveWithErrorOnLastSetKeyItemsRun;
                                    }
                                }
                                else
                                {
                                    await OnKeySyncSuccessAsync();
                                }
                            }
                            else
                            {
                                CurrentState = KeyItemSyncState.InactiveWithErrorOnLastGetKeyItemsRun;
                            }
                        }
                        else
                        {
                            // The server reports no sync needed; the date is still stored and the
                            // cleanup still runs.
                            await OnKeySyncSuccessAsync();
                        }
                    }
                    else
                    {
                        CurrentState = KeyItemSyncState.InactiveWithErrorOnLastIsRequiredRun;
                    }
                }, _cancelToken);
            }
            catch (Exception)
            {
                // Exceptions not handled inside the chain, for example from storing the date or
                // from the cleanup, end the run in this state.
                CurrentState = KeyItemSyncState.InactiveWithUnknownErrorOnLastRun;
            }
        }

        public async Task<IsKeySyncRequiredResponse> GetIsKeySyncRequired(CancellationToken token)
        {
            try
            {
                // The hash is built from the local key ring, so the server can compare it with its
                // own copy.
                string hash = await _keyRingStorageManager.BuildHashForIsKeySyncRequestAsync().ConfigureAwait(false);
                token.ThrowIfCancellationRequested();
                IsKeySyncRequiredResponse response = await _deviceKeyRepository.GetIsKeySyncRequiredAsync(1, hash).ConfigureAwait(false);
                _logger.Info("Received IsKeySyncRequired response " + JsonConvert.SerializeObject(response));
                token.ThrowIfCancellationRequested();
                return response;
            }
            catch (Exception ex)
            {
                // Returning null tells StartKeySync to end the run in
                // InactiveWithErrorOnLastIsRequiredRun.
                _logger.Error(ex, "Exception occurred while check if key sync is required");
            }

            return null;
        }

		public Task<List<KeyItemDto>> GetAllActiveKeyItemsAsync()
		{
			return _keyRingStorageManager.GetKeyItemsAsync(false);
		}

		public void DeleteKeyItem(KeyItemDto selectedKeyItem)
		{
			_keyRingStorageManager.MarkAsDeletedKeyItem(selectedKeyItem);
		
		}

		public void UpdateKeyItem(KeyItemDto selectedKeyItem)
		{
			_keyRingStorageManager.UpdateKeyItem(selectedKeyItem);
		
		}

        public async Task<GetKeySyncItemsResponse> GetKeySyncItems(CancellationToken token)
        {
            try
            {
                // The local sync item list goes to the server. The returned key items are merged
                // into local storage with the flag true, but only when the response has no error
                // and carries at least one item.
                List<KeySyncItemDto> items = await _keyRingStorageManager.GetAllKeySyncItemsAsync();
                token.ThrowIfCancellationRequested();
                _logger.Info("Get key sync items from server");
                GetKeySyncItemsResponse response = await _deviceKeyRepository.GetKeySyncItemsAsync(items).ConfigureAwait(false);
                _logger.Info("Response to get key sync items from server was successful");
                if (response != null && response.KeySyncErrorStatus == KeySyncErrorStatus.None && response.KeyItems != null && response.KeyItems.Any())
                {
                    _keyRingStorageManager.InsertUpdateOrMarkAsDeletedKeyItems(response.KeyItems, true);
                }

                token.ThrowIfCancellationRequested();
                return response;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Exception occurred while get key sync items");
            }

            return null;
        }

        public async Task<SetKeySyncItemsResponse> SetKeySyncItemsAsync(List<string> requestedSerialNumbers, CancellationToken token)
        {
            // Returns success without a request. StartKeySync calls this only with a non-empty
            // list, so the branch matters for other callers.
            if (requestedSerialNumbers == null || !requestedSerialNumbers.Any())
            {
                return new SetKeySyncItemsResponse()
                {
                    Success = true,
                    KeySyncErrorStatus = KeySyncErrorStatus.None
                };
            }

            try
            {
                // The requested serial numbers are turned into full key items from local storage
                // before upload.
                List<KeyItemDto> items = await _keyRingStorageManager.GetKeyItemsAsync(requestedSerialNumbers).ConfigureAwait(false);
                token.ThrowIfCancellationRequested();
                _logger.Info("Set key sync items on server");
                SetKeySyncItemsResponse response =
                    await _deviceKeyRepository.SetKeySyncItemsAsync(items).ConfigureAwait(false);
                _logger.Info("Response to set key sync items on server was successful");
                token.ThrowIfCancellationRequested();
                return response;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Exception occurred while setting key items on server");
            }

            return null;
        }

        private async Task OnKeySyncSuccessAsync()
        {
            // The date is stored before the cleanup, so a throwing cleanup leaves the new date in
            // place while IsDirty stays set. The run then ends as
            // InactiveWithUnknownErrorOnLastRun.
            _keyRingStorageManager.StoreLastKeySyncDate(DateTime.Now);
            //WSRequest - Item4
            await _keyRingStorageManager.DoCleanupAfterSuccessfulSyncAsync();
            // Clearing IsDirty also resets the countdown to 10 but starts no timer. A running
            // timer sees the flag cleared and stops without a sync.
            IsDirty = false;
            CurrentState = KeyItemSyncState.Inactive;
        }
    }
}

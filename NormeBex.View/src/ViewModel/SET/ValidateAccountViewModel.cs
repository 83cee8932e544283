/*
 * A view model that checks an account's email and password on a background task, sending the
 * device identifier and device name along with them. On success it stores the credentials, runs
 * the shared token sign-in, clears contact data and starts key sync. On failure it picks a
 * localized title and message from the returned error and shows a dialog on the main thread. For
 * an unconfirmed account, that dialog can call ReSendConfirmDeviceMail. Both async methods share
 * the progress HUD, IsLoading and the _cancelToken field: each shows the HUD and sets IsLoading at
 * its start and clears them when it finishes or throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tools.Service.Contract.Account;
using Tools.Service.Contract.Account.Enums;
using JalvaVio.App.Core.ServiceHelper;
using Zalvaren.App.Core.CrossPlatformPlugins;
using NormeBex.View.ViewModel.SET;
using Zalvaren.App.Core.Ioc;
using NormeBex.Contracts.SET.Interfaces;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using IKeySyncManager = Zalvaren.App.Core.Helper.Interfaces.IKeySyncManager;
using Xamarin.Forms;

namespace NormeBex.View.ViewModel.SET
{
    public class ValidateAccountViewModel : ViewModelBase
    {
        public IDialogService DialogService { get; set; }
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IContactDataManager _contactDataManager;
        private readonly ILocalizationManager _localizer;
        private readonly IProgressHud _progressHud;
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Each async method replaces this before starting its task. The background delegates read
        /// the field when they run, so they use whichever source is current at that moment.
        /// </summary>
        private CancellationTokenSource _cancelToken;
        private bool _isLoading;

        /// <summary>
        /// Three dependencies are injected and three are resolved from Ioc.Current, so
        /// IProgressHud, ILocalizationManager and IContactDataManager must be registered before
        /// this view model is built.
        /// </summary>
        public ValidateAccountViewModel(ISettingsManager settingsManager,
            IAccountStoreManager accountStoreManager, IDialogService dialogService)
        {
            _settingsManager = settingsManager;
            _accountStoreManager = accountStoreManager;
            DialogService = dialogService;
            _progressHud = Ioc.Current.GetInstance<IProgressHud>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _contactDataManager = Ioc.Current.GetInstance<IContactDataManager>();
        }

        /// <summary>
        /// True from the start of a validation or resend until its reset runs; the setter goes
        /// through the base class's SetProperty.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        /// <summary>
        /// The returned task completes when the background delegate ends, but the dialogs and the
        /// final reset are only queued to the main thread, so they may run after this task has
        /// completed.
        /// </summary>
        public async Task ValidateAccountAsync(string email, string password)
        {
            _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_18") + " ...");
            IsLoading = true;
            _cancelToken = new CancellationTokenSource();
            try
            {
                // The service calls block, so they run on a pool thread. The token passed here
                // only stops the delegate from starting if it is already cancelled.
                await Task.Run(delegate
                {
                    IInfoService infoService = Ioc.Current.GetInstance<IInfoService>();
                    AccountValidateResponse validateResponse = _settingsManager.ValidateAccountWithDeviceIdentification(email,
                        password, _accountStoreManager.GetDeviceIdentifier(), infoService.DeviceName, _cancelToken.Token);
                    // Success needs a non-null response with Success set. A null response goes to
                    // the generic dialog further down instead.
                    if (validateResponse != null && validateResponse.Success)
                    {
                        _progressHud.ShowSuccess("");
                        _accountStoreManager.SetAccountData(email, password, true);
                        // The token sign-in follows the password check, so the menu, the account
                        // page, key sync and backups see the account too.
                        Ioc.Current.GetInstance<Zalvaren.App.View.Core.Shared.ViewModel.ValidateAccountViewModel>().LoginAsync().Wait();
                        // This runs only after the sign-in's Wait returns. If the sign-in throws,
                        // Wait throws, the task faults, and the catch below resets the loading
                        // state.
                        _contactDataManager.ClearContactData();
                        Ioc.Current.GetInstance<IKeySyncManager>().StartKeySync();
                    }
                    else
                    {
                        if (validateResponse != null)
                        {
                            // This default pair stays in place for any AccountError value the
                            // switch does not list.
                            string dialogTitle = _localizer.GetRessource("Kopf_sId_171018_22");
                            string dialogMessage = _localizer.GetRessource("Kopf_sId_171018_23");
                            // For example, DeviceNotConfirmed swaps in its own title and message,
                            // then takes the ShowError branch below with a single button.
                            switch (validateResponse.AccountError)
                            {
                                case AccountValidationFrontendResult.AccountNotValid:
                                    dialogTitle = _localizer.GetRessource("Kopf_sId_171018_24");
                                    dialogMessage = _localizer.GetRessource("Kopf_sId_171018_25");
                                    break;
                                case AccountValidationFrontendResult.AccountNotConfirmed:
                                    dialogTitle = _localizer.GetRessource("KopfL_sId_180911_070613");
                                    dialogMessage = _localizer.GetRessource("KopfL_sId_180911_070703");
                                    break;

                                case AccountValidationFrontendResult.DeviceNotConfirmed:
                                    dialogTitle = _localizer.GetRessource("Kopf_sId_171018_256");
                                    dialogMessage = _localizer.GetRessource("Kopf_sId_171018_257");
                                    break;
                            }
                            // Only AccountNotConfirmed gets a two-button message whose callback
                            // can resend the mail; every other error is shown as an error with one
                            // button.
                            if (validateResponse.AccountError == AccountValidationFrontendResult.AccountNotConfirmed)
                            {
                                // Dialogs touch the UI, so they are queued to the main thread. The
                                // background delegate does not wait for them to be shown or
                                // answered.
                                Device.BeginInvokeOnMainThread(new Action(delegate
                                {
                                    DialogService.ShowMessage(dialogMessage, dialogTitle, _localizer.GetRessource("Kopf_sId_171018_258"), _localizer.GetRessource("5"), async delegate (bool b)
                                    {
                                        // The bool tells which button was chosen.
                                        // ReSendConfirmDeviceMail catches its own exceptions, so
                                        // awaiting it here does not let them escape the callback.
                                        if (b)
                                        {
                                            await ReSendConfirmDeviceMail(email);
                                        }
                                    });
                                }));
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(new Action(delegate
                                {
                                        DialogService.ShowError(dialogMessage, dialogTitle, _localizer.GetRessource("5"), null);
                                }));
                            }
                        }
                        else
                        {
                            // A null response has no error code, so only the generic message is
                            // shown.
                            Device.BeginInvokeOnMainThread(new Action(delegate
                            {
                                DialogService.ShowMessage(_localizer.GetRessource("Kopf_sId_171018_23"), _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"), null);
                            }));
                        }
                    }
                    // Reset here so both the success and failure paths clear the loading state, on
                    // the main thread as the dialogs. An exception skips these lines and is handled
                    // in the catch.
                    Device.BeginInvokeOnMainThread(new Action(delegate
                    {
                        IsLoading = false;
                        _progressHud.Dismiss();
                    }));
                }, _cancelToken.Token);
            }
            catch (Exception)
            {
                IsLoading = false;
                _progressHud.Dismiss();
            }
        }


        /// <summary>
        /// This asks the settings manager to send a confirmation mail for the email and this
        /// device's identifier. The bool result picks the dialog, and the flow mirrors
        /// ValidateAccountAsync: HUD, IsLoading, a new token source and a pool-thread task.
        /// </summary>
        public async Task ReSendConfirmDeviceMail(string email)
        {
            _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_259") + " ...");
            IsLoading = true;
            _cancelToken = new CancellationTokenSource();
            try
            {
                await Task.Run(delegate
                {
                    if (_settingsManager.ReSendConfirmDeviceMail(email, _accountStoreManager.GetDeviceIdentifier(), _cancelToken.Token))
                    {
                        // The success text is a fixed string rather than a resource, shown with a
                        // localized title and the default button.
                        Device.BeginInvokeOnMainThread(new Action(delegate
                        {
                            DialogService.ShowMessage("Bestätigen Sie nun dieses Gerät mit der erhaltenen E-Mail und versuchen Sie sich dann erneut anzumelden.", _localizer.GetRessource("Kopf_sId_171018_20"));
                        }));
                    }
                    else
                    {
                        // A failed resend reuses the generic title and message that validation
                        // uses.
                        string dialogTitle = _localizer.GetRessource("Kopf_sId_171018_22");
                        string dialogMessage = _localizer.GetRessource("Kopf_sId_171018_23");
                        Device.BeginInvokeOnMainThread(new Action(delegate
                        {
                            DialogService.ShowError(dialogMessage, dialogTitle, _localizer.GetRessource("5"), null);
                        }));
                    }
                    // The loading state is cleared right after the dialog is queued, without
                    // waiting for it to appear.
                    IsLoading = false;
                    _progressHud.Dismiss();
                }, _cancelToken.Token);
            }
            catch (Exception)
            {
                IsLoading = false;
                _progressHud.Dismiss();
            }
        }
    }
}

/*
 * Logs the user in, checks that this device is known to the account, and on success loads the
 * account details and starts the follow-up account work. The login, device validation and
 * account-detail calls run in that order inside one try block, and a failure at any step skips the
 * rest. The awaits use ConfigureAwait(false), so every progress HUD, IsLoading or dialog change is
 * posted to the main thread. A device that is not yet confirmed gets a dialog that can send a
 * confirmation request, and a locked-out device or any other failure gets an error message. A
 * command opens the data-protection notes PDF and passes a callback that deletes the file.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvaren.App.Core.AuthenticationProvider;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helpers.Interfaces;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.Logging;
using Zalvaren.App.Repository.Proxy.NormeBexService.Exceptions;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.View.Core.Helpers;
using IFileManager = Zalvaren.App.View.Core.Helpers.IFileManager;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Shared.ViewModel
{
    public class ValidateAccountViewModel : ViewModelBase
    {
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IAuthenticationProvider _authenticationProvider;
        private readonly IKnownDeviceRepository _knownDeviceRepository;
        private readonly IAccountRepository _accountRepository;
        private readonly IProgressHud _progressHud;
        private readonly ILocalizationManager _localizer;
        private readonly IContactDataManager _contactDataManager;
        private readonly IInfoService _infoService;

        private bool _dataProtectionNoteAccepted;

        /// <summary>
        /// Set to true while the device is being validated or a confirmation is being sent, and set
        /// back to false on the main thread when that work ends.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Five services are injected and four more are resolved from Ioc.Current, so those four
        /// must be registered in the container before this view model is built.
        /// </summary>
        public ValidateAccountViewModel(
            IAccountStoreManager accountStoreManager,
            IDialogService dialogService,
            IAuthenticationProvider authenticationProvider,
            IKnownDeviceRepository knownDeviceRepository,
            IAccountRepository accountRepository
            )
        {
            _accountStoreManager = accountStoreManager;
            DialogService = dialogService;
            _authenticationProvider = authenticationProvider;
            _knownDeviceRepository = knownDeviceRepository;
            _accountRepository = accountRepository;

            _progressHud = Ioc.Current.GetInstance<IProgressHud>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _contactDataManager = Ioc.Current.GetInstance<IContactDataManager>();
            _infoService = Ioc.Current.GetInstance<IInfoService>();
        }

        /// <summary>
        /// Publicly settable, so the dialog service can be swapped after construction; every
        /// message that LoginAsync shows goes through whatever instance is set here at that moment.
        /// </summary>
        public IDialogService DialogService
        {
            get;
            set;
        }

        /// <summary>
        /// Each read of this property builds a new Command, and the configuration, localizer and
        /// file manager are resolved again each time it runs.
        /// </summary>
        public ICommand ShowDataProtectionNotesCommand
            => new Command(async () =>
            {
                var configuration = Ioc.Current.GetInstance<IAppConfiguration>();
                var filePath = await configuration.GetDataProtectionNotesFileUriAsync();

                var localizer = Ioc.Current.GetInstance<ILocalizationManager>();

                var fileManager = Ioc.Current.GetInstance<IFileManager>();
                await fileManager.OpenPdfFileAsync(filePath, localizer.GetRessource("melbelio_sId_220712_140135"), localizer.GetRessource("melbelio_sId_220712_140135"), () =>
                {
                    // Deletes the file at the path the configuration returned, at whatever moment
                    // the file manager invokes this callback.
                    System.IO.File.Delete(filePath);
                });
            });

        public bool DataProtectionNoteAccepted
        {
            get => _dataProtectionNoteAccepted;
            // Goes through SetProperty rather than writing the field directly, so a binding on
            // this property is told about the change.
            set { SetProperty(ref _dataProtectionNoteAccepted, value); }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set { SetProperty(ref _isLoading, value); }
        }

        public async Task LoginAsync()
        {
            try
            {
                // The HUD appears with empty text before login starts, and its text is replaced
                // once validation begins.
                ThreadHelper.BeginInvokeOnMainThread(() => { _progressHud.Show(String.Empty); });
                await _authenticationProvider.LoginAsync().ConfigureAwait(false);

                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_18") + " ...");
                    IsLoading = true;
                });

                // The device identifier is sent as a string together with the device name; the two
                // device exceptions caught below come from this step.
                await _knownDeviceRepository.ValidateKnownDeviceAsync(
                        _accountStoreManager.GetDeviceIdentifier().ToString(),
                        _infoService.DeviceName
                        ).ConfigureAwait(false);

                // Reached only when validation did not throw, and it happens before the details
                // request, so a later failure still leaves the device marked as known.
                _accountStoreManager.MarkDeviceAsKnown();

                // Bestätigung verfügbar, Kontodetails abrufen
                var details = await _accountRepository.GetAccountDetailsAsync().ConfigureAwait(false);
                // If the details are null, none of the account setup runs and no message is shown;
                // the finally block still hides the HUD.
                if (details != null)
                {
                    // The email is stored before the account-changed event fires at the end, so
                    // listeners of that event can read the new address.
                    _accountStoreManager.SetAccountEmail(details.Email);
                    _contactDataManager.ClearContactData();

                    var syncManager = Ioc.Current.GetInstance<IKeySyncManager>();
                    syncManager.StartKeySync();

                    var accountPermissionManager = Ioc.Current.GetInstance<IAccountPermissionManager>();
                    accountPermissionManager.LoadAndStorePoliciesAsync(); // intended not to be awaited

                    // Raised last, after the email, contact data, key sync and policy loading have
                    // been dealt with.
                    _accountStoreManager.FireAccountChangedEvent();
                }
            }
            catch (KnownDeviceNotConfirmedException)
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    // The dialog's callback gets true when the user takes the affirmative choice;
                    // on false nothing further happens.
                    this.DialogService.ShowMessage(_localizer.GetRessource("KopfL_sId_180911_070703"), _localizer.GetRessource("KopfL_sId_180911_070613"), _localizer.GetRessource("Kopf_sId_171018_258"), _localizer.GetRessource("5"),
                        async value =>
                        {
                            if (value)
                            {
                                ThreadHelper.BeginInvokeOnMainThread(() => { _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_259") + " ..."); IsLoading = true; });

                                // An exception here is not caught by the handlers of LoginAsync, because
                                // the callback runs after LoginAsync has already returned.
                                try
                                {
                                    await _knownDeviceRepository.SendKnownDeviceConfirmationAsync(_accountStoreManager.GetDeviceIdentifier().ToString()).ConfigureAwait(false);

                                    ThreadHelper.BeginInvokeOnMainThread(() =>
                                    {
                                        IsLoading = false;
                                        _progressHud.Dismiss();
                                        // Only reached when sending the confirmation succeeded;
                                        // the user must confirm through the email and then call
                                        // LoginAsync again.
                                        this.DialogService.ShowMessage("Bestätigen Sie nun dieses Gerät mit der erhaltenen E-Mail und versuchen Sie sich dann erneut anzumelden.", _localizer.GetRessource("Kopf_sId_171018_20"));
                                    });
                                }
                                catch (Exception confirmEx)
                                {
                                    // A failed confirmation request is only logged and the HUD is
                                    // hidden; the user sees no error message.
                                    Ioc.Current.GetInstance<IAppEventLogger>().Log($"myZALVAREN device confirmation failed: {confirmEx.Message}", "ValidateAccountViewModel", confirmEx);
                                    ThreadHelper.BeginInvokeOnMainThread(() =>
                                    {
                                        IsLoading = false;
                                        _progressHud.Dismiss();
                                    });
                                }
                            }
                        });
                });
            }
            catch (KnownDeviceLockedOutException)
            {
                // A locked-out device only gets an error dialog with no callback, and nothing is
                // retried.
                ThreadHelper.BeginInvokeOnMainThread(() => { this.DialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_257"), _localizer.GetRessource("Kopf_sId_171018_256"), _localizer.GetRessource("5"), null); });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Any other failure ends here, including one from the account-details request
                // after the device was already marked as known.
                Ioc.Current.GetInstance<IAppEventLogger>().Log($"myZALVAREN login failed: {ex.Message}", "ValidateAccountViewModel", ex);
                ThreadHelper.BeginInvokeOnMainThread(() => { this.DialogService.ShowMessage(_localizer.GetRessource("Kopf_sId_171018_23"), _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"), null); });
            }
            finally
            {
                // Runs for every outcome. It posts to the main thread because the awaits above may
                // resume without context, and it can hide the progress HUD that the confirmation
                // branch has just shown, before the user answers the dialog.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    _progressHud.Dismiss();
                });
            }
        }
    }
}

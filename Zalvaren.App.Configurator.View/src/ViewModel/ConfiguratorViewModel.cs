/*
 * Builds the configurator start URL that a bound web view loads, and saves PDFs that the site
 * produces to local storage before opening them. LoadConfiguratorWebSiteAsync sets ConfiguratorUrl
 * to a single sign-on URL when a stored account is valid, and to the plain base URL otherwise;
 * IsLoading tracks the sign-on request while it runs. SaveConfigurationFileAndInfosAsync chains
 * three steps: a storage permission request, a download and save on a worker thread, and then HUD,
 * dialog and file-opening work back on the main thread. The shared dialog service is bound to the
 * caller's page before any message is shown. Until a load sets a real address, ConfiguratorUrl
 * holds "about:blank", which IsConfiguratorUrlInitialized reads as not yet loaded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalvaVio.App.Core;
using Zalvaren.App.Configurator.Contracts.Interfaces;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using JalvaVio.App.Core.ServiceHelper;
using NormeBex.Contracts.SET.Interfaces;
using Zalvaren.App.Core.ViewModelBase;
using Xamarin.Forms;
using Tools.Service.Contract.Account;

namespace Zalvaren.App.Configurator.View.ViewModel
{
    /// <summary>
    /// Holds the configurator URL bound to the web view and handles sign-in and saving of PDFs the
    /// site produces.
    /// </summary>
    public class ConfiguratorViewModel : ViewModelBase
    {
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IConfiguratorManager _configuratorManager;
        private readonly IConfigurationFilesManager _configurationFilesManager;
        private readonly IDialogService _dialogService;
        private readonly IFileManager _fileManager;
        private readonly ILocalizationManager _localizer;
        private readonly IPermissionsService _permissionService;
        private readonly IProgressHud _progressHud;
        private readonly ISettingsManager _settingsManager;
        private CancellationTokenSource _cancelToken;
        /// <summary>
        /// Backing field for ConfiguratorUrl; it is written only through the property so that bound
        /// views are notified of each new address.
        /// </summary>
        private string _configuratorUrl;
        /// <summary>
        /// Backing field for IsLoading; it is read and written only through the property.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Only the settings manager and the account store come in as arguments. Every other
        /// service is resolved from the Ioc container, except the file manager, which comes from
        /// Xamarin's DependencyService. Those registrations must therefore exist before this view
        /// model is built.
        /// </summary>
        public ConfiguratorViewModel(ISettingsManager settingsManager, IAccountStoreManager accountStoreManager)
        {
            _settingsManager = settingsManager;
            _accountStoreManager = accountStoreManager;
            _progressHud = Ioc.Current.GetInstance<IProgressHud>();
            _configurationFilesManager = Ioc.Current.GetInstance<IConfigurationFilesManager>();
            _fileManager = DependencyService.Get<IFileManager>();
            _permissionService = Ioc.Current.GetInstance<IPermissionsService>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _dialogService = Ioc.Current.GetInstance<IDialogService>();
            _configuratorManager = Ioc.Current.GetInstance<IConfiguratorManager>();
            // "about:blank" marks the not-yet-loaded state that IsConfiguratorUrlInitialized
            // checks.
            ConfiguratorUrl = "about:blank";
        }

        /// <summary>
        /// Becomes true on the worker thread when a sign-on request starts, and false on the main
        /// thread in each outcome of that request; the branch without a stored account never
        /// changes it.
        /// </summary>
        public bool IsLoading
        {
            set { SetProperty(ref _isLoading, value); }
            get { return _isLoading; }
        }

        /// <summary>
        /// Setting this through SetProperty is what makes the bound web view navigate; each branch
        /// of LoadConfiguratorWebSiteAsync ends by assigning it.
        /// </summary>
        public string ConfiguratorUrl
        {
            set { SetProperty(ref _configuratorUrl, value); }
            get { return _configuratorUrl; }
        }

        /// <summary>
        /// True for any URL other than "about:blank", and also for null or whitespace, so an empty
        /// URL counts as initialized and prevents a load in OnAppearing.
        /// </summary>
        public bool IsConfiguratorUrlInitialized
        {
            // Worked cases: "about:blank" gives false || false, so false; "" gives true || true,
            // so true; any real address gives false || true, so true.
            get { return string.IsNullOrWhiteSpace(ConfiguratorUrl) || !"about:blank".Equals(ConfiguratorUrl); }
        }

        public string EId { get; set; }

        /// <summary>
        /// Saves the PDF at the URL only after storage permission is granted; on denial nothing
        /// happens and no message is shown.
        /// </summary>
        public void SaveConfigurationFileAndInfosAsync(string url, Page page)
        {
            // The dialog service is bound to the given page before the permission request, so that
            // a message raised later by this call appears over that page.
            _dialogService.Initialize(page);
            // The method returns as soon as the permission request is started. All saving happens
            // inside this async callback, so a caller can neither wait for the save to finish nor
            // see exceptions thrown inside it.
            _permissionService.RequestStoragePermission(async permissionGranted =>
                                                         {
                                                             if (permissionGranted)
                                                             {
                                                                 // A duration of -1 is passed so the progress display
                                                                 // stays until dismissed or replaced by the result
                                                                 // below.
                                                                 _progressHud.Show(
                                                                                   _localizer.GetRessource(
                                                                                                           "Kopf_sId_171018_100") +
                                                                                   " ...", -1);
                                                                 // The download and save run on a worker thread; the
                                                                 // result is then handled on the main thread because
                                                                 // it touches the HUD and dialogs.
                                                                 await Task.Run(() =>
                                                                                {
                                                                                    // The files manager receives the URL and returns an
                                                                                    // info object whose FileName is later turned into a
                                                                                    // local path. A null return signals that the save
                                                                                    // failed.
                                                                                    var configurationInfo =
                                                                                        _configurationFilesManager
                                                                                            .SaveConfigurationFileAndInfos(
                                                                                                                           url);
                                                                                    // BeginInvokeOnMainThread only queues the UI work.
                                                                                    // The awaited Task.Run therefore completes once the
                                                                                    // save has finished and the result has been queued,
                                                                                    // not once the HUD or dialogs have been updated.
                                                                                    Device
                                                                                        .BeginInvokeOnMainThread(
                                                                                                                 () =>
                                                                                                                 {
                                                                                                                     // A null result means saving failed; a short error
                                                                                                                     // replaces the progress display instead.
                                                                                                                     if (configurationInfo !=
                                                                                                                         null)
                                                                                                                     {
                                                                                                                         // The progress display is dismissed before the file
                                                                                                                         // is opened, so it is gone whether or not a viewer
                                                                                                                         // is found.
                                                                                                                         _progressHud
                                                                                                                             .Dismiss
                                                                                                                             ();
                                                                                                                         // After a successful save the PDF is opened
                                                                                                                         // directly; if no app handles "application/pdf", the
                                                                                                                         // user is told instead.
                                                                                                                         if (
                                                                                                                             !_fileManager
                                                                                                                                 .OpenFile
                                                                                                                                 (
                                                                                                                                  _fileManager
                                                                                                                                      .GetPathByFileName(
                                                                                                                                                         configurationInfo
                                                                                                                                                             .FileName),
                                                                                                                                  "application/pdf")
                                                                                             )

                                                                                         {
                                                                                             // The dialog service is bound to the page again here
                                                                                             // because the download can take a while, and the
                                                                                             // shared service may have been bound to another page
                                                                                             // in the meantime.
                                                                                             _dialogService
                                                                                                 .Initialize(page);
                                                                                             // Not awaited: the message task runs on its own and
                                                                                             // its exceptions are not observed. The first text
                                                                                             // has "application/pdf" substituted into the
                                                                                             // localized template; the second is formatted
                                                                                             // without arguments.
                                                                                             _dialogService
                                                                                                 .ShowMessage(
                                                                                                              string.Format
                                                                                                              (
                                                                                                               _localizer
                                                                                                                   .GetRessource
                                                                                                                       ("Kopf_sId_171018_217"),
                                                                                                               "application/pdf"),
                                                                                                              string.Format
                                                                                                              (
                                                                                                               _localizer
                                                                                                                   .GetRessource
                                                                                                                       ("Kopf_sId_171018_218")))
                                                                                                 .ConfigureAwait(false);
                                                                                         }
                                                                                     }
                                                                                     else
                                                                                     {
                                                                                         // The error passes a finite duration, unlike the -1
                                                                                         // of the progress display, and it replaces that
                                                                                         // display without a separate Dismiss call.
                                                                                         _progressHud
                                                                                             .ShowError(
                                                                                                        _localizer.GetRessource
                                                                                                            (
                                                                                                             "Kopf_sId_171018_109"),
                                                                                                        1000);
                                                                                     }
                                                                                 });
                                                                });
                                                             }
                                                         });
        }

        /// <summary>
        /// Builds the start URL: with a valid stored account it requests a single sign-on key and
        /// embeds it so the site signs in automatically; otherwise it opens the plain base URL.
        /// </summary>
        public async Task LoadConfiguratorWebSiteAsync()
        {
            // A new token source for each load; the token is passed to the sign-on request.
            _cancelToken = new CancellationTokenSource();
            // The stored email and password are read only when this check passes. Otherwise no
            // network request is made at all.
            if (_accountStoreManager.IsAccountStoredAndValid())
            {
                // The try covers only the awaited Task.Run. Exceptions thrown later inside the
                // queued main-thread lambdas are not caught here.
                try
                {
                    // The sign-on request runs off the main thread; URL and loading state are set
                    // back on the main thread since they drive bound UI.
                    await Task.Run(() =>
                                    {
                                        // This is set from the worker thread, while each reset to
                                        // false below is queued to the main thread.
                                        IsLoading = true;
                                        // A synchronous call made with the stored credentials and
                                        // the current token; it blocks the worker thread until it
                                        // returns. Anything it throws reaches the catch below
                                        // through the await.
                                        AccountGetSingleSignOnKeyResponse accountSingleLoginKeyData =
                                            _settingsManager.AccountSingleLoginKey
                                                (
                                                 _accountStoreManager.GetAccountEmail(),
                                                 _accountStoreManager.GetAccountPassword(), _cancelToken.Token);

                                        // A null response or one without Success falls back to the
                                        // unsigned base URL after showing an error, so the
                                        // configurator still opens.
                                        if (accountSingleLoginKeyData != null && accountSingleLoginKeyData.Success)
                                        {
                                            // The new URL is queued to the main thread, so when
                                            // LoadConfiguratorWebSiteAsync returns,
                                            // ConfiguratorUrl may still hold its previous value.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                // Example: with base URL B and key K, the result is
                                                // B +
                                                // "/Account/SingleLoginWithRedirect?callMethod=index&callController=product&Key="
                                                // + K, so the key is the last query value.
                                                ConfiguratorUrl = _configuratorManager
                                                                          .ConfiguratorBaseUrlWithLanguageCountryCode +
                                                                  "/Account/SingleLoginWithRedirect?callMethod=index&callController=product&Key=" +
                                                                  accountSingleLoginKeyData.SingleLoginKey;
                                                IsLoading = false;
                                            });
                                        }
                                        else
                                        {
                                            // This covers both a null response and one whose
                                            // Success is false; the user sees the same error
                                            // either way.
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                // The error is queued before the URL change in the
                                                // same main-thread block, so it is raised before the
                                                // web view starts loading the base URL.
                                                _progressHud.ShowError
                                                    (
                                                     _localizer
                                                         .GetRessource("Kopf_sId_171018_42"),
                                                     1000);

                                                // The base URL is the same address used when no
                                                // account is stored, so the configurator still
                                                // opens, just without automatic sign-in.
                                                ConfiguratorUrl = _configuratorManager
                                                                          .ConfiguratorBaseUrlWithLanguageCountryCode;
                                                // Resetting IsLoading here ends the loading state
                                                // that was set on the worker thread.
                                                IsLoading = false;
                                            });
                                        }


                                    });
                }
                catch (Exception e)
                {
                    // Errors from the request surface here through the awaited Task.Run; the
                    // message and inner exception are appended to the error text and the base URL
                    // is used.
                    Device.BeginInvokeOnMainThread(() =>
                                                    {
                                                        // The error text is built by plain concatenation:
                                                        // the localized text, then the exception message,
                                                        // then the inner exception's string form. There is
                                                        // no separator between them, and a null inner
                                                        // exception adds nothing.
                                                        _progressHud.ShowError
                                                            (
                                                             _localizer
                                                                 .GetRessource("Kopf_sId_171018_42") + e.Message +
                                                             e.InnerException,
                                                             1000);

                                                        // The exception path falls back to the same base URL
                                                        // as a failed response, so every outcome of a
                                                        // sign-on attempt leaves a usable address.
                                                        ConfiguratorUrl = _configuratorManager
                                                                                  .ConfiguratorBaseUrlWithLanguageCountryCode;
                                                        // The exception may arrive after IsLoading was set
                                                        // to true on the worker thread, so it is reset here
                                                        // as well.
                                                        IsLoading = false;
                                                    });
                }
            }
            else
            {
                // Without a stored valid account no request is made; the base URL is set directly
                // on the calling thread.
                ConfiguratorUrl = _configuratorManager.ConfiguratorBaseUrlWithLanguageCountryCode;
            }
        }
    }
}

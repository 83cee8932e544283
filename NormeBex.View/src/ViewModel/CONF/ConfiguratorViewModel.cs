/*
 * Drives a configurator web page with optional automatic sign-in. LoadSingleSingInKey first clears
 * any stored single sign-in key; only when credentials are stored and the device is marked as
 * known does it request a new key and hand it to the account store. LoadConfiguratorWebSite then
 * builds the page URL from the current region code and whether a key is held, so it should run
 * after the key load has finished. ConfiguratorUrl holds the blank page until then, and IsLoading
 * brackets the key request.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.Repository.Proxy.IdentityService.Interfaces;
using JalvaVio.App.View.Core;

namespace NormeBex.View.ViewModel.CONF
{
    public class ConfiguratorViewModel : ViewModelBase
    {
        /// <summary>
        /// Initial value of ConfiguratorUrl; IsConfiguratorUrlInitialized compares the current URL
        /// against it.
        /// </summary>
        private const string AboutBlankUrl = "about:blank";

        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ILocalize _localize;
        private readonly ISingleSignInKeyRepository _singleSignInKeyRepository;
        private readonly ILocalizationManager _localizer;
        private readonly IProgressHud _progressHud;
        
        private string _configuratorUrl;
        private bool _isLoading;

        public ConfiguratorViewModel(
            ISingleSignInKeyRepository singleSignInKeyRepository,
            IAccountStoreManager accountStoreManager,
            IAppConfiguration appConfiguration,
            ILocalize localize)
        {
            _singleSignInKeyRepository = singleSignInKeyRepository;
            _accountStoreManager = accountStoreManager;
            _appConfiguration = appConfiguration;
            _localize = localize;
            
            ConfiguratorUrl = AboutBlankUrl;

            _progressHud = Ioc.Current.GetInstance<IProgressHud>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
        }

        #region Properties
        public bool IsLoading
        {
            set => SetProperty(ref _isLoading, value);
            get => _isLoading;
        }

        public string ConfiguratorUrl
        {
            set => SetProperty(ref _configuratorUrl, value);
            get => _configuratorUrl;
        }

        /// <summary>
        /// Right after construction the URL is about:blank, so this is false; once
        /// LoadConfiguratorWebSite assigns the redirect URL it becomes true. A null or whitespace
        /// URL also yields true.
        /// </summary>
        public bool IsConfiguratorUrlInitialized => string.IsNullOrWhiteSpace(ConfiguratorUrl) ||
                                                    !AboutBlankUrl.Equals(ConfiguratorUrl);

        #endregion

        #region Methods
        /// <summary>
        ///     LoadSingleSingInKey of configurator viewmodel
        /// </summary>
        public async Task LoadSingleSingInKey()
        {
            //Reset single sign in key
            _accountStoreManager.ResetSingleSignInKey();

            //Only continue with stored credentials on a known device
            if (!_accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
            {
                // Returns before IsLoading is set, so no loading state is shown when no key is
                // requested.
                return;
            }

            IsLoading = true;
            try
            {
                //Create single sign in key
                var singleSignInKey = await _singleSignInKeyRepository.CreateSingleSignInKeyAsync().ConfigureAwait(false);
                _accountStoreManager.SetSingleSignInKey(singleSignInKey);
            }
            catch
            {
                // ConfigureAwait(false) lets the await resume off the UI thread, so the error
                // message is posted to the main thread; the failure is otherwise swallowed.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    _progressHud.ShowError("Fehler beim Anmelden! Wir fahren ohne automatischem login fort.", 1000L);
                });
            }

            // Reached after both success and a caught failure, so the loading flag is always
            // cleared once a request was made.
            IsLoading = false;

        }

        /// <summary>
        ///     Load configurator website
        /// </summary>
        public void LoadConfiguratorWebSite()
        {
            // The second argument reflects the key stored by LoadSingleSingInKey, so calling this
            // earlier builds the URL without it.
            ConfiguratorUrl = _appConfiguration.CurrentBranchConfiguration.GetWebSiteRedirectUrl(
                _localize.GetCurrentTwoLetterIsoRegionName(),
                _accountStoreManager.HasSingleSignInKey());
        }
        #endregion
    }
}

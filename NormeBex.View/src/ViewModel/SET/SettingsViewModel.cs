/*
 * Provides the settings page with the soft labeler selected in the current branch configuration,
 * the app version and the service login state. The labeler and the version are read once in the
 * constructor. The login state is read only when LoadServiceLoginState is called, so the page must
 * call it to show a login made elsewhere.
 */
using JalvaVio.App.Core.ServiceHelper;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// The settings page: the selected soft labeler, the service login state and the app version.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        private readonly IServiceLogin _serviceLogin;
        private SoftLabelerData _softLabeler;
        private bool _isServiceLoginActive;

        public SettingsViewModel(IAppConfiguration appConfiguration, IServiceLogin serviceLogin, IInfoService infoService)
        {
            _serviceLogin = serviceLogin;
            _softLabeler = appConfiguration.CurrentBranchConfiguration.SelectedSoftLabeler;
            AppVersion = infoService.AppVersionName;
        }

        public string AppVersion { get; }

        public SoftLabelerData SoftLabeler
        {
            get => _softLabeler;
            set => SetProperty(ref _softLabeler, value);
        }

        public bool IsServiceLoginActive
        {
            get => _isServiceLoginActive;
            set => SetProperty(ref _isServiceLoginActive, value);
        }

        /// <summary>
        /// Until this is first called, IsServiceLoginActive stays false whatever the real state is.
        /// </summary>
        public void LoadServiceLoginState()
        {
            IsServiceLoginActive = _serviceLogin.IsServiceLoginActive;
        }
    }
}

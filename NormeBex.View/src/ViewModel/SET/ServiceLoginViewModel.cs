/*
 * Turns a service password into an active service login and controls app event logging through
 * four commands. The login and logging state live in the service login and the event logger, not
 * in this view model. That is why the commands end by raising the derived properties for the view
 * to read again. Stopping logging sends the recorded log, if there is any, and then clears it.
 */
using System.Windows.Input;
using JalvaVio.App.Core.ServiceHelper;
using Xamarin.Forms;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.Logging;

namespace NormeBex.View.ViewModel.SET
{
    /// <summary>
    /// Service login with its password, and the app event logging that a service login makes
    /// available: started here, and sent and cleared when it is stopped.
    /// </summary>
    public class ServiceLoginViewModel : ViewModelBase
    {
        private readonly IServiceLogin _serviceLogin;
        private readonly IAppEventLogger _appEventLogger;
        private readonly ILocalizationManager _localizer;
        private string _serviceLoginPassword;

        public ServiceLoginViewModel(IServiceLogin serviceLogin, IAppEventLogger appEventLogger, ILocalizationManager localizer, IDialogService dialogService)
        {
            _serviceLogin = serviceLogin;
            _appEventLogger = appEventLogger;
            _localizer = localizer;
            DialogService = dialogService;

            Login = new Command(DoLogin);
            // Logout leaves logging as it is, so IsLoggingAvailable can turn false while
            // IsLoggingActive stays true.
            Logout = new Command(() =>
            {
                _serviceLogin.DeactivatedServiceLogin();
                RaiseStateChanged();
            });
            StartLogging = new Command(() =>
            {
                _appEventLogger.IsLoggingEnabled = true;
                RaiseStateChanged();
            });
            StopLogging = new Command(() =>
            {
                _appEventLogger.IsLoggingEnabled = false;
                // The log is sent only when data was recorded, but the clear runs either way, so
                // the log is empty after every stop.
                if (_appEventLogger.HasRecordedData)
                {
                    _appEventLogger.SendLog(_localizer.GetRessource("editora_sId_230221_065138"), _appEventLogger.GetLog());
                }

                _appEventLogger.ClearLog();
                RaiseStateChanged();
            });
        }

        public IDialogService DialogService { get; set; }

        public ICommand Login { get; }
        public ICommand Logout { get; }
        public ICommand StartLogging { get; }
        public ICommand StopLogging { get; }

        /// <summary>
        /// This reads through to the service each time, so the view sees a change only when
        /// RaiseStateChanged is called.
        /// </summary>
        public bool IsServiceLoginActive => _serviceLogin.IsServiceLoginActive;

        public bool IsLoggingActive => _appEventLogger.IsLoggingEnabled;

        /// <summary>
        /// Logging is available only while a service login is active; this property just mirrors
        /// IsServiceLoginActive.
        /// </summary>
        public bool IsLoggingAvailable => IsServiceLoginActive;

        public bool ShouldStartLoggingButtonVisible => !IsLoggingActive;

        public bool ShouldLoginButtonActive => !string.IsNullOrEmpty(ServiceLoginPassword);

        /// <summary>
        /// Each change of the typed text also raises ShouldLoginButtonActive, so the button follows
        /// the field.
        /// </summary>
        [DependentProperties(nameof(ShouldLoginButtonActive))]
        public string ServiceLoginPassword
        {
            get => _serviceLoginPassword;
            set => SetProperty(ref _serviceLoginPassword, value);
        }

        private void DoLogin()
        {
            // A valid password activates the login and clears the field. A wrong one stays in the
            // field and an error dialog is shown.
            if (_serviceLogin.IsServiceLoginPasswordValid(ServiceLoginPassword))
            {
                _serviceLogin.ActivateServiceLogin();
                ServiceLoginPassword = null;
                RaiseStateChanged();
            }
            else
            {
                DialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_49"), _localizer.GetRessource("3395"), _localizer.GetRessource("5"));
            }
        }

        /// <summary>
        /// ShouldLoginButtonActive is not raised here because it follows ServiceLoginPassword
        /// instead.
        /// </summary>
        private void RaiseStateChanged()
        {
            OnPropertyChanged(nameof(IsServiceLoginActive));
            OnPropertyChanged(nameof(IsLoggingActive));
            OnPropertyChanged(nameof(IsLoggingAvailable));
            OnPropertyChanged(nameof(ShouldStartLoggingButtonVisible));
        }
    }
}

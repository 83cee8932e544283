/*
 * Sends a password reset request for the entered email through the settings manager and reports
 * the result. ForgotPasswordAsync shows a progress HUD and sets IsLoading, then runs the blocking
 * service call inside Task.Run. The HUD dismissal and the result dialogs are posted back to the
 * main thread. Email and IsLoading notify the view through SetProperty, so bound controls follow
 * their changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using NormeBex.Contracts.SET.Interfaces;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;

namespace NormeBex.View.ViewModel.SET
{
	[SuppressMessage("ReSharper", "FunctionComplexityOverflow")]
    public class ResetPasswordViewModel : ViewModelBase
    {
        private readonly IDialogService _dialogService;
        private readonly ILocalizationManager _localizer;
        private readonly IProgressHud _progressHud;
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Replaced with a new source on each request; its token goes to both the service call and
        /// Task.Run.
        /// </summary>
        private CancellationTokenSource _cancelToken;
        private string _email;
        private bool _isLoading;

        public ResetPasswordViewModel(ISettingsManager settingsManager, IDialogService dialogService)
        {
            _settingsManager = settingsManager;
            _dialogService = dialogService;
            // The HUD and localizer come from the container rather than the constructor, so both
            // must be registered before this view model is built.
            _progressHud = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IProgressHud>();
            _localizer = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<ILocalizationManager>();
        }

        public bool IsLoading
        {
            set { SetProperty(ref _isLoading, value); }
            get { return _isLoading; }
        }

        public string Email
        {
            set { SetProperty(ref _email, value); }
            get { return _email; }
        }

        /// <summary>
        /// finished is called with true or false only after the user closes the result dialog; an
        /// empty email returns without calling it.
        /// </summary>
        public async Task ForgotPasswordAsync(Action<bool> finished)
        {
            // A blank or whitespace-only email is rejected locally with a one-second error HUD and
            // no server call.
            if (string.IsNullOrWhiteSpace(Email))
            {
                _progressHud.ShowError(_localizer.GetRessource("KopfL_sId_180517_143120"), 1000);
                return;
            }
            _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_35") + " ...");
            IsLoading = true;

            _cancelToken = new CancellationTokenSource();

            try
            {
                await Task.Run(() =>
                {
                    // Email is read on the background thread, so the value sent is the one held
                    // when the task starts, not when the button was pressed.
                    var resp = _settingsManager.ForgotPassword(Email, _cancelToken.Token);
                    // On both outcomes the HUD and loading flag are cleared as soon as the service
                    // returns, before the result dialog is queued.
                    Device.BeginInvokeOnMainThread(() => { _progressHud.Dismiss(); IsLoading = false; });
                    // A null response would throw here and reach the catch, which hides the HUD
                    // without any message or callback.
                    if (resp.Success)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The success dialog's close action reports true, which lets the
                            // caller leave the page once the user has read the message.
                            _dialogService.ShowMessage(_localizer.GetRessource("KopfL_sId_180517_113702"),
                                _localizer.GetRessource("Torberio_sId_510"), _localizer.GetRessource("5"),
                                () => { finished?.Invoke(true); }
                                );
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_36"),
                                _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"),
                                () => { finished?.Invoke(false); });
                        });
                    }
                }, _cancelToken.Token);
            }
            catch (Exception)
            {
                // An exception from the service call or a cancelled Task.Run also ends here,
                // clearing only the progress state without a dialog.
                _progressHud.Dismiss();
                IsLoading = false;
            }
        }
    }
}

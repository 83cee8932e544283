/*
 * Requests a password reset for the entered email through the account repository, showing a
 * progress HUD while the call runs and a result dialog afterwards. When the repository is called,
 * the finished callback reports true or false once the user closes that dialog.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using JalvaVio.App.View.Core;

namespace Zalvaren.App.View.Core.Shared.ViewModel
{
   public class ResetPasswordViewModel : ViewModelBase
   {
      //
      // private section
      //
      private readonly IDialogService _dialogService;
      private readonly IAccountRepository _accountRepository;
      private readonly IProgressHud _progressHud;
      private readonly ILocalizationManager _localizer;
      private bool _isLoading;
      private string _email;

      //
      // public section
      //
      public ResetPasswordViewModel(IDialogService dialogService, IAccountRepository accountRepository)
      {
         _dialogService = dialogService;
         _accountRepository = accountRepository;
         _progressHud = Ioc.Current.GetInstance<IProgressHud>();
         _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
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

      //
      // methods
      //

      public async Task ForgotPasswordAsync(Action<bool> finished)
      {
         // A null, empty or whitespace email shows an error HUD and returns without calling the
         // repository or finished.
         if (string.IsNullOrWhiteSpace(Email))
         {
            _progressHud.ShowError(_localizer.GetRessource("KopfL_sId_180517_143120"), 1000);
            return;
         }

         _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_35") + " ...", -1);
         IsLoading = true;
         try
         {
            // ConfigureAwait(false) means the code after this await may run off the UI thread. For
            // that reason the HUD, IsLoading and the dialogs are changed on the main thread.
            await _accountRepository.RequestResetPasswort(Email).ConfigureAwait(false);
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
               _progressHud.Dismiss();
               IsLoading = false;
               // finished(true) is the close action of the success message, so the caller goes on
               // only once the dialog is dismissed.
               _dialogService.ShowMessage(_localizer.GetRessource("KopfL_sId_180517_113702"), _localizer.GetRessource("Editor_sId_510"), _localizer.GetRessource("5"), () =>
               {
                  finished?.Invoke(true);
               });
            });
         }
         catch (Exception)
         {
            // Any exception from the request is shown as a generic reset error, and
            // finished(false) follows when that dialog closes.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
               _progressHud.Dismiss();
               IsLoading = false;
               _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_36"), _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"), () =>
               {
                  finished?.Invoke(false);
               });
            });
         }
      }
   }
}

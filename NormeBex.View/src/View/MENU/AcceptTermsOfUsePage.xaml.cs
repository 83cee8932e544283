/*
 * Asks the user, each time this page appears, to accept the terms of use through a dialog. The
 * message text comes from one of two localized resources, chosen by the current branch's
 * environment type. A true result stores acceptance in the app configuration and then runs the
 * caller's completion action. A false result gets the terms file as a local path, opens it as a
 * PDF and deletes it when the viewer calls back.
 */
using System;
using System.IO;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.View.Core.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.MENU
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcceptTermsOfUsePage : ContentPage
    {
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Completion action from the caller. It runs only after acceptance has been stored, and
        /// the page does no navigation of its own.
        /// </summary>
        private readonly Action _finished;
        private readonly ILocalizationManager _localizer;
        private readonly IAppConfiguration _appConfiguration;

        public AcceptTermsOfUsePage(Action finished)
        {
            InitializeComponent();
            _finished = finished;
            // The services come from the container when the page is built, so they must be
            // registered before this page is created.
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _dialogService = Ioc.Current.GetInstance<IDialogService>();
            _appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Default message, replaced below when the current branch's environment type is
            // Fritscha.
            var message = _localizer.GetRessource("UserA_sId_180214_160903");

            if(_appConfiguration.CurrentBranchConfiguration.EnvironmentType == EnvironmentType.Fritscha)
            {
                message = _localizer.GetRessource("UserB_sId_200914_121233");
            }

            // The dialog service is bound to this page before ShowMessage, and this happens again
            // on every appearance.
            _dialogService.Initialize(this);
            // The arguments are the chosen message, three localized strings and an async callback
            // that receives the user's bool result.
            _dialogService.ShowMessage(message,
                                  _localizer.GetRessource("UserC_sId_171018_249"),
                                  _localizer.GetRessource("UserC_sId_171018_250"),
                                  _localizer.GetRessource("UserD_sId_151127_122408"),
                                  async accepted =>
                                  {
                                      if (accepted)
                                      {
                                          // The flag is set before _finished runs, so code in that
                                          // callback already sees the terms as accepted.
                                          _appConfiguration.AreTermsOfUseAccepted = true;
                                          _finished();
                                      }
                                      else
                                      {
                                          // The file path is fetched again on each false result,
                                          // and the same resource string is passed for both text
                                          // arguments of the viewer.
                                          var localPath = await _appConfiguration.GetTermsOfUseFileUriAsync();

                                          await Ioc.Current.GetInstance<IFileManager>().OpenPdfFileAsync(localPath,
                                                                                                         _localizer.GetRessource("UserC_sId_171018_249"),
                                                                                                         _localizer.GetRessource("UserC_sId_171018_249"),
                                                                                                         () =>
                                                                                                         {
                                                                                                             // The file at localPath is removed only when the
                                                                                                             // viewer invokes this callback.
                                                                                                             File.Delete(localPath);
                                                                                                         });
                                      }
                                  });
        }
    }
}

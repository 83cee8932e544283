/*
 * Builds the settings page from a view model, localizer and app configuration resolved from the
 * IoC container. Single-tap recognizers on grid rows open sub-pages or PDF documents, and the
 * current branch configuration's environment type decides which rows and headers are shown. The
 * soft labeler prompt writes the chosen labeler into the branch configuration and a key-value
 * store, then hands it to the view model so bindings refresh. Service login state is reloaded each
 * time the page appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.Core.Enums;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.View.Core;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
    public partial class SettingsView : ContentPage
    {
        private readonly ILocalizationManager _localizer;
        private readonly IAppConfiguration _appConfiguration;

        /// <summary>
        /// Read once in the constructor; the soft labeler prompt later writes its selection into
        /// this same object.
        /// </summary>
        private readonly BranchConfiguration _branchConfiguration;

        private readonly SettingsViewModel _viewModel;

        public SettingsView()
        {
            InitializeComponent();
            _viewModel = Ioc.Current.GetInstance<SettingsViewModel>();
            BindingContext = _viewModel;

            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            _appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            _branchConfiguration = _appConfiguration.CurrentBranchConfiguration;

            #region Licenses
            // Attaching the recognizer to the whole grid makes the entire row tappable, not just
            // its text.
            var showLicensesGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            showLicensesGestureRecognizer.Tapped += (_, __) => ShowLicensesButtonPressed();
            ShowLicensesGrid.GestureRecognizers.Add(showLicensesGestureRecognizer);
            #endregion

            #region Terms of use
            var showTermsOfUseGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            showTermsOfUseGestureRecognizer.Tapped += async (_, __) => await ShowTermsOfUseButtonPressedAsync();
            ShowTermsOfUseGrid.GestureRecognizers.Add(showTermsOfUseGestureRecognizer);
            #endregion

            #region DataProtectionNotes
            var showDataProtectionNotesRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            showDataProtectionNotesRecognizer.Tapped += async (_, __) => await ShowDataProtectionNotesButtonPressedAsync();
            ShowDataProtectionNotesGrid.GestureRecognizers.Add(showDataProtectionNotesRecognizer);
            #endregion

            #region CloudSynchronisation
            var cloudSynchronisationGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            cloudSynchronisationGestureRecognizer.Tapped += (b, __) => ShowCloudSynchronisationButtonPressed();
            ShowCloudSynchronisationGrid.GestureRecognizers.Add(cloudSynchronisationGestureRecognizer);
            #endregion

            #region ServiceLogin
            var serviceLoginGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            serviceLoginGestureRecognizer.Tapped += (b, __) => ShowServiceLoginButtonPressed();
            ShowServiceLoginGrid.GestureRecognizers.Add(serviceLoginGestureRecognizer);
            #endregion

            #region Environment

            // Only the environment types checked below change visibility; every other type keeps
            // the defaults set in XAML. For EticketLabeler the diagnosis header and service login
            // button follow the ServiceLoginVisible flag, while cloud sync and data protection
            // notes are hidden.
            if (_branchConfiguration.EnvironmentType == EnvironmentType.EticketLabeler)
            {
                // Anzeigebereich für Diagnose betrachten
                DiagnosisHeader.IsVisible = _branchConfiguration.FullLabelerData.ServiceLoginVisible;
                // Steuerelement Service-Login anzeigen
                ServiceLoginButton.IsVisible = _branchConfiguration.FullLabelerData.ServiceLoginVisible;
                // Steuerelement SynCloud ausblenden
                CloudSynchronisationButton.IsVisible = false;
                // Datenschutzhinweis ausblenden
                DataProtectionNotes.IsVisible = false;
            }

            // For SoftLabeler the entire cloud sync grid is hidden rather than only its button,
            // and the soft labeler header and selection button are shown.
            if (_branchConfiguration.EnvironmentType == EnvironmentType.SoftLabeler)
            {
                // Steuerelement SynCloud ausblenden
                ShowCloudSynchronisationGrid.IsVisible = false;
                // Anzeigebereich für SoftLabeler anzeigen
                SoftLabelerHeader.IsVisible = true;
                // Steuerelement SelectSoftLabeler anzeigen
                SelectSoftLabelerButton.IsVisible = true;
            }
            #endregion
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Called after the base call on every appearance, so the state is read again whenever
            // the page returns to the foreground.
            _viewModel.LoadServiceLoginState();
        }

        #region AboutButtonPressed
        private void ShowLicensesButtonPressed()
        {
            Navigation.PushAsync(new LicensePage());
        }
        #endregion

        #region CloudSynchronisationButtonPressed
        private void ShowCloudSynchronisationButtonPressed()
        {
            Navigation.PushAsync(new CloudSynchronisationPage());
        }
        #endregion

        #region ServiceLoginButtonPressed
        private void ShowServiceLoginButtonPressed()
        {
            Navigation.PushAsync(new ServiceLoginPage());
        }
        #endregion

        #region SelectIdentifierCodeButtonClicked
        private void SelectIdentifierCodeButtonClicked(object sender, EventArgs e)
        {
            // The handler's work is marshalled to the main thread because it shows a prompt and
            // alerts and updates controls.
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                var userHelp = string.Empty;
                // Anzeige zusätzlicher Hilfe für realene Kundenumgebungen
                if (_branchConfiguration.BranchId == 0 || _branchConfiguration.BranchId == 1)
                {
                    // Extra help text is appended to the prompt message only for branch ids 0 and
                    // 1; for all others userHelp stays empty.
                    userHelp = "\n\nMögliche Werte:";
                    userHelp += "\n - CAWYNF (Fa. Muster), BMYQXZ (Fa. Beispiel), CSKCTA (Fa. Example Instruments)";
                    userHelp += "\n - SLTST1, SLTST2, SLTST3 (Dummywerte)";
                    userHelp += "\n - leerer Wert (kein SoftLabeler ausgewählt)";
                }
                // Input is capped at 6 characters with a capitalizing keyboard and starts empty;
                // the call returns null on Cancel and the entered text otherwise.
                var idCode = await DisplayPromptAsync(_localizer.GetRessource("3431"), _localizer.GetRessource("DevA_sId_200804_141754") + userHelp, "OK", "Cancel", null, 6, Keyboard.Create(KeyboardFlags.CapitalizeCharacter), "");

                // An empty confirmed entry selects the generic labeler and stores null under the
                // storage key. A null result from Cancel skips both branches but still rebinds and
                // resets the icons below.
                if (idCode == string.Empty)
                {
                    // Auswahl auf generischen SoftLabeler stellen
                    _branchConfiguration.SelectedSoftLabeler = SoftLabelerData.GenericSoftLabeler;

                    Ioc.Current.GetInstance<IKeyValueStore>().Save(SoftLabelerData.StorageKey, null);
                }
                else if (idCode != null)
                {
                    // The match ignores case, so typing "sltst1" finds a labeler whose code is
                    // "SLTST1". If several codes match, the first one in the list wins.
                    var selectedSoftLabeler = _branchConfiguration.SoftLabelersData.FirstOrDefault(s => s.IdentifierCode.ToLower() == idCode.ToLower());
                    if (selectedSoftLabeler == null)
                    {
                        // When a code has no match, an alert is shown and the method returns,
                        // leaving the previous selection, the view model and the icon colours
                        // unchanged.
                        await DisplayAlert(_localizer.GetRessource("DevA_sId_200804_142307"), _localizer.GetRessource("DevA_sId_200804_142412"), _localizer.GetRessource("5"));
                        return;
                    }

                    _branchConfiguration.SelectedSoftLabeler = selectedSoftLabeler;

                    // The stored value is the matched labeler's own IdentifierCode, so its
                    // spelling comes from the list rather than from the typed input.
                    Ioc.Current.GetInstance<IKeyValueStore>().Save(SoftLabelerData.StorageKey, _branchConfiguration.SelectedSoftLabeler.IdentifierCode);
                }

                // Neu binden, da sonst die Bindungen nicht aktualisiert werden
                _viewModel.SoftLabeler = _branchConfiguration.SelectedSoftLabeler;

                // Zurücksetzen der Anzeige der optionalen Einstellungen
                CloudSynchronisationIcon.TextColor = ZalvarenColors.CloudSynchronisationColor;
                ServiceLoginIcon.TextColor = ZalvarenColors.ServiceLoginColor;
                RemarksIcon.TextColor = ZalvarenColors.RemarksColor;
                TermsOfUseIcon.TextColor = ZalvarenColors.TermsOfUseColor;
            });
        }
        #endregion

        #region Terms of use
        /// <summary>
        /// Gets a file path from the app configuration and opens it as a PDF, using the same
        /// localized text for both title arguments. A callback that deletes the file at that path
        /// is passed along; when it runs is up to the file manager.
        /// </summary>
        private async Task ShowTermsOfUseButtonPressedAsync()
        {
            var filePath = await _appConfiguration.GetTermsOfUseFileUriAsync();

            await Ioc.Current.GetInstance<IFileManager>()
                .OpenPdfFileAsync(filePath, _localizer.GetRessource("Kopf_sId_171018_249"),
                    _localizer.GetRessource("Kopf_sId_171018_249"), () => File.Delete(filePath));

        }
        #endregion

        #region DataProtectionNotes
        /// <summary>
        /// Follows the same pattern as the terms-of-use handler: path lookup, PDF viewer, and a
        /// delete callback for the file, here with the data protection notes text.
        /// </summary>
        private async Task ShowDataProtectionNotesButtonPressedAsync()
        {
            var filePath = await _appConfiguration.GetDataProtectionNotesFileUriAsync();

            await Ioc.Current.GetInstance<IFileManager>()
                .OpenPdfFileAsync(filePath, _localizer.GetRessource("DevB_sId_221004_163003"),
                    _localizer.GetRessource("DevB_sId_221004_163003"), () => File.Delete(filePath));

        }
        #endregion
        
    }
}

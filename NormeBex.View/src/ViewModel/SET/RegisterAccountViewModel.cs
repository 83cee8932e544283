/*
 * Backs the account registration form: it holds every form field as a bindable property, loads the
 * selectable lists from the settings manager and sends the completed form for registration.
 * RegisterAccountCommonDataAsync has to run first, and only after
 * OnRegisterAccountCommonDataLoaded has set a callback, because the lists are only stored when
 * that callback exists. It fills the language, country, mandator, salutation and time zone lists
 * and picks default indices on the main thread. RegisterAccountAsync then reads those lists
 * through the selected indices, calls the settings manager on a worker task and reports the
 * outcome in dialogs. Both loading steps show the progress HUD and toggle IsLoading, and both
 * replace the shared cancellation token source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Tools.Service.Contract.Common;
using JalvaVio.App.Core;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.Core.ServiceHelper;
using NormeBex.Contracts.SET.Interfaces;
using NormeBex.View.View.SET;
using Xamarin.Forms;
using System.Diagnostics.CodeAnalysis;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;
using Tools.Service.Contract.Account.Enums;

namespace NormeBex.View.ViewModel.SET
{
	[SuppressMessage("ReSharper", "FunctionComplexityOverflow")]
	public class RegisterAccountViewModel : ViewModelBase
	{
	    private readonly IAccountStoreManager _accountStoreManager;
	    private readonly IDialogService _dialogService;
	    private readonly IInfoService _infoService;
        private readonly ILocalizationManager _localizer;
	    private readonly IProgressHud _progressHud;
        private readonly ISettingsManager _settingsManager;
	    private bool _areTermsAndConditionsAccepted;
	    /// <summary>
	    /// Replaced by a new source at the start of each of the two async methods, so only the most
	    /// recent call's token is held here.
	    /// </summary>
	    private CancellationTokenSource _cancelToken;
	    private string _email;
	    private string _emailConfirm;
	    private string _firstName;
	    private bool _isLoading;
	    private bool _isMandatorUnitedStates;
	    private string _lastName;
	    private string _locality;
	    /// <summary>
	    /// Stored by OnRegisterAccountCommonDataLoaded; it receives true once the lists are in
	    /// place, or false when the user closes the load error dialog.
	    /// </summary>
	    private Action<bool> _onRegisterAccountCommonDataLoaded;
	    private string _organization;
	    private string _password;
	    private string _passwordConfirm;
	    private string _phoneNumber;
	    private string _postalcode;
	    /// <summary>
	    /// A value of -1 means nothing is selected yet; any code that indexes a list with such a
	    /// value throws.
	    /// </summary>
	    private int _selectedCountryIndex = -1;
	    private int _selectedLanguageIndex = -1;
	    private int _selectedSalutationIndex = -1;
	    private int _selectedTimeZoneInfoIndex = -1;
	    private string _state;
	    private string _street;
	    private string _title;
	    private string _title2;

		public RegisterAccountViewModel(ISettingsManager settingsManager, IAccountStoreManager accountStoreManager, IDialogService dialogService)
		{
		    _settingsManager = settingsManager;
		    _accountStoreManager = accountStoreManager;
		    _dialogService = dialogService;
            _progressHud = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IProgressHud>();
		    _localizer = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<ILocalizationManager>();
		    _infoService = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IInfoService>();

		    InitCommands();

			// Empty lists are set up front so the Any checks in RegisterAccountCommonDataAsync
			// find a list rather than null.
			AllLanguages = new List<IdDescription>();
			AllCountries = new List<CountryInfo>();
			AllMandators = new List<IdDescription>();
            AllSalutations = new List<IdDescription>();
            AllTimeZoneInfos = new List<TimeZoneInfoDto>();

			// These three fields begin as empty strings, while the other text fields stay null
			// until the user types.
			Title = "";
			Title2 = "";
			State = "";
		}

		public bool IsLoading
		{
			set { SetProperty(ref _isLoading, value); }
			get { return _isLoading; }
		}

		public string Title
		{
			set { SetProperty(ref _title, value); }
			get { return _title; }
		}

		public string Title2
		{
			set { SetProperty(ref _title2, value); }
			get { return _title2; }
		}

		public string FirstName
		{
			set { SetProperty(ref _firstName, value); }
			get { return _firstName; }
		}

		public string LastName
		{
			set { SetProperty(ref _lastName, value); }
			get { return _lastName; }
		}

		public string Email
		{
			set { SetProperty(ref _email, value); }
			get { return _email; }
		}

		public string EmailConfirm
		{
			set { SetProperty(ref _emailConfirm, value); }
			get { return _emailConfirm; }
		}

		public string Password
		{
			set { SetProperty(ref _password, value); }
			get { return _password; }
		}

		public string PasswordConfirm
		{
			set { SetProperty(ref _passwordConfirm, value); }
			get { return _passwordConfirm; }
		}

		public string Organization
		{
			set { SetProperty(ref _organization, value); }
			get { return _organization; }
		}

		public string Street
		{
			set { SetProperty(ref _street, value); }
			get { return _street; }
		}

		public string State
		{
			set { SetProperty(ref _state, value); }
			get { return _state; }
		}

		public string Postalcode
		{
			set { SetProperty(ref _postalcode, value); }
			get { return _postalcode; }
		}

		public string Locality
		{
			set { SetProperty(ref _locality, value); }
			get { return _locality; }
		}

		public string PhoneNumber
		{
			set { SetProperty(ref _phoneNumber, value); }
			get { return _phoneNumber; }
		}

		public int SelectedLanguageIndex
		{
			set { SetProperty(ref _selectedLanguageIndex, value); }
			get { return _selectedLanguageIndex; }
		}

        public int SelectedSalutationIndex
        {
            set { SetProperty(ref _selectedSalutationIndex, value); }
            get { return _selectedSalutationIndex; }
        }

        /// <summary>
        /// Besides storing the index, the setter derives the mandator flag from the chosen country.
        /// </summary>
        public int SelectedCountryIndex
		{
			set
			{
				SetProperty(ref _selectedCountryIndex, value);
				// Reads the entry at the new index, so the index must be valid for AllCountries at
				// the moment it is assigned.
				var country = AllCountries[SelectedCountryIndex];
				// Finds the mandator whose Id equals the country's DefaultMandatorId.
				var mandator = AllMandators.FirstOrDefault(x => x.Id == country

				                                                                  .DefaultMandatorId);
				// When no mandator matches, IsMandatorUnitedStates keeps whatever value it had
				// before.
				if (mandator != null)
				{
					// The flag is true only when the matched mandator Id equals 1008.
					IsMandatorUnitedStates = mandator.Id == 1008;
				}
			}
			get { return _selectedCountryIndex; }
		}

	    public int SelectedTimeZoneInfoIndex
	    {
	        set { SetProperty(ref _selectedTimeZoneInfoIndex, value); }
	        get { return _selectedTimeZoneInfoIndex; }
	    }

        public bool AreTermsAndConditionsAccepted
		{
			set { SetProperty(ref _areTermsAndConditionsAccepted, value); }
			get { return _areTermsAndConditionsAccepted; }
		}

		public bool IsMandatorUnitedStates
		{
			get { return _isMandatorUnitedStates; }
			set { SetProperty(ref _isMandatorUnitedStates, value); }
		}

		public List<IdDescription> AllLanguages { get; set; }
		public List<CountryInfo> AllCountries { get; set; }
		public List<IdDescription> AllMandators { get; set; }
        public List<IdDescription> AllSalutations { get; set; }
        public List<TimeZoneInfoDto> AllTimeZoneInfos { get; set; }
        public ICommand UrlCommand { get; set; }

		/// <summary>
		/// Returns the same instance, so the callback can be set in the same expression that
		/// creates the view model.
		/// </summary>
		public RegisterAccountViewModel OnRegisterAccountCommonDataLoaded(Action<bool> onRegisterAccountCommonDataLoaded)
		{
			_onRegisterAccountCommonDataLoaded = onRegisterAccountCommonDataLoaded;
			return this;
		}

		private void InitCommands()
		{
			// The command ignores its url argument and always opens the terms of use page as a
			// modal wrapped in its own NavigationPage.
			UrlCommand = new Command(url =>
			{
				Device.BeginInvokeOnMainThread(() =>
											   {
												   var navigationPage = new NavigationPage(new TermsOfUsePage())
																	    {
					                                                       BarBackgroundColor = Color.FromHex("2E2E2E"),
					                                                       BarTextColor = Color.FromHex("F3F3F3")
										                                };
                                                   // The root navigation is resolved each time the
                                                   // command runs, and the close button below pops from
                                                   // that same navigation.
                                                   var navigation = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IMainNavigation>().RootNavigation;
												   navigationPage.ToolbarItems.Add(new ToolbarItem(_localizer.GetRessource("taltavio_vdsID_84"),
													   ImageManager.ToolBarDelete,
													   () =>
													   {
														   Device.BeginInvokeOnMainThread(async () =>
																						  {
																							  await navigation.PopModalAsync(true);
																						  });

													   }));
													   // The push is started on the main thread and not
													   // awaited.
													   navigation.PushModalAsync(navigationPage);
											   });

			});
		}

		/// <summary>
		/// Registers the account from the current form values; onSuccess runs on the main thread
		/// only after the success dialog has been requested.
		/// </summary>
		public async Task RegisterAccountAsync(Action onSuccess)
		{
			_progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_33") + " ...");
			IsLoading = true;

			// The token is passed both into the settings call and to Task.Run, so cancelling it
			// stops the task before it starts or stops the call if the manager honours it.
			_cancelToken = new CancellationTokenSource();

            try
            {
                await Task.Run(() =>
                {
                    // Used when the chosen country's DefaultMandatorId matches no entry in
                    // AllMandators; otherwise the matched Id replaces it.
                    var mandatorId = 1000;
                    var country = AllCountries[SelectedCountryIndex];
                    var mandator = AllMandators.FirstOrDefault(x => x.Id == country
                    .DefaultMandatorId);
                    if (mandator != null)
                    {
                        mandatorId = mandator.Id;
                    }
                    var infoService = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IInfoService>();
                    // Every selected index must point to a valid entry here; a -1 index throws and
                    // the catch below hides the HUD and shows the generic error text.
                    var resp = _settingsManager.RegisterAccount(Email,
                        Title,
                        Title2,
                        FirstName,
                        LastName,
                        AllLanguages[SelectedLanguageIndex].Id,
                        AllSalutations[SelectedSalutationIndex].Id,
                        Locality,
                        mandatorId,
                        Organization,
                        Password,
                        PhoneNumber,
                        Postalcode,
                        Street,
                        State,
                        AllCountries[SelectedCountryIndex].CountryId,
                        _accountStoreManager.GetDeviceIdentifier(),
                        infoService.DeviceName,
                        AllTimeZoneInfos[SelectedTimeZoneInfoIndex].Id,
                        _cancelToken.Token);
                    // Success requires both a response and its Success flag; a null response falls
                    // through to the error path.
                    if (resp != null && resp.Success)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _dialogService.ShowMessage(_localizer.GetRessource("Kopf_sId_171018_43"),
                                _localizer.GetRessource("Kopf_sId_171018_44"), _localizer.GetRessource("5"));
                            onSuccess();
                        });
                    }
                    else
                    {
                        // A null response shows only the base error text; EmailAlreadyExists
                        // appends a localized line, and any other error appends the enum value's
                        // name in parentheses on a new line.
                        var errorMessage = _localizer.GetRessource("Kopf_sId_171018_41");
                        if (resp != null)
                        {
                            if (resp.AccountRegisterError == AccountRegisterError.EmailAlreadyExists)
                            {
                                errorMessage = errorMessage + "\n" + _localizer.GetRessource("Kopf_sId_171018_40");
                            }
                            else
                            {
                                errorMessage = errorMessage + "\n(" + resp.AccountRegisterError + ")";
                            }
                        }

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _dialogService.ShowError(errorMessage, _localizer.GetRessource("Kopf_sId_171018_22"),
                                _localizer.GetRessource("5"));
                        });
                    }
                    // Runs on the worker thread after the dialog has been queued, so the HUD is
                    // hidden and loading cleared regardless of outcome.
                    _progressHud.Dismiss();
                    IsLoading = false;
                }, _cancelToken.Token);
            }
            catch (Exception)
            {
                // Any exception from the task, including an invalid selected index or
                // cancellation, hides the HUD and shows the base error text only.
                IsLoading = false;
                _progressHud.Dismiss();
                Device.BeginInvokeOnMainThread(() =>
                {
                    _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_41"),
                        _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"));
                });
            }
		}

		/// <summary>
		/// Loads the selectable lists once per instance and picks default selections; the
		/// completion callback has to be set beforehand.
		/// </summary>
		public async Task RegisterAccountCommonDataAsync()
		{
			// If any list already holds entries, the method returns without a request, so repeated
			// calls do not reload the lists.
			if (AllSalutations.Any() || AllCountries.Any() || AllLanguages.Any() || AllMandators.Any() || AllTimeZoneInfos.Any())
				return;

            IsLoading = true;
            
			_progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_34") + " ...");

			_cancelToken = new CancellationTokenSource();
			// The device's current two-letter language and region codes are sent so the server can
			// mark the matching entries as selected.
			var languageId = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<ILocalize>().GetCurrentTwoLetterIsoLanguageName();
			var countryid = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<ILocalize>().GetCurrentTwoLetterIsoRegionName();
            try
            {
                await Task.Run(() =>
                {
                    var systemResp = _settingsManager.RegisterAccountCommonData(languageId, countryid, _cancelToken.Token);
                    // Only countries, languages and mandators are checked for null; salutations
                    // and time zones are taken as they come.
                    if (systemResp?.AllCountries != null && systemResp.AllLanguages != null && systemResp.AllMandators != null)
                    {
                        // Without a callback the lists are not stored, so they stay empty and a
                        // later call tries the request again.
                        if (_onRegisterAccountCommonDataLoaded != null)
                        {
                            AllCountries = systemResp.AllCountries;
                            AllLanguages = systemResp.AllLanguages;
                            AllMandators = systemResp.AllMandators;
                            AllSalutations = systemResp.AllSalutations;
                            AllTimeZoneInfos = systemResp.AllTimeZoneInfos;

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The callback runs before the indices are set, letting the view
                                // fill its pickers from the new lists first.
                                _onRegisterAccountCommonDataLoaded(true);
                                // The entry flagged IsSelected decides the country; without one
                                // the index stays at its earlier value.
                                var selectedCountry = AllCountries.FirstOrDefault(x => x.IsSelected);
                                if (selectedCountry != null)
                                {
                                    SelectedCountryIndex = AllCountries.IndexOf(selectedCountry);
                                }
                                // Setting 1 and then 0 makes the index pass through a different
                                // value before returning to 0, and each assignment reruns the
                                // mandator lookup in the setter.
                                if (SelectedCountryIndex == 0 && AllCountries.Count >= 2)
                                {
                                    SelectedCountryIndex = 1;
                                    SelectedCountryIndex = 0;
                                }
                                // The language default follows the same steps as the country
                                // default.
                                var selectedLanguage = AllLanguages.FirstOrDefault(x => x.IsSelected);
                                if (selectedLanguage != null)
                                {
                                    SelectedLanguageIndex = AllLanguages.IndexOf(selectedLanguage);
                                }
                                if (SelectedLanguageIndex == 0 && AllLanguages.Count >= 2)
                                {
                                    SelectedLanguageIndex = 1;
                                    SelectedLanguageIndex = 0;
                                }
                                // The salutation has no selected flag, so with two or more entries
                                // it always ends at index 0.
                                if (AllSalutations.Count >= 2)
                                {
                                    SelectedSalutationIndex = 1;
                                    SelectedSalutationIndex = 0;
                                }
                                // The offset in seconds becomes decimal minutes; 3600 seconds
                                // gives 60 and 19800 gives 330, which is then matched against each
                                // entry's UtcOffset.
                                var localTimeZoneOffsetInMinutes =
                                    _infoService.LocalTimeZoneOffsetInSeconds / 60m;
                                var localTimeZoneInfo =
                                    AllTimeZoneInfos.FirstOrDefault(
                                        x => x.UtcOffset.Equals(localTimeZoneOffsetInMinutes));
                                if (localTimeZoneInfo != null)
                                {
                                    SelectedTimeZoneInfoIndex = AllTimeZoneInfos.IndexOf(localTimeZoneInfo);
                                }
                                // A time zone that matched at index 0, or no match after an
                                // earlier selection of 0, gets the same 1-then-0 pass.
                                if (SelectedTimeZoneInfoIndex == 0 && AllTimeZoneInfos.Count >= 2)
                                {
                                    SelectedTimeZoneInfoIndex = 1;
                                    SelectedTimeZoneInfoIndex = 0;
                                }
                            });
                        }

                        // Queued after the selection work, so the HUD is dismissed once that work
                        // has run on the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _progressHud.Dismiss();
                        });
                    }
                    else
                    {
                        // On a missing or incomplete response the HUD is dismissed from the worker
                        // thread, and the error dialog is given an action that reports false to
                        // the callback.
                        _progressHud.Dismiss();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_42"),
                                _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"),
                                () => { _onRegisterAccountCommonDataLoaded?.Invoke(false); });
                        });
                    }
                    // Cleared on the worker thread on both paths, possibly before the queued
                    // main-thread work has run.
                    IsLoading = false;
                    
                });
            }
            catch (Exception)
            {
                // An exception only hides the HUD and clears loading; unlike the registration
                // method, no error dialog is shown and the callback is not invoked.
                _progressHud.Dismiss();
                IsLoading = false;
            }
        }
    }
}

/*
 * Drives an account registration form. It loads selectable countries, languages, mandators,
 * salutations and time zones once from the account repository, and picks defaults for them on the
 * main thread. It then sends the form values, plus the ids of the chosen list entries, to the
 * repository. A caller must register the loaded callback through OnRegisterAccountCommonDataLoaded
 * before calling RegisterAccountCommonDataAsync, because the lists are only filled when that
 * callback is set. The selected index properties point into these lists, so they only mean
 * something after loading. Dialogs and selection changes are queued on the main thread after
 * awaits that use ConfigureAwait(false).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Shared.ViewModel
{
   public class RegisterAccountViewModel : ViewModelBase
   {
      //
      // private section
      //
      private readonly IAccountRepository _accountRepository;
      private readonly IAccountStoreManager _accountStoreManager;

      /// <summary>
      /// _localize supplies the current two-letter language and region names sent when loading
      /// options; _localizer, below, resolves the resource keys used for every HUD and dialog text.
      /// </summary>
      private readonly ILocalize _localize;
      private readonly IDialogService _dialogService;
      private readonly IProgressHud _progressHud;
      private readonly ILocalizationManager _localizer;
      private readonly IInfoService _infoService;
      private bool _isLoading;
      private string _title;
      private string _title2;
      private string _firstName;
      private string _lastName;
      private string _email;
      private string _emailConfirm;
      private string _password;
      private string _passwordConfirm;
      private string _organization;
      private string _street;
      private string _state;
      private string _postalcode;
      private string _locality;
      private string _phoneNumber;
      /// <summary>
      /// Index fields start at -1, meaning no entry is chosen; the loader moves them to list
      /// positions once data arrives.
      /// </summary>
      private int _selectedLanguageIndex = -1;
      private int _selectedSalutationIndex = -1;
      private int _selectedCountryIndex = -1;
      private int _selectedTimeZoneInfoIndex = -1;
      private bool _areTermsAndConditionsAccepted;

      /// <summary>
      /// Set through OnRegisterAccountCommonDataLoaded; it is called with true after a successful
      /// load and with false after the load error dialog is closed.
      /// </summary>
      private Action<bool> _onRegisterAccountCommonDataLoaded;

      private bool _isMandatorUnitedStates;

      //
      // public section
      //
      public RegisterAccountViewModel(IAccountRepository accountRepository, IAccountStoreManager accountStoreManager, IDialogService dialogService, ILocalize localize)
      {
         // The repository, store manager, dialog service and localize come from the caller; the
         // HUD, localization manager and info service are resolved from the container.
         _accountRepository = accountRepository;
         _accountStoreManager = accountStoreManager;
         _dialogService = dialogService;
         _localize = localize;
         _progressHud = Ioc.Current.GetInstance<IProgressHud>();
         _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
         _infoService = Ioc.Current.GetInstance<IInfoService>();

         InitCommands();

         // The lists start empty rather than null, so the Any() guard in
         // RegisterAccountCommonDataAsync sees nothing loaded and runs the request.
         AllLanguages = new List<Tools.Service.Contract.Common.IdDescription>();
         AllCountries = new List<Tools.Service.Contract.Common.CountryInfo>();
         AllMandators = new List<Tools.Service.Contract.Common.IdDescription>();
         AllSalutations = new List<Tools.Service.Contract.Common.IdDescription>();
         AllTimeZoneInfos = new List<Tools.Service.Contract.Common.TimeZoneInfoDto>();

         this.Title = "";
         this.Title2 = "";
         this.State = "";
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

      public int SelectedCountryIndex
      {
         set
         {
            // Stores the index first, then reads it back to find the country. That country's
            // default mandator decides IsMandatorUnitedStates, which keeps its old value when that
            // mandator id is not in AllMandators.
            SetProperty(ref _selectedCountryIndex, value);

            var country = AllCountries[SelectedCountryIndex];
            var mandator = AllMandators.FirstOrDefault(x => x.Id == country.DefaultMandatorId);
            if (mandator != null)
            {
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

      /// <summary>
      /// Recomputed whenever SelectedCountryIndex is set, by comparing the selected country's
      /// default mandator id with 1008.
      /// </summary>
      public bool IsMandatorUnitedStates
      {
         get => _isMandatorUnitedStates;
         set => SetProperty(ref _isMandatorUnitedStates, value);
      }

      //
      // commands
      //
      public ICommand UrlCommand { get; set; }

      public List<Tools.Service.Contract.Common.IdDescription> AllLanguages { get; set; }
      public List<Tools.Service.Contract.Common.CountryInfo> AllCountries { get; set; }
      public List<Tools.Service.Contract.Common.IdDescription> AllMandators { get; set; }
      public List<Tools.Service.Contract.Common.IdDescription> AllSalutations { get; set; }
      public List<Tools.Service.Contract.Common.TimeZoneInfoDto> AllTimeZoneInfos { get; set; }

      //
      // methods
      //
      public RegisterAccountViewModel OnRegisterAccountCommonDataLoaded(Action<bool> onRegisterAccountCommonDataLoaded)
      {
         // Returns this so the callback can be chained onto construction; without it
         // RegisterAccountCommonDataAsync fetches data but leaves the lists empty.
         _onRegisterAccountCommonDataLoaded = onRegisterAccountCommonDataLoaded;
         return this;
      }

      void InitCommands()
      {
         // The command parameter is ignored: every invocation opens the terms-of-use file taken
         // from the app configuration.
         UrlCommand = new Command(url =>
         {
            // Runs on the main thread. The path from the configuration goes to the file manager
            // with a callback that deletes that same file, and one localized string is passed for
            // both text arguments.
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
               var filePath = await Ioc.Current.GetInstance<IAppConfiguration>().GetTermsOfUseFileUriAsync();

               await Ioc.Current.GetInstance<IFileManager>().OpenPdfFileAsync(filePath, _localizer.GetRessource("Kopf_sId_171018_249"), _localizer.GetRessource("Kopf_sId_171018_249"), () =>
               {
                  File.Delete(filePath);
               });
            });
         });
      }

      /// <summary>
      /// Shows the HUD and sends the registration; on success it shows a message and calls
      /// onSuccess on the main thread. An HTTP failure is checked for one server error code, and
      /// any other exception gets the generic registration error.
      /// </summary>
      public async Task RegisterAccountAsync(Action onSuccess)
      {
         _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_33") + " ...", -1);
         IsLoading = true;
         try
         {
            var infoService = Ioc.Current.GetInstance<IInfoService>();

            // Fallback mandator id, replaced only when the selected country's DefaultMandatorId
            // exists in AllMandators. For a country whose DefaultMandatorId is 7, 7 is sent if
            // AllMandators has an entry with Id 7, otherwise 1000.
            var mandatorId = 1000;
            var country = AllCountries[SelectedCountryIndex];
            var mandator = AllMandators.FirstOrDefault(x => x.Id == country.DefaultMandatorId);
            if (mandator != null)
            {
               mandatorId = mandator.Id;
            }

            // Each list is read at its selected index, so the language, salutation, country and
            // time zone selections must all point at loaded entries. The device identifier and
            // device name come from the store manager and info service.
            await _accountRepository.RegisterAccountAsync(1, Email, Title, Title2, FirstName, LastName, AllLanguages[SelectedLanguageIndex].Id,
                                             AllSalutations[SelectedSalutationIndex].Id, Locality, mandatorId,
                                             Organization, Password, PhoneNumber, Postalcode, Street, State,
                                             AllCountries[SelectedCountryIndex].CountryId, _accountStoreManager.GetDeviceIdentifier(),
                                             infoService.DeviceName, AllTimeZoneInfos[SelectedTimeZoneInfoIndex].Id).ConfigureAwait(false);

            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
               // The message has no close callback, so onSuccess runs right after the dialog is
               // shown rather than after the user closes it.
               _dialogService.ShowMessage(_localizer.GetRessource("Kopf_sId_171018_43"), _localizer.GetRessource("Kopf_sId_171018_44"), _localizer.GetRessource("5"), null);

               onSuccess();
            });

            _progressHud.Dismiss();
            IsLoading = false;
         }
         catch (Framework.Http.Contract.HttpUnsuccessfulResponseException e)
         {
            // Loading state is cleared before the error body is read, so the HUD is already gone
            // while the response is parsed.
            IsLoading = false;
            _progressHud.Dismiss();
            var responseMessage = await ErrorMessageResponseHandler.ReadErrorMessageResponseAsync(e).ConfigureAwait(false);
            // This server error code gets its own message instead of the generic registration
            // failure, which any other failure gets, also one whose error body has no Error part.
            if (responseMessage?.Error?.ErrorCode == "WAC-400007")
            {
               var message = _localizer.GetRessource("KopfL_sId_221004_150432");
               var title = _localizer.GetRessource("27");
               ThreadHelper.BeginInvokeOnMainThread(() =>
               {
                  _dialogService.ShowMessage(message, title, _localizer.GetRessource("5"), null);
               });
            }
            else
            {
               ThreadHelper.BeginInvokeOnMainThread(() =>
               {
                  _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_41"), _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"), null);
               });
            }
         }
         catch (Exception)
         {
            // Any other exception gets the same generic error dialog as an HTTP failure without
            // the special code.
            IsLoading = false;
            _progressHud.Dismiss();
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
               _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_41"), _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"), null);
            });
         }
      }

      /// <summary>
      /// Loads the selection options only once: if any list already holds entries, nothing is
      /// requested and the HUD is never shown.
      /// </summary>
      public async Task RegisterAccountCommonDataAsync()
      {
         if (AllSalutations.Any() || AllCountries.Any() || AllLanguages.Any() || AllMandators.Any() || AllTimeZoneInfos.Any())
         {
            return;
         }

         IsLoading = true;
         _progressHud.Show(_localizer.GetRessource("Kopf_sId_171018_34") + " ...", -1);
         try
         {
            // Sends the current two-letter language and region names; the returned entries carry
            // IsSelected flags, which are used below to choose default selections.
            var result = await _accountRepository.GetSelectionOptionsAsync(_localize.GetCurrentTwoLetterIsoLanguageName(), _localize.GetCurrentTwoLetterIsoRegionName()).ConfigureAwait(false);
            if (result?.AllCountries != null && result.AllLanguages != null && result.AllMandators != null)
            {
               // Without a registered callback the lists keep their previous contents and only the
               // HUD is cleared below.
               if (_onRegisterAccountCommonDataLoaded != null)
               {
                  // Each response entry is copied field by field into the contract types that the
                  // list properties hold; the new lists replace the old ones rather than being
                  // added to them.
                  AllCountries = result.AllCountries.Select(x => new Tools.Service.Contract.Common.CountryInfo
                  {
                     CountryDescription = x.CountryDescription,
                     CountryId = x.CountryId,
                     DefaultMandatorId = x.DefaultMandatorId,
                     IsSelected = x.IsSelected
                  }).ToList();
                  AllLanguages = result.AllLanguages.Select(x => new Tools.Service.Contract.Common.IdDescription
                  {
                     Id = x.Id,
                     Description = x.Description,
                     IsSelected = x.IsSelected
                  }).ToList();
                  AllMandators = result.AllMandators.Select(x => new Tools.Service.Contract.Common.IdDescription
                  {
                     Id = x.Id,
                     Description = x.Description,
                     IsSelected = x.IsSelected
                  }).ToList();
                  AllSalutations = result.AllSalutations.Select(x => new Tools.Service.Contract.Common.IdDescription
                  {
                     Id = x.Id,
                     Description = x.Description,
                     IsSelected = x.IsSelected
                  }).ToList();

                  AllTimeZoneInfos = result.AllTimeZoneInfos.Select(x => new Tools.Service.Contract.Common.TimeZoneInfoDto
                  {
                     Id = x.Id,
                     DisplayName = x.DisplayName,
                     UtcOffset = x.UtcOffset
                  }).ToList();

                  // The callback and the default selections run on the main thread, and the
                  // callback is invoked with true before any index is set.
                  ThreadHelper.BeginInvokeOnMainThread(() =>
                  {
                     _onRegisterAccountCommonDataLoaded(true);

                     var country = AllCountries.FirstOrDefault(x => x.IsSelected);
                     if (country != null)
                     {
                        SelectedCountryIndex = AllCountries.IndexOf(country);
                     }
                     // Setting 1 and then 0 makes the property pass through a different value, so
                     // assigning 0 is a real change even when the index already was 0. For
                     // countries each assignment also reruns the mandator lookup. With no flagged
                     // country the index stays -1 and this block is skipped.
                     if (SelectedCountryIndex == 0)
                     {
                        if (AllCountries.Count >= 2)
                        {
                           SelectedCountryIndex = 1;
                           SelectedCountryIndex = 0;
                        }
                     }

                     var language = AllLanguages.FirstOrDefault(x => x.IsSelected);
                     if (language != null)
                     {
                        SelectedLanguageIndex = AllLanguages.IndexOf(language);
                     }
                     if (SelectedLanguageIndex == 0)
                     {
                        if (AllLanguages.Count >= 2)
                        {
                           SelectedLanguageIndex = 1;
                           SelectedLanguageIndex = 0;
                        }
                     }

                     // Salutations have no IsSelected lookup; with two or more entries the first
                     // one is chosen through the same 1-then-0 step.
                     if (AllSalutations.Count >= 2)
                     {
                        SelectedSalutationIndex = 1;
                        SelectedSalutationIndex = 0;
                     }

                     // The time zone is matched first by the device's zone name against Id, and
                     // only then by offset.
                     Tools.Service.Contract.Common.TimeZoneInfoDto timeZoneInfo = null;
                     var localTimeZoneName = _infoService.LocalTimeZoneName;
                     if (localTimeZoneName != null)
                     {
                        timeZoneInfo = AllTimeZoneInfos.FirstOrDefault(x => x.Id.Equals(localTimeZoneName));
                     }
                     if (timeZoneInfo == null)
                     {
                        // Seconds are converted to minutes for the UtcOffset comparison. An offset
                        // of 7200 seconds gives 120.0, which matches the first entry whose
                        // UtcOffset equals 120.
                        double localTimeZoneOffsetInMinutes = _infoService.LocalTimeZoneOffsetInSeconds / 60d;
                        timeZoneInfo = AllTimeZoneInfos.FirstOrDefault(x => x.UtcOffset.Equals(localTimeZoneOffsetInMinutes));
                     }
                     if (timeZoneInfo != null)
                     {
                        SelectedTimeZoneInfoIndex = AllTimeZoneInfos.IndexOf(timeZoneInfo);
                     }
                     if (SelectedTimeZoneInfoIndex == 0)
                     {
                        if (AllTimeZoneInfos.Count >= 2)
                        {
                           SelectedTimeZoneInfoIndex = 1;
                           SelectedTimeZoneInfoIndex = 0;
                        }
                     }
                  });
               }

               // Posted to the main thread like the selection work above, whether or not a
               // callback was registered.
               ThreadHelper.BeginInvokeOnMainThread(() =>
               {
                  _progressHud.Dismiss();
                  IsLoading = false;
               });
            }
            else
            {
               // A null result or null countries, languages or mandators count as a failed load.
               ThreadHelper.BeginInvokeOnMainThread(() =>
               {
                  _progressHud.Dismiss();
                  IsLoading = false;
                  // The false callback is passed as the dialog's close action rather than being
                  // called directly.
                  _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_42"), _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"), () =>
                  {
                     _onRegisterAccountCommonDataLoaded?.Invoke(false);
                  });
               });
            }
         }
         catch (Exception)
         {
            // Here the HUD and IsLoading are cleared on the calling thread before the error dialog
            // is queued.
            _progressHud.Dismiss();
            IsLoading = false;
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
               _dialogService.ShowError(_localizer.GetRessource("Kopf_sId_171018_42"), _localizer.GetRessource("Kopf_sId_171018_22"), _localizer.GetRessource("5"), () =>
               {
                  _onRegisterAccountCommonDataLoaded?.Invoke(false);
               });
            });
         }
      }
   }
}

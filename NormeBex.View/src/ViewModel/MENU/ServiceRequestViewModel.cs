/*
 * Backs a service request form: it collects contact data, a serial number and a message, and it
 * tracks four validity flags whose AND drives CanSendRequest. It sends the request through the
 * service request repository. The constructor resolves its services from Ioc and builds the device
 * info text. It mirrors the service recording state, first from ServiceRecordingManager and then
 * from MessagingCenter messages. LoadAccountDataIfRequired can prefill Mail and PhoneNumber once
 * and retries on a later call only after a failure. The send and load paths both show a progress
 * HUD and marshal its dismissal and their dialogs to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.ViewModelBase;
using JalvaVio.App.View.Core;
using EAppresources = Zalvaren.App.View.Core.Resources.Resources.appresources;
using EHandHeldResources = Zalvaren.App.Core.Resources.Resources.HandHeldResources;
using IAccountStoreManager = Zalvaren.App.Core.Helper.Interfaces.IAccountStoreManager;
using IAppConfiguration = Zalvaren.App.Core.Helper.Interfaces.IAppConfiguration;
using IDialogService = Zalvaren.App.Core.Services.IDialogService;
using ILocalizationManager = Zalvaren.App.Core.Localization.ILocalizationManager;
using ILocalize = Zalvaren.App.Core.Localization.ILocalize;
using IMainNavigation = Zalvaren.App.View.Core.Helpers.IMainNavigation;
using Zalvaren.App.Core.Constants;
using NormeBex.View.View.MENU;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Xamarin.Forms;

namespace NormeBex.View.ViewModel.MENU
{
    public class ServiceRequestViewModel : ViewModelBase
    {
        #region Fields

        private readonly IAccountRepository _accountRepository;
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly IDialogService _dialogService;
        private readonly ILocalizationManager _localizationManager;
        private readonly ILocalize _localize;
        private readonly IProgressHud _progressHud;
        private readonly IServiceRequestRepository _serviceRequestRepository;

        /// <summary>
        /// Guards LoadAccountDataIfRequired. It is set before the load starts so repeated calls
        /// return early, and it is reset to false on a null result, a timeout or an exception so
        /// that the next call tries again.
        /// </summary>
        private bool _areAccountDetailsLoadedIfRequired;
        private string _mail;
        private string _message;
        private string _mobileDeviceInfos;
        private string _phoneNumber;
        private bool _isMailVaild;
        private bool _isPhoneNumberValid;
        private bool _isSerialNumberValid;
        private bool _isMessageValid;
        /// <summary>
        /// Only half of IsSensorConnected; the getter also requires the app configuration's IsDev
        /// flag.
        /// </summary>
        private bool _isSensorConnected;
        private string _serialNumber;
        private bool _isServiceRecordingActive;
        private bool _isServiceRecordingPossible;
        private bool _serviceRecordingRequested;
        private bool _sendMobileDeviceInfos;
        /// <summary>
        /// Recomputed by each of the four validity setters as the AND of all four flags.
        /// </summary>
        private bool _canSendRequest;

        #endregion

        #region Constructor

        public ServiceRequestViewModel()
        {
            _serviceRequestRepository = Ioc.Current.GetInstance<IServiceRequestRepository>();
            _localizationManager = Ioc.Current.GetInstance<ILocalizationManager>();
            _dialogService = Ioc.Current.GetInstance<IDialogService>();
            _progressHud = Ioc.Current.GetInstance<IProgressHud>();
            _accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();
            _accountRepository = Ioc.Current.GetInstance<IAccountRepository>();
            _localize = Ioc.Current.GetInstance<ILocalize>();

            // Device infos are included by default; the toggle command flips this flag, and when
            // it is false the request carries an empty string instead.
            SendMobileDeviceInfos = true;
            ToggleSendMobileDeviceInfosCommand = new Command(() => SendMobileDeviceInfos = !SendMobileDeviceInfos);

            // Each entry returned by GetDeviceInfos(false) becomes one line; for example, entries
            // A and B give the text A, a newline, then B.
            MobileDeviceInfos = string.Join("\n", Ioc.Current.GetInstance<IInfoService>().GetDeviceInfos(false));

            // The state is seeded before subscribing, and IsServiceRecordingActive messages keep
            // it current afterwards; the handler ignores the message object and uses only the
            // bool.
            IsServiceRecordingActive = ServiceRecordingManager.IsActive;
            MessagingCenter.Subscribe(this, NormeBexConstants.Messages.IsServiceRecordingActive, (NormeBexConstants.Messages.IsServiceRecordingActiveMessage _, bool isServiceRecordingActive) =>
            {
                IsServiceRecordingActive = isServiceRecordingActive;
            });
        }

        #endregion

        public ICommand ToggleSendMobileDeviceInfosCommand { get; set; }

        #region Properties

        public string Mail
        {
            set { SetProperty(ref _mail, value); }
            get { return _mail; }
        }

        public string PhoneNumber
        {
            set { SetProperty(ref _phoneNumber, value); }
            get { return _phoneNumber; }
        }

        public bool IsSensorConnected
        {
            set { SetProperty(ref _isSensorConnected, value); }
            // True only when the app configuration has IsDev set and the backing field is true;
            // setting true in a non-dev configuration still reads back false.
            get { return Ioc.Current.GetInstance<IAppConfiguration>().IsDev && _isSensorConnected; }
        }

        public string SerialNumber
        {
            set { SetProperty(ref _serialNumber, value); }
            get { return _serialNumber; }
        }

        /// <summary>
        /// Plain auto property with no change notification; its value is handed to
        /// ServiceRequestFinishedView by StartServiceRecordingAsync.
        /// </summary>
        public string ServiceHotline { get; set; }

        public string Message
        {
            set { SetProperty(ref _message, value); }
            get { return _message; }
        }

        public bool IsServiceRecordingActive
        {
            set { SetProperty(ref _isServiceRecordingActive, value); }
            get { return _isServiceRecordingActive; }
        }

        public bool IsServiceRecordingPossible
        {
            set { SetProperty(ref _isServiceRecordingPossible, value); }
            get { return _isServiceRecordingPossible; }
        }

        public bool ServiceRecordingRequested
        {
            set { SetProperty(ref _serviceRecordingRequested, value); }
            get { return _serviceRecordingRequested; }
        }

        public string MobileDeviceInfos
        {
            set { SetProperty(ref _mobileDeviceInfos, value); }
            get { return _mobileDeviceInfos; }
        }

        public bool SendMobileDeviceInfos
        {
            set { SetProperty(ref _sendMobileDeviceInfos, value); }
            get { return _sendMobileDeviceInfos; }
        }


        public bool IsMailVaild
        {
            get => _isMailVaild;
            set
            {
                SetProperty(ref _isMailVaild, value);

                // SetProperty runs first, so the recomputation reads the new value. For example,
                // with phone, serial and message valid, setting this to true makes CanSendRequest
                // true, and setting it back to false makes it false again.
                CanSendRequest = IsMailVaild && IsPhoneNumberValid && IsSerialNumberValid && IsMessageValid;
            }
        }

        public bool IsPhoneNumberValid
        {
            get => _isPhoneNumberValid;

            set
            {
                SetProperty(ref _isPhoneNumberValid, value);

                CanSendRequest = IsMailVaild && IsPhoneNumberValid && IsSerialNumberValid && IsMessageValid;
            }
        }

        public bool IsSerialNumberValid
        {
            get => _isSerialNumberValid;

            set
            {
                SetProperty(ref _isSerialNumberValid, value);

                CanSendRequest = IsMailVaild && IsPhoneNumberValid && IsSerialNumberValid && IsMessageValid;
            }
        }

        public bool IsMessageValid
        {
            get => _isMessageValid;

            set
            {
                SetProperty(ref _isMessageValid, value);

                CanSendRequest = IsMailVaild && IsPhoneNumberValid && IsSerialNumberValid && IsMessageValid;
            }
        }

        /// <summary>
        /// Written only by the four validity setters shown here, so it is true only while every
        /// validity flag is true.
        /// </summary>
        public bool CanSendRequest
        {
            set { SetProperty(ref _canSendRequest, value); }
            get { return _canSendRequest; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sends the form as one service request with the given attachments. On the main thread it
        /// then dismisses the HUD and either shows a confirmation and closes the top modal page, or
        /// shows an error. Failures inside the try block are reported only by dialog, and the
        /// returned task does not fault for them.
        /// </summary>
        public async Task SendServiceRequestAsync(List<Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy.Attachment> attachments)
        {
            _progressHud.Show(_localizationManager.GetRessource(EAppresources.KopfL_sId_220721_122818));

            try
            {
                var request = new Zalvaren.App.Repository.Proxy.NormeBexService.ServiceRequestProxy.ServiceRequestRequest
                {
                    CustomerMailAddress = Mail,
                    CustomerPhoneNumber = PhoneNumber,
                    Message = Message,
                    SerialNumber = SerialNumber,
                    ServiceRequestDateTimeAsString = DateTime.Now.ToString(CultureInfo.CurrentUICulture),
                    CountryCode = _localize.GetCurrentTwoLetterIsoRegionName(),
                    LanguageCode = _localize.GetCurrentTwoLetterIsoLanguageName(),
                    MobileDeviceInfos = SendMobileDeviceInfos ? MobileDeviceInfos : string.Empty
                };

                // Stored credentials on a device marked as known select the authorized call;
                // otherwise the unauthorized call is used with the same request and attachments.
                if (_accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
                {
                    // With ConfigureAwait(false), the continuation may run off the UI thread,
                    // which is why the HUD, dialog and navigation work below goes through
                    // BeginInvokeOnMainThread.
                    await _serviceRequestRepository.CreateServiceRequestAuthorizedAsync(request, attachments).ConfigureAwait(false);
                }
                else
                {
                    await _serviceRequestRepository.CreateServiceRequestUnauthorizedAsync(request, attachments).ConfigureAwait(false);
                }

                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    _progressHud.Dismiss();

                    _dialogService.ShowMessage(_localizationManager.GetRessource(EAppresources.KopfL_sId_220706_163245), _localizationManager.GetRessource(EAppresources.KopfL_sId_220706_163302), _localizationManager.GetRessource("5"), null);

                    // Closes the top modal page of Application.Current.MainPage; the returned task
                    // is not awaited, so the method completes without waiting for the pop.
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                });
            }
            catch (Exception)
            {
                // The error text is resolved before switching threads; any exception from either
                // repository call lands here and replaces the whole success path.
                var errorMessage = _localizationManager.GetRessource(EAppresources.KopfL_sId_220706_163345);

                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    _progressHud.Dismiss();

                    _dialogService.ShowError(errorMessage, _localizationManager.GetRessource("6451"), _localizationManager.GetRessource("5"));
                });
            }
        }

        /// <summary>
        /// Prefills Mail and PhoneNumber from the account details when credentials are stored and
        /// the device is known. Without them it does nothing and the guard stays set, so later
        /// calls also do nothing.
        /// </summary>
        public async Task LoadAccountDataIfRequired()
        {
            if (_areAccountDetailsLoadedIfRequired)
            {
                return;
            }

            // Set before any await, so a second call made while this one is still running returns
            // at once instead of loading twice.
            _areAccountDetailsLoadedIfRequired = true;

            try
            {
                if (_accountStoreManager.AreAccountCredentialsStoredAndIsDeviceMarkedAsKnown())
                {
                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        _progressHud.Show(string.Empty);
                    });

                    var task = _accountRepository.GetAccountDetailsAsync();

                    // Waits at most 10000 ms. If the delay finishes first, the account task is
                    // left running, its result is ignored and the guard is cleared so that a later
                    // call retries.
                    if (await Task.WhenAny(task, Task.Delay(10000)) == task)
                    {
                        // Awaiting the finished task rethrows its exception, if any, into the
                        // catch below.
                        var details = await task;

                        // A null result counts as a failure: Mail and PhoneNumber stay unchanged
                        // and a later call may retry.
                        if (details == null)
                        {
                            _areAccountDetailsLoadedIfRequired = false;
                        }
                        else
                        {
                            // These setters overwrite anything already entered in the Mail and
                            // PhoneNumber fields.
                            Mail = details.Email;
                            PhoneNumber = details.PhoneNumber;
                        }
                    }
                    else
                    {
                        _areAccountDetailsLoadedIfRequired = false;
                    }

                    ThreadHelper.BeginInvokeOnMainThread(() =>
                    {
                        _progressHud.Dismiss();
                    });
                }
            }
            catch (Exception)
            {
                // Any exception, including one rethrown from GetAccountDetailsAsync, clears the
                // guard and dismisses the HUD so that the next call can retry.
                _areAccountDetailsLoadedIfRequired = false;

                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    _progressHud.Dismiss();
                });
            }
        }

        /// <summary>
        /// Shows a progress HUD and dismisses it at once, then branches on eventHistory. With a
        /// history it runs the confirmation dialogs and pushes ServiceRequestFinishedView with
        /// ServiceHotline; otherwise it shows an error dialog.
        /// </summary>
        public async Task StartServiceRecordingAsync()
        {
            EventHistory eventHistory = null;

            _progressHud.Show(_localizationManager.GetRessource(EHandHeldResources.roland_sId_130411_135016), 0);

            _progressHud.Dismiss();

            if (eventHistory != null)
            {
                var finished = false;

                // The loop ends when the first dialog returns true, or when it returns false and
                // the second dialog then returns true. A false from the second dialog shows the
                // first dialog again.
                while (!finished)
                {
                    if (await _dialogService.ShowMessage(_localizationManager.GetRessource(EAppresources.DammR_sId_220628_081755), _localizationManager.GetRessource(EAppresources.Kopf_sId_171018_20), _localizationManager.GetRessource(EAppresources.axel_sId_181112_183419), _localizationManager.GetRessource("12")))
                    {
                        finished = true;
                        continue;
                    }

                    if (!await _dialogService.ShowMessage(_localizationManager.GetRessource(EAppresources.Kopf_sId_171018_27), _localizationManager.GetRessource(EAppresources.axel_sId_98), _localizationManager.GetRessource("1"), _localizationManager.GetRessource("2")))
                    {
                        continue;
                    }

                    finished = true;
                }

                // The view is pushed on the detail navigation stack rather than as a modal page,
                // and the method returns so the error dialog below is skipped.
                await Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation.PushAsync(new ServiceRequestFinishedView(ServiceHotline));
                return;
            }

            // Reached whenever eventHistory is null; the error dialog's task is awaited, so the
            // method completes only after the dialog returns.
            await _dialogService.ShowError(_localizationManager.GetRessource(EAppresources.axel_sId_200703_120245), _localizationManager.GetRessource(EAppresources.Kopf_sId_171018_22), _localizationManager.GetRessource("5"));
        }



        #endregion
    }
}

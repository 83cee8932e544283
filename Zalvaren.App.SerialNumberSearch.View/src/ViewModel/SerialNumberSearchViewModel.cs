/*
 * Searches for a serial number that is typed, chosen from the history list or read from an NFC
 * tag, and publishes each result through MessagingCenter. SearchSerialNumber wraps
 * SearchSerialNumberAsync with the IsLoading flag and a history reload. The async method runs the
 * manager search on a background task, and on success also the feature lookup, and it turns every
 * exception into an Error result. The NFC reader is built lazily with error, tag and cancel
 * callbacks. These callbacks share nfcResultMessage, nfcScanFinished and NfcScanViewIsVisible with
 * InitNfcScan and the permission handlers, and they report to the view through NfcResultAction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.Contracts.Interfaces;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Xamarin.Forms;

namespace Zalvaren.App.SerialNumberSearch.View.ViewModel
{
    public class
        SerialNumberSearchViewModel
        : ViewModelBase
    {
        /// <summary>
        /// The view returns this through NfcCheckPermission when reading is unavailable.
        /// InitNfcScan maps noNfc and hasPermission to the no-NFC text, and noPermission and
        /// permissionRequested to the no-permission text.
        /// </summary>
        public enum NfcPermissionResult
        {
            hasPermission,
            noPermission,
            noNfc,
            permissionRequested
        };

        private readonly ISerialNumberSearchManager _serialNumberSearchManager;

        /// <summary>
        /// Replaced on every search; CancelSearchSerialNumberAsync cancels the latest one and so
        /// requires that a search has already created it.
        /// </summary>
        private CancellationTokenSource _cancelToken;
        private List<HistoryModel> _historyItems;
        private bool _isLoading;

        /// <summary>
        /// Starts true and, within this class, is set to false only after a successful search.
        /// </summary>
        private bool _noResult;
        private SerialNumberDto _searchSerialNumberResult;
        private string _searchSerialNumberString;

        private SerialNumberInfo _selectedItem;


        /// <summary>
        /// Matches eight or more consecutive digits anywhere in the text, with no anchors.
        /// Regex.Match takes the first run: "zalvaren 123456789" gives "123456789", while a run of
        /// only 7 digits does not match.
        /// </summary>
        public const string SerialNumberRegexPattern = "[0-9]{8,}";


        /// <summary>
        /// Text handed to NfcResultAction; InitNfcScan resets it to empty, and there an empty value
        /// means nothing is reported.
        /// </summary>
        private string nfcResultMessage { get; set; }

        private INfcReader _nfcReader;
        private bool _isAndroid;

        private readonly ILocalizationManager _localizer;

        public bool NfcScanViewIsVisible { get; set; }
        public string NfcInfoText { get; set; }
        public string NfcCancelText { get; set; }
        public Action<string> NfcResultAction { get; set; }
        /// <summary>
        /// True once a scan has ended by tag, error or permission denial; OnCancelled then does
        /// nothing, so a cancel arriving after a finished scan neither hides the overlay nor
        /// navigates.
        /// </summary>
        private bool nfcScanFinished;
        private string NoNfcAvailableText { get; set; }
        public string NoNfcPermissionText { get; set; }

        public Command NfcCancelCommand { get; set; }
        /// <summary>
        /// Supplied by the view. When it is not set, InitNfcScan gets null, matches none of the
        /// results and reports nothing.
        /// </summary>
        public Func<NfcPermissionResult> NfcCheckPermission { get; set; }

        public SerialNumberSearchViewModel(ISerialNumberSearchManager serialNumberSearchManager)
        {
            SearchSerialNumberString = "";
            _serialNumberSearchManager = serialNumberSearchManager;
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            // The scan overlay is shown only on Android: each successful StartScan sets
            // NfcScanViewIsVisible to this flag.
            _isAndroid = Device.RuntimePlatform == Device.Android;
            _noResult = true;
            NfcCancelCommand = new Command(OnCancelNfc);
            NfcScanViewIsVisible = false;
            NfcInfoText = _localizer.GetRessource("DevA_sId_230817_130510");
            NfcCancelText = _localizer.GetRessource("12");
            NoNfcAvailableText = _localizer.GetRessource("DevB_sId_201007_112313");
            NoNfcPermissionText = _localizer.GetRessource("DevA_sId_230816_131848");

            // The result is broadcast whatever its ResultType, so listeners also receive Error
            // results from failures and cancellations.
            SearchSerialNumberCommand = new Command(async () =>
                                                    {
                                                        var result = await SearchSerialNumber();
                                                        MessagingCenter.Send(this, NormeBexConstants.Messages.SerialNumberSuccess,
                                                                             result);
                                                    });

            // The command parameter's text becomes the search string, so selecting a history entry
            // reruns that search along the same path as the search button.
            SearchHistory = new Command(async x =>
                                        {
                                            SearchSerialNumberString = x.ToString();
                                            var result = await SearchSerialNumber();
                                            MessagingCenter.Send(this, NormeBexConstants.Messages.SerialNumberSuccess, result);
                                        });

            // Loading history here gives HistoryItems a value before HasHistoryItems, which counts
            // it, is first read.
            RefreshHistoryItems();
        }

        [DependentProperties("HasHistoryItems")]
        public List<HistoryModel> HistoryItems
        {
            set => SetProperty(ref _historyItems, value);
            get => _historyItems;
        }

        public bool HasHistoryItems => HistoryItems.Count > 0;

        public ICommand SearchHistory { get; set; }

        public string SearchSerialNumberString
        {
            set => SetProperty(ref _searchSerialNumberString, value);
            get => _searchSerialNumberString;
        }

        public SerialNumberDto SearchSerialNumberResult
        {
            set => SetProperty(ref _searchSerialNumberResult, value);
            get => _searchSerialNumberResult;
        }


        public bool IsLoading
        {
            set => SetProperty(ref _isLoading, value);
            get => _isLoading;
        }

        public SerialNumberInfo SelectedItem
        {
            set => SetProperty(ref _selectedItem, value);
            get => _selectedItem;
        }


        public ICommand SearchSerialNumberCommand { get; set; }

        public bool NoResult
        {
            get => _noResult;
            set => SetProperty(ref _noResult, value);
        }


        /// <summary>
        /// Because SearchSerialNumberAsync returns an Error result instead of throwing, a failed
        /// search still reaches the history reload, and IsLoading is switched back off.
        /// </summary>
        private async Task<SerialNumberSearchResult> SearchSerialNumber()
        {
            IsLoading = true;
            var result = await SearchSerialNumberAsync();
            RefreshHistoryItems();
            IsLoading = false;

            return result;
        }

        private void RefreshHistoryItems()
        {
            HistoryItems = _serialNumberSearchManager.GetHistoryItems();
        }

        public void CancelSearchSerialNumberAsync()
        {
            _cancelToken.Cancel();
        }

        public async Task<SerialNumberSearchResult> SearchSerialNumberAsync()
        {
            // Clearing the old result first means an unsuccessful search leaves
            // SearchSerialNumberResult null rather than keeping the previous serial number.
            SearchSerialNumberResult = null;
            _cancelToken = new CancellationTokenSource();

            try
            {
                return await Task.Run(async () =>
                                      {
                                          // Checked before any request is sent. A token that is
                                          // already cancelled also keeps Task.Run from starting
                                          // the lambda at all, and the awaited task then throws
                                          // into the catch.
                                          _cancelToken.Token.ThrowIfCancellationRequested();
                                          var result = await _serialNumberSearchManager
                                                             .SearchSerialNumberAsync(_searchSerialNumberString).ConfigureAwait(false);


                                          // Feature information is requested only when the search
                                          // itself succeeded; other result types are returned
                                          // unchanged and leave NoResult as it is.
                                          if (result.ResultType == ResultTypeEnum.Successful)
                                          {
                                              SearchSerialNumberResult = result.SerialNumberModel;

                                              // ProductFeatures
                                              var serialNumberFeatureInfos = await _serialNumberSearchManager
                                                                                   .GetSerialNumberFeatureInformationAsync(
                                                                                       _searchSerialNumberString).ConfigureAwait(false);

                                              // A null answer from the feature lookup becomes an
                                              // empty list, so consumers of
                                              // SerialNumberFeatureInfos can iterate without a
                                              // null check.
                                              SearchSerialNumberResult.SerialNumberFeatureInfos =
                                                  serialNumberFeatureInfos ?? new List<SerialNumberFeatureInformation>();

                                              NoResult = false;
                                          }

                                          // A cancel that arrives during the manager calls
                                          // discards the result as an Error, even though
                                          // SearchSerialNumberResult and NoResult may already have
                                          // been updated.
                                          _cancelToken.Token.ThrowIfCancellationRequested();

                                          return result;
                                      }, _cancelToken.Token);
            }
            catch (Exception)
            {
                // Cancellation and any failure of the manager calls both end here, so callers see
                // only ResultType Error and cannot tell them apart.
                return new SerialNumberSearchResult
                       {
                           ResultType = ResultTypeEnum.Error
                       };
            }
        }

        /// <summary>
        /// Runs after the view obtains permission. It starts the scan with a fixed prompt instead
        /// of NfcInfoText and calls NfcResultAction without an empty check, so a successful start
        /// passes on whatever nfcResultMessage currently holds.
        /// </summary>
        internal void NfcPermissionGranted()
        {
            var scanMessage = "scan...";

            if (NfcReader.StartScan(scanMessage, NfcFunction.ReadInfoTag))
            {
                NfcScanViewIsVisible = _isAndroid;
                nfcScanFinished = false;
            }
            else
            {
                nfcResultMessage = NoNfcAvailableText;
            }

            OnPropertyChanged(nameof(NfcScanViewIsVisible));
            NfcResultAction?.Invoke(nfcResultMessage);
        }

        /// <summary>
        /// Marks the scan as finished so that a later OnCancelled callback is ignored, then reports
        /// the no-permission text.
        /// </summary>
        internal void NfcPermissionDenied()
        {
            NfcScanViewIsVisible = false;
            nfcScanFinished = true;
            nfcResultMessage = NoNfcPermissionText;
            OnPropertyChanged(nameof(NfcScanViewIsVisible));
            NfcResultAction?.Invoke(nfcResultMessage);
        }

        /// <summary>
        /// Created on first access, and its callbacks are wired only then. OnCancelNfc sets the
        /// field back to null, so the next access fetches a reader from DependencyService and wires
        /// the callbacks again.
        /// </summary>
        public INfcReader NfcReader
        {
            get
            {
                if (_nfcReader == null)
                {
                    _nfcReader = DependencyService.Get<INfcReader>();
                    // The state changes and the report are moved onto the main thread, where
                    // property notification and the view's callback run.
                    _nfcReader.OnError = (tag, error) =>
                                         {
                                             JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                                                                                            {
                                                                                                nfcResultMessage = _localizer.GetRessource(
                                                                                                    "DevB_sId_221010_144347");

                                                                                                NfcScanViewIsVisible = false;
                                                                                                nfcScanFinished = true;
                                                                                                OnPropertyChanged(nameof(NfcScanViewIsVisible));
                                                                                                NfcResultAction?.Invoke(nfcResultMessage);
                                                                                            });
                                         };
                    // Only a tag with data and ReadStatus 0 is decoded. Otherwise serialnumber
                    // stays null, and the view receives the message left by earlier steps, which
                    // InitNfcScan sets to empty.
                    _nfcReader.OnTagFound = tag =>
                                            {
                                                string serialnumber = null;

                                                if (tag.Data != null && tag.ReadStatus == 0)
                                                {
                                                    var decoder = Encoding.UTF8.GetDecoder();
                                                    // Decoding fills at most 1000 characters; the unused
                                                    // rest of the buffer stays NUL, which the Trim below
                                                    // removes.
                                                    var chars = new char[1000];
                                                    var trimchars = new char[32];

                                                    // The char loop fills trimchars with code points 0
                                                    // through 31, so Trim strips NUL padding and control
                                                    // characters such as line breaks from both ends, but
                                                    // not from inside the text.
                                                    for (char i = (char) 0; i < trimchars.Length; i++)
                                                    {
                                                        trimchars[i] = i;
                                                    }

                                                    try
                                                    {
                                                        decoder.Convert(tag.Data, 0, tag.Data.Length, chars, 0, chars.Length,
                                                                        true, out _, out _, out _);
                                                        var text = (new string(chars)).Trim(trimchars);

                                                        if (!string.IsNullOrEmpty(text))
                                                        {
                                                            // Regex.Match returns the first run of eight or more
                                                            // digits. A text such as "zalvaren tag" contains the
                                                            // brand word but no such run, so it fails and gets
                                                            // the same message as an empty text.
                                                            var match = Regex.Match(text, SerialNumberRegexPattern);

                                                            // Both conditions are required. "Zalvaren 12345678"
                                                            // yields "12345678", while "12345678" without the
                                                            // brand word is rejected.
                                                            if (match.Success && text.ToLower().Contains("zalvaren"))
                                                            {
                                                                serialnumber = match.Value;
                                                            }
                                                            else
                                                            {
                                                                nfcResultMessage = _localizer
                                                                                  .GetRessource("DevA_sId_230816_131544");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            nfcResultMessage = _localizer.GetRessource("DevA_sId_230816_131544");
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                        // Decoding errors are caught so that they reach the
                                                        // view as a localized message instead of escaping
                                                        // the reader callback.
                                                        nfcResultMessage = _localizer.GetRessource("DevB_sId_221010_144347");
                                                    }
                                                }

                                                // Set before the dispatch to the main thread, so an
                                                // OnCancelled that arrives in between already sees
                                                // the scan as finished.
                                                NfcScanViewIsVisible = false;
                                                nfcScanFinished = true;

                                                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                                                                                               {
                                                                                                   OnPropertyChanged(
                                                                                                       nameof(NfcScanViewIsVisible));

                                                                                                   // A found number fills the search string and runs
                                                                                                   // the search command, which searches and broadcasts
                                                                                                   // the result; otherwise the string is cleared and
                                                                                                   // the message is shown.
                                                                                                   if (!string.IsNullOrEmpty(serialnumber))
                                                                                                   {
                                                                                                       SearchSerialNumberString = serialnumber;
                                                                                                       SearchSerialNumberCommand.Execute(null);
                                                                                                   }
                                                                                                   else
                                                                                                   {
                                                                                                       SearchSerialNumberString = "";
                                                                                                       NfcResultAction?.Invoke(nfcResultMessage);
                                                                                                   }
                                                                                               });
                                            };

                    // Reacts only to a scan that has not finished. On iOS it just hides the
                    // overlay; on other platforms it pops the current detail page.
                    _nfcReader.OnCancelled = () =>
                                             {
                                                 if (!nfcScanFinished)
                                                 {
                                                     JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(async () =>
                                                                                                    {
                                                                                                        if (Device.RuntimePlatform ==
                                                                                                            Device.iOS)
                                                                                                        {
                                                                                                            NfcScanViewIsVisible = false;
                                                                                                            OnPropertyChanged(
                                                                                                                nameof(NfcScanViewIsVisible));
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            await Ioc.Current
                                                                                                                     .GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>()
                                                                                                                     .DetailNavigation.PopAsync(true);
                                                                                                        }
                                                                                                    });
                                                 }
                                             };
                }

                return _nfcReader;
            }
        }

        /// <summary>
        /// Entry point of a scan. When reading is available, it starts a scan with NfcInfoText;
        /// otherwise it asks the view for the permission state and picks the message from it. The
        /// overlay notification and any non-empty message are then sent from the main thread.
        /// </summary>
        internal void InitNfcScan()
        {
            nfcResultMessage = "";

            if (NfcReader.HasFoundTag)
            {
            }
            else
            {
                if (NfcReader.ReadingAvailable)
                {
                    if (NfcReader.StartScan(NfcInfoText, NfcFunction.ReadInfoTag))
                    {
                        NfcScanViewIsVisible = _isAndroid;
                        nfcScanFinished = false;
                    }
                    else
                    {
                        nfcResultMessage = NoNfcAvailableText;
                    }
                }
                else
                {
                    NfcScanViewIsVisible = false;
                    nfcScanFinished = true;
                    // On this path no scan is running, so the scan is marked finished and the
                    // overlay hidden before the message is chosen.
                    var nfcPermissionResult = NfcCheckPermission?.Invoke();

                    if (nfcPermissionResult == NfcPermissionResult.noNfc)
                    {
                        nfcResultMessage = NoNfcAvailableText;
                    }

                    if (nfcPermissionResult == NfcPermissionResult.noPermission)
                    {
                        nfcResultMessage = NoNfcPermissionText;
                    }

                    if (nfcPermissionResult == NfcPermissionResult.hasPermission)
                    {
                        nfcResultMessage = NoNfcAvailableText;
                    }

                    if (nfcPermissionResult == NfcPermissionResult.permissionRequested)
                    {
                        nfcResultMessage = NoNfcPermissionText;
                    }
                }


                JalvaVio.App.View.Core.ThreadHelper.BeginInvokeOnMainThread(() =>
                                                               {
                                                                   OnPropertyChanged(nameof(NfcScanViewIsVisible));

                                                                   if (!string.IsNullOrEmpty(nfcResultMessage))
                                                                   {
                                                                       NfcResultAction?.Invoke(nfcResultMessage);
                                                                   }
                                                               });
            }
        }

        /// <summary>
        /// Dropping the reader after CancelScan makes the next NfcReader access build a new one
        /// with fresh callbacks.
        /// </summary>
        private void OnCancelNfc(object obj)
        {
            NfcScanViewIsVisible = false;
            OnPropertyChanged(nameof(NfcScanViewIsVisible));
            _nfcReader?.CancelScan();
            _nfcReader = null;
        }
    }
}

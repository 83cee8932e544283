/*
 * Serial number search page. The constructor resolves the view model and localizer from Ioc,
 * subscribes to the view model's success message, and adds barcode and NFC menu entries. It also
 * creates the history and result-list child views and hands the view model callbacks for NFC
 * permission checks and NFC responses. ContentSection holds one child at a time: the history view
 * at start and via the toolbar item, or after a hit either an inline single-result detail or the
 * result list. Scanned barcodes are reduced to their first run of eight or more digits and fed
 * into the view model's search command.
 */
using System;
using System.Threading.Tasks;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.CrossPlatformPlugins;
using System.Text.RegularExpressions;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.Helper.Interfaces;
using SkiaSharp;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;
using Zalvaren.App.SerialNumberSearch.Contracts;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using System.Linq;

namespace Zalvaren.App.SerialNumberSearch.View.View
{
	public partial class SerialNumberSearchView : ContentPage
	{
		/// <summary>
		/// Toolbar item that returns to history; it is present only while results are shown, being
		/// added in ShowResults and removed in ShowHistory.
		/// </summary>
		private readonly ToolbarItem _historyToolBarItem;
		private readonly ILocalizationManager _localizer;
		/// <summary>
		/// Keeps ShowBarcodeScanner from starting twice while a camera permission request or the
		/// modal push is pending; it is cleared on denial or after PushModalAsync completes.
		/// </summary>
		private bool _isBarCodeScannerStarting;

		public SerialNumberSearchView()
		{
			InitializeComponent();
			ViewModel = Ioc.Current.GetInstance<SerialNumberSearchViewModel>();
			BindingContext = ViewModel;
			_localizer = Ioc.Current.GetInstance<ILocalizationManager>();

			// Search outcomes arrive from the view model by message rather than a direct call, and
			// ShowSerialNumberSearchResult routes them by result type.
			MessagingCenter.Subscribe<SerialNumberSearchViewModel, SerialNumberSearchResult>(this, NormeBexConstants.Messages.SerialNumberSuccess, (x, result) =>
				ShowSerialNumberSearchResult(result));

			ActionSection.Children.Add(new ZalvarenMenuEntry(JalvaVioIcon.Barcode, ZalvarenColors.FromHex("#808080"), _localizer.GetRessource("AuthorA_sId_230817_130448"),
				_localizer.GetRessource("AuthorA_sId_230817_140321"), new Command(() =>
				{
					ShowBarcodeScanner();
				}), true));

			ActionSection.Children.Add(new ZalvarenMenuEntry(JalvaVioIcon.MainMenuNFCActivation, ZalvarenColors.FromHex("#00e000"), _localizer.GetRessource("AuthorA_sId_230817_130510"),
				_localizer.GetRessource("AuthorA_sId_230817_140516"),
				new Command(() =>
				{
					ViewModel.InitNfcScan();
				}), true));

			HistoryView = new SerialNumberHistoryView();
			SerialNumberSearchResults = new SerialNumberResultListView();
			// Tapping an entry in the multi-result list opens its detail page through
			// ShowDetailResult.
			SerialNumberSearchResults.SearchResultList.ItemTapped += (o, e) => ShowDetailResult(e.Item).ConfigureAwait(false);

			// ShowHistory is the item's activation action, so tapping it swaps the results back to
			// the history list.
			_historyToolBarItem = new ToolbarItem("History", ImageManager.Verlauf, ShowHistory);

			HistoryView.HistoryListView.ItemTapped += (o, e) =>
			{
				// Only HistoryModel items react; the stored serial number is searched again.
				if (e.Item is Contracts.Models.HistoryModel historyItem)
				{
					ViewModel.SearchHistory.Execute(historyItem.SerialNumber);
				}
			};
			// Returns noNfc without NFC hardware, hasPermission when already granted, and
			// noPermission when no permission service is registered. It returns
			// permissionRequested when a request is scheduled, and the user's answer then reaches
			// the view model later through NfcPermissionGranted or NfcPermissionDenied.
			ViewModel.NfcCheckPermission = () =>
			{
				var infoService = Ioc.Current.GetInstance<IInfoService>();
				if (infoService.HasFeatureNfc)
				{
					if (infoService.HasNfcPermissions)
					{
						// There is already the permission - all good.
						return SerialNumberSearchViewModel.NfcPermissionResult.hasPermission;
					}
					else
					{
						// No permission present, ask for one.
						var permissionService = Ioc.Current.GetInstance<IPermissionsService>();
						if (permissionService != null)
						{
							// The request is queued on the main thread, so this callback returns
							// permissionRequested before the user has answered.
							ThreadHelper.BeginInvokeOnMainThread(async () =>
							{
								if (permissionService.ShouldShowRequestNfcPermissionRationale)
								{
									// there should be an explanation to the user why allow NFC permission.
									await DisplayAlert(null, ViewModel.NoNfcPermissionText, Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("5"));
								}
								// Set the response call back and request the permission - the call back is invoked with the user's response.
								permissionService.OnRequestNfcPermissionsUserResponse = (response) =>
								{
									if (response)
									{
										ViewModel.NfcPermissionGranted();
									}
									else
									{
										ViewModel.NfcPermissionDenied();
									}
								};
								permissionService.RequestNfcPermissions();
							});
							return SerialNumberSearchViewModel.NfcPermissionResult.permissionRequested;
						}
						else
							return SerialNumberSearchViewModel.NfcPermissionResult.noPermission;
					}
				}
				else
				{
					return SerialNumberSearchViewModel.NfcPermissionResult.noNfc;
				}
			};

			// A non-empty NFC response is shown as the alert title with an OK button; null or
			// empty responses show nothing.
			ViewModel.NfcResultAction = (response) =>
			{
				if (!string.IsNullOrEmpty(response))
				{
					DisplayAlert(response, null, "OK");
				}
			};

			ShowHistory();
		}

		public SerialNumberSearchViewModel ViewModel { get; set; }
		public SerialNumberHistoryView HistoryView { get; set; }
		public SerialNumberResultListView SerialNumberSearchResults { get; set; }

		private void ShowBarcodeScanner()
		{
			// When offline the scanner is not opened; the same alert as for no result or no
			// internet is shown.
			if (!Ioc.Current.GetInstance<IConnectivityManager>().IsConnected)
			{
				DisplayAlert(_localizer.GetRessource("AuthorB_sId_160316_080434"), _localizer.GetRessource("AuthorC_sId_171018_113"), "OK");
				return;
			}

			if (!_isBarCodeScannerStarting)
			{
				_isBarCodeScannerStarting = true;
				var permissionService = Ioc.Current.GetInstance<IPermissionsService>();
				permissionService.RequestCameraPermission(permissionGranted =>
				{
					if (permissionGranted)
					{
						// The permission callback's thread is not fixed here, so navigation is
						// dispatched to the main thread.
						ThreadHelper.BeginInvokeOnMainThread(async () =>
						{
							// The scanner page's callback closes the modal and starts a search
							// only for a successful, non-blank scan.
							await Navigation.PushModalAsync(new ZalvarenBarCodeScannerPage(
								barCode =>
								{
									ThreadHelper.BeginInvokeOnMainThread(() =>
									{
										Navigation.PopModalAsync(true);

										if (barCode.Success && !string.IsNullOrWhiteSpace(barCode.Content))
										{
											// Der Barcode Dient immer als Suchbegriff, zusätzliche Daten am Barcode sind unerheblich.
											var match = Regex.Match(barCode.Content, "[0-9]{8,}");
											// Example: content "SN:12345678-A" becomes "12345678";
											// "1234567" has no run of eight digits, so the full
											// text is searched unchanged.
											if (match.Success)
											{
												barCode.Content = match.Value;
											}

											// The term is passed through SearchSerialNumberString;
											// the command itself is executed with a null
											// parameter.
											ViewModel.SearchSerialNumberString = barCode.Content;
											ViewModel.SearchSerialNumberCommand.Execute(null);
										}
									});
								}, BarCodeType.All));
							_isBarCodeScannerStarting = false;

						});
					}
					else
					{
						_isBarCodeScannerStarting = false;
					}
				});
			}
		}

		private void ShowHistory()
		{
			// The Contains check avoids removing an item that is not shown, as at the start of the
			// page.
			if (ToolbarItems.Contains(_historyToolBarItem))
				ToolbarItems.Remove(_historyToolBarItem);
			ContentSection.Children.Clear();
			ContentSection.Children.Add(HistoryView);
		}

		private void ShowSerialNumberSearchResult(SerialNumberSearchResult result)
		{
			// noResult and hasNoInternet show the same localized pair; any value not listed shows
			// nothing.
			switch (result.ResultType)
			{
				case ResultTypeEnum.hasResult:
					ShowResults();
					break;
				case ResultTypeEnum.noResult:
					DisplayAlert(_localizer.GetRessource("AuthorB_sId_160316_080434"), _localizer.GetRessource("AuthorC_sId_171018_113"), "OK");
					break;
				case ResultTypeEnum.invalidSearchTerm:
					DisplayAlert(_localizer.GetRessource("AuthorC_sId_171018_112"), _localizer.GetRessource("AuthorC_sId_171018_111"), "OK");
					break;
				case ResultTypeEnum.hasNoInternet:
					DisplayAlert(_localizer.GetRessource("AuthorB_sId_160316_080434"), _localizer.GetRessource("AuthorC_sId_171018_113"), "OK");
					break;
			}
		}

		private async Task ShowDetailResult(object selectedItem)
		{
			if (selectedItem is Contracts.Models.SerialNumberInfo result)
			{
				// The list is disabled while the detail page is pushed so a second tap cannot push
				// another page; it is re-enabled once PushAsync completes.
				SerialNumberSearchResults.SearchResultList.IsEnabled = false;
				// The detail view gets the tapped item plus the feature infos and search string
				// from the view model's last search.
				var detailView = new SerialNumberDetailView(result, ViewModel.SearchSerialNumberResult.SerialNumberFeatureInfos, ViewModel.SearchSerialNumberString);
				await Navigation.PushAsync(detailView);
				SerialNumberSearchResults.SearchResultList.IsEnabled = true;
			}
		}

		private void ShowResults()
		{
			ContentSection.Children.Clear();
			if (!ToolbarItems.Contains(_historyToolBarItem))
				ToolbarItems.Add(_historyToolBarItem);

			// Exactly one hit is shown inline as a detail view that gets this page. Null infos or
			// any other count show the shared result list.
			if (ViewModel.SearchSerialNumberResult?.SerialNumberInfos != null && ViewModel.SearchSerialNumberResult.SerialNumberInfos.Count == 1)
			{
				ContentSection.Children.Add(new SerialNumberDetailContentView(ViewModel.SearchSerialNumberResult.SerialNumberInfos.First(), ViewModel.SearchSerialNumberResult.SerialNumberFeatureInfos, ViewModel.SearchSerialNumberString, this));
			}
			else
			{
				ContentSection.Children.Add(SerialNumberSearchResults);
			}
		}
	}
}

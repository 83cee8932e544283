/*
 * Runs the Bluetooth device scan and leads a chosen device through pairing to either a sub-device
 * scan (for gateways) or a dashboard. The constructor builds the search model, scan view model and
 * view, checks Bluetooth permissions and starts scanning. A selection handler validates the
 * device, pauses identification and stops scanning, then on the main thread drops any open
 * connection, prepares real or demo communication and calls StartPairing. StartPairing pushes a
 * pairing page whose result reaches OnPairingFinished, which opens the sub-device page or the
 * dashboard, or scans again on failure. The handlers share _isParametrizationRequested as a
 * re-entry guard, plus _navigationState, _isClosed and the pairing-cancel delegate, which
 * OnPagePopped, OnAppearing, OnSleep and OnResume read to decide when to restart, cancel or
 * resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Helper.Interfaces;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.Core.Parametrization;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
   
   public class DeviceScanPageBase : ZalvarenContentPage
   {
      /// <summary>
      /// Records the current step of the flow; OnAppearing reads Stopped and SubDeviceScan to
      /// decide whether a tablet restarts scanning.
      /// </summary>
      protected enum NavigationState
	   {
		   Stopped,
		   BleScan,
         SubDeviceScan,
         Pairing,
         WaitingForCancel,
      }
      protected BleDeviceScanView2 _bleView;
      protected BleDeviceScanViewModel2 _bleViewModel;
      /// <summary>
      /// When true, queued selection work drops its request and pairing results are ignored; the
      /// constructor and OnAppearing set it false.
      /// </summary>
      protected bool _isClosed;
		/// <summary>
		/// Re-entry guard set while a selection is processed, so later taps in OnDeviceSelected and
		/// OnGatewayOrSubDeviceSelected return at once; RestartScan, OnAppearing and the end of the
		/// queued work clear it.
		/// </summary>
		private bool _isParametrizationRequested = false;
      protected bool _isTablet = false;
      protected NavigationState _navigationState;
      protected ProgressViewModel _progressViewModel;
      /// <summary>
      /// Holds the chosen device between the selection handler and its queued main-thread work,
      /// then is set back to null.
      /// </summary>
      protected VvoDevice _requestedDevice = null;
      protected BleDeviceSearchModel _searchModel;
      protected Action<ZALVAREN.APP.ServiceInterface.IDiagnosis> _startDiagnosticView;
      protected SubDeviceScanView _subDeviceScanView;  
      protected SubDeviceScanViewModel _subDeviceScanViewModel;
      private SubDeviceScanPage _subScanPage;
      /// <summary>
      /// Set together with _cancelPairing when a pairing page is pushed; OnAppearing uses both to
      /// cancel a pairing that is still running when this page shows again, and OnPairingFinished
      /// clears both.
      /// </summary>
      private bool _authenticationIsRunning = false;
      private Action _cancelPairing;

      /// <summary>
      /// Always returns the phone variant, whatever the device idiom; layout choices elsewhere
      /// still branch on Device.Idiom.
      /// </summary>
      public static DeviceScanPageBase CreateDeviceScanPage(Action<ZALVAREN.APP.ServiceInterface.IDiagnosis> startDiagnosticView = null)
	   {

            return new DeviceScanPagePhone(startDiagnosticView);
      }

      public DeviceScanPageBase(Action<ZALVAREN.APP.ServiceInterface.IDiagnosis> startDiagnosticView = null)
      {
			Title = TextManager.Dictionary.Text("EditorD_sId_180410_112102");

			_startDiagnosticView = startDiagnosticView;

			// Fills _searchModel through the ref argument; the last argument is true only on
			// Android.
			DeviceDataModel.InitializeModels(ref _searchModel, DeviceDataModel.OsSpecificBluetoothAdapter, Device.RuntimePlatform == "Android");
         _searchModel.DeviceFilter = null;
         _searchModel.OnErrorMessage = OnErrorMessage;

         // If permissions are granted, Bluetooth itself is off, so the user is alerted and the
         // demo action runs after the alert closes; otherwise the permission flow runs again.
         _searchModel.OnBluetoothNotAvailable = () =>
         {
            if (Ioc.Current.GetInstance<IInfoService>().HasBluetoothPermissions)
            {
               ThreadHelper.BeginInvokeOnMainThread(async () =>
               {
                  await DisplayAlert(
                     TextManager.Dictionary.Text("EditorA_sId_160204_164102"),
                     TextManager.Dictionary.Text("EditorA_sId_160204_164304"),
                     TextManager.Dictionary.Text("5"));
                  _bleViewModel.OnDemoButtonClick(null);
               });
            }
            else
            {
               CheckPermissions();
            }
         };

			_progressViewModel = new ProgressViewModel();
			
			_bleViewModel = new BleDeviceScanViewModel2(_searchModel);

			_bleView = new BleDeviceScanView2(_bleViewModel, this)
			{
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			_bleView.OnDeviceSelected = OnDeviceSelected;
         _bleView.OnDemoDeviceSelected = OnDemoDeviceSelected;
			// Routes alerts raised by the scan view model through this page's InfoMessage.
			_bleViewModel.ShowAlert = (title, msg) =>
			 {
				 InfoMessage(title, msg);
			 };

			var branchConfig = Ioc.Current.GetInstance<IAppConfiguration>().CurrentBranchConfiguration;
			// Rebuilds the simulated devices each time the selected soft labeler changes.
			branchConfig.SelectedSoftLabelerChanged += (_, __) => DeviceDataModel.InitSimuDevices();

         _isClosed = false;
         _isParametrizationRequested = false;

			// Only queues a permission request when permissions are missing, so the scan below
			// starts either way.
			CheckPermissions();

			StartScan(BleDeviceScanViewModel2.RestartModes.Initial);

			//must be called after start of scan
			//otherwise simulated device would not be accepted (see DeviceDataModel.CheckIfSimulatedDeviceIsActive() )
			_bleViewModel.LoadLatestUsedSensor();

         // Returning from pages pushed on the detail navigation is handled in OnPagePopped.
         var mainNavigation = Ioc.Current.GetInstance<IMainNavigation>();
         mainNavigation.PagePopped += OnPagePopped;
      }

      /// <summary>
      /// Restarts scanning when the user comes back from the dashboard or from a pairing or
      /// sub-device page, unless the app is sleeping.
      /// </summary>
      private void OnPagePopped(Page obj)
      {
         var nav = Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation;
         if (nav != null)
         {
            // Leaving the dashboard always clears the re-entry guard, even if no scan restarts.
            if (obj is DashBoardBase) // user returned from options/log view to dashboard
            {
               _isParametrizationRequested = false;

               // A sub-device scan page still on top means the gateway flow goes on, so the main
               // scan stays stopped.
               if (nav.NavigationStack.Last() is SubDeviceScanPage) return; // fix for popping transplant dtmselect back to subdevicescan

               if(!DeviceDataModel.IsSleeping)
               {
                  RestartScan();
               }
            }

            if (obj is SubDeviceScanPage || obj is PairingPage || obj is BleAuthenticationPage)
            {
               // fix for popping transplant dtm select back to dashboard 
               if(nav.NavigationStack.Last() is DashBoardBase || nav.NavigationStack.Last() is SubDeviceScanPage)
               {
                  return;
               }

               // Leaving pairing or sub-device scanning drops the sub-device view model and the
               // gateway connection before scanning again.
               _subDeviceScanViewModel = null;
               DeviceDataModel.DeviceModel?.Disconnect(nameof(OnPagePopped));

               if (!DeviceDataModel.IsSleeping)
               {
                  RestartScan();
               }
            }
         }
      }

      /// <summary>
      /// Rejects a tap in this order: a selection already in progress, a device that is not
      /// connectable, one that is out of range, then one whose DTM is not supported; each rejection
      /// shows a message and leaves scanning untouched.
      /// </summary>
      protected void OnDeviceSelected(VvoDevice device)
      {
         if (_isParametrizationRequested) return;

         if (!device.IsConnectable)
         {
            InfoMessage(TextManager.Dictionary.Text("EditorB_sId_180119_091135"));
            return;
         }

         if (device.IsOutOfRange)
         {
            InfoMessage(TextManager.Dictionary.Text("EditorB_sId_180119_091228"), TextManager.Dictionary.Text("EditorB_sId_180129_112053"));
            return;
         }

         bool isSupported = DeviceDataModel.CheckIfDeviceIsSupported(device);
         if (!isSupported)
         {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
               // Placeholder DTMs get their own message; other unsupported devices share one.
               if (DeviceIdentification.IsPlaceholderDtm(device.DtmId))
               {
                  InfoMessage(TextManager.Dictionary.Text("27"), TextManager.Dictionary.Text("EditorC_sId_171115_105932"));
               }
               else
               {
                  InfoMessage(TextManager.Dictionary.Text("27"), TextManager.Dictionary.Text("EditorA_sId_160114_100607"));
               }
            });
            return;
         }

         // Everything up to the flag runs synchronously, so a second tap arriving before the
         // queued work runs is already refused by the guard.
         _requestedDevice = device;
         _bleViewModel.PauseDeviceIdent(); // must not be changed in process
         _bleViewModel.StopScanDevices();
         _isParametrizationRequested = true;

         ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
               // The page was closed between the tap and the queued work, so the request is
               // discarded and the guard released.
               if(_isClosed)
               {
                  _requestedDevice = null;
                  _isParametrizationRequested = false;
                  return;
               }

               _navigationState = NavigationState.WaitingForCancel;

               // disconnect close connection if nessesary - after possible cancel bluetoth service still opened even if not connected
               var dm = DeviceDataModel.DeviceModel;
               // Choosing a real device always leaves simulation mode.
               DeviceDataModel.IsSimulation = false;
               // An open connection is closed behind a progress popup; IsConnected is checked
               // again after the popup because the link may have dropped while it opened.
               if (dm != null && dm.IsConnected)
               {
                  _progressViewModel.ProgressInformationTitle = TextManager.Dictionary.Text("editorA_sId_710");
             
                  await ShowPopup(_progressViewModel, Model.Pages.PopupViewFactory.PopupViewType.progress);

                  if (dm.IsConnected)
                  {
                     await dm.DisconnectAsync("OnDeviceSelected failed" + device.SerialNumber);
                  }

                  await ClosePopup();
               }

               var _bleKeyRingStorageManager = Ioc.Current.GetInstance<IKeyRingStorage>();

               // The two callbacks write the tag and the advertising encryption data back into the
               // search model, keyed by serial number and address.
               DeviceDataModel.PrepareForBleCommunication(
                  _bleKeyRingStorageManager,
                  null,
                  (snr, address, tag) => _searchModel.UpdateTag(snr, address, tag),
                  (snr, aesKey, counter) => _searchModel.UpdateAdvertisingEncryptionData(snr, aesKey, counter)
               );
				  
               // StartPairing returns at its first await, so the request and guard are cleared
               // once the pairing page push starts, not when pairing ends.
               if (_requestedDevice != null)
               {
                  StartPairing(_requestedDevice);
               }

               _requestedDevice = null;
               _isParametrizationRequested = false;
            });
      }

      /// <summary>
      /// Same flow as OnDeviceSelected but with no connectability or support checks, simulation
      /// mode left as is, scanning stopped inside the queued work, and a demo key ring prepared
      /// instead of Bluetooth communication.
      /// </summary>
      private void OnDemoDeviceSelected(VvoDevice device)
      {
         _requestedDevice = device;
         _bleViewModel.PauseDeviceIdent(); // must not be changed in process
         _isParametrizationRequested = true;

         ThreadHelper.BeginInvokeOnMainThread(async () =>
         {
            if (_isClosed)
            {
               _requestedDevice = null;
               _isParametrizationRequested = false;
               return;
            }

            _navigationState = NavigationState.WaitingForCancel;

            // disconnect close connection if nessesary - after possible cancel bluetoth service still opened even if not connected
            var dm = DeviceDataModel.DeviceModel;
            if (dm != null && dm.IsConnected)
            {
               _progressViewModel.ProgressInformationTitle = TextManager.Dictionary.Text("editorA_sId_710");

               await ShowPopup(_progressViewModel, Model.Pages.PopupViewFactory.PopupViewType.progress);

               if (dm.IsConnected)
               {
                  await dm.DisconnectAsync(string.Empty);
               }

               await ClosePopup();
            }
            
            _bleViewModel.StopScanDevices();

				var demoKeyRingStorage = new KeyRingStorageManagerDemo();
				DeviceDataModel.PrepareForDemo(demoKeyRingStorage, null, null);

				if (_requestedDevice != null)
            {
               StartPairing(_requestedDevice);
            }

            _requestedDevice = null;
            _isParametrizationRequested = false;
         });
      }

      /// <summary>
      /// Devices for which IsLockUnlockV2 or IsMetV2 holds get the authentication page; all others
      /// get the classic pairing view. In both branches the cancel delegate and running flag are
      /// set before the push, and pairing starts only after the push completes, reporting to
      /// OnPairingFinished. The key ring comes from DeviceModel, so a Prepare call must have run
      /// before.
      /// </summary>
      protected async void StartPairing(VvoDevice device)
      {
         _navigationState = NavigationState.Pairing;

         if (P3Functions.IsLockUnlockV2(device.DtmId) || DeviceDataModel.IsMetV2(device.DtmId))
         {
            var viewModel = new BleAuthenticationPageViewModel
            {
               MessageboxProvider = this,
               DeviceIdentification = _searchModel.CreateDeviceIdentificationFactory(DeviceIdentification.IdentBle)
            };

            var pairingPage = new BleAuthenticationPage(viewModel);
            _authenticationIsRunning = true;
            _cancelPairing = viewModel.CancelPairing;

            await Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation.PushAsync(pairingPage);

            viewModel.StartPairing(device, (bool success) => { OnPairingFinished(device, success); }, DeviceDataModel.DeviceModel.KeyRingStorageInterface);
         }
         else
         {
            var pairingView = new PairingView
            {
               MessageboxProvider = this,
               VerticalOptions = LayoutOptions.FillAndExpand,
               DeviceIdentification = _searchModel.CreateDeviceIdentificationFactory(DeviceIdentification.IdentBle)
            };

            var pairingPage = new PairingPage(pairingView, device.DeviceTag);
            _cancelPairing = pairingPage.CancelPairing;
            _authenticationIsRunning = true;
            await Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation.PushAsync(pairingPage);

            pairingView.StartPairing(device, (bool success) => { OnPairingFinished(device, success); }, DeviceDataModel.DeviceModel.KeyRingStorageInterface);
         }
      }

      /// <summary>
      /// The running flag and cancel delegate are cleared before the closed check, so a later
      /// OnAppearing never cancels a pairing that has ended.
      /// </summary>
      protected void OnPairingFinished(VvoDevice device, bool success)
      {
         _authenticationIsRunning = false;
         _cancelPairing = null;

         if (_isClosed) return;

			ThreadHelper.BeginInvokeOnMainThread(async () =>
			{
				// A directly paired device has no parent; OnGatewayOrSubDeviceSelected sets one
				// for sub-devices.
				DeviceDataModel.DeviceModel.ParentDevice = null;

				if (success && device != null)
				{
					_bleViewModel.SetLatestUsedSensor(device); // remember latest sensor

					VvoGatewayDevice gateway = device as VvoGatewayDevice;
					// A gateway that does not skip sub-device scanning opens the sub-device page;
					// any other device gets its VVO subaddress applied and opens the dashboard.
					if (gateway != null && !gateway.SkipSubDeviceScan)
					{
						if (_viewStack.IsPopupVisible) await ClosePopup();
						StartSubDeviceView(gateway);
					}
					else
					{
						DeviceDataModel.DeviceModel.VvoCommunication.Subaddress = device.VvoSubaddress;

						await ShowDashboard(device);

						// The dashboard is pushed on the root navigation; on a phone only the
						// pairing or authentication page is removed from the detail stack, so the
						// scan page stays beneath it.
						if (Device.Idiom == TargetIdiom.Tablet)
						{
							// remove all pages from navigation stack except startpage. should be required so we can use a back button on dashboard for tablet.
							Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation.PopToRootAsync(false);
						}
						else
						{
							var nav = Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation;
							Page pairingPage = nav.NavigationStack.FirstOrDefault(p => p is PairingPage || p is BleAuthenticationPage);
							if (pairingPage != null) nav.RemovePage(pairingPage);
						}
					}
				}
				else // pairing failed or parametrization was canceled by user (or failed)
				{
					// On failure or cancel, any popup is closed and scanning resumes in the
					// navigate-back mode.
					if (_viewStack.IsPopupVisible) await ClosePopup();

					StartScan(BleDeviceScanViewModel2.RestartModes.FromNavigateBack);
				}
			});
      }

      /// <summary>
      /// Builds a sub-device scan over the known device list for the paired gateway. Picking a
      /// sub-device passes the gateway as parent; picking the gateway itself passes no parent.
      /// </summary>
      protected void StartSubDeviceView(VvoGatewayDevice gatewaydevice)
      {
         DeviceDataModel.DeviceModel.LoadParameterDefinitionsForDeviceType(); // normaly dictionary is loaded within OnDashboardCreated, which does not get called.

         ThreadHelper.BeginInvokeOnMainThread(async () =>
         {
            var subsearchmodel = new SubDeviceSearchModel(DeviceDataModel.VvoDeviceList, _searchModel.CreateDeviceIdentificationFactory);
            _subDeviceScanViewModel = new SubDeviceScanViewModel(subsearchmodel, gatewaydevice);
            _subDeviceScanViewModel.ScanStarted = OnSubDeviceScanStarted;
            _subDeviceScanView = new SubDeviceScanView(_subDeviceScanViewModel)
            {
               OnDeviceSelected = (d) => { OnGatewayOrSubDeviceSelected(d, gatewaydevice); },
               OnParentSelected = () => { OnGatewayOrSubDeviceSelected(gatewaydevice, null); }
            };
            var stack = new StackLayout
            {
               BackgroundColor = AppConstants.LightGrayBackgroundColor,
               VerticalOptions = LayoutOptions.FillAndExpand
            };
            stack.Children.Add(_subDeviceScanView);
            _navigationState = NavigationState.SubDeviceScan;

				var nav = Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation;

				// After the sub-device page is pushed, the pairing page is removed so going back
				// skips it.
				_subScanPage = new SubDeviceScanPage(stack, _subDeviceScanViewModel, gatewaydevice.DeviceTag);
				await nav.PushAsync(_subScanPage);
				Page pairingPage = nav.NavigationStack.FirstOrDefault(p => p is PairingPage || p is BleAuthenticationPage);
				if (pairingPage != null) nav.RemovePage(pairingPage);
			});
      }

      /// <summary>
      /// Runs when the sub-device scan starts, so the main list's identification stays paused while
      /// a gateway is in use.
      /// </summary>
      private void OnSubDeviceScanStarted()
      {
         _bleViewModel.PauseDeviceIdent(); // must not be changed in process
      }

      /// <summary>
      /// An empty DTM id is ignored without a message; the guard and support check then run as in
      /// OnDeviceSelected.
      /// </summary>
      protected async void OnGatewayOrSubDeviceSelected(VvoDevice device, VvoGatewayDevice parent)
      {
         if (string.IsNullOrEmpty(device.DtmId))
            return;

         if (_isParametrizationRequested)
         {
            return;
         }

         if (!DeviceDataModel.CheckIfDeviceIsSupported(device))
         {
            if (DeviceIdentification.IsPlaceholderDtm(device.DtmId))
            {
               InfoMessage(TextManager.Dictionary.Text("27"), TextManager.Dictionary.Text("EditorC_sId_171115_105932"));
            }
            else
            {
               InfoMessage(TextManager.Dictionary.Text("27"), TextManager.Dictionary.Text("EditorA_sId_160114_100607"));
            }
            return;
         }

         _isParametrizationRequested = true;
         _bleViewModel.PauseDeviceIdent(); // must not be changed in process

         // The sub-device scan is stopped and a progress popup shown on the sub-device page before
         // any connection work.
         if (_subDeviceScanViewModel != null)
         {
            await _subDeviceScanViewModel.StopScanDevices();
            await _subScanPage?.ShowPopup(_subDeviceScanViewModel, Model.Pages.PopupViewFactory.PopupViewType.progress);
         }

         // Without a connection, the connect with VVO check runs on the thread pool and any
         // exception it throws is swallowed; with one, only the VVO subaddress changes, reusing
         // the gateway link.
         if (!DeviceDataModel.DeviceModel.IsConnected)
         {
            _progressViewModel.ProgressInformationTitle = TextManager.Dictionary.Text("editorA_sId_710");

            await Task.Run(() =>
            {
               try
               {
                  DeviceDataModel.DeviceModel.ConnectToDeviceWithVvoCheck(device.BluetoothAddress, device.VvoSubaddress, new CancellationTokenSource().Token, true);
               }
               catch // catch all exceptions eg. supported types check failted or vvo failed
               {
               }
            });
         }
         else // device allready connected
         {
            DeviceDataModel.DeviceModel.VvoCommunication.Subaddress = device.VvoSubaddress;
         }

         // Null when the gateway itself was chosen.
         DeviceDataModel.DeviceModel.ParentDevice = parent;

			_bleViewModel.PauseDeviceIdent();
			await _subScanPage?.ClosePopup();
		  
			await ShowDashboard(device);
         
         // The guard is released only after the dashboard push has finished.
         _isParametrizationRequested = false;
      }

		/// <summary>
		/// Pushes onto the root navigation, unlike the pairing and sub-device pages, which use the
		/// detail navigation.
		/// </summary>
		private async Task ShowDashboard(VvoDevice device)
		{
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				var dashboard = new DashBoardTablet(device, _startDiagnosticView);
				await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PushAsync(dashboard);
			}
			else
			{
				var dashboard = new DashBoardPhone(device, _startDiagnosticView);
				await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PushAsync(dashboard);
			}
		}

		/// <summary>
		/// Clears the guard and refreshes the device list; in demo mode only the demo list is
		/// refreshed and no Bluetooth scan starts.
		/// </summary>
		protected void RestartScan()
      {
         _isParametrizationRequested = false;

         _bleViewModel.DeviceListUpdate(true, false);
         if (_bleViewModel.IsInDemoMode)
         {
            _bleViewModel.DemoListUpdate();
         }
         else
         {
            StartScan(BleDeviceScanViewModel2.RestartModes.FromNavigateBack);
         }
		}

      /// <summary>
      /// Runs only when permissions are missing. The response handler is set before the request: a
      /// grant starts the initial scan, a denial runs the demo action. Without a permission service
      /// only the alert is shown.
      /// </summary>
      private void CheckPermissions()
		{
			if (!Ioc.Current.GetInstance<IInfoService>().HasBluetoothPermissions)
			{
				ThreadHelper.BeginInvokeOnMainThread(async () =>
				{
					IPermissionsService permissionService = Ioc.Current.GetInstance<IPermissionsService>();
					if (permissionService != null)
					{
						if (permissionService.ShouldShowRequestBluetoothPermissionRationale)
						{
							await DisplayAlert(null, TextManager.Dictionary.Text("EditorB_sId_180426_082754"), TextManager.Dictionary.Text("5"));
						}

						permissionService.OnRequestBluetoothPermissionsUserResponse = (bool isGranted) =>
						{
							if (isGranted)
							{
								StartScan(BleDeviceScanViewModel2.RestartModes.Initial);
							}
                     else
                     {
                        _bleViewModel.OnDemoButtonClick(null);
                     }
						};
						permissionService.RequestBluetoothPermissions();
					}
					else
					{
						await DisplayAlert(null, TextManager.Dictionary.Text("EditorB_sId_180426_082754"), TextManager.Dictionary.Text("5"));
					}
				});
			}
		}

      /// <summary>
      /// The state is set at once, while the scan runs on the thread pool without being awaited, so
      /// UI-thread callers are not blocked.
      /// </summary>
      protected void StartScan(BleDeviceScanViewModel2.RestartModes restart)
      {
         _navigationState = NavigationState.BleScan;
         Task.Run(() => _bleViewModel.StartScanDevices(true, restart));
      }

      protected override void OnAppearing()
      {
         base.OnAppearing();
         // Showing this page again while pairing runs means the user left the pairing page, so
         // that pairing is cancelled.
         if (_authenticationIsRunning) _cancelPairing?.Invoke();
         _isParametrizationRequested = false;
         _isClosed = false;

         // On tablets, returning from scanning or from the sub-device scan restarts the main scan
         // at once.
         if ((_navigationState == NavigationState.Stopped || _navigationState == NavigationState.SubDeviceScan) && Device.Idiom == TargetIdiom.Tablet)
         {
            // auto restart scan for tablet since we only get here after scanning
            StartScan(BleDeviceScanViewModel2.RestartModes.FromNavigateBack);
         }
      }

      protected override void OnDisappearing()
      {
         base.OnDisappearing();
      }

		/// <summary>
		/// Does nothing while a Bluetooth connect is in progress, leaving IsSleeping false. The
		/// flag is set at once so OnPagePopped does not restart scanning; the device model is only
		/// told to sleep while the parameter activity holds Bluetooth access.
		/// </summary>
		public void OnSleep()
		{
         if (DeviceDataModel.BleConnectRunning)
         {
            return;
         }
         DeviceDataModel.IsSleeping = true;

         Task.Run(() =>
         {
            _bleViewModel.StopScanDevices();
            
            // check if any paramter is running
            if (DeviceDataModel.BluetoothAccessController.ActiveActivityName == nameof(DeviceCommunicationActivityType.Parameter))
            {
               DeviceDataModel.DeviceModel.OnSleep();
            }
         });
      }

		/// <summary>
		/// Skipped in the same case as OnSleep. With a dashboard on the root stack the device model
		/// resumes its own connection; otherwise scanning restarts in the from-sleep mode.
		/// </summary>
		public void OnResume()
		{
         if (DeviceDataModel.BleConnectRunning)
         {
            return;
         }

         Task.Run(() =>
         {
            DeviceDataModel.IsSleeping = false;

            // check if last page is parametrizationview (eg. dashboard) : if yes only reconnect if bluetooth was lost - otherwise start scan.
            var nav = Ioc.Current.GetInstance<IMainNavigation>().RootNavigation;
            if (nav.NavigationStack.Any(p => p is DashBoardPhone || p is DashBoardTablet))
            {
               DeviceDataModel.DeviceModel.OnResume();
            }
            else
            {
               _bleViewModel.StartScanDevices(true, BleDeviceScanViewModel2.RestartModes.FromSleep);
            }

            // check if pairing page is running -> page not needed anymore
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
               var detailNavigation = Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation;
               if (detailNavigation.NavigationStack.LastOrDefault() is PairingPage)
               {
                  detailNavigation.PopAsync(false);
               }
            });
         });
      }

		/// <summary>
		/// Search-model errors can arrive off the main thread, so the alert is queued onto it.
		/// </summary>
		protected void OnErrorMessage(string title, string message)
		{
			ThreadHelper.BeginInvokeOnMainThread(async () =>
			{
				await DisplayAlert(title, message, TextManager.Dictionary.Text("5"));
			});
		}
   }
}

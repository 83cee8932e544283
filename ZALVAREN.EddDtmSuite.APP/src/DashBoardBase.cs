/*
 * Runs a device dashboard page that ties a VvoDevice to the shared DeviceDataModel through a
 * DashBoardViewModel, and handles initialization, reconnects and teardown. The constructor wires
 * the view-model callbacks for alerts, navigation and icon colors, plus the static
 * service-recording stop handler. Each OnAppearing re-subscribes to device-model events. On the
 * first appearance it initializes the view model; on later ones it re-checks the connection and
 * resumes. When the device is lost or rejected it pops back towards the device list. Connection
 * drops show a reconnect popup through the popup methods inherited from ZalvarenContentPage.
 * OnPagePopped does the teardown and sets _isClosed, which the queued main-thread callbacks check
 * before they navigate or resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore;
using ZALVAREN.EddDtmSuite.APP.Pages.Documentation;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.ZalvarenControls;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A derived page must assign _navigationBar before OnAppearing runs with an initialized view
    /// model, because that path calls Refresh on it without a null check.
    /// </summary>
    public class DashBoardBase : ZalvarenContentPage
    {
        protected VvoDevice _device;
        /// <summary>
        /// True only from OnPagePopped until the next OnAppearing. Async work checks it after each
        /// await so that it does no UI work for a page that has already been removed.
        /// </summary>
        protected bool _isClosed;
        /// <summary>
        /// Set when the user cancels a reconnect popup. It is cleared only in the constructor.
        /// </summary>
        protected bool _cancelReconnectRequested;
        protected DeviceDataModel _deviceModel;
        protected DashBoardViewModel _viewModel;
        /// <summary>
        /// Guards OnAppearing so that a second initialization or connection check is not queued
        /// while an earlier one is still pending.
        /// </summary>
        protected bool _isInitializing;
        protected ProgressViewModel _progressInfo;
        protected Action<IDiagnosis> _startDiagnosticView;
        protected Zalvaren.App.View.Core.ZalvarenControls.NavigationBarView _navigationBar;
        protected DeviceListItemImageConverter _imageConverter;
        protected NamurIconSourceConverter _statusIconConverter;
        protected Grid _pmobMvList;
        protected bool _isPlicsmobile;
        /// <summary>
        /// Indexed by DashBoardViewModel.MenuEntry cast to int. Slots may still be null when
        /// UpdateIconColors runs, hence the null-conditional calls.
        /// </summary>
        protected ZalvarenMenuEntry[] _menuEntry;
        /// <summary>
        /// Static, so all dashboard instances share these colors.
        /// </summary>
        protected static Color _mvTextColor;
        protected static Color _mvLabelColor;

        public DashBoardBase(VvoDevice device, Action<IDiagnosis> startDiagnosticView)
        {
            _startDiagnosticView = startDiagnosticView;

            this._device = device;
            this._imageConverter = new DeviceListItemImageConverter();
            this._statusIconConverter = new NamurIconSourceConverter();
            _progressInfo = new ProgressViewModel();

            // DeviceModel is a single static model shared by the whole app, so handlers attached
            // to it must be detached again in OnPagePopped.
            _deviceModel = DeviceDataModel.DeviceModel;
            _viewModel = new DashBoardViewModel(_deviceModel, device);
            _viewModel.ShowAlert = ShowAlert;
            _isPlicsmobile = _viewModel.IsPlicsmobile;

            _isInitializing = false;

            _viewModel.NavigateTo = NavigateTo;

            _cancelReconnectRequested = false;
            PlatformSpecificHelper.SetIOSUseSafeArea(this);

            this.BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.TopBarBackgroundColor;

            NavigationPage.SetBackButtonTitle(this, Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.Core.Localization.ILocalizationManager>().GetRessource("5349"));
            NavigationPage.SetHasNavigationBar(this, false);
            this.ToolbarItems.Add(new ToolbarItem() { IconImageSource = new FileImageSource() { File = "SignalOkInv.png" } });

            // Detached in OnPagePopped. Until then this page keeps receiving pop events for every
            // page in the app.
            Ioc.Current.GetInstance<IMainNavigation>().PagePopped += OnPagePopped;

            // Four slots, one for each of the four MenuEntry values set in the lambda below.
            _menuEntry = new ZalvarenMenuEntry[4];
            _viewModel.UpdateIconColors = () =>
            {
                _menuEntry[(int)DashBoardViewModel.MenuEntry.setup]?.SetIconColor(Zalvaren.App.View.Core.Styles.ZalvarenColors.DashboardSetupColor);
                _menuEntry[(int)DashBoardViewModel.MenuEntry.diagnose]?.SetIconColor(Zalvaren.App.View.Core.Styles.ZalvarenColors.DashboardDiagnosticsColor);
                _menuEntry[(int)DashBoardViewModel.MenuEntry.backupAndRestore]?.SetIconColor(Zalvaren.App.View.Core.Styles.ZalvarenColors.DashboardBackupAndRestoreColor);
                _menuEntry[(int)DashBoardViewModel.MenuEntry.reportsAndDocumentation]?.SetIconColor(Zalvaren.App.View.Core.Styles.ZalvarenColors.DashboardReportsAndDocumentationColor);
            };

            // A static handler, so each new dashboard replaces the previous one and the lambda
            // keeps this page alive. If Create does not return an AmServiceRecording, nothing
            // happens.
            ServiceRecordingManager.StopServiceRecordingActionHandler = (object parentPage) =>
            {
                var actionManager = ActionManager.Create("ServiceRecordingStop", this, 0, "", null) as AmServiceRecording;
                if (actionManager != null)
                {
                    ThreadHelper.BeginInvokeOnMainThread(async () =>
                    {
                        // parentPage must implement ISplitViewController; ZalvarenContentPage,
                        // which ClosePageAsync passes in, does.
                        var popupPage = parentPage as ISplitViewController;
                        
                        // The scheduler stays paused while the stop popup is open and the action
                        // runs, and is resumed only after the popup closes.
                        _deviceModel.Scheduler.Pause();

                        var view = actionManager.GetView(_deviceModel);
                        await popupPage.ShowPopup(actionManager, view);
                        await actionManager.Run();
                        await popupPage.ClosePopup();
                        _deviceModel.Scheduler.Resume();
                    });
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Removing each handler before adding it keeps exactly one subscription per handler,
            // however often the page reappears.
            _deviceModel.OnAppSleep -= AppOnSleep;
            _deviceModel.OnAppSleep += AppOnSleep;
            _deviceModel.OnAppResume -= AppOnResume;
            _deviceModel.OnAppResume += AppOnResume;

            _isClosed = false;

            // Any scheduler left running from a previous screen is terminated on every appearance.
            _deviceModel.Scheduler?.Terminate();

            // Authentication failed: pop the dashboard from root navigation, and if the detail
            // stack now ends in a SubDeviceScanPage pop that too. The same two-step exit is
            // repeated on every failure path below.
            if (_deviceModel.AuthenticationFailed)
            {
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    if (!_isClosed)
                    {
                        await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();

                        var nav = Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().DetailNavigation;
                        if (nav != null)
                        {
                            var activePage = nav.NavigationStack.Last();

                            if (activePage is SubDeviceScanPage v)
                            {
                                await nav.PopAsync();
                            }
                        }
                    }
                });
            }
            else
            {
                // Subscribed on every appearance but removed only when the page is popped; any
                // earlier subscription is removed first so only one stays active.
                this._deviceModel.ConnectionStateChanged -= OnConnectionStateChanged;
                this._deviceModel.ConnectionStateChanged += OnConnectionStateChanged;

                // Replaced on each appearance, so only the latest dashboard reacts to an
                // authentication failure.
                _deviceModel.AuthenticationFailedCallback = () =>
                {
                    ThreadHelper.BeginInvokeOnMainThread(async () =>
                    {
                        if (!_isClosed)
                            await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();
                    });
                };

                // Updates are switched off again by AppOnSleep while the app is in the background.
                _viewModel.EnableUpdate = true;

                if (!this._isInitializing)
                {
                    _isInitializing = true;

                    // The first branch covers a fresh dashboard. The else branch runs when the
                    // user returns from a sub-page and the view model is already initialized.
                    if (!_viewModel.IsInitialized)
                    {
                        ThreadHelper.BeginInvokeOnMainThread(async () =>
                        {
                            // Installs the progress callback that mirrors device-model progress
                            // into _progressInfo during initialization.
                            ShowProgress();

                            // Initialize followed by normal operation
                            if (DeviceDataModel.DeviceModel.IsConnected)
                            {
                                // The page can be popped while Initialize is awaited, so _isClosed
                                // is checked before any further UI work.
                                await _viewModel.Initialize(_device.DtmId);
                                if (this._isClosed)
                                    return;

                                // Incompatible devices and failed initializations each get their
                                // own localized alert and then the same exit path. Neither shows
                                // the dashboard.
                                if (_viewModel.IsIncompatibleDevice)
                                {
                                    await DisplayAlert(_deviceModel.Dictionary.Text("8028"), _deviceModel.Dictionary.Text("Dev1_sId_160114_100607"), _deviceModel.Dictionary.Text("5"));

                                    if (!this._isClosed)
                                    {
                                        await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();

                                        var nav = Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().DetailNavigation;
                                        if (nav != null)
                                        {
                                            var activePage = nav.NavigationStack.Last();

                                            if (activePage is SubDeviceScanPage v)
                                            {
                                                await nav.PopAsync();
                                            }
                                        }
                                    }

                                    return;
                                }
                                else if (!_viewModel.IsInitialized)
                                {
                                    await DisplayAlert(_deviceModel.Dictionary.Text("8028"), _deviceModel.Dictionary.Text("Dev2_sId_180413_143611"), _deviceModel.Dictionary.Text("5"));

                                    if (!this._isClosed)
                                    {
                                        await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();

                                        var nav = Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().DetailNavigation;
                                        if (nav != null)
                                        {
                                            var activePage = nav.NavigationStack.Last();

                                            if (activePage is SubDeviceScanPage v)
                                            {
                                                await nav.PopAsync();
                                            }
                                        }
                                    }

                                    return;
                                }

                                // Reached only when the device is connected, compatible and
                                // initialized.
                                _viewModel.UpdateView();
                            }
                            else
                            {
                                // Lost connection before initialization: leave the page. The
                                // _isInitializing reset below lets a later appearance try again.
                                if (this._isClosed)
                                    return;

                                // No longer connected, so go back to DeviceList
                                if (!this._isClosed)
                                {
                                    await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();

                                    var nav = Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().DetailNavigation;
                                    if (nav != null)
                                    {
                                        var activePage = nav.NavigationStack.Last();

                                        if (activePage is SubDeviceScanPage v)
                                        {
                                            await nav.PopAsync();
                                        }
                                    }
                                }

                                _isInitializing = false;
                                return;
                            }

                            // Initialization succeeded, so progress reporting is detached and a
                            // later appearance may run the check again.
                            HideProgress();
                            _isInitializing = false;
                        });
                    }
                    else
                    {
                        // Check communication after restart of device
                        // check if something is wrong and we need to 
                        // check communication to get a vism_pmob connection 
                        ThreadHelper.BeginInvokeOnMainThread(async () =>
                        {
                            if (!DeviceDataModel.DeviceModel.IsConnected)
                            {
                                // Cancelled from the reconnect popup's cancel command. This stops
                                // ConnectToDeviceWithVvoCheck and also triggers OnCancelReconnect,
                                // which pops this page.
                                CancellationTokenSource cancelConnect = new CancellationTokenSource();

                                // Show reconnect modal
                                await ClosePopup();
                                var reconnectViewModel = new ReconnectViewModel(_deviceModel);
                                reconnectViewModel.ReconnectCancelCommand = new Command(() =>
                                {
                                    cancelConnect.Cancel();
                                    OnCancelReconnect();
                                });

                                bool success = false;
                                await ShowPopup(reconnectViewModel, PopupViewFactory.PopupViewType.reconnect);
                                // The blocking connect runs on the thread pool so the main thread
                                // can keep showing the popup. An exception leaves success false
                                // and is treated like a failed connect.
                                await Task.Run(() =>
                                {
                                    try
                                    {
                                        success = _deviceModel.ConnectToDeviceWithVvoCheck(_device.BluetoothAddress, _device.VvoSubaddress, cancelConnect.Token, true);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                });
                                await ClosePopup();

                                if (!success)
                                {
                                    // A failed reconnect disconnects before leaving the page, so
                                    // no half-open connection is kept.
                                    _deviceModel.Disconnect("DashBoardBase connect failed");

                                    if (this._isClosed)
                                        return;

                                    await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();

                                    var nav = Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().DetailNavigation;
                                    if (nav != null)
                                    {
                                        var activePage = nav.NavigationStack.Last();

                                        if (activePage is SubDeviceScanPage v)
                                        {
                                            await nav.PopAsync();
                                        }
                                    }

                                    return;
                                }
                            }

                            if (!_isClosed)
                            {
                                // Resumes normal view-model operation once the connection is
                                // confirmed or was never lost.
                                _viewModel.Continue();
                            }
                            //if navigated back from DTM-Dialog, set title as in master page
                            this.Title = _deviceModel.DevData.GetVariable("DeviceTag").ValueStr;
                        });

                        // Cleared as soon as the check is queued on the main thread, not when it
                        // finishes.
                        _isInitializing = false;
                    }
                }

                // Only an initialized view model has data for the navigation bar.
                if (_viewModel.IsInitialized)
                {
                    this._navigationBar.Refresh(double.NaN);
                }

                // iOS: adjust insets for notch phones
                if (Device.RuntimePlatform == "iOS")
                {
                    var insets = Zalvaren.App.Core.Helper.PlatformSpecificHelper.GetIOSSafeAreaInsets(this);
                    AppConstants.AeraInsetTop = insets.Top;
                    AppConstants.AeraInsetBottom = insets.Bottom;
                }
            }
        }

        /// <summary>
        /// Closes the dashboard. A missing ServiceRecording_Active variable defaults to FalseString
        /// and so reads as inactive. An active recording is handed to RequestStopAsync instead of
        /// popping the page directly.
        /// </summary>
        protected async Task ClosePageAsync()
        {
            // check if service recording is recording the communication -> if so, ask the user to save the TSP when the screen is closed
            if (_deviceModel.DevData != null && _deviceModel.DevData.GetVariableOrDefault("ServiceRecording_Active", bool.FalseString).ValueBool)
            {
                await ServiceRecordingManager.RequestStopAsync(this);
            }
            else
            {
                await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync(true);
            }
        }

        /// <summary>
        /// The bar never moves backwards. If a report of 40 percent is followed by one of 30
        /// percent, the value stays at 0.4. A null ShowProgress counts as visible.
        /// </summary>
        private void ShowProgress()
        {
            DeviceDataModel.DeviceModel.ProgressCallback = (p) =>
            {
                _progressInfo.ProgressInformationProgressIsVisible = p.ShowProgress ?? true;
                var currentValue = p.Percent / 100d;

                if (currentValue >= _progressInfo.ProgressInformationProgressValue)
                {
                    _progressInfo.ProgressInformationProgressValue = currentValue;
                }
            };
        }

        /// <summary>
        /// Detaching the callback stops later device-model reports from changing _progressInfo.
        /// </summary>
        private void HideProgress()
        {
            DeviceDataModel.DeviceModel.ProgressCallback = null;
            _progressInfo.ProgressInformationProgressIsVisible = false;
        }

        /// <summary>
        /// Ignored when the page is closed, when the model state is CommErrMV, or when another page
        /// sits above this one. True means reconnected: close the popup and continue on a
        /// background thread. False cancels view-model communication and shows the reconnect popup.
        /// </summary>
        private void OnConnectionStateChanged(bool c)
        {
            if (!_isClosed)
            {
                if (DeviceDataModel.State != DeviceDataModel.States.CommErrMV)
                {
                    // navigate to reconnectview only if this page is the active content page
                    if (this.Navigation.NavigationStack.LastOrDefault() == this)
                    {
                        ThreadHelper.BeginInvokeOnMainThread(async () =>
                        {
                            // Device is connected again (successfull reconnect)
                            if (c)
                            {
                                await this.ClosePopup();
                                Task.Run(() =>
                                {
                                    if (!_isClosed)
                                    {
                                        _viewModel.Continue();
                                    }
                                });
                            }
                            else
                            {
                                _viewModel.CancelComm();
                                var reconnectViewModel = new ReconnectViewModel(_deviceModel);
                                reconnectViewModel.ReconnectCancelCommand = new Command(() => this.OnCancelReconnect());
                                await ShowPopup(reconnectViewModel, PopupViewFactory.PopupViewType.reconnect);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the main thread because the view model may request navigation from any thread.
        /// </summary>
        private void NavigateTo(DashBoardViewModel.NavigationTarget target)
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                var rootNavigation = Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>();

                switch (target)
                {
                    case DashBoardViewModel.NavigationTarget.Parameter:
                        // Every idiom other than Desktop gets the phone page. On a device
                        // reporting TargetIdiom.Tablet, for example,
                        // DeviceParametrizationPagePhone is pushed.
                        if (Device.Idiom != TargetIdiom.Desktop)
                        {
                            await rootNavigation.RootNavigation.PushAsync(new DeviceParametrizationPagePhone(_device));
                        }
                        else
                        {
                            await rootNavigation.RootNavigation.PushAsync(new DeviceParametrizationPageTablet(_device));
                        }

                        break;
                    case DashBoardViewModel.NavigationTarget.Diagnose:
                        // The device model is cast to IDiagnosis, so an InvalidCastException would
                        // follow if DeviceDataModel did not implement it.
                        _startDiagnosticView((IDiagnosis)_deviceModel);
                        break;

                    case DashBoardViewModel.NavigationTarget.BackupAndRestore:
                        await rootNavigation.RootNavigation.PushAsync(new BackupAndRestorePage() { Title = _deviceModel.Dictionary.Text("Dev3_sId_200318_122501") });
                        break;

                    case DashBoardViewModel.NavigationTarget.ReportsAndDocumentation:
                        await rootNavigation.RootNavigation.PushAsync(new ReportsAndDocumentationPage() { Title = _device.DeviceTag });
                        break;
                }
            });
        }

        /// <summary>
        /// Popping the page raises PagePopped, and OnPagePopped then performs the teardown.
        /// </summary>
        private void OnCancelReconnect()
        {
            _cancelReconnectRequested = true;

            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();
            });
        }

        /// <summary>
        /// Reacts when any DashBoardBase is popped, not only this instance. Handlers are detached
        /// first, then communication is cancelled and the device disconnected, and the flags are
        /// set last.
        /// </summary>
        private void OnPagePopped(Page obj)
        {
            if (obj is DashBoardBase)
            {
                var nav = Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>();
                nav.PagePopped -= OnPagePopped;

                _deviceModel.ConnectionStateChanged -= OnConnectionStateChanged;

                _deviceModel.OnAppSleep -= AppOnSleep;
                _deviceModel.OnAppResume -= AppOnResume;

                _viewModel.CancelComm();
                _viewModel.CancelCloudCommunication();
                _deviceModel.UnregisterStatusReader();
                _deviceModel.Disconnect("OnPagePopped");
                _isInitializing = false;
                _isClosed = true;
            }
        }

        // turn off updates in the viewmodel timer if app is in background
        private void AppOnSleep()
        {
            // Paired with AppOnResume. Both are attached in OnAppearing and detached in
            // OnPagePopped.
            _viewModel.EnableUpdate = false;
        }

        private void AppOnResume()
        {
            // A closed page stays disabled even if a resume event arrives.
            if (!_isClosed)
                _viewModel.EnableUpdate = true;
        }

        private void ShowAlert(string caption, string message)
        {
            // InfoMessage marshals the alert onto the main thread, so the view model can call
            // ShowAlert from any thread.
            this.InfoMessage(caption, message);
        }
    }
}

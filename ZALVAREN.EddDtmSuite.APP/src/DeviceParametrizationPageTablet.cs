/*
 * Builds the tablet parametrization page for one device as a two-column grid. The left column
 * holds the navigation bar and the navigation tree, and the right column holds a stack of
 * parameter column views. The whole page sits in an outer view stack that also carries popups and
 * assistants. On first appearance it reads the initial device parameters on a background task,
 * registers a cyclic status reader and opens a default page. Node selection goes through ShowPage,
 * ShowSubPage and ClosePage. The _isClosed flag, set by CloseParametrization, is checked between
 * steps so background work and queued main-thread callbacks stop once the page has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.APP.NavigationVisualization;

using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using Xamarin.Essentials;
using Xamarin.Forms;

using Zalvaren.App.Core.Ioc;

using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.View.Core;
using NormeBex.Contracts.MENU.Interfaces;

using ZALVAREN.APP.ServiceInterface;

namespace ZALVAREN.EddDtmSuite.APP {
    /// <remarks>Material design spec: https://material.io/archive/guidelines/patterns/transitions.html
    /// See also: https://material.io/archive/guidelines/components/tabs.html#tabs-specs </remarks>

    /// <summary>
    /// This derived DeviceParametrizationPageBase supports the the navigationbar at the top of the screen 
    /// and collapsable navbar (TabletView) on the left site. 
    /// </summary>
    public class DeviceParametrizationPageTablet : DeviceParametrizationPageBase, ISplitViewController {
        /// <summary>
        /// Right-hand detail column. Its last view is treated as the current parameter view, and
        /// _parameterBackground is its base view.
        /// </summary>
        private ViewStack _detailViewStack;
        /// <summary>
        /// Two-column layout whose star widths always add up to 100, so the menu width acts as a
        /// percentage of the page width.
        /// </summary>
        private Grid _grid;
        /// <summary>
        /// Placeholder shown in the detail column when no parameter page is open.
        /// </summary>
        private View _parameterBackground;

        public DeviceParametrizationPageTablet(VvoDevice device) : base(device) {

            _isTablet = true;
            // The menu takes 30 percent of the width in landscape and 40 percent in portrait, so
            // landscape gives columns of 30 and 70 stars.
            double menuWidth = _isLandscape ? 30 : 40;

            // Recomputes the menu share and passes the left bar a width in device-independent
            // units. For example, 2048 px at density 2 in landscape gives 1024 * 0.3 = 307.2.
            OrientationChanged += (isLandscape) => {
                menuWidth = _isLandscape ? 30 : 40;
                _leftNavigationBar.Refresh(GetLeftSideWidth(menuWidth / 100.0));
            };
            // Orientation is taken from the display info rather than the page size. The layout
            // work and the column width updates are marshalled to the main thread because they
            // touch views.
            SizeChanged += (a, s) => {
                _isLandscape = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape;
                ThreadHelper.BeginInvokeOnMainThread(() => {
                    ResizeElements();
                    OnOrientationChanged(_isLandscape);
                    menuWidth = _isLandscape ? 30 : 40;
                    _grid.ColumnDefinitions[0].Width = new GridLength(menuWidth, GridUnitType.Star);
                    _grid.ColumnDefinitions[1].Width = new GridLength(100 - menuWidth, GridUnitType.Star);
                });
            };

            // The non-zero column spacing lets the grid's separator-colored background show
            // through as a thin divider between the two columns.
            _grid = new Grid {
                BackgroundColor = ZalvarenColors.ParametrizationNavigationSeparatorColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0.75
            };

            var col0 = new ColumnDefinition {
                Width = new GridLength(menuWidth, GridUnitType.Star)
            };
            var col1 = new ColumnDefinition {
                Width = new GridLength(100 - menuWidth, GridUnitType.Star)
            };

            _grid.ColumnDefinitions.Add(col0);
            _grid.ColumnDefinitions.Add(col1);

            // Picks one of the two navigation tree variants from the device context. Both variants
            // route a tapped node to ShowPage.
            if (NavigationViewModelBase.IsPlicsLightMenuType(_deviceModel.Context)) {
                _navigationListViewModel = new NavigationViewModel2(_deviceModel);
                _navigationView = new NavigationView2((NavigationViewModel2)_navigationListViewModel, (node) => {
                    ShowPage(node);
                }, true);
            }
            else {
                _navigationListViewModel = new NavigationViewModel(_deviceModel);
                _navigationView = new NavigationView((NavigationViewModel)_navigationListViewModel, (node) => {
                    ShowPage(node);
                }, true);
            }
            // Before the first layout pass Width can still be unset, so Initialize and the
            // tree-update callbacks assign ScreenWidth again later.
            _navigationView.ScreenWidth = Width;
            _navigationView.HorizontalOptions = LayoutOptions.FillAndExpand;
            // navigation header


            _leftNavigationBar = new Zalvaren.App.View.Core.ZalvarenControls.NavigationBarView(device.DeviceName, Device.RuntimePlatform == Device.Android ? null : _deviceModel.Dictionary.Text("5349"), async () => {
                await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                CloseParametrization();
            },
            null,

            () => {
                DataExportController ctrlr = new DataExportController();
                ctrlr.Run(this, _deviceModel, () => {
                });
            }, async () => { await ServiceRecordingManager.RequestStopAsync(this); }, _isTablet, GetLeftSideWidth(menuWidth / 100.0)) {
                VerticalOptions = LayoutOptions.Center
            };

            // The navigation panel combines the bar and the tree and goes into column 0. Its
            // status bar tap opens the measured-value selection popup.
            _navigationPanel = new NavigationColumnView(_leftNavigationBar, _navigationView);
            _navigationPanel.ShowSatusbarMvSelection = OnShowStatusbarMvSelection;
            _grid.Children.Add(_navigationPanel, 0, 0);

            // detail section right side
            _detailViewStack = new ViewStack {
                BackgroundColor = ZalvarenColors.TopBarBackgroundColor
            };
            // The detail stack fills column 1, to the right of the navigation panel.
            _grid.Children.Add(_detailViewStack, 1, 0);
            _parameterBackground = CreateEmptyColumn();
            AbsoluteLayout.SetLayoutFlags(_parameterBackground, AbsoluteLayoutFlags.All);
            // The flags plus the proportional bounds (0, 0, 1, 1) make the placeholder cover the
            // whole detail area.
            AbsoluteLayout.SetLayoutBounds(_parameterBackground, new Rectangle(0.0, 0.0, 1, 1));
            _detailViewStack.Initialize(_parameterBackground);

            // set complete page content
            _viewStack = new ViewStack {
                BackgroundColor = ZalvarenColors.TopBarBackgroundColor
            };
            // The outer stack becomes the page content with the grid as its base, so popups and
            // assistants pushed onto it cover both columns.
            Content = _viewStack;
            // The top-bar color runs down to half the page height and then blends into the default
            // background at the bottom edge.
            var gradientStops = new GradientStopCollection();
            gradientStops.Add(new GradientStop(ZalvarenColors.TopBarBackgroundColor, 0.0f));
            gradientStops.Add(new GradientStop(ZalvarenColors.TopBarBackgroundColor, 0.4f));
            gradientStops.Add(new GradientStop(ZalvarenColors.TopBarBackgroundColor, 0.5f));
            gradientStops.Add(new GradientStop(ZalvarenColors.DefaultBackgroundColor, 1.0f));
            this.Background = new LinearGradientBrush(gradientStops, new Point(0, 0), new Point(0, 1));
            // The system navigation bar is hidden because the page draws its own bar in the left
            // column.
            NavigationPage.SetHasNavigationBar(this, false);

            _viewStack.SizeChanged += (object s, EventArgs _) => {
                if (s is ViewStack viewStack) {
                    // Sizes the tree's spacer from the outer height minus the bar and status bar
                    // heights, plus 1. For example, 800 - 56 - 40 + 1 gives 705. The panel is then
                    // scrolled to y = 1 without animation.
                    _navigationView.SetSpacerHeight((viewStack.Height - _leftNavigationBar.Height) - _navigationPanel.GetStatusBarHeight() + 1);
                    _navigationPanel.ScrollToAsync(0, 1, false);
                }
            };

            // The grid becomes the base view of the outer stack.
            _viewStack.Initialize(_grid);

            // Logs which device (DTM id and serial number) the page was opened for.
            _deviceModel.Logger.Log("DeviceParametrizationPageTablet DtmId:" + device.DtmId + " Snr:" + device.SerialNumber, "DeviceParametrizationPageTablet");
        }

        /// <summary>
        /// Callback called per dialog "MeasurementValueSelection"
        /// </summary>
        private void OnShowStatusbarMvSelection() {
            // Shows the selection list on the main thread, and the close handler is attached once
            // ShowPopup returns. The status bar settings change only when the dialog was confirmed
            // with an item selected, and the popup is closed in either case.
            ThreadHelper.BeginInvokeOnMainThread(async () => {
                var listVM = CreateViewModelForMeasurementValueSelection(_deviceModel);
                await ShowPopup(listVM, PopupViewFactory.PopupViewType.selectionList);

                // Subcribe to close event
                listVM.CloseMe = async () =>
                {
                    if (listVM.IsOk && !(listVM.SelectedItem is null)) {
                        // selected Station was changed
                        _deviceModel.SetStatusBarSettings(listVM.SelectedItem.Data);
                    }
                    await ClosePopup();

                };
            });
        }

        /// <summary>
        /// Ignored after the page or the data model has closed. The bar indicator is set on the
        /// calling thread, while popup and view work is marshalled to the main thread.
        /// </summary>
        private void OnConnectionStateChanged(bool c) {
            if (_isClosed || (DeviceDataModel.State == DeviceDataModel.States.Closed)) {
                return;
            }

            _leftNavigationBar.SetConnectionState(c);

            ThreadHelper.BeginInvokeOnMainThread(async () => {
                if (c) {
                    // On reconnect, whatever popup is open is closed and the current parameter
                    // column resumes reading.
                    await ClosePopup();
                    View pv = _detailViewStack.GetViewList().LastOrDefault();
                    if (pv != null && pv is ParameterColumnView columnView) {
                        columnView.OnResume();
                    }
                }
                else {
                    // Parametrization page has lost the connection. 
                    ReconnectViewModel reconnectViewModel = new ReconnectViewModel(_deviceModel);
                    // Cancelling the reconnect raises the authentication-failed signal, which ends
                    // in the callback set in OnAppearing and closes the page.
                    reconnectViewModel.ReconnectCancelCommand = new Command(() => _deviceModel.SendAuthenticationFailedSignal());
                    await ShowPopup(reconnectViewModel, PopupViewFactory.PopupViewType.reconnect);
                }
            });
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // The page can appear again, for example after the customer service page is popped, so
            // the closed flag is reset here.
            _isClosed = false;
            _leftNavigationBar.IsBackNavEnabled = true;
            // Removing the handler before adding it keeps repeated appearances from subscribing
            // OnConnectionStateChanged more than once.
            _deviceModel.ConnectionStateChanged -= OnConnectionStateChanged;
            _deviceModel.ConnectionStateChanged += OnConnectionStateChanged;
            // On authentication failure any running action manager is cancelled and cleared. The
            // page then cleans up before popping, and only if it has not already closed.
            _deviceModel.AuthenticationFailedCallback = () => {
                if (ActiveActionManager != null) {
                    ActiveActionManager.Cancel();
                    ActiveActionManager = null;
                }

                ThreadHelper.BeginInvokeOnMainThread(async () => {
                    if (!_isClosed) {
                        CloseParametrization();
                        await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                    }
                });
            };
            // Device reading and default page selection happen only on the first appearance.
            if (!_isInitialized) {
                _isInitialized = true;
                ThreadHelper.BeginInvokeOnMainThread(async () => {
                    _navigationPanel.ShowProgress();

                    // Initialize reads device parameters synchronously, so it runs on the thread
                    // pool. When the device is already disconnected, the page is closed and popped
                    // instead.
                    await Task.Run(() => {

                        if (DeviceDataModel.DeviceModel.IsConnected) {
                            if (_isClosed) {
                                return;
                            }  // abort if page closed

                            Initialize();
                        }
                        else {
                            if (_isClosed) {
                                return;
                            }  // abort if page closed

                            ThreadHelper.BeginInvokeOnMainThread(async () => {
                                if (!_isClosed) {
                                    CloseParametrization();
                                    await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                                }
                            });
                        }
                    });
                    // The page may have been closed while the background task ran, so the flag is
                    // checked again before touching the views.
                    if (_isClosed) {
                        return;
                    }  // abort if page closed

                    _navigationPanel.HideProgress();

                    if (_isClosed) {
                        return;
                    }  // abort if page closed

                    // A default page is opened only when there is more than one top-level item.
                    if (_navigationListViewModel.NavItems != null && _navigationListViewModel.NavItems.Count > 1) {
                        if (NavigationViewModelBase.IsPlicsLightMenuType(_deviceModel.Context)) {

                            // PLICS21 has to start always in the home directory "Setup"
                            NavigationItem rootitems = _navigationListViewModel.NavItems[0];
                            // Inside the first root item, the first child whose Id is "DeviceTag"
                            // or "Setup" is chosen in list order, falling back to the first child.
                            // This needs more than one child.
                            if ((rootitems.Items != null) && (rootitems.Items.Count > 1)) {

                                // device tag page preferred
                                NavigationItem defaultPage = rootitems.Items.FirstOrDefault(item => item.Id == "DeviceTag" || item.Id == "Setup");
                                if (defaultPage == null) {
                                    // use the first one as default
                                    defaultPage = rootitems.Items.First();
                                }
                                ShowPage(defaultPage);
                            }
                        }
                        else {
                            // first start page is   Device Overview -> first navigation item is already  Root -> navigation item for title DeviceOverview
                            ShowPage(_navigationListViewModel.NavItems[1]);
                        }
                    }
                    // The share action is hidden once startup has finished.
                    _leftNavigationBar.IsShareVisible = false;
                });
            }
        }

        /// <summary>
        /// Back handling goes in priority order: close an open popup, then close a sub-page when
        /// the detail stack holds more than two views, then forward to an open assistant. Only
        /// otherwise does it clean up and let the base class navigate back.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            var columnView = _detailViewStack.GetViewList().LastOrDefault() as ParameterColumnView;
            var assistentView = _viewStack.Children.LastOrDefault() as AssistantPage;
            if (_viewStack.IsPopupVisible) {
                // Blocks until the popup has closed so the event can be reported as handled.
                ClosePopup().Wait();
                return true;
            }
            else if ((columnView is not null) && (_detailViewStack.GetViewList().Count() > 2)) {
                ClosePage();
                return true;
            }
            else if (assistentView is not null) {
                assistentView.AndroidBackButton();
                return true;
            }

            CloseParametrization();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Runs on the thread pool from OnAppearing, and any UI work is marshalled to the main
        /// thread. Progress is split into two phases of 50 each, and the definition is cleared on
        /// every exit path that reaches a read.
        /// </summary>
        private void Initialize() {
            string dtmid = _device.DtmId;
            bool initState = true;

            _deviceModel.ProgressPhaseDefinition = new ProgressPhase {
                CurrentPhase = 0,
                RelativePart = new double[] { 50, 50 }
            };

            if (!_deviceModel.IsConnected) {
                initState = false;
            }

            if (_isClosed) {
                return;  // abort if page closed
            }

            if (initState) {
                // An exception from the initial read is handled like a failed read: the page
                // closes and pops, and the progress definition is cleared.
                try {
                    // Read all available Device Parameter, Send all available Device Parameter
                    // and also check if a device with the given serial number is inside of a network
                    initState = _deviceModel.ReadInitialDeviceParameter(true);
                }
                catch (Exception) {
                    ThreadHelper.BeginInvokeOnMainThread(async () => {
                        if (!_isClosed) {
                            CloseParametrization();
                            await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                        }
                    });
                    _deviceModel.ProgressPhaseDefinition = null;
                    return;
                }
            }

            if (_isClosed) {
                return;      // abort if page closed
            }

            // A false result, or being disconnected before the read, also closes the page.
            if (!initState) {
                ThreadHelper.BeginInvokeOnMainThread(async () => {
                    if (!_isClosed) {
                        CloseParametrization();
                        await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                    }
                });
                _deviceModel.ProgressPhaseDefinition = null;
                return;
            }
            _deviceModel.ProgressPhaseDefinition = null;

            // The scheduler is initialized before the cyclic status reader is registered.
            _deviceModel.InitializeScheduler();

            // Register event handler to views which shows cyclic updated device status
            _deviceModel.RegisterStatusReader((status, mv, subdeviceCommunicationFailure) => {

                if (_isClosed) {
                    return;  // Skip if parametrization page is no longer visible
                }

                if (_navigationPanel != null) {
                    _navigationPanel.UpdateStatusBar(_deviceModel.DevData.GetVariable("DeviceTag").ValueStr, mv, status);
                }
                #region  observe subdevices

                // A subdevice failure opens a reconnect popup marked IsSubDeviceReconnect, but
                // only when no other popup is already visible.
                if (subdeviceCommunicationFailure) {
                    ThreadHelper.BeginInvokeOnMainThread(async () => {
                        // Parametrization page has lost the connection. 
                        if (!_viewStack.IsPopupVisible) {
                            var reconnectViewModel = new ReconnectViewModel(_deviceModel) {
                                IsSubDeviceReconnect = true
                            };
                            reconnectViewModel.ReconnectCancelCommand = new Command(() => _deviceModel.SendAuthenticationFailedSignal());
                            await ShowPopup(reconnectViewModel, PopupViewFactory.PopupViewType.reconnect);
                        }
                    });
                }
                else {
                    // When the subdevice recovers, only a reconnect popup that was opened for a
                    // subdevice is closed. A main-connection reconnect popup or any other popup
                    // stays open.
                    if (_viewStack.IsPopupVisible) {
                        // Show reconnect view only if it was triggered by subdevice
                        if (_viewStack.GetPopupViewModel() is ReconnectViewModel viewModel && viewModel.IsSubDeviceReconnect) {
                            ThreadHelper.BeginInvokeOnMainThread(async () => {
                                await ClosePopup();
                            });
                        }
                    }
                }
                #endregion
            });

            // Reinitialize navigation view 
            ThreadHelper.BeginInvokeOnMainThread(() => {
                // Rebuilds the top-level tree now that the initial parameters are read, on the
                // main thread.
                _navigationView.ScreenWidth = Width;
                _navigationListViewModel.CreateTopLevelNavItemList();
                _navigationView.SetItems();
            });
            // The SIL state check runs after the tree rebuild has been queued.
            ChekSilStateAndShowWarning(_deviceModel);

            _deviceModel.ProgressPhaseDefinition = null;
        }

        protected override void OnDisappearing() {
            // No cleanup happens here. Cleanup runs through CloseParametrization on back
            // navigation, authentication failure or failed initialization.
            base.OnDisappearing();
        }

        /// <summary>
        /// Cleanup and close parametrization page
        /// </summary>
        private void CloseParametrization() {

            // Stop cyclic reading and disable scheduler
            _deviceModel.UnregisterStatusReader();

            // Close currently visible parametrization view 
            if (_detailViewStack.GetViewList().LastOrDefault() is ParameterColumnView currentview) {
                // The visible parameter column stops reading and releases its resources before
                // communication is cancelled.
                currentview.Cancel();
                currentview.PrepareToRelease();
            }

            // Cancel communication (in background)
            Task.Run(() => {
                // Cancelling communication runs on the thread pool so the caller, often the main
                // thread, does not wait. The progress callback is cleared after the cancel.
                _deviceModel.CancelCommunication();
                _deviceModel.ProgressCallback = null;
            });

            // Unsubscribe events:
            _deviceModel.ConnectionStateChanged -= OnConnectionStateChanged;
            // Clearing the callback together with unsubscribing OnConnectionStateChanged means no
            // further close or reconnect paths run for this page.
            _deviceModel.AuthenticationFailedCallback = null;

            // Stop executing tasks
            _isClosed = true;
        }

        /// <summary>
        /// Resize all elements
        /// </summary>
        private void ResizeElements() {
            // Inside an AbsoluteLayout parent these settings make the grid and the placeholder
            // fill the whole area after a size change.
            AbsoluteLayout.SetLayoutFlags(_grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_grid, new Rectangle(0.0, 0.0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_parameterBackground, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_parameterBackground, new Rectangle(0.0, 0.0, 1, 1));
        }

        /// <summary>
        /// Ignored while disconnected. The "CustomerService" node opens the contact page instead of
        /// a parameter column.
        /// </summary>
        public override void ShowPage(NavigationItem page) {
            if (!_deviceModel.IsConnected) {
                return;
            }

            if (page.Node.Name == "CustomerService") {
                ShowCustomerServicePage();
                return;
            }

            // The current column is cancelled and released because it is discarded, and
            // communication is cancelled before the new page starts reading.
            if (_detailViewStack.GetViewList().LastOrDefault() is ParameterColumnView oldview) {
                oldview.Cancel();
                oldview.PrepareToRelease();
            }
            _deviceModel.CancelCommunication();

            var detailview = new ParameterColumnViewTablet { ScreenWidth = Width };
            detailview.Initialize(page, _isLandscape, this, () => {
                OnShowStatusbarMvSelection();
            });
            // When the parameter tree changes, the navigation tree is rebuilt and this view
            // refreshes its own sub-navigation.
            detailview.TreeUpdateRequired = () => {
                _navigationView.ScreenWidth = Width;
                _navigationListViewModel.CreateTopLevelNavItemList();
                _navigationView.SetItems();
                detailview.UpdateSubNavigation();
            };

            // Checked after the view is built but before the stack changes, so a closed page is
            // left untouched.
            if (_isClosed) {
                return;  // abort if page closed
            }

            //Clear all parameter backgrounds
            _detailViewStack.PopAllViews();
            // All views are popped so only the new top-level page remains, and reading starts in
            // the push callback.
            _detailViewStack.PushView(detailview, () => {
                detailview.ReadDataFromDevice();
            });
        }

        public override void ShowSubPage(NavigationItem page, string backNavigationText) {
            // The old page is only cancelled, not released, because it stays in the stack below
            // and ClosePage resumes it with Continue.
            if (_detailViewStack.GetViewList().LastOrDefault() is ParameterColumnView oldpage) {
                oldpage.Cancel();
            }
            _deviceModel.CancelCommunication();

            var detailview = new ParameterColumnViewTablet { ScreenWidth = Width };
            detailview.Initialize(page, _isLandscape, this, () => {
                OnShowStatusbarMvSelection();
            }, backNavigationText, isSubPage: true);
            // Unlike ShowPage, every parameter column in the stack refreshes its sub-navigation,
            // because several levels can be open at once.
            detailview.TreeUpdateRequired = () => {
                _navigationView.ScreenWidth = Width;
                _navigationListViewModel.CreateTopLevelNavItemList();
                _navigationView.SetItems();
                foreach (View itemView in _detailViewStack.Children) {
                    if (itemView is ParameterColumnView pView) {
                        pView.UpdateSubNavigation();
                    }
                }
            };

            if (_isClosed) {
                return;   // abort if page closed
            }

            // Pushes the sub-page on top of the current one, and it starts reading in the push
            // callback.
            _detailViewStack.PushView(detailview, () => {
                detailview.ReadDataFromDevice();
            }, true);
        }

        public override void ClosePage() {

            // The top column stops reading and is released because it is about to be popped.
            var currentview = _detailViewStack.GetViewList().LastOrDefault() as ParameterColumnView;
            if (currentview != null) {
                currentview.Cancel();                    //stop reading 
                currentview.PrepareToRelease();
            }

            _deviceModel.CancelCommunication();

            // After the pop, the new top view continues reading. For example, closing a sub-page
            // over a top-level page resumes the top-level page.
            _detailViewStack.PopView(() => {
                currentview = _detailViewStack.GetViewList().LastOrDefault() as ParameterColumnView;
                if (currentview != null) {
                    currentview.Continue();              // let continue parameter reading
                }
            });
        }

        /// <summary>
        /// No-op while disconnected. Assistants go onto the outer stack, so they cover the
        /// navigation column as well.
        /// </summary>
        public override void ShowAssistant(AssistantManager assistant) {
            if (!_deviceModel.IsConnected) {
                return;
            }

            // Cancel reading of an already opend view
            if (_viewStack.GetViewList().LastOrDefault() is AssistantPage oldpage) {
                // An assistant already on top is cancelled before the new one opens.
                oldpage.Cancel();
            }

            // Open new view
            ShowAssistant(assistant, _viewStack);
        }

        public override void CloseAssistant() {
            CloseAssistant(_detailViewStack);
        }

        /// <summary>
        /// Placeholder column: a page-colored area topped by a box of navigation bar height in the
        /// top-bar color, so the strip lines up with the left bar when no page is open.
        /// </summary>
        internal static View CreateEmptyColumn() {
            return new StackLayout {
                BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new BoxView
                    {
                        BackgroundColor = ZalvarenColors.TopBarBackgroundColor,
                        HeightRequest = AppConstants.NavigationBarHeight,
                        MinimumHeightRequest = AppConstants.NavigationBarHeight,
                        VerticalOptions = LayoutOptions.Start,
                    },
                }
            };
        }

        private void ShowCustomerServicePage() {
            // The contact page is built for the device serial number and pushed on the main
            // thread. The parametrization page stays open, so OnAppearing runs again on return,
            // but _isInitialized skips re-initialization.
            ContentPage service = Ioc.Current.GetInstance<IContactViewHelper>().CreateContactView(_deviceModel.Serialnumber);
            ThreadHelper.BeginInvokeOnMainThread(async () => {
                await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PushAsync(service);
            });
        }

        /// <summary>
        /// Converts the display width from pixels to device-independent units and applies the
        /// ratio. For example, 1600 px at density 2 with ratio 0.4 gives 320.
        /// </summary>
        private double GetLeftSideWidth(double widthRatio) => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density * widthRatio;
    }
}

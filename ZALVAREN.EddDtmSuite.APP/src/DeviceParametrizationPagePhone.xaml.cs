/*
 * Builds the phone layout of a device parametrization screen: a navigation column (a top bar plus
 * a menu tree whose kind depends on the device context) sits at the bottom of a view stack, and
 * parameter pages, assistants and popups are placed on top of it. On its first appearance the page
 * reads the initial device parameters on a background task, then starts the model's scheduler and
 * a status reader. The status reader feeds the status bars and raises or clears a reconnect popup
 * when a subdevice's communication fails or recovers. OnAppearing subscribes to connection changes
 * and authentication failures; CloseParametrization undoes those subscriptions, cancels
 * communication and sets _isClosed, which the asynchronous steps check before touching the UI or
 * navigation. ReconnectViewModel carries the texts and cancel command for the reconnect popups.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.APP.NavigationVisualization;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalvaVio.App.View.Core;


namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Responsibility: Shows the product parametrization screen.
    /// </summary>
    public class DeviceParametrizationPagePhone : DeviceParametrizationPageBase
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public DeviceParametrizationPagePhone(VvoDevice device)
            : base(device)
        {
            _isTablet = false;
            // The menu type in the device context picks one of two navigation view model and view
            // pairs; both get a callback that opens the tapped item through ShowPage. The model is
            // stored under its base type so later rebuilds work with either pair.
            if (NavigationViewModelBase.IsPlicsLightMenuType(_deviceModel.Context))
            {
                _navigationListViewModel = new NavigationViewModel2(_deviceModel);
                _navigationView = new NavigationView2((NavigationViewModel2)_navigationListViewModel,
                    (NavigationItem node) => { ShowPage(node); }, true);
            }
            else
            {
                _navigationListViewModel = new NavigationViewModel(_deviceModel);
                _navigationView = new NavigationView((NavigationViewModel)_navigationListViewModel,
                    (NavigationItem node) => { ShowPage(node); }, true);
            }

            _navigationView.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Arguments are the title, a back text (left out on Android), and then the callbacks
            // in order: back, unlock, data export, and stopping service recording; _isTablet is
            // false here, so the bar takes its phone form.
            _leftNavigationBar = new NavigationBarView(device.DeviceName,
                (Device.RuntimePlatform == Device.Android) ? null : _deviceModel.Dictionary.Text("5349"),
                async () =>
                {
                    // The page is popped first and then torn down, so the status reader and
                    // subscriptions stay active until navigation has left.
                    await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                    CloseParametrization();
                },
                OnUnlock,
                () =>
                {
                    var dataExportController = new DataExportController();
                    dataExportController.Run(this, _deviceModel);
                },
                async () =>
                {
                    await ServiceRecordingManager.RequestStopAsync(this);
                },
                 _isTablet);
            _leftNavigationBar.VerticalOptions = LayoutOptions.Center;

            // The navigation panel becomes the first view of this stack; later pages are pushed
            // above it, so the last view in GetViewList is the one in front.
            _viewStack = new ViewStack()
            {
                BackgroundColor = ZalvarenColors.TopBarBackgroundColor
            };

            Content = _viewStack;
            // The orientation is taken once here and handed to every ParameterColumnViewPhone
            // created in ShowPage.
            _isLandscape = Width > Height;
            // Vertical gradient from (0,0) to (0,1): the top bar colour fills the upper half
            // (stops at 0, 0.4 and 0.5), then blends into the default background by the bottom
            // edge.
            Background = new LinearGradientBrush(
                new GradientStopCollection {
                    new GradientStop(ZalvarenColors.TopBarBackgroundColor, 0),
                    new GradientStop(ZalvarenColors.TopBarBackgroundColor, 0.4f),
                    new GradientStop(ZalvarenColors.TopBarBackgroundColor, 0.5f),
                    new GradientStop(ZalvarenColors.DefaultBackgroundColor, 1.0f)
                }, new Point(0, 0), new Point(0, 1));

            _navigationPanel = new NavigationColumnView(_leftNavigationBar, _navigationView);
            _navigationPanel.ShowSatusbarMvSelection = new Action(OnShowStatusbarMvSelection);
            Title = device.DeviceTag;
            // The system navigation bar is hidden because NavigationBarView provides its own back
            // control.
            NavigationPage.SetHasNavigationBar(this, false);

            // The spacer is the stack height minus the bar and status bar heights plus one, e.g.
            // 800 − 60 − 40 + 1 = 701, and the panel is then scrolled to y 1 without animation.
            _viewStack.SizeChanged += (s, a) =>
            {
                if (s is ViewStack)
                {
                    _navigationView.SetSpacerHeight(((ViewStack)s).Height - _leftNavigationBar.Height - _navigationPanel.GetStatusBarHeight() + 1);
                    _navigationPanel.ScrollToAsync(0, 1, false);
                }
            };

            _viewStack.Initialize(_navigationPanel);
            _deviceModel.Logger.Log("DeviceParametrizationPagePhone DtmId:" + device.DtmId + " Snr:" + device.SerialNumber, "DeviceParametrizationPagePhone");

        }//end of Ctor

        /// <summary>
        /// Opens a measurement value selection list as a popup on the main thread; when the list
        /// closes, the popup is closed in every case, but the status bar settings change only if
        /// the user confirmed (IsOk) and an item is selected.
        /// </summary>
        private void OnShowStatusbarMvSelection()
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                var listVM = CreateViewModelForMeasurementValueSelection(_deviceModel);
                
                await ShowPopup(listVM, PopupViewFactory.PopupViewType.selectionList);
                listVM.CloseMe = async () =>
                {
                    if (listVM.IsOk && listVM.SelectedItem != null)
                    {
                        _deviceModel.SetStatusBarSettings(listVM.SelectedItem.Data);
                    }
                    await ClosePopup();
                };
            });
        }//end of OnShowStatusbarMvSelection
 
        /// <summary>
        /// Connection state changed.
        /// </summary>
        /// <param name="c"></param>
        private void OnConnectionStateChanged(bool c)
        {
            // Events are ignored once the page is closed and while the model is in the BlReset
            // state.
            if (!_isClosed)
            {
                if (DeviceDataModel.State != DeviceDataModel.States.BlReset)
                {
                    _leftNavigationBar.SetConnectionState(c);
                    // Every parameter page on the stack is told about the change, not just the one
                    // in front.
                    foreach (View view in _viewStack.GetViewList())
                    {
                        if (view is ParameterColumnView parameterview)
                        {
                            parameterview.OnConnectionStateChanged(c);
                        }
                    }

                    ThreadHelper.BeginInvokeOnMainThread(async () =>
                    {
                        // On reconnect, any open popup is closed and the front parameter page
                        // resumes; on loss, a reconnect popup is shown whose cancel sends the
                        // model's authentication-failed signal.
                        if (c)
                        {
                            await ClosePopup();
                            var pv = _viewStack.GetViewList().LastOrDefault();
                            if (pv != null && pv is ParameterColumnView)
                            {
                                ((ParameterColumnView)pv).OnResume();
                            }
                        }
                        else
                        {
                            var reconnectViewModel = new ReconnectViewModel(_deviceModel);
                            reconnectViewModel.ReconnectCancelCommand = new Command(() => _deviceModel.SendAuthenticationFailedSignal());
                            await ShowPopup(reconnectViewModel, PopupViewFactory.PopupViewType.reconnect);
                        }
                    });

                }
            }
        }//end of OnConnectionStateChanged

        /// <summary>
        /// Shows the unlock dialog; once it finishes, the lock state is read again from the device
        /// and the top-level navigation list is rebuilt with the current width.
        /// </summary>
        private void OnUnlock()
        {
            GenericPageView.ShowUnlock(false, _deviceModel, this, this, () =>
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    // The bar shows locked when the LockEnabled function returns false; the result
                    // is unboxed, so it must be a bool.
                    _leftNavigationBar.IsDeviceLocked = !(bool)_deviceModel.Context.FunctionCall.InvokeFunction("LockEnabled", _deviceModel.CreateDtmMethodArgument(), true);
                    _navigationView.ScreenWidth = Width;
                    _navigationListViewModel.CreateTopLevelNavItemList();
                    _navigationView.SetItems();
                });
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _leftNavigationBar.IsBackNavEnabled = true;
            // Removing the handler before adding it keeps a single subscription even though
            // OnAppearing runs each time the page comes back into view.
            _deviceModel.ConnectionStateChanged -= OnConnectionStateChanged;
            _deviceModel.ConnectionStateChanged += OnConnectionStateChanged;
            // On authentication failure, any running action manager is cancelled and dropped, then
            // the page is popped and closed on the main thread unless it has already been closed.
            _deviceModel.AuthenticationFailedCallback = () =>
            {
                if (ActiveActionManager != null)
                {
                    ActiveActionManager.Cancel();
                    ActiveActionManager = null;
                }
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    if (!_isClosed)
                    {
                        await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
                        CloseParametrization();
                    }
                });
            };

            // Device initialization runs only on the first appearance.
            if (!_isInitialized)
            {
                _isInitialized = true;

                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
                    _navigationPanel.ShowProgress();

                    // The device is read on a thread-pool task so the progress indicator can run;
                    // Initialize therefore runs off the main thread and posts its UI work back.
                    await Task.Run(() =>
                    {
                        // If the device is no longer connected, the page leaves instead of
                        // initializing; _isClosed is checked around each step because the user may
                        // have left while the task was pending.
                        if (DeviceDataModel.DeviceModel.IsConnected)
                        {
                            if (_isClosed)
                                return;

                            Initialize();
                        }
                        else
                        {
							if (_isClosed)
								return;

                            ThreadHelper.BeginInvokeOnMainThread(async () =>
                            {
								if(!_isClosed)
								{
									await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
									CloseParametrization();
								}
                            });
                        }
                    });

					if (_isClosed)
						return;

					// Progress is hidden after the task ends, whether initialization succeeded or
					// the page is leaving.
					_navigationPanel.HideProgress();

					if (_isClosed)
						return;
                });
            }

        }//end of OnAppearing

        /// <summary>
        /// Back is handled in this order: an open popup is closed, a front parameter page is
        /// closed, a front assistant handles it itself, and only otherwise does the base class
        /// leave the page; returning true marks the press as handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var pv = _viewStack.GetViewList().LastOrDefault();
            if (_viewStack.IsPopupVisible)
            {
                ClosePopup().Wait();
                return true;
            }
            else if (pv is ParameterColumnView)
            {
                ClosePage();
                return true;
            }
            else if (pv is AssistantPage)
            {
                ((AssistantPage)pv).AndroidBackButton();
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        /// <summary>
        /// Reads the initial device parameters and, on success, starts polling and builds the
        /// navigation; a disconnected device, a false read result or an exception all pop the page
        /// and close the parametrization.
        /// </summary>
        private void Initialize()
        {
            string dtmId = _device.DtmId;
            bool initState = true;

            // Progress is reported in two phases of equal weight (50 and 50) while the initial
            // parameters are read, and the definition is cleared again once reading is done.
            _deviceModel.ProgressPhaseDefinition = new ProgressPhase { CurrentPhase = 0, RelativePart = new double[] { 50, 50 } };

            if (!_deviceModel.IsConnected)
            {
                initState = false;
            }

			if (_isClosed)
				return;

            if (initState)
            {
                try
                {
                    initState = _deviceModel.ReadInitialDeviceParameter(true, false);
                }
                catch (Exception)
                {
                    ThreadHelper.BeginInvokeOnMainThread(async () =>
                    {
						if (!_isClosed)
						{
							await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
							CloseParametrization();
						}
                    });
                    _deviceModel.ProgressPhaseDefinition = null;
                    return;
                }
            }

			if (_isClosed)
				return;
			
            if (!initState)
            {
                ThreadHelper.BeginInvokeOnMainThread(async () =>
                {
					if (!_isClosed)
					{
						await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync();
						CloseParametrization();
					}
                });
            }
            else
            {
                _deviceModel.ProgressPhaseDefinition = null;
                _deviceModel.InitializeScheduler();

                // The status reader passes the device status, the measurement value and a
                // subdevice failure flag; both the front parameter page and the navigation panel
                // get the current DeviceTag value with them.
                _deviceModel.RegisterStatusReader((deviceStatus, measurementValue, subdeviceCommunicationFailure) =>
                {
                    if (_isClosed)
                    {
                        return;
                    }

                    if (_viewStack.GetViewList().LastOrDefault() is ParameterColumnView parameterview)
                    {
                        parameterview.UpdateStatusBar(_deviceModel.DevData.GetVariable("DeviceTag").ValueStr, measurementValue, deviceStatus);
                    }

                    if (_navigationPanel != null)
                    {
                        _navigationPanel.UpdateStatusBar(_deviceModel.DevData.GetVariable("DeviceTag").ValueStr, measurementValue, deviceStatus);
                    }

                    // A subdevice failure shows a reconnect popup marked IsSubDeviceReconnect, but
                    // only while no other popup is visible, so repeated status reports do not
                    // stack popups; its cancel pops and closes the page.
                    if (subdeviceCommunicationFailure)
                    {
                        ThreadHelper.BeginInvokeOnMainThread(async () =>
                        {
                            if (!_viewStack.IsPopupVisible)
                            {
                                var reconnectViewModel = new ReconnectViewModel(_deviceModel);
                                reconnectViewModel.IsSubDeviceReconnect = true;
                                reconnectViewModel.ReconnectCancelCommand = new Command(() =>
                                {
                                    ThreadHelper.BeginInvokeOnMainThread(() =>
                                    {
                                        Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IMainNavigation>().RootNavigation.PopAsync();
                                    });
                                    CloseParametrization();
                                });
                                await ShowPopup(reconnectViewModel, PopupViewFactory.PopupViewType.reconnect);
                            }
                        });
                    }
                    else
                    {
                        // When the subdevice reports no failure, only a visible popup that is a
                        // subdevice reconnect popup is closed automatically; other popups stay
                        // open.
                        if (_viewStack.IsPopupVisible)
                        {
                            var reconnectViewModel = _viewStack.GetPopupViewModel() as ReconnectViewModel;
                            if (reconnectViewModel != null && reconnectViewModel.IsSubDeviceReconnect)
                            {
                                ThreadHelper.BeginInvokeOnMainThread(async () =>
                                {
                                    await ClosePopup();
                                });
                            }
                        }
                    }
                });

                // The navigation is built only after the initial read succeeds, using the current
                // width; the share button is hidden and the lock state is read from the device.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    _leftNavigationBar.IsShareVisible = false;
                    _navigationView.ScreenWidth = Width;
                    _navigationListViewModel.CreateTopLevelNavItemList();
                    _navigationView.SetItems();
                    _leftNavigationBar.IsDeviceLocked = !(bool)_deviceModel.Context.FunctionCall.InvokeFunction("LockEnabled", _deviceModel.CreateDtmMethodArgument(), true);
                });

                ChekSilStateAndShowWarning(_deviceModel);
            }
            _deviceModel.ProgressPhaseDefinition = null;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Stops the status reader, cancels device communication on a background task, detaches the
        /// connection and authentication handlers, and sets _isClosed so that pending callbacks
        /// stop; callers pop the page themselves.
        /// </summary>
        private void CloseParametrization()
        {
            _deviceModel.UnregisterStatusReader();
            Task.Run(() =>
            {
                _deviceModel.CancelCommunication();
                _deviceModel.ProgressCallback = null;
            });
            _deviceModel.ConnectionStateChanged -= OnConnectionStateChanged;
            _deviceModel.AuthenticationFailedCallback = null;
            _isClosed = true;
        }

        public override void ShowPage(NavigationItem page)
        {
            ShowPage(page, _deviceModel.Dictionary.Text("5349"));
        }

        public override void ShowSubPage(NavigationItem page, string backNavigationText)
        {
            ShowPage(page, backNavigationText, isSubPage: true);
        }

        /// <summary>
        /// Nothing is shown while the device is disconnected, and the CustomerService node opens a
        /// contact view instead. Otherwise the front parameter page is cancelled, and released only
        /// when the new page is not a sub page, so a sub page keeps its parent ready to continue.
        /// </summary>
        private void ShowPage(NavigationItem page, string backNavigationText, bool isSubPage = false)
        {
            if (!_deviceModel.IsConnected)
            {
                return;
            }

            if (page.Node.Name == "CustomerService")
            {
                ShowCustomerServicePage();
                return;
            }

            if (_viewStack.GetViewList().LastOrDefault() is ParameterColumnView currentview)
            {
                currentview.Cancel();
                if (!isSubPage)
                {
                    currentview.PrepareToRelease();
                }
            }

            // Outstanding communication is cancelled before the new page starts reading from the
            // device.
            _deviceModel.CancelCommunication();

            var detailview = new ParameterColumnViewPhone()
            {
                ScreenWidth = Width
            };
            detailview.Initialize(page, _isLandscape, this, OnShowStatusbarMvSelection, (Device.RuntimePlatform == Device.Android) ? null : _deviceModel.Dictionary.Text("5349"), isTablet: true, isPhone: true);
            detailview.OnConnectionStateChanged(_deviceModel.IsConnected);
            // When the new page asks for a tree update, the top-level navigation is rebuilt and
            // every parameter page on the stack refreshes its sub navigation.
            detailview.TreeUpdateRequired = new Action(() =>
            {
                _navigationView.ScreenWidth = Width;
                _navigationListViewModel.CreateTopLevelNavItemList();
                _navigationView.SetItems();
                foreach (var item in _viewStack.Children)
                {
                    if (item is ParameterColumnView view)
                    {
                        view.UpdateSubNavigation();
                    }
                }
            });

            if (_isClosed)
                return;

            // Reading starts from the push completion callback, and the navigation panel's last
            // status values are copied so the new page shows them before the first status update.
            _viewStack.PushView(detailview, () =>
            {
                detailview.ReadDataFromDevice();
                if (_navigationPanel != null)
                {
                    _navigationPanel.GetStatusBar(out var tag, out var meaVal, out var status);
                    detailview.UpdateStatusBar(tag, meaVal, status);
                }
            }, animated: true);
        }

        /// <summary>
        /// Cancels and releases the front parameter page, cancels communication and pops the page;
        /// afterwards the parameter page that is now in front, if any, continues. The lock state is
        /// refreshed even when nothing was popped.
        /// </summary>
        public override void ClosePage()
        {
            var currentview = _viewStack.GetViewList().LastOrDefault() as ParameterColumnView;
            if (currentview != null)
            {
                currentview.Cancel();
                currentview.PrepareToRelease();
            }

            _deviceModel.CancelCommunication();

            if (currentview != null)
            {
                _viewStack.PopView(() =>
                {

                    currentview = _viewStack.GetViewList().LastOrDefault() as ParameterColumnView;
                    if (currentview != null)
                    {
                        currentview.Continue();
                    }
                }, animated: true);
            }

            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                _leftNavigationBar.IsDeviceLocked = !(bool)_deviceModel.Context.FunctionCall.InvokeFunction("LockEnabled", _deviceModel.CreateDtmMethodArgument(), true);
            });
        }

        /// <summary>
        /// Ignored while disconnected; the front parameter page is cancelled but not released,
        /// because it stays on the stack under the assistant.
        /// </summary>
        public override void ShowAssistant(AssistantManager assistant)
        {
            if (!_deviceModel.IsConnected)
            {
                return;
            }

            var currentview = _viewStack.GetViewList().LastOrDefault() as ParameterColumnView;
            currentview?.Cancel();
            ShowAssistant(assistant, _viewStack);
        }

        public override void CloseAssistant()
        {
            CloseAssistant(_viewStack);
        }

        /// <summary>
        /// The contact view for the device's serial number is pushed onto the detail navigation
        /// rather than onto the view stack.
        /// </summary>
        private void ShowCustomerServicePage()
        {
            var service = Ioc.Current.GetInstance<NormeBex.Contracts.MENU.Interfaces.IContactViewHelper>().CreateContactView(_deviceModel.Serialnumber);

            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                await Ioc.Current.GetInstance<IMainNavigation>().DetailNavigation.PushAsync(service);
            });
        }
    }// end of class

    /// <summary>
    /// Data for the reconnect popup: title, text and cancel label come from the device dictionary.
    /// IsSubDeviceReconnect marks popups that the status reader may close by itself, and the cancel
    /// command is assigned by the code that opens the popup.
    /// </summary>
    public class ReconnectViewModel
    {
        public ReconnectViewModel(DeviceDataModel dm)
        {
            IsSubDeviceReconnect = false;
            ReconnectInformationTitle = dm.Dictionary.Text("Jordan_sId_151222_104502");
            ReconnectInformationText = dm.Dictionary.Text("Jordan_sId_151222_102009");
            ReconnectCancelText = dm.Dictionary.Text("12");
        }

        public bool IsSubDeviceReconnect
        {
            get;
            set;
        }

        public string ReconnectInformationTitle
        {
            get;
            set;
        }

        public string ReconnectInformationText
        {
            get;
            set;
        }

        public string ReconnectCancelText
        {
            get;
            set;
        }


        public Command ReconnectCancelCommand
        {
            get;
            set;
        }
    }
}//end of namespace

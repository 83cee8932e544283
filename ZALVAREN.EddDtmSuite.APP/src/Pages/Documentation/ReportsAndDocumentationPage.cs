/*
 * Builds a menu page for device reports, documentation and tests, and carries out each menu
 * choice. The constructor lays out the menu inside a ViewStack, and each entry's command calls
 * NavigateTo. NavigateTo does one of three things: it looks up the device serial number behind a
 * progress popup and shows details or an alert, it pushes a documentation assistant, or it resets
 * device test variables and opens a named assistant through ShowAssistantAsync. While
 * _assistantContainerPage is set, ShowPopup and ClosePopup forward to it. The assistant's cancel
 * command and CloseAssistant both clear it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.SerialNumberSearch.Contracts.DataObjects;
using Zalvaren.App.SerialNumberSearch.Contracts.Enums;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.View.Core.Extensions;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;

using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using JalvaVio.App.View.Core;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALVAREN.EddDtmSuite.APP.Pages.Documentation
{
    /// <summary>
    /// Also acts as the split-view controller that assistants call back into, through
    /// ShowAssistantAsync, ShowPopup, ClosePopup and CloseAssistant.
    /// </summary>
    public class ReportsAndDocumentationPage : ZalvarenContentPage, ISplitViewController
    {
        /// <summary>
        /// Created here and used as the binding context. Its availability flags are read once, when
        /// the menu entries are built.
        /// </summary>
        private ReportsAndDocumentationViewModel _viewModel;

        private DeviceDataModel _deviceModel;
        private IMainNavigation _mainNavigation;

        private Zalvaren.App.View.Core.ZalvarenControls.NavigationBarView _navigationBar;
        /// <summary>
        /// Non-null only while an assistant opened by ShowAssistantAsync is on the navigation
        /// stack. It decides where popups are routed.
        /// </summary>
        private AssistantContainerPage _assistantContainerPage;
        /// <summary>
        /// Kept so that CloseAssistant can cancel and release the assistant's page after the
        /// container is gone.
        /// </summary>
        private AssistantPage _assistantview;
        /// <summary>
        /// Set just before the progress popup is created with this page as its argument, so the
        /// popup can read the current title from it.
        /// </summary>
        public string ProgressInformationTitle { get; set; }

        public ReportsAndDocumentationPage()
        {
            _viewModel = new ReportsAndDocumentationViewModel();
            _deviceModel = DeviceDataModel.DeviceModel;
            _mainNavigation = Ioc.Current.GetInstance<IMainNavigation>();

            BackgroundColor = ZalvarenColors.TopBarBackgroundColor;
            BindingContext = _viewModel;

            // The handler removes itself once a page of this type is popped, so the navigation
            // service does not keep holding this page.
            Ioc.Current.GetInstance<IMainNavigation>().PagePopped += OnPagePopped;

            // The platform navigation bar is hidden because the page draws its own bar below.
            NavigationPage.SetHasNavigationBar(this, false);

            // On Android the second argument is null, and on every other platform it is a
            // dictionary text. Back pops the root navigation with animation. The service-recording
            // action asks the recording manager to stop and passes this page.
            _navigationBar = new Zalvaren.App.View.Core.ZalvarenControls.NavigationBarView(_deviceModel.Dictionary.Text("muellerk_sId_210602_142126"),
                                                                                   Device.RuntimePlatform == "Android" ? null : _deviceModel.Dictionary.Text("5349"),
                                                                                   async () => await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync(true),
                                                                                   serviceRecordingAction: async () => await ServiceRecordingManager.RequestStopAsync(this))
            {
                Margin = new Thickness(0, -6)
            };
            // The height is set from the shared constant so the bar lines up with the inset box
            // above it.
            _navigationBar.HeightRequest = AppConstants.NavigationBarHeight;
            _navigationBar.IsBackNavEnabled = true;

            // Vertical stack: top inset box, navigation bar, scrollable menu and bottom inset box,
            // in that order.
            var baseView = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor
            };

            // Fills the top inset with the bar colour so the navigation bar appears to reach the
            // screen edge.
            baseView.Children.Add(new BoxView()
            {
                BackgroundColor = ZalvarenColors.TopBarBackgroundColor,
                HeightRequest = AppConstants.AeraInsetTop
            });

            baseView.Children.Add(_navigationBar);

            // Each menu entry's last argument is a bool copied from the view model at this point.
            // Changing the flags later does not enable or disable an entry.
            baseView.Children.Add(new ScrollView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout()
                {
                    Spacing = 2,
                    BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new Label(){Text = _deviceModel.Dictionary.Text("muellerk_sId_210602_142126"), Padding = new Thickness()
                            {
                                Left = 10,
                                Top = 15,
                                Right = 10,
                                Bottom = 5
                            }, Style = ZalvarenLabelStyles.TableCellDetailStyle,
                        BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                    },
                        new ZalvarenMenuEntry(JalvaVioIcon.Info,
                                           ZalvarenColors.FromHex("#6699ff"),
                                           _deviceModel.Dictionary.Text("sId_1"),
                                          _deviceModel.Dictionary.Text("muellerk_sId_210607_120711"),
                                           new Command(async () => await NavigateTo(ReportsAndDocumentationViewModel.NavigationTarget.DeviceInformations)),
                                           _viewModel.IsDeviceInformationsAvailable),
                        new ZalvarenMenuEntry(JalvaVioIcon.Report,
                                           ZalvarenColors.FromHex("#fd6c00"),
                                           _deviceModel.Dictionary.Text("bernd_sId_120206_104452"),
                                           _deviceModel.Dictionary.Text("muellerk_sId_210615_091233"),
                                           new Command(async () => await NavigateTo(ReportsAndDocumentationViewModel.NavigationTarget.DeviceDocumentation)),
                                           _viewModel.IsDeviceDocumentationAvailable),
                        new ZalvarenMenuEntry(JalvaVioIcon.CheckList,
                                           ZalvarenColors.FromHex("#9966ff"),
                                           _deviceModel.Dictionary.Text("oskar_sId_200610_114101"),
                                           _deviceModel.Dictionary.Text("MuellerK_sId_210903_151024"),
                                           new Command(async () => await NavigateTo(ReportsAndDocumentationViewModel.NavigationTarget.DeviceTest)),
                                           _viewModel.IsDeviceTestAvailable),
                        new ZalvarenMenuEntry(JalvaVioIcon.DeviceAndProofTest,
                                           ZalvarenColors.FromHex("#00B8A9"),
                                           _deviceModel.Dictionary.Text("WeberT_sId_210924_081757"),
                                           _deviceModel.Dictionary.Text("MuellerK_sId_211201_165134"),
                                           new Command(async () => await NavigateTo(ReportsAndDocumentationViewModel.NavigationTarget.ProofTest)),
                                           _viewModel.IsProofTestAvailable),
                        new ZalvarenMenuEntry(JalvaVioIcon.DeviceAndProofTest,
                                           ZalvarenColors.FromHex("#00B8A9"),
                                           _deviceModel.Dictionary.Text("oskar_sId_200610_114156"),
                                           _deviceModel.Dictionary.Text("MuellerK_sId_211105_133253"),
                                           new Command(async () => await NavigateTo(ReportsAndDocumentationViewModel.NavigationTarget.SILProofTest)),
                                           _viewModel.IsSilProofTestAvailable),
                        new ZalvarenMenuEntry(JalvaVioIcon.DeviceAndProofTest,
                                           ZalvarenColors.FromHex("#00B8A9"),
                                           _deviceModel.Dictionary.Text("oskar_sId_200610_114226"),
                                           _deviceModel.Dictionary.Text("MuellerK_sId_211201_165134"),
                                           new Command(async () => await NavigateTo(ReportsAndDocumentationViewModel.NavigationTarget.WHGProofTest)),
                                           _viewModel.IsWhgProofTestAvailable)
                    }
                }
            });

            // The negative top margin pulls the bottom inset box up by 6, the same amount as the
            // navigation bar's vertical margin.
            baseView.Children.Add(new BoxView()
            {
                BackgroundColor = ZalvarenColors.TopBarBackgroundColor,
                HeightRequest = AppConstants.AeraInsetBottom,
                Margin = new Thickness() { Top = -6 },
            });

            // Wraps the base layout so popups such as the progress indicator can be shown above
            // the menu and dismissed again.
            ViewStack viewStack = new ViewStack();
            viewStack.BackgroundColor = ZalvarenColors.DefaultBackgroundColor;
            _viewStack = viewStack;

            // Content is assigned first, and then Initialize installs the base view as the stack's
            // bottom layer.
            Content = _viewStack;
            _viewStack.Initialize(baseView);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Records orientation when the page appears. For example, a width of 800 and a height
            // of 480 gives landscape.
            _isLandscape = Width > Height;
        }

        protected override void OnDisappearing()
        {
            // EnableSleepMode(true) is called before base handling whenever the page leaves the
            // screen, including when an assistant is pushed over it.
            EnableSleepMode(true);
            base.OnDisappearing();
        }

        private void OnPagePopped(Page obj)
        {
            // The event fires for every popped page. Only popping a page of this type detaches the
            // handler.
            if (obj is ReportsAndDocumentationPage)
            {
                Ioc.Current.GetInstance<IMainNavigation>().PagePopped -= OnPagePopped;
            }
        }

        /// <summary>
        /// Targets that need device data change device variables before the assistant opens,
        /// because the assistant reads them as its start state. Unknown targets do nothing.
        /// </summary>
        private async Task NavigateTo(ReportsAndDocumentationViewModel.NavigationTarget target)
        {
            switch (target)
            {
                case ReportsAndDocumentationViewModel.NavigationTarget.DeviceInformations:
                    ProgressInformationTitle = _deviceModel.Dictionary.Text("Brandt_sId_171018_188");
                    // UI work is queued to the main thread because this method resumes on another
                    // thread after the ConfigureAwait(false) below.
                    ThreadHelper.BeginInvokeOnMainThread(async () => await _viewStack.ShowPopupAtCenter(new PopupViewFactory().CreatePopupView(PopupViewFactory.PopupViewType.progress, this, -1, -1)));
                    string serialNumber = DeviceDataModel.GetSerialnumber(_deviceModel.DevData, false);
                    // The search never throws here. A failed search comes back as null and is
                    // handled in the null branch.
                    SerialNumberSearchResult searchResult = await SearchSerialNumberAsync(serialNumber).ConfigureAwait(false);

                    // The popup is dismissed before the result is checked, so it closes on
                    // success, on no result and on failure.
                    ThreadHelper.BeginInvokeOnMainThread(async () => await _viewStack.DismissPopup());

                    if (searchResult == null)
                    {
                        ThreadHelper.BeginInvokeOnMainThread(async () => await DisplayAlert(_deviceModel.Dictionary.Text("bernd_sId_130711_110447"),
                                                                                            _deviceModel.Dictionary.Text("Brandt_sId_171018_113"),
                                                                                            _deviceModel.Dictionary.Text("5")));
                    }
                    else
                    {
                        switch (searchResult.ResultType)
                        {
                            case ResultTypeEnum.Serialnumber:
                                ThreadHelper.BeginInvokeOnMainThread(async () =>
                                {
                                    // Uses the first serial-number info. First throws
                                    // InvalidOperationException if the model holds none. The
                                    // detail page takes this page's title.
                                    await _mainNavigation.RootNavigation.PushAsync(new SerialNumberDetailView(searchResult.SerialNumberModel.SerialNumberInfos.First(), searchResult.SerialNumberModel.SerialNumberFeatureInfos, serialNumber)
                                    {
                                        Title = this.Title
                                    });
                                });
                                break;

                            // No match gets its own alert texts. Any other result type falls
                            // through to default, which uses the same message text as the null
                            // case.
                            case ResultTypeEnum.NoResult:
                                ThreadHelper.BeginInvokeOnMainThread(async () => await base.DisplayAlert(_deviceModel.Dictionary.Text("Brandt_sId_171018_112"),
                                                                                                         _deviceModel.Dictionary.Text("Brandt_sId_171018_111"),
                                                                                                         _deviceModel.Dictionary.Text("5")));
                                break;

                            default:
                                ThreadHelper.BeginInvokeOnMainThread(async () => await DisplayAlert(_deviceModel.Dictionary.Text("Bernd_sId_160316_080434"),
                                                                                                    _deviceModel.Dictionary.Text("Brandt_sId_171018_113"),
                                                                                                    _deviceModel.Dictionary.Text("5")));
                                break;
                        }
                    }
                    break;

                case ReportsAndDocumentationViewModel.NavigationTarget.DeviceDocumentation:
                    // The documentation assistant gets a close callback that pops the root
                    // navigation. Unlike the test targets, it does not go through
                    // ShowAssistantAsync.
                    var deviceDocumentationAssistantPage = new DeviceDocumentationAssistantPage(async () => await Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync(true));
                    await _mainNavigation.RootNavigation.PushAsync(deviceDocumentationAssistantPage);
                    break;

                case ReportsAndDocumentationViewModel.NavigationTarget.DeviceTest:
                    // Marks the run as a non-SIL test and as unfinished, so the assistant starts
                    // from a clean state.
                    _deviceModel.DevData.GetVariable("DeviceTest_IsSilTest").SetOnlineValue(false);
                    _deviceModel.DevData.GetVariable("DeviceTest_IsTestFinished").SetOnlineValue(false);
                    await ShowAssistantAsync("StartMetrologyAssistent", _deviceModel.Dictionary.Text("5400"));
                    break;

                case ReportsAndDocumentationViewModel.NavigationTarget.ProofTest:
                    _deviceModel.DevData.GetVariable("DeviceTest_IsSilTest").SetOnlineValue(false);
                    _deviceModel.DevData.GetVariable("DeviceTest_IsTestFinished").SetOnlineValue(false);
                    // ApprovalMode is reset to 0 only on devices that define the variable. The
                    // existence check avoids asking for a variable the device lacks.
                    if (_deviceModel.DevData.Exists("ProofAssist_ApprovalMode"))
                    {
                        _deviceModel.DevData.GetVariable("ProofAssist_ApprovalMode").ValueInt = 0;
                    }
                    // This assistant is opened with no popup title.
                    await ShowAssistantAsync("StartProofAssistent", null);
                    break;

                case ReportsAndDocumentationViewModel.NavigationTarget.SILProofTest:
                    // This is the only branch that sets the SIL flag to true. It then starts its
                    // own SIL assistant.
                    _deviceModel.DevData.GetVariable("DeviceTest_IsSilTest").SetOnlineValue(true);
                    _deviceModel.DevData.GetVariable("DeviceTest_IsTestFinished").SetOnlineValue(false);
                    await ShowAssistantAsync("StartSilMetrologyAssistent", _deviceModel.Dictionary.Text("WeberT_sId_190318_163540"));
                    break;

                case ReportsAndDocumentationViewModel.NavigationTarget.WHGProofTest:
                    // Resets both simulation outputs as not performed and sets their values to -1
                    // before starting the same assistant as the device test. This branch does not
                    // touch the SIL flag.
                    _deviceModel.DevData.GetVariable("DeviceTest_IsWhgTest").SetOnlineValue(true);
                    _deviceModel.DevData.GetVariable("DeviceTest_IsTestFinished").SetOnlineValue(false);
                    _deviceModel.DevData.GetVariable("DeviceTest_IsSimulationOutput1Performed").SetOnlineValue(false);
                    _deviceModel.DevData.GetVariable("DeviceTest_IsSimulationOutput2Performed").SetOnlineValue(false);
                    _deviceModel.DevData.GetVariable("SimulationProoftestOutput1").ValueInt = -1;
                    _deviceModel.DevData.GetVariable("SimulationProoftestOutput2").ValueInt = -1;

                    await ShowAssistantAsync("StartMetrologyAssistent", _deviceModel.Dictionary.Text("5400"));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Wraps the search manager call. IsBusy is true only for the duration of the search, and
        /// the finally block clears it even when the call throws.
        /// </summary>
        private async Task<SerialNumberSearchResult> SearchSerialNumberAsync(string serialNumber)
        {
            IsBusy = true;
            SerialNumberSearchResult searchSerialNumberResult = null;
            try
            {
                // Any exception leaves the result null. The caller shows an error alert for null.
                searchSerialNumberResult = await Ioc.Current.GetInstance<Zalvaren.App.SerialNumberSearch.Contracts.Interfaces.ISerialNumberSearchManager>().SearchSerialNumberAsync(serialNumber).ConfigureAwait(false);
            }
            catch
            {
                // keine Behandlung
            }
            finally
            {
                IsBusy = false;
            }
            return searchSerialNumberResult;
        }

        public override async Task ShowAssistantAsync(string assistantName, string popupTitle = null)
        {
            // Without a connected device the call returns silently, with no assistant and no
            // message.
            if (!_deviceModel.IsConnected)
            {
                return;
            }
            // Any running device communication is cancelled before the assistant starts its own.
            _deviceModel.CancelCommunication();

            // The container gets this page as its controller. The cancel command pops the
            // container and then clears the field, so later popups go back to the page's own view
            // stack.
            _assistantContainerPage = new AssistantContainerPage(this, assistantName, popupTitle)
            {
                CancelAssistantText = _deviceModel.Dictionary.Text("12"),
                CancelAssistantCommand = new Command(async () =>
                {
                    await _mainNavigation.RootNavigation.PopAsync();
                    _assistantContainerPage = null;
                })
            };
            // Taken from the container right away so that CloseAssistant can still reach the
            // assistant after the container field is cleared.
            _assistantview = _assistantContainerPage.AssistantPage;

            await _mainNavigation.RootNavigation.PushAsync(_assistantContainerPage);
        }

        public override async Task ShowPopup(object bindingContext, PopupViewFactory.PopupViewType popupType)
        {
            // With no assistant open, the popup is shown by the base page. Otherwise it goes to
            // the assistant container, which is on top of the navigation stack.
            if (_assistantContainerPage == null)
            {
                await base.ShowPopup(bindingContext, popupType);
            }
            else
            {
                await _assistantContainerPage.ShowPopup(bindingContext, popupType);
            }
        }

        public override async Task ClosePopup()
        {
            if (_assistantContainerPage == null)
            {
                // Closes the popup on this page's view stack directly, without going through base.
                await _viewStack.DismissPopup();
            }
            else
            {
                await _assistantContainerPage.ClosePopup();
            }
        }

        /// <summary>
        /// Cancels the assistant, stops communication and releases its resources, in that order.
        /// The top page is then popped whether or not an assistant view exists.
        /// </summary>
        public override void CloseAssistant()
        {
            if (_assistantview != null)
            {
                _assistantview.Cancel();
                _deviceModel.CancelCommunication();
                _assistantview.PrepareToRelease();
            }
            // The pop is started but not awaited, so the container field is cleared right away.
            Ioc.Current.GetInstance<IMainNavigation>().RootNavigation.PopAsync(true);
            _assistantContainerPage = null;
        }
    }
}

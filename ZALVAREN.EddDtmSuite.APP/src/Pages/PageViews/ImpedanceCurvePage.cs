/*
 * Shows an impedance curve with refresh, unzoom and settings buttons above it, and a settings
 * panel in the same grid cell as the curve. The page stays disabled until ReadDataFromDevice has
 * read the view model's values and initialised the panel and the curve. StartCommunication then
 * registers a scheduler job for automatic refresh if the settings ask for it, and shows the stored
 * curve. Each job run or manual refresh uploads a curve through the view model, whose CurveUpdate
 * event feeds the curve view. The page counts as closed once the view model's IsCancelled is set,
 * and PrepareToRelease drops the curve view and unregisters the reader.
 */
using System.Threading;
using System.Threading.Tasks;
using CyraRen;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The impedance curve page: refresh, unzoom and settings buttons above the curve, with the
    /// settings panel in place of or over it, as <see cref="EchoCurvePage"/> shows the echo curve.
    /// </summary>
    public class ImpedanceCurvePage : ContentView, IPageView
    {
        private readonly ImpedanceCurvePageViewModel vm;
        private readonly IMessageBox messageBox;
        private readonly DeviceDataModel dm;
        private readonly ImpedanceCurveSettingsPanel optionsPanel;
        private ImpedanceCurveControlView curveView;
        /// <summary>
        /// True while the settings panel is shown; only ToggleSettings flips it, on the main
        /// thread.
        /// </summary>
        private bool toolsPanelIsExpanded;

        private bool IsClosed => vm.IsCancelled;

        public ImpedanceCurvePage(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            // Disabled until ReadDataFromDevice has initialised the panel and the curve, so the
            // buttons can't act on views that aren't set up yet.
            IsEnabled = false;
            messageBox = parametrizationViewController as IMessageBox;
            vm = model as ImpedanceCurvePageViewModel;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 0, 4);
            BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.ParametrizationPageBackgroundColor;
            dm = DeviceDataModel.DeviceModel;

            // The panel starts hidden; ToggleSettings shows it.
            optionsPanel = new ImpedanceCurveSettingsPanel(vm.SettingsVm) { IsVisible = false };
            curveView = new ImpedanceCurveControlView(dm) { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            var settingsButton = new Image { Source = DtmPicturesLib.GetImage("Misc.settings.png"), WidthRequest = 32 };
            settingsButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(ToggleSettings) });
            var unzoomButton = new Image { Source = DtmPicturesLib.GetImage("Misc.ZoomFit.png"), WidthRequest = 32 };
            // curveView is null after PrepareToRelease, and the tap then does nothing.
            unzoomButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => curveView?.vm.UnZoom()) });
            var refreshButton = new Image { Source = DtmPicturesLib.GetImage("Misc.refresh.png"), WidthRequest = 32, BindingContext = vm };
            // The refresh button is visible only while the view model's IsRefreshVisible is true.
            refreshButton.SetBinding(IsVisibleProperty, nameof(ImpedanceCurvePageViewModel.IsRefreshVisible));
            refreshButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Refresh) });

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        // The empty label takes the row's spare width, which pushes the settings
                        // button to the right edge.
                        Orientation = StackOrientation.Horizontal,
                        Padding = 3,
                        Spacing = 12,
                        Children = { refreshButton, unzoomButton, new Label { Text = "  ", HorizontalOptions = LayoutOptions.FillAndExpand }, settingsButton },
                    },
                    new Grid
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { curveView, optionsPanel }
                    },
                },
            };

            // Curves arriving after the page was closed are dropped; without automatic refresh
            // the reader is unregistered after each single update.
            vm.CurveUpdate += rq =>
            {
                if (IsClosed || curveView == null)
                    return;
                curveView.vm.CurveUpdate(rq);
                if (!vm.SettingsVm.IsAutomaticImpedanceCurveRefreshActive)
                    dm.Scheduler.UnRegisterDynValReader(true);
            };
            // Switching automatic refresh on registers the job at once. Switching it off
            // unregisters with false, whereas the one-shot path after a single curve passes true.
            vm.SettingsVm.IsAutomaticImpedanceCurveRefreshActiveChanged += active =>
            {
                if (active)
                    RegisterAutoRefresh();
                else
                    dm.Scheduler.UnRegisterDynValReader(false);
            };
        }

        public void Initialize()
        {
            vm.InfoMessage = (t, m) => messageBox?.InfoMessage(t, m);
        }

        /// <summary>
        /// Reads the page's values with the scheduler paused, then sets up the views unless the
        /// page was closed meanwhile.
        /// </summary>
        public async Task ReadDataFromDevice()
        {
            dm.Scheduler.Pause();
            await Task.Run(() => vm.ReadDataFromDevice());
            dm.Scheduler.Resume();
            // Resume runs before this check, so the scheduler keeps running even if the page was
            // closed during the read.
            if (!IsClosed)
            {
                optionsPanel.Init();
                curveView.Init(vm.SettingsVm);
                IsEnabled = true;
            }
        }

        public void StartCommunication()
        {
            if (!IsClosed)
            {
                if (vm.SettingsVm.IsAutomaticImpedanceCurveRefreshActive)
                    RegisterAutoRefresh();
                vm.ShowStoredCurve();
            }
        }

        /// <summary>One upload; skipped while one runs. Returns whether the job is to run again.</summary>
        public bool OnAutoRefresh(CancellationTokenSource cancel)
        {
            if (vm.CurveUploadIsRunning)
                return false;
            vm.Refresh();
            vm.StoreSettings();
            // The job runs again only while the page is open and the device stays connected; after
            // a disconnect this returns false.
            return !IsClosed && DeviceDataModel.DeviceModel.IsConnected;
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void Refresh()
        {
            // A manual refresh runs the same upload on a worker thread with a new token source.
            // Its return value is ignored, so nothing is scheduled.
            Task.Run(() => OnAutoRefresh(new CancellationTokenSource()));
        }

        public void OnCancel()
        {
        }

        public void OnResume()
        {
            // On resume, the job is registered again if automatic refresh is on; nothing else is
            // restarted.
            if (vm.SettingsVm.IsAutomaticImpedanceCurveRefreshActive)
                RegisterAutoRefresh();
        }

        public void PrepareToRelease()
        {
            // With curveView null, late CurveUpdate events and unzoom taps return without touching
            // the released view.
            curveView = null;
            Content = null;
            dm.Scheduler.UnRegisterDynValReader(true);
        }

        private void RegisterAutoRefresh()
        {
            // Each run calls OnAutoRefresh, which doesn't use the token source it is passed.
            dm.Scheduler.RegisterDynValReader(new CommunicationJob { ExecuteJob = c => OnAutoRefresh(c), Id = "ImpedanceCurve" });
        }

        /// <summary>
        /// Shows or hides the settings panel; on a phone it lies over the curve, elsewhere the two
        /// take turns.
        /// </summary>
        private void ToggleSettings()
        {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                toolsPanelIsExpanded = !toolsPanelIsExpanded;
                optionsPanel.IsVisible = toolsPanelIsExpanded;
                // The null check covers toggles made after PrepareToRelease.
                if (Device.Idiom != TargetIdiom.Phone && curveView != null)
                    curveView.IsVisible = !toolsPanelIsExpanded;
            });
        }
    }
}

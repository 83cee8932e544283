/*
 * A vertical navigation column stacks, in order: the given navigation bar, a thin progress bar, a
 * device status bar, a one-pixel separator and a scroll view around the navigation list. Progress
 * comes from the shared `DeviceDataModel.DeviceModel` only between `ShowProgress` and
 * `HideProgress`. The status bar data is read and written through its view model. Alerts and
 * scroll requests are queued onto the main thread.
 */
using System;

using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;

using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.NavigationVisualization;

using JalvaVio.App.View.Core;

using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class NavigationColumnView : StackLayout
    {
        private StatusBarViewModel _statusbarVm = null;
        private ScrollView _scrollView;
        private StatusBarView _statusBar;
        /// <summary>
        /// The progress bar binds to this view model, and the device model's progress callback
        /// updates it.
        /// </summary>
        private ProgressViewModel _progressInfo;

        public NavigationBarView NavigationBar { get; private set; }
        public NavigationViewBase NavigationListView { get; private set; }
        /// <summary>
        /// The status bar invokes this callback when it asks for its selection, so it can be
        /// assigned after construction.
        /// </summary>
        public Action ShowSatusbarMvSelection { get; set; }

		public NavigationColumnView(NavigationBarView navigationBar, NavigationViewBase navigationListView)
        {
            Padding = 0;
            Spacing = 0;
            BackgroundColor = AppConstants.LightGrayBackgroundColor;

            NavigationBar = navigationBar;
            NavigationBar.HeightRequest = AppConstants.NavigationBarHeight;
            NavigationBar.MinimumHeightRequest = AppConstants.NavigationBarHeight;
            Children.Add(NavigationBar);

            _progressInfo = new ProgressViewModel();
            CustomProgressBar progressBar = new CustomProgressBar
            {
                HeightRequest = 5,
                BackgroundColor = AppConstants.ProgressBackgroundColor,
                BarColor = AppConstants.ProgressForeColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BindingContext = _progressInfo
            };

            // The progress bar binds by property name to `_progressInfo`, so these strings must
            // match that view model's property names.
            progressBar.SetBinding(CustomProgressBar.ProgressProperty, "ProgressInformationProgressValue");
            progressBar.SetBinding(IsVisibleProperty, "ProgressInformationProgressIsVisible");

            // The lambdas read `ShowSatusbarMvSelection` at call time, so whatever value it has
            // when the status bar fires is used.
            _statusBar = new StatusBarView(DeviceDataModel.DeviceModel, (caption, message, ok) => { OnShowAlert(caption, message, ok); }, () => { ShowSatusbarMvSelection?.Invoke(); });
            _statusbarVm = _statusBar.ViewModel;

            Children.Add(progressBar);
            Children.Add(_statusBar);

            Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = ZalvarenColors.ParametrizationNavigationSeparatorColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            NavigationListView = navigationListView;
            // The list view gets this column as its host, for example so it can use the scroll
            // methods below.
            NavigationListView.Host = this;
            _scrollView = new ScrollView
            {
                Content = NavigationListView
            };
            // Scroll events are forwarded so the list view can react to the current scroll
            // position.
            _scrollView.Scrolled += NavigationListView.ScrolledEventHandler;
            Children.Add(_scrollView);

			VerticalOptions = LayoutOptions.FillAndExpand;
		}

        /// <summary>
        /// The scroll is queued on the main thread and not awaited, so this method returns before
        /// the scroll finishes.
        /// </summary>
        public void ScrollToAsync(double x, double y, bool animated)
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                await _scrollView.ScrollToAsync(x, y, animated);
            });
        }
        /// <summary>
        /// This overload scrolls so that `element` sits at `position` within the scroll view.
        /// </summary>
        public void ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                await _scrollView.ScrollToAsync(element, position, animated);
            });
        }

        public double GetStatusBarHeight()
        {
            return _statusBar.Height;
        }

        /// <summary>
        /// The alert is shown on the enclosing page found by `GetParentPage`. If no page is found,
        /// the alert is dropped.
        /// </summary>
        private void OnShowAlert(string caption, string message, string ok)
        {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                var parent = DeviceParametrizationPageBase.GetParentPage(this);
                parent?.DisplayAlert(caption, message, ok);
            });
        }

        /// <summary>
        /// This replaces any earlier progress callback on the shared device model. A null
        /// `ShowProgress` counts as visible, and a percent of 50 sets the bar to 0.5.
        /// </summary>
        internal void ShowProgress()
        {
            DeviceDataModel.DeviceModel.ProgressCallback = (p) =>
            {
                _progressInfo.ProgressInformationProgressIsVisible = p.ShowProgress ?? true;
                _progressInfo.ProgressInformationProgressValue = p.Percent / 100.0;
            };
        }

        /// <summary>
        /// This hides the bar first, then detaches the callback so later progress reports no longer
        /// reach this view.
        /// </summary>
        internal void HideProgress()
        {
            _progressInfo.ProgressInformationProgressIsVisible = false;
            DeviceDataModel.DeviceModel.ProgressCallback = null;
        }

        /// <summary>
        /// When the status bar has no view model, the update is ignored.
        /// </summary>
        internal void UpdateStatusBar(string tag, MeasurementValue deviceValue, DeviceStatus deviceStatus)
        {
            if (_statusbarVm != null)
            {
                _statusbarVm.SetData(deviceValue, tag, deviceStatus);
            }
        }

        /// <summary>
        /// Every out value is null when no status bar view model exists.
        /// </summary>
        internal void GetStatusBar(out string tag, out MeasurementValue deviceValue, out DeviceStatus deviceStatus)
        {
            tag = null;
            deviceStatus = null;
            deviceValue = null;
            if (_statusbarVm != null)
            {
                tag = _statusbarVm.DeviceTag;
                deviceValue = _statusbarVm.DeviceValueInfo;
                deviceStatus = _statusbarVm.DeviceStatus;
            }
        }
    }
}

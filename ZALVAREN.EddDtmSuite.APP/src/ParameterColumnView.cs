using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// One page of a device's menu: a bar with the page name and the way back, the status bar,
    /// the view of the page's model (made by <see cref="UiElementFactory.CreatePageView"/>) and
    /// the menu items of the page's sub pages, which open below it.
    /// </summary>
    public abstract class ParameterColumnView : StackLayout
    {
        private readonly StackLayout _subNavigation = new StackLayout { Spacing = 0 };
        private NavigationItem _page;
        private ISplitViewController _parent;
        private IPageViewModel _model;
        private IPageView _pageView;
        private NavigationBarView _navigationBar;
        private StatusBarView _statusBar;

        protected ParameterColumnView()
        {
            Spacing = 0;
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        public double ScreenWidth { get; set; }

        /// <summary>Asks the hosting page to build its menu again.</summary>
        public Action TreeUpdateRequired { get; set; }

        /// <summary>
        /// Builds the page for a menu item; a sub page gets the text of the way back.
        /// </summary>
        public void Initialize(NavigationItem page, bool isLandscape, ISplitViewController parent, Action showStatusbarMvSelection,
            string backNavigationText = null, bool isSubPage = false, bool isTablet = false, bool isPhone = false)
        {
            _page = page;
            _parent = parent;
            var dm = DeviceDataModel.DeviceModel;

            _model = GenericPageViewModel.CreatePageViewModel(dm, page);
            _model.TreeUpdateRequired = () => TreeUpdateRequired?.Invoke();
            _model.InfoMessage = (title, message) => (parent as IMessageBox)?.InfoMessage(title, message);
            var pageView = UiElementFactory.CreatePageView(_model, parent);
            _pageView = pageView as IPageView;

            _navigationBar = new NavigationBarView(string.IsNullOrEmpty(_model.PageName) ? page.Label : _model.PageName, backNavigationText,
                () => ThreadHelper.BeginInvokeOnMainThread(() => _parent?.ClosePage()))
            {
                HeightRequest = AppConstants.NavigationBarHeight,
                IsBackNavEnabled = true,
            };
            _statusBar = new StatusBarView(dm, (caption, message, ok) => (parent as IMessageBox)?.InfoMessage(caption, message), showStatusbarMvSelection);

            Children.Add(_navigationBar);
            Children.Add(_statusBar);
            Children.Add(new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout { Spacing = 0, Children = { pageView, _subNavigation } },
            });

            _pageView?.Initialize();
            UpdateSubNavigation();
        }

        /// <summary>
        /// Reads the page's values from the device, then keeps its changing values up to date.
        /// </summary>
        public async void ReadDataFromDevice()
        {
            if (_pageView == null)
            {
                return;
            }

            await _pageView.ReadDataFromDevice();
            await Task.Run(() => _pageView.StartCommunication());
        }

        /// <summary>Pauses the page while another page or an assistant is shown above it.</summary>
        public void Cancel()
        {
            if (_model != null)
            {
                _model.IsCancelled = true;
            }
            _pageView?.OnCancel();
        }

        /// <summary>Starts the page again after the page above it was closed.</summary>
        public void Continue()
        {
            _model?.Continue();
            if (_model != null)
            {
                _model.IsCancelled = false;
            }
            _pageView?.OnResume();
        }

        public void OnResume()
        {
            _pageView?.OnResume();
        }

        public void PrepareToRelease()
        {
            _pageView?.PrepareToRelease();
        }

        public void OnConnectionStateChanged(bool isConnected)
        {
            _navigationBar?.SetConnectionState(isConnected);
            if (!isConnected)
            {
                _pageView?.OnCancel();
            }
        }

        public void UpdateStatusBar(string tag, MeasurementValue deviceValue, DeviceStatus deviceStatus)
        {
            _statusBar?.ViewModel.SetData(deviceValue, tag, deviceStatus);
        }

        /// <summary>
        /// Shows a menu item for each sub page of the page that the device shows.
        /// </summary>
        public void UpdateSubNavigation()
        {
            _subNavigation.Children.Clear();
            if (_page?.Node == null)
            {
                return;
            }

            var items = new List<NavigationItem>();
            NavigationViewModelBase.CreateNavNodes(DeviceDataModel.DeviceModel, _page.Node.Items, items, _page.BlockType, _page.BlockPhysType, _page.BlockIndex);
            foreach (var item in items)
            {
                var subPage = item;
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 12),
                    Children =
                    {
                        new Label { Text = subPage.Label, FontSize = AppConstants.ParameterNameFontSize, TextColor = ZalvarenColors.DefaultForegroundColor, HorizontalOptions = LayoutOptions.StartAndExpand },
                        new DisclosureIndicatorLabel(),
                    }
                };
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => _parent?.ShowSubPage(subPage, _model?.PageName)) });
                _subNavigation.Children.Add(row);
            }
        }
    }

    /// <summary>A menu page on a phone, where each page covers the menu.</summary>
    public class ParameterColumnViewPhone : ParameterColumnView
    {
    }

    /// <summary>A menu page on a tablet, shown beside the menu.</summary>
    public class ParameterColumnViewTablet : ParameterColumnView
    {
    }
}

/*
 * Builds a page with two selectable options, an input element, a scan-status row and a device
 * list, all bound to a SensorSelectionPageMetV2ViewModel. The constructor casts the supplied model
 * to that view model, hands it the split-view controller and creates every child view. The scan
 * row and the device list show only while the view model's IsHartInput is true, and tapping a list
 * row passes that device to the view model. The other page methods forward lifecycle calls
 * (cancel, resume, release, start, read) to the same view model.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.EddDtmSuite.APP.CustomRenderer;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    class SensorSelectionPageMetV2 : ContentView, IPageView
    {
        private SensorSelectionPageMetV2ViewModel vm;
        private IMessageBox _messageBox;

        /// <summary>
        /// The controller serves twice: as the IMessageBox used later by Initialize, and as the
        /// argument to vm.Initialize.
        /// </summary>
        public SensorSelectionPageMetV2(IPageViewModel model, ISplitViewController parametrizationViewController)
        {

            _messageBox = parametrizationViewController as IMessageBox;

            VerticalOptions = LayoutOptions.FillAndExpand; // necessary for correct display of list view
            BackgroundColor = ZalvarenColors.CellBackgroundColor;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 0, 4);

            vm = model as SensorSelectionPageMetV2ViewModel;
            vm.Initialize(parametrizationViewController);

            DeviceListItemImageConverter imageConverter = new DeviceListItemImageConverter();
            OptionGlyphConverter glyphConverter = new OptionGlyphConverter();
            DeviceBackgroundColorConverter deviceBackgroundColorConverter = new DeviceBackgroundColorConverter();

            // The label and spinner bind to the model, which is the same object as vm, so both
            // follow ScanIsRunning; the row around them also hides when IsHartInput is false.
            var m1 = new VLabel { BindingContext = model, TextColor = ZalvarenColors.TextGreyColor };
            m1.SetBinding(Label.TextProperty, "ScanInfoText");
            m1.SetBinding(Label.IsVisibleProperty, "ScanIsRunning");
            var m2 = new ActivityIndicator { BindingContext = model, WidthRequest = 32, HeightRequest = 32 };
            m2.SetBinding(ActivityIndicator.IsVisibleProperty, "ScanIsRunning");
            m2.SetBinding(ActivityIndicator.IsRunningProperty, "ScanIsRunning");
            var m = new StackLayout { BindingContext = vm, Orientation = StackOrientation.Horizontal, Children = { m1, m2 } }; //ScanText

            m.SetBinding(IsVisibleProperty, "IsHartInput");

            View iv = new UiElementFactory().CreateElement(vm.CurrentInputSelection);
            iv.Margin = new Thickness(32, 0, 0, 0);

            VvoListView ls = new VvoListView
            {
                BindingContext = vm,
                BackgroundColor = ZalvarenColors.CellBackgroundColor,
                RowHeight = vm.DeviceListItemHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ls.SetBinding(ListView.ItemsSourceProperty, "DeviceList");
            ls.SetBinding(IsVisibleProperty, "IsHartInput");
            ls.SetBinding(HeightRequestProperty, "DeviceListHeight");
            // An item that is not a VvoDevice reaches OnDeviceSelected as null, because of the
            // "as" cast.
            ls.ItemTapped += (_, e) => { vm.OnDeviceSelected(e.Item as VvoDevice); };

            ls.IsPullToRefreshEnabled = false;
            ls.SelectionMode = ListViewSelectionMode.None;

            ls.ItemTemplate = new DataTemplate(() => UiElementFactory.CreateDeviceListItemTemplate(
                    vm.AddressLabel, false, true, imageConverter, null, null, deviceBackgroundColorConverter));

            // Options must hold at least two entries. The input element sits under the first
            // option, and the scan row and device list sit under the second.
            var stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Children ={
                OptionViewFactory.CreateOption(vm.Options.Options[0], glyphConverter),
                iv,
                OptionViewFactory.CreateOption(vm.Options.Options[1], glyphConverter),
                m,
                ls
            } };



            Content = stack;
        }

        public void Initialize()
        {
            // This relies on _messageBox having been set in the constructor, so it runs only after
            // construction.
            vm.InfoMessage = (t, m) => _messageBox.InfoMessage(t, m);
        }

        public void OnCancel()
        {
            vm.Cancel();
        }

        public void OnResume()
        {
            if (vm != null)
                vm.OnResume();
        }

        /// <summary>
        /// Releasing does the same as OnCancel: it cancels the view model.
        /// </summary>
        public void PrepareToRelease()
        {
            vm.Cancel();
        }

        public async Task ReadDataFromDevice()
        {
            // Task.Run runs the view model's read on a pool thread, so the caller's thread stays
            // free while it awaits.
            await Task.Run(() => vm.ReadDataFromDevice());
        }

        public void Refresh()
        {

        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {

        }

        public void StartCommunication()
        {
            vm.StartCommunication();
        }
    }
}

/*
 * Shows a device-details view model's page elements as a vertical stack of views built by
 * UiElementFactory. The constructor hands the view model a callback that clears the stack and
 * builds one view per PageItems entry, so the view model decides when the rows appear. Reads,
 * refresh, cancel and resume are passed straight to the view model, and the other page calls do
 * nothing.
 */
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Shows the details of the device, one row per element of <see cref="DeviceDetailsViewModel"/>.
    /// </summary>
    public class DeviceDetailsPage : ContentView, IPageView
    {
        private readonly DeviceDetailsViewModel _viewModel;
        /// <summary>
        /// Holds the element views; zero spacing packs the rows with no gap between them.
        /// </summary>
        private readonly StackLayout _container = new StackLayout { Spacing = 0 };

        public DeviceDetailsPage(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            _viewModel = model as DeviceDetailsViewModel;
            _viewModel.Initialize(parametrizationViewController);
            BindingContext = _viewModel;
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 0, 0, 4);
            Content = _container;

            var factory = new UiElementFactory();
            _viewModel.CreateViewForUiElemets = () =>
            {
                // Clearing first keeps a repeated call from appending a second set of rows.
                _container.Children.Clear();
                foreach (var element in _viewModel.PageItems)
                {
                    _container.Children.Add(factory.CreateElement(element));
                }
            };
        }

        public void Initialize()
        {
        }

        public Task ReadDataFromDevice()
        {
            _viewModel.ReadDataFromDevice();
            // The read runs synchronously on the calling thread, so the returned task is already
            // complete.
            return Task.CompletedTask;
        }

        public void StartCommunication()
        {
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void Refresh()
        {
            _viewModel.ReadDataFromDevice();
        }

        public void OnCancel()
        {
            _viewModel.IsCancelled = true;
        }

        public void OnResume()
        {
            _viewModel.OnResume();
        }

        public void PrepareToRelease()
        {
        }
    }
}

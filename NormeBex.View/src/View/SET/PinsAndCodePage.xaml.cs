/*
 * Code-behind for a Xamarin.Forms page that resolves its view model from the IoC container, binds
 * to it, and forwards two button clicks to it; a single tap on a grid opens a key sync list page.
 */
using System;
using NormeBex.View.View.SET.KEY;
using NormeBex.View.ViewModel.SET;
using Zalvaren.App.Core.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinsAndCodePage : ContentPage
    {
        private readonly PinsAndCodeViewModel _viewModel;

        public PinsAndCodePage()
        {
            InitializeComponent();

            // The one resolved instance serves both as the binding context and as the target of
            // the click handlers.
            _viewModel = Ioc.Current.GetInstance<PinsAndCodeViewModel>();
            BindingContext = _viewModel;

            var viewTapGestureRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() =>
                {
                    Navigation.PushAsync(new KeySyncListPage());
                })
            };
            // The grid is created by InitializeComponent, so this has to come after that call.
            ShowKeySyncItemGrid.GestureRecognizers.Add(viewTapGestureRecognizer);
        }

        private void StartKeySync_OnClicked(object sender, EventArgs e)
        {
            _viewModel.StartKeySync();
        }

        private void DeleteKeyStorageButtonPressed(object sender, EventArgs e)
        {
            _viewModel.DeleteKeyStorage();
        }
    }
}

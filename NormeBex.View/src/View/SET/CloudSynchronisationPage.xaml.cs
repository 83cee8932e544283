/*
 * Shows a cloud synchronisation page bound to a container-resolved view model, and opens the key
 * sync list when its grid is tapped.
 */
#region Using Directives

using Zalvaren.App.Core.Ioc;
using NormeBex.View.View.SET.KEY;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace NormeBex.View.View.SET
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloudSynchronisationPage : ContentPage
    {
        readonly CloudSynchronisationViewModel _viewModel;

        public CloudSynchronisationPage()
        {
            InitializeComponent();

            // The container must already hold a CloudSynchronisationViewModel registration when
            // this page is built.
            _viewModel = Ioc.Current.GetInstance<CloudSynchronisationViewModel>();

            BindingContext = _viewModel;

            // Each single tap pushes a fresh KeySyncListPage onto this page's navigation stack.
            var tapGestureRecognizer = new TapGestureRecognizer
                                       {
                                           NumberOfTapsRequired = 1,
                                           Command = new Command(() => this.Navigation.PushAsync(new KeySyncListPage()))
                                       };

			ShowKeySyncItemGrid.GestureRecognizers.Add(tapGestureRecognizer);
		}
    }
}

/*
 * Shows account details in a list. The page gets its view model from the Ioc container, binds to
 * it, and builds a list view over the view model's MenuItems, which it places in RlContainer. Each
 * time the page appears, it starts the view model's data load.
 */
using NormeBex.View.ViewModel.SET;
using Zalvaren.App.Core.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsAccountView : ContentPage
    {
        private readonly AccountDetailsViewModel _viewModel;

        public DetailsAccountView()
        {
            InitializeComponent();

            _viewModel = Ioc.Current.GetInstance<AccountDetailsViewModel>();

            BindingContext = _viewModel;

            var lv = new Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.BaseListView<AccountDetailListItem, Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.NoCustomDataTemplate>(null, null)
                {
                    HasUnevenRows = true,
                    BackgroundColor = Zalvaren.App.View.Core.Styles.ZalvarenColors.DefaultBackgroundColor,
                    ItemsSource = _viewModel.MenuItems
                };

            RlContainer.Content = lv;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The returned task is not awaited, so OnAppearing returns while the account data is
            // still loading.
            _viewModel.AccountDetailsDataAsync().ConfigureAwait(false);

        }
    }
}

/*
 * Code-behind for an account settings page. It resolves its view model and an account store
 * manager from the IoC container, binds the view model, and opens the login page, the account
 * details page or a data protection notes PDF. Sign-in pushes a login page and subscribes to
 * AccountChanged, so the page pops that login page once the account changes. The handler then
 * unsubscribes itself.
 */
using System;
using Zalvaren.App.Core.Helper.Interfaces;
using Zalvaren.App.Core.Ioc;
using JalvaVio.App.View.Core;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountView
    {
        private readonly IAccountStoreManager _accountStoreManager;
        private readonly AccountViewModel _viewModel;

        public AccountView()
        {
            InitializeComponent();

            this._viewModel = Ioc.Current.GetInstance<AccountViewModel>();

            BindingContext = this._viewModel;

            _accountStoreManager = Ioc.Current.GetInstance<IAccountStoreManager>();

            // Tapping the details grid opens the same page as the account details button.
            AccountDetailsGrid.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    await Navigation.PushAsync(new DetailsAccountView());
                })
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.DialogService.Initialize(this);
        }

        private void SignInButton_OnClicked(object sender, EventArgs e)
        {
            var loginView = new LoginView();
            Navigation.PushAsync(loginView);

            // Removing before adding keeps at most one subscription when sign-in is tapped
            // repeatedly; removing an unsubscribed delegate does nothing.
            _accountStoreManager.AccountChanged -= OnAccountChanged;
            _accountStoreManager.AccountChanged += OnAccountChanged;
        }

        private void OnAccountChanged()
        {
            // The pop is posted to the main thread because the event's thread is not fixed here.
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync();
            });

            // One-shot handler: later account changes no longer pop pages.
            _accountStoreManager.AccountChanged -= OnAccountChanged;
        }

        private void SignOutButton_OnClicked(object sender, EventArgs e)
        {
            _viewModel.SignOut();
        }

        private void AccountDetailsButton_OnClicked(object sender, EventArgs e)
        {
            var detailsAccountView = new DetailsAccountView();
            Navigation.PushAsync(detailsAccountView);
        }

        private async void DataProtectionNotesButton_OnClicked(object sender, EventArgs e)
        {
            var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();

            var filePath = await appConfiguration.GetDataProtectionNotesFileUriAsync();

            var localizer = Ioc.Current.GetInstance<Zalvaren.App.Core.Localization.ILocalizationManager>();

            // The same resource key supplies both text arguments; the callback deletes the file at
            // filePath.
            await Ioc.Current.GetInstance<Zalvaren.App.View.Core.Helpers.IFileManager>().OpenPdfFileAsync(filePath, localizer.GetRessource("authorA_sId_220712_140135"), localizer.GetRessource("authorA_sId_220712_140135"), () =>
            {
                System.IO.File.Delete(filePath);
            });
        }
    }
}

/*
 * Login page that gets its view model from the IoC container, passes the typed email and password
 * to it for validation, and opens reset-password or registration pages; a finished registration
 * fills in the credentials and returns here.
 */
using System;
using NormeBex.View.ViewModel.SET;
using Zalvaren.App.Core.Ioc;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
    public partial class LoginView : ContentPage
    {
        private readonly ValidateAccountViewModel _viewmodel;

        public LoginView()
        {
            InitializeComponent();
            _viewmodel = Ioc.Current.GetInstance<ValidateAccountViewModel>();
            BindingContext = _viewmodel;
            // Gives the shared dialog service this page as its host.
            _viewmodel.DialogService.Initialize(this);
        }

        void ResetPasswordButton_OnClicked(object sender, EventArgs e)
        {
            // Passes whatever is currently typed in the email field.
            Navigation.PushAsync(new ResetPasswordView(EntryEmail.Text));
        }

        void RegisterButton_OnClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new RegisterAccountView(dto =>
            {
                // Entry updates and navigation run on the main thread, whichever thread invokes
                // the callback.
                Device.BeginInvokeOnMainThread(() =>
                {
                    EntryEmail.Text = dto.Email;
                    EntryPassword.Text = dto.Password;
                    Navigation.PopAsync();
                });
            }));
        }

        void LoginButton_OnClicked(object sender, EventArgs e)
        {
            // Starts validation without awaiting, so the handler returns at once.
            _viewmodel.ValidateAccountAsync(EntryEmail.Text, EntryPassword.Text).ConfigureAwait(false);
        }
    }
}

/*
 * Code-behind for a password reset page: it pre-fills the resolved view model's Email, binds it,
 * and on click starts the request without awaiting, popping the page only on success.
 */
using System;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
	public partial class ResetPasswordView
	{
		private readonly ResetPasswordViewModel _viewModel;

		public ResetPasswordView(string email)
		{
			InitializeComponent();

			_viewModel = Ioc.Current.GetInstance<ResetPasswordViewModel>();
			_viewModel.Email = email;

			BindingContext = _viewModel;
		}

		private void RequestResetPasswordButton_OnClicked(object sender, EventArgs e)
		{
			_viewModel
				.ForgotPasswordAsync(success =>
				{
				    if (!success)
					   return;

				    Navigation.PopAsync();
				})
				.ConfigureAwait(false);
		}
	}
}

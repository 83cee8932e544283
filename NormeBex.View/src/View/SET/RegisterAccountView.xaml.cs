/*
 * Code-behind for an account registration page. The constructor resolves the view model from the
 * container, registers UpdatePickerItems as its callback for when common data finishes loading,
 * and binds it to the page. Each appearance starts that load. The callback either pops the page or
 * fills four pickers from the view model's lists. The register button stops early with an error
 * when the state is required but blank; otherwise it starts registration and passes the entered
 * email and password to the caller's delegate on success.
 */
using System;
using Tools.Service.Contract.Common;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET
{
	public partial class RegisterAccountView
	{
		/// <summary>
		/// Supplied by the caller and invoked only from the registration success callback, with the
		/// email and password entered on this page.
		/// </summary>
		private readonly Action<EmailAndPasswordDto> _onSuccess;
		private readonly RegisterAccountViewModel _viewModel;

		/// <summary>
		/// Creates the registration page.
		/// </summary>
		/// <param name="onSuccess">called after successful registration</param>
		public RegisterAccountView(Action<EmailAndPasswordDto> onSuccess)
		{
			_onSuccess = onSuccess;

			InitializeComponent();

			// The callback is registered here, before OnAppearing starts the load, so it is in
			// place when the data arrives.
			_viewModel = Ioc.Current
				.GetInstance<RegisterAccountViewModel>()
				.OnRegisterAccountCommonDataLoaded(UpdatePickerItems);

			BindingContext = _viewModel;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The task is not awaited, so OnAppearing returns at once and results arrive later
			// through UpdatePickerItems; the load runs again on every appearance.
			_viewModel
				.RegisterAccountCommonDataAsync()
				.ConfigureAwait(false);
		}

		private void UpdatePickerItems(bool success)
		{
		    // On a failed load the page removes itself from the navigation stack instead of
		    // showing empty pickers.
		    if (!success)
		    {
			    Navigation.PopAsync();
		        return;
		    }
		    
			if (_viewModel == null)
				return;

			// Clearing first makes a repeated load replace the entries rather than append
			// duplicates.
			CountryPicker.Items.Clear();
			foreach (var countryInfo in _viewModel.AllCountries)
			{
				CountryPicker.Items.Add(countryInfo.CountryDescription);
			}

			LanguagePicker.Items.Clear();
			foreach (var language in _viewModel.AllLanguages)
			{
				LanguagePicker.Items.Add(language.Description);
			}

			SalutationPicker.Items.Clear();
			foreach (var salutation in _viewModel.AllSalutations)
			{
				SalutationPicker.Items.Add(salutation.Description);
			}

			TimeZoneInfoPicker.Items.Clear();
			foreach (var timeZoneInfoDto in _viewModel?.AllTimeZoneInfos)
			{
				TimeZoneInfoPicker.Items.Add(timeZoneInfoDto.DisplayName);
			}
		}

		private void RegisterButton_OnClicked(object sender, System.EventArgs e)
		{
		    if (_viewModel.IsMandatorUnitedStates && string.IsNullOrWhiteSpace(_viewModel.State))
		    {
		        var stateEntryText = TitleEntryMinMaxValidGridState.EntryText;
		        // Setting a different text and then the original makes the entry raise two text
		        // changes, so its validation reruns while the visible text ends unchanged.
		        TitleEntryMinMaxValidGridState.EntryControl.Text = stateEntryText + " ";
		        TitleEntryMinMaxValidGridState.EntryControl.Text = stateEntryText;//->deforce errormessage because of IsValid changed-> feed stays
		        Ioc.Current.GetInstance<IDialogService>().ShowError(
		            Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("KopfL_sId_180814_142311"),
		            Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("KopfL_sId_180814_142346"),
		            Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("5"));
		        return;
		    }

            // Not awaited; the success callback reads Email and Password from the view model when
            // registration completes.
            _viewModel
		        .RegisterAccountAsync(() =>
                {
                    _onSuccess(new EmailAndPasswordDto()
                    {
                        Email = _viewModel.Email,
                        Password = _viewModel.Password
                    });
                })
                .ConfigureAwait(false);
        }
	}

	public class EmailAndPasswordDto
	{
		public string Email { get; set; }

		public string Password { get; set; }
	}
}

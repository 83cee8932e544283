/*
 * Shows a contact page whose list is bound to the view model's MenuItems. Tapping an entry runs
 * the dial, mail or website action that matches the entry's type, then clears the selection. Every
 * time the page appears, contact data is reloaded on a background thread.
 */
using Zalvaren.App.Core.Extensions;
using NormeBex.View.ViewModel.MENU;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.View.Core.ZalvarenControls;
using Zalvaren.App.View.Core.Styles;
using NormeBex.Contracts.MENU.Models;
using NormeBex.Contracts.MENU.Enums;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;

namespace NormeBex.View.View.MENU
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateLabelerContactPage : ContentPage
	{
        /// <summary>
        /// Created in the constructor; the tap handler refers back to this field to reset the
        /// selection after each action.
        /// </summary>
        private readonly BaseListView<ContactItem, ContactItemType> _contactListView;
        private readonly PrivateLabelerContactViewModel _viewModel;

        public PrivateLabelerContactPage()
		{
			InitializeComponent();
            _viewModel = Ioc.Current.GetInstance<PrivateLabelerContactViewModel>();
            BindingContext = _viewModel;


            _contactListView = new BaseListView<ContactItem, ContactItemType>(null, async (selectedItem) =>
            {
                // Any item type other than the three handled here runs no action, but the
                // selection is still reset below.
                switch (selectedItem.CustomListItemKey)
                {
                    case ContactItemType.Phone:
                        _viewModel.Dial();
                        break;
                    case ContactItemType.Mail:
                        await _viewModel.SendMail();
                        break;
                    case ContactItemType.Website:
                        await _viewModel.OpenWebSite();
                        break;
                }

                // This runs only after the awaited mail or website action has finished, so the row
                // stays selected while that action is running.
                _contactListView.SelectedItem = null;
            })
            {
                HasUnevenRows = true,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                ItemsSource = _viewModel.MenuItems
            };

            RlContainer.Content = _contactListView;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Task.Run lets OnAppearing return at once instead of waiting for the load, and the
            // reload repeats on each appearance.
            Task.Run(() => _viewModel.LoadContactData());
        }
	}
}

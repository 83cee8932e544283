/*
 * Lists key sync items using a view model taken from the IoC container. Tapping a row opens a
 * detail page for the key item wrapped in that row. A context-menu action deletes the row's key
 * item through the same view model.
 */
using Zalvaren.App.View.Core.ZalvarenControls;
using NormeBex.Contracts.SET.Models;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NormeBex.View.View.SET.KEY
{
    public partial class KeySyncListPage : ContentPage
    {
        private readonly KeySyncListViewModel _viewModel;
        public KeySyncListPage()
        {
            InitializeComponent();
            _viewModel = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<KeySyncListViewModel>();
            BindingContext = _viewModel;

            // Only rows whose item is a KeySyncSerialNumberContainer open a detail page, and the
            // page receives the inner KeyItem rather than the container.
            LvKeyItems.ItemSelected += (sender, args) 
                =>  {
                        if (args.SelectedItem is KeySyncSerialNumberContainer keyItem)
                        {
                            Navigation.PushAsync(new KeySyncDetailPage(keyItem.KeyItem));
                        }
                    // Clearing the selection lets the same row be tapped again; the clearing
                    // itself raises ItemSelected with a null item, which the type check above
                    // ignores.
                    LvKeyItems.SelectedItem = null; 
                    };
        }

        public void OnDelete(object sender, System.EventArgs e)
        {
            var mi = ((MenuItem)sender);
            // The menu item's CommandParameter must be the row's container; any other value leaves
            // the list unchanged.
            if (mi.CommandParameter is KeySyncSerialNumberContainer keyItem)
            {
                _viewModel.DeleteKeyItem(keyItem.KeyItem);
            }
        }
    }
}

/*
 * Shows the sub-entries of one key item and lets the user open them or mark them as deleted. The
 * constructor passes the selected key item to a view model taken from the Ioc container and binds
 * the page to it. Selecting a KeySyncSubDetailContainer row pushes a SubKeySyncDetailPage, titled
 * according to the row's sub-item type. Each cell's context menu is rebuilt when its binding
 * context changes. For entries not yet deleted, the menu offers a delete action that calls the
 * view model's Mark…AsDeleted method for that type; for entries already deleted, it shows a plain
 * label instead.
 */
using System;
using Tools.Service.Contract.KeySync.Dtos;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using NormeBex.Contracts.SET.Models;
using NormeBex.View.ViewModel.SET;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = Xamarin.Forms.MenuItem;

namespace NormeBex.View.View.SET
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KeySyncDetailPage : ContentPage
    {
        private readonly KeySyncDetailViewModel _viewModel;
        private readonly ILocalizationManager _localizer;

        public KeySyncDetailPage(KeyItemDto selectedItem)
        {
            InitializeComponent();

            _viewModel = Ioc.Current.GetInstance<KeySyncDetailViewModel>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();

            // SetKeyItemDto runs before BindingContext is assigned, so the first binding pass
            // reads a view model that already holds the selected item.
            _viewModel.SetKeyItemDto(selectedItem);

            BindingContext = _viewModel;

            // Rows that are not a KeySyncSubDetailContainer open nothing, but the selection is
            // still cleared at the end.
            LvKeyItemDetails.ItemSelected += (sender, args) =>
            {
                if (args.SelectedItem is KeySyncSubDetailContainer subDetailItemsToShow)
                {
                    string title;

                    switch (subDetailItemsToShow.KeySyncSubItemTypeEnum)
                    {
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.Tcp:
                            title = _localizer.GetUntranslatedRessource("TCP IP INFO");
                            break;
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.Bluetooth:
                            title = _localizer.GetUntranslatedRessource("BLUETOOTH INFO");
                            break;
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.DefaultUserInfo:
                            title = _localizer.GetUntranslatedRessource("DEFAULT USER INFO");
                            break;
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.UserInfo:
                            title = _localizer.GetUntranslatedRessource("USER INFO");
                            break;
                        default:
                            // A sub-item type outside the four handled cases throws inside the
                            // event handler instead of opening a page.
                            throw new ArgumentOutOfRangeException();
                    }

                    Navigation.PushAsync(new SubKeySyncDetailPage(title, subDetailItemsToShow.SubDetailItemsToShow));
                }

                // Clearing the selection lets the same row be tapped again. Setting it to null
                // raises ItemSelected with a null item, which the type check above ignores.
                LvKeyItemDetails.SelectedItem = null;
            };
        }

        private void OnDelete(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            if (mi.CommandParameter is KeySyncSubDetailContainer item)
            {

            }
        }

        /// <summary>
        /// The cast below requires sender to be the ViewCell whose context menu is being rebuilt.
        /// </summary>
        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();
            if (BindingContext == null)
            {
                return;
            }

            var cell = (ViewCell)sender;
            var item = cell.BindingContext as KeySyncSubDetailContainer;

            // Clearing first matters when a cell is rebound to another item; otherwise it would
            // keep the previous item's actions alongside the new ones.
            cell.ContextActions.Clear();
            if (item == null)
            {
                return;
            }

            if (!item.Deleted)
            {
                cell.ContextActions.Add(new MenuItem { Text = _localizer.GetUntranslatedRessource("Löschen"), IsDestructive = true, Command = new Command(() =>
                {
                    switch (item.KeySyncSubItemTypeEnum)
                    {
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.Tcp:
                            _viewModel.MarkTcpIpInfoAsDeleted();
                            break;
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.Bluetooth:
                            _viewModel.MarkBluetoothInfoAsDeleted();
                            break;
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.DefaultUserInfo:
                            _viewModel.MarkDefaultUserInfoAsDeleted();
                            break;
                        case Contracts.SET.Enums.KeySyncSubItemTypeEnum.UserInfo:
                            // Only user info entries pass an Index, so the view model can tell
                            // which of them to mark. The other three Mark methods take no argument
                            // and act by type alone.
                            _viewModel.MarkUserInfoAsDeleted(item.Index);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    
                }) });
            }
            else
            {
                // This menu item has no Command, so choosing it does nothing beyond showing the
                // already-deleted text.
                cell.ContextActions.Add(
                    new MenuItem { Text = _localizer.GetUntranslatedRessource("Bereits gelöscht")});
            }
        }
    }
}

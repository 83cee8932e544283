using System;
using Zalvaren.App.Core.ViewModelBase;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    /// <summary>
    /// ListView with a strict list of known common BaseListItems and a custom BaseListItems
    /// </summary>
    /// <typeparam name="TCustomListItem">Define your custom list item</typeparam>
    /// <typeparam name="TCustomDataTemplateKey">Define the custom list item key</typeparam>
    public class BaseListView<TCustomListItem, TCustomDataTemplateKey> : ZalvarenListView
        where TCustomListItem : BaseListItem, ICustomBaseListItem<TCustomDataTemplateKey>
    {
        /// <summary>
        /// Cells are chosen by each item's DataTemplateType. onSelectCustomTemplate is needed only
        /// if some item uses DataTemplateType.Custom.
        /// </summary>
        public BaseListView(
            Func<TCustomListItem, DataTemplate> onSelectCustomTemplate = null,
            Action<TCustomListItem> itemSelected = null)
        {
            ItemTemplate = new BaseListViewTemplateSelector<TCustomListItem, TCustomDataTemplateKey>(onSelectCustomTemplate);

            if (itemSelected != null)
            {
                // Forwards only selections of TCustomListItem items. Selecting any other
                // BaseListItem is ignored here.
                ItemSelected += (sender, args) =>
                {
                    if (args.SelectedItem is TCustomListItem listItem)
                    {
                        itemSelected(listItem);
                    }
                };
            }
        }
    }
}

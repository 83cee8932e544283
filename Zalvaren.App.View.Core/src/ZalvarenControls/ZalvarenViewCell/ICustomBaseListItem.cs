/*
 * Lets a list item name the custom template key it uses.
 */
namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public interface ICustomBaseListItem<TCustomDataTemplateKey>
    {
        TCustomDataTemplateKey CustomListItemKey { get; set; }
    }
}

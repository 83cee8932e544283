/*
 * Holds only the title text of a section row, set through BaseListItem's SetProperty.
 */
namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates
{
    /// <summary>
    /// Row shown by SectionTitleCell.
    /// </summary>
    public class SectionListItem : BaseListItem
    {
        private string _title;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
    }
}

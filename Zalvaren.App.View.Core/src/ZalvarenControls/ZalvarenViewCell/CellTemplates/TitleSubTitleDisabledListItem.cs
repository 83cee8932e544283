/*
 * Holds the two texts, title and subtitle, of a row that cannot be selected; each setter passes
 * its backing field by reference to BaseListItem's SetProperty.
 */
namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates
{
    /// <summary>
    /// Row shown by the TitleSubTitleDisabled cell.
    /// </summary>
    public class TitleSubTitleDisabledListItem : BaseListItem
    {
        private string _title;
        private string _subTitle;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }
    }
}

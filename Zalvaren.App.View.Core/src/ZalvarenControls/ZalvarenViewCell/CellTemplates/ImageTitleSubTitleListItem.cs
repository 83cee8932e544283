/*
 * Holds an image source, a title and a subtitle for a row, and every setter routes through
 * BaseListItem's SetProperty on its own backing field.
 */
namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates
{
    /// <summary>
    /// Row shown by ImageTitleSubTitleCell.
    /// </summary>
    public class ImageTitleSubTitleListItem : BaseListItem
    {
        /// <summary>
        /// The image source is kept as a plain string rather than as an ImageSource object.
        /// </summary>
        private string _iconSource;
        private string _title;
        private string _subTitle;

        public string IconSource
        {
            get => _iconSource;
            set => SetProperty(ref _iconSource, value);
        }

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

/*
 * Holds four strings for a row with an image, a title, a subtitle and an info title; the image is
 * given as a source string rather than an image object. Each setter passes its backing field by
 * reference to BaseListItem's SetProperty, so the four properties behave alike.
 */
namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates
{
    /// <summary>
    /// Row shown by ImageTitleSubTitleInfoTitleCell and Image_Title_PhoneNumber_InfoTitle_Cell.
    /// </summary>
    public class ImageTitleSubTitleInfoDescriptionListItem : BaseListItem
    {
        private string _iconSource;
        private string _title;
        private string _subTitle;
        private string _infoTitle;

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

        public string InfoTitle
        {
            get => _infoTitle;
            set => SetProperty(ref _infoTitle, value);
        }
    }
}

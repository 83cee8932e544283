/*
 * Holds one row of a contact list: title, subtitle, info title, icon source, glyph code and glyph
 * colour, each kept in a backing field and assigned through the base class's SetProperty. It also
 * carries a ContactItemType key exposed through ICustomBaseListItem.
 */
using Zalvaren.App.Core.Helper;
using NormeBex.Contracts.MENU.Enums;

namespace NormeBex.Contracts.MENU.Models
{
    public class ContactItem : Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.BaseListItem, Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.ICustomBaseListItem<ContactItemType>
    {
        private string _iconSource;
        private string _subTitle;
        private string _title;
        private string _infoTitle;
        private string _glyphCode;
        private Xamarin.Forms.Color _glyphColor;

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

        public string IconSource
        {
            get => _iconSource;
            set => SetProperty(ref _iconSource, value);
        }

        public string GlyphCode
        {
            get => _glyphCode;
            set => SetProperty(ref _glyphCode, value);
        }

        public Xamarin.Forms.Color GlyphColor
        {
            get => _glyphColor;
            set => SetProperty(ref _glyphColor, value);
        }

        /// <summary>
        /// ContactItemType gives several names one value, so a key set to Phone, Service or
        /// ServicePhone is the same key, and code switching on it cannot tell them apart.
        /// </summary>
        public ContactItemType CustomListItemKey { get; set; }
    }
}

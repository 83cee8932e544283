/*
 * A list row holding a title, a subtitle and a company colour kept as a string, each assigned
 * through SetProperty. Unlike ContactItem and MenuItem, it implements no custom key interface and
 * subscribes to no events.
 */
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;

namespace NormeBex.Contracts.MENU.Models
{

    public class ThemeItem : BaseListItem
    {
        private string _companyColor;
        private string _subTitle;
        private string _title;

     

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

        public string CompanyColor
        {
            get => _companyColor;
            set => SetProperty(ref _companyColor, value);
        }
    }
}

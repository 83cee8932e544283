/*
 * Holds one saved configuration as a list item. Its file name, id and creation date are plain
 * data, while Title, SubTitle and IconSource are set through the base class's SetProperty.
 */
using System;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;

namespace Zalvaren.App.Configurator.Contracts.Models
{
    public class ConfigurationInfoDto : BaseListItem, ICustomBaseListItem<NoCustomDataTemplate>
    {
        private string _iconSource;
        private string _subTitle;
        private string _title;

        /// <summary>
        /// These three auto-properties skip SetProperty, unlike the display properties below that
        /// use backing fields.
        /// </summary>
        public string FileName { get; set; }

        public string ElectronicalId { get; set; }

        public DateTime CreationDate { get; set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string SubTitle
        {
            get { return _subTitle; }
            set { SetProperty(ref _subTitle, value); }
        }

        public string IconSource
        {
            get { return _iconSource; }
            set { SetProperty(ref _iconSource, value); }
        }

        public NoCustomDataTemplate CustomListItemKey { get; set; }
    }
}

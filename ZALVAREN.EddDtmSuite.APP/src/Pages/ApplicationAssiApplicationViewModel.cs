using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The application assistant page: its first element is the application to pick, the other
    /// elements of the page are listed below it as label and value.
    /// </summary>
    public class ApplicationAssiApplicationViewModel : GenericPageViewModel
    {
        public ApplicationAssiApplicationViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
        }

        /// <summary>Reads the page's values and shows them, in the application element and the list below it.</summary>
        public new void ReadDataFromDevice(bool readInitialParameters = false)
        {
            base.ReadDataFromDevice(readInitialParameters);
            UpdateUiElements(true, true);
        }

        protected override void UpdateAdditionalUiElements() => SendPropertyChanged(nameof(AppInfoList));

        /// <summary>The application element, the first element of the page.</summary>
        public UiElement UieApp => PageItems.FirstOrDefault();

        public string AppInfoLabel => PageInfoText;

        public bool HasAppInfo => !string.IsNullOrEmpty(AppInfoLabel);

        public IEnumerable<GridListView.RowItem> AppInfoList => PageItems.Skip(1)
            .Select(e => new GridListView.RowItem(new[] { e.Label, (e as UiElementTextBox)?.CurrentValueWithUnit ?? string.Empty })).ToList();

        public string ConflictNoteText { get; set; }

        public bool IsConflictNoteVisible => !string.IsNullOrEmpty(ConflictNoteText);

        public string NoteText { get; set; }

        public bool IsNoteVisible => !string.IsNullOrEmpty(NoteText);
    }
}

using System.ComponentModel;
using System.Windows.Input;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// An entry of a selection list: the value written to the device and its text.
    /// </summary>
    public class UiSelectionListItem : INotifyPropertyChanged
    {
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Data { get; set; }

        public string Label { get; set; }

        /// <summary>Selects the entry in the selection popup.</summary>
        public ICommand TapCommand { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}

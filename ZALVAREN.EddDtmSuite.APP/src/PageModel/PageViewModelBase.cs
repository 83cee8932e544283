using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Base of the page models: change notification and the information text shown above a page.
    /// </summary>
    public class PageViewModelBase : INotifyPropertyChanged
    {
        private string _pageInfoText;

        public event PropertyChangedEventHandler PropertyChanged;

        public string PageInfoText
        {
            get => _pageInfoText;
            set
            {
                _pageInfoText = value;
                SendPropertyChanged();
            }
        }

        public void SendPropertyChanged([CallerMemberName] string property = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}

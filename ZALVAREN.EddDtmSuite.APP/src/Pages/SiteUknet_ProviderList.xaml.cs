/*
 * Holds one provider entry's display fields and selection flag; the setters raise no change
 * events, so callers must call SendPropertyChanged after assigning for bound views to refresh.
 */
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    internal class ProviderListItem : INotifyPropertyChanged
    {
        public string Label { get; set; }
        public long Id { get; set; }

        public string IdStr { get; set; }
        public string Signal { get; set; }
        public string Technology { get; set; }

        public bool IsSelected { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void SendPropertyChanged(string property)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}

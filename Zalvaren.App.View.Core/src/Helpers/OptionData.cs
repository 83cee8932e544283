/*
 * Holds the data behind one option row: its texts, enabled and selected state, id and select
 * command. The setters raise nothing, so code that changes a property must then call
 * SendPropertyChanged with that property's name for bound views to refresh.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Helpers
{
    public class OptionData : INotifyPropertyChanged
    {
        public string LabelText { get; set; }
        public string InfoText { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// OptionViewFactory.CreateOptions leaves hidden options out.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public string Id { get; set; }
        public Command SelectCommand { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void SendPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

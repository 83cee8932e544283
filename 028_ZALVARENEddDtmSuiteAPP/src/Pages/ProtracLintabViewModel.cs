using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The input of one point of a radiometric linearisation table, shown in the point add popup:
    /// a number with its unit, or a switch. OK hands the input to <see cref="PointEntered"/>.
    /// </summary>
    public class ProtracLintabViewModel : INotifyPropertyChanged
    {
        public ProtracLintabViewModel()
        {
            OkCommand = new Command(() => PointEntered?.Invoke(InputValue, InputSwitch));
            CancelCommand = new Command(() => PointEntered?.Invoke(null, InputSwitch));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string InputName { get; set; }
        public string InputValue { get; set; }
        public string InputUnit { get; set; }
        public string[] InputUnitList { get; set; }
        public bool InputSwitch { get; set; }
        public bool ShowSwitch { get; set; }
        public bool NumberInputIsVisible => !ShowSwitch;
        public string HelpText { get; set; }
        public string OkButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        public Action SetFocus { get; set; }

        /// <summary>Gets the entered value (null when cancelled) and the switch state.</summary>
        public Action<string, bool> PointEntered { get; set; }

        public void SendPropertyChanged(string property) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }
}

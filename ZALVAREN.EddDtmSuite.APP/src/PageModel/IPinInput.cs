using System.Windows.Input;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Binding context of a PIN popup: the PIN typed, its texts, and OK, which sends it.
    /// </summary>
    public interface IPinInput
    {
        string Pin { get; set; }

        bool IsPasswordInput { get; }

        ICommand OkCommand { get; }

        /// <summary>Called whenever the user changed the PIN.</summary>
        void TextChanged();
    }
}

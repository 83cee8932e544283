/*
 * Contract for a titled input field wrapping an InputView. It carries validity, required state and
 * a link to the next control.
 */
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public interface IZalvarenInputControl
    {
        InputView Control { get; }

        /// <summary>
        /// Write-only; the keyboard kind is passed as a string.
        /// </summary>
        string KeyBoardType { set; }

        string TitleText { get; set; }

        string PlaceholderText { get; set; }

        IZalvarenInputControl NextControl { get; set; }

        bool IsValid { get; }

        bool IsRequired { get; set; }
    }
}

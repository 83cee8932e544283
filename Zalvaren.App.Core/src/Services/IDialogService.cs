using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvaren.App.Core.Services
{
    /// <summary>
    /// Shows alerts over the page handed to Initialize. The callback runs after the user closes
    /// the alert.
    /// </summary>
    public interface IDialogService
    {
        void Initialize(Page page);

        Task ShowError(string message, string title, string buttonText = null, Action afterHideCallback = null);

        Task ShowMessage(string message, string title, string buttonText = null, Action afterHideCallback = null);

        /// <summary>
        /// Returns true, and hands true to the callback, when the user chooses the confirm button.
        /// </summary>
        Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback = null);
    }
}

/*
 * Shows alerts through DisplayAlert on a page chosen at each call: the page given to Initialize,
 * or else the application's main page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvaren.App.Core.Services
{
    /// <summary>
    /// IDialogService through the alerts of a Xamarin.Forms page; without Initialize it uses the
    /// application's main page.
    /// </summary>
    public class DialogService : IDialogService
    {
        private const string DefaultButtonText = "OK";
        /// <summary>
        /// Stays null until Initialize. Passing null later falls back to the main page again.
        /// </summary>
        private Page _page;

        public void Initialize(Page page)
        {
            _page = page;
        }

        public Task ShowError(string message, string title, string buttonText = null, Action afterHideCallback = null)
        {
            return ShowMessage(message, title, buttonText, afterHideCallback);
        }

        public async Task ShowMessage(string message, string title, string buttonText = null, Action afterHideCallback = null)
        {
            await CurrentPage.DisplayAlert(title, message, buttonText ?? DefaultButtonText);
            // Runs only after the awaited alert has closed. An exception from DisplayAlert skips
            // it.
            afterHideCallback?.Invoke();
        }

        public async Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback = null)
        {
            // True when the user picks the confirm button, false for the cancel button.
            var result = await CurrentPage.DisplayAlert(title, message, buttonConfirmText, buttonCancelText);
            afterHideCallback?.Invoke(result);
            return result;
        }

        /// <summary>
        /// Read on each call, so a main page replaced after startup is used when no page was
        /// initialized.
        /// </summary>
        private Page CurrentPage => _page ?? Application.Current.MainPage;
    }
}

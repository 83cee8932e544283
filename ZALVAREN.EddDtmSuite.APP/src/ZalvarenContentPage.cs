/*
 * Provides a Xamarin.Forms page base that implements mail, message-box, display-settings and
 * split-view interfaces. Mail and sleep-mode requests are forwarded to delegates that the host
 * sets on the page. Message boxes go through DisplayAlert on the main thread. Popups are built by
 * PopupViewFactory and placed on _viewStack. Orientation is recomputed from every SizeChanged
 * event and raised through OrientationChanged. The assistant and page-navigation members are empty
 * virtual hooks for derived pages.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using Zalvaren.App.View.Core.Helpers;
using JalvaVio.App.View.Core;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class ZalvarenContentPage : ContentPage, IMailService, IMessageBox, IDisplaySettings, ISplitViewController
    {
        /// <summary>
        /// Must be assigned before any popup method is called, since ShowPopup and ClosePopup
        /// dereference it directly.
        /// </summary>
        protected ViewStack _viewStack;
        protected bool _isLandscape;

        public Action<string> OnShowToast { get; set; }
        public Action<string, string, string,string,string> OnSendMail { get; set; }
        public Action<bool> SetEnableSleepMode { get; set; }

        public ZalvarenContentPage()
        {
            this.SizeChanged += (_, __) =>
            {
                // Landscape means width strictly greater than height: 800x600 gives true, while a
                // square 600x600 counts as portrait.
                _isLandscape = this.Width > this.Height;

                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    OrientationChanged?.Invoke(_isLandscape);
                });
            };
             
            NavigationPage.SetBackButtonTitle(this, Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.Core.Localization.ILocalizationManager>().GetRessource("5349"));
        }

        public void SendMail(string subject, string message, string attachmentFileName, string attachmentData, string mailAddress)
        {
            // OnSendMail must be set before sending; invoking a null delegate throws a
            // NullReferenceException.
            OnSendMail.Invoke(subject, message, attachmentFileName, attachmentData, mailAddress);
        }

        public bool IsSleepModeLocked { get; set; }

        public void EnableSleepMode(bool enable)
        {
            // While IsSleepModeLocked is true, requests are dropped rather than queued.
            if (!this.IsSleepModeLocked)
            {
                SetEnableSleepMode.Invoke(enable);
            }
        }

        public void InfoMessage(string title, string message = null)
        {
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert(title, message, Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.Core.Localization.ILocalizationManager>().GetRessource("5"));
            });
        }

        public Task<bool> QuestionMessageAsync(string title, string message, string yesButton, string noButton)
        {
            return DisplayAlert(title, message, yesButton, noButton);
        }

        /// <summary>
        /// Blocks the calling thread on the AutoResetEvent until the alert answered on the main
        /// thread sets it. It returns true for the yes button.
        /// </summary>
        public bool QuestionMessage(string title, string message, string yesButton, string noButton)
        {
            bool result = false;
            AutoResetEvent wait = new AutoResetEvent(false);

            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                result = await DisplayAlert(title, message, yesButton, noButton);
                wait.Set();
            });

            wait.WaitOne();

            return result;
        }

        public event OrientationChangedEvent OrientationChanged;

        protected void OnOrientationChanged(bool isLandscape)
        {
            OrientationChanged?.Invoke(isLandscape);
        }

        public virtual void ShowAssistant(AssistantManager assistant)
        {
        }

        /// <summary>
        /// Returns a task that completes with no work, so callers can await it safely.
        /// </summary>
        public virtual Task ShowAssistantAsync(string assistantName, string popupTitle = null)
        {
            return Task.Run(() => { });
        }

        public virtual void CloseAssistant()
        {
        }

        public virtual void ShowPage(NavigationItem page)
        {
        }

        public virtual void ShowSubPage(NavigationItem page, string backNavigationText)
        {
        }

        public virtual void ClosePage()
        {
        }

        public virtual async Task ShowPopup(object bindingContext, PopupViewFactory.PopupViewType popupType)
        {
            PopupViewFactory factory = new PopupViewFactory();
            // The popup is sized to the current width and height of _viewStack.
            View view = factory.CreatePopupView(popupType, bindingContext, this._viewStack.Width, this._viewStack.Height);

            var position = factory.GetPopupPosition(popupType);
            // A position outside these three creates the view but never shows it.
            if (position == PopupViewFactory.PopupViewPosition.center)
                await _viewStack.ShowPopupAtCenter(view);
            else if (position == PopupViewFactory.PopupViewPosition.centerWithKeyboard)
                await _viewStack.ShowPopupAtCenterWithKeyboard(view);
            else if (position == PopupViewFactory.PopupViewPosition.top)
                await _viewStack.ShowPopupAtTop(view, 0d);
        }

        public virtual async Task ShowPopup(View popup)
        {
            await _viewStack.ShowPopupAtTop(popup, 0d);
        }

        public virtual async Task ClosePopup()
        {
            await _viewStack.DismissPopup();
        }
    }
}

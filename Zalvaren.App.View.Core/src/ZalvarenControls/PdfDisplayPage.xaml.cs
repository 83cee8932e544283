/*
 * Shows a file in a modal page with close and share controls. The page only wires taps to its view
 * model, which does the work: closing pops the modal off ParentPage's navigation stack and then
 * runs the optional finishedAction, while sharing hands FileUri and ShareTitle to the platform
 * share sheet. ParentPage must be set before closing and FileUri before sharing.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Repository.Proxy;
using Zalvaren.App.View.Core.Styles;
using JalvaVio.App.View.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfDisplayPage : ContentPage
    {
        private PdfDisplayViewModel _viewModel;

        public PdfDisplayPage(PdfDisplayViewModel bindingContext, Action finishedAction = null)
        {
            InitializeComponent();
            PlatformSpecificHelper.SetIOSUseSafeArea(this);
            _viewModel = bindingContext;

            BindingContext = _viewModel;

            CloseButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    _viewModel.ClosePopup();
                    finishedAction?.Invoke();
                })
            });

            ShareButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => _viewModel.ShareUri())
            });
        }
    }

    public class PdfDisplayViewModel
    {
        public string FileUri { get; set; }
        public string ShareTitle { get; set; }
        /// <summary>
        /// Page whose Navigation pops this modal; if it is null when ClosePopup runs, the pop
        /// throws.
        /// </summary>
        public Page ParentPage { get; set; }

        public void ClosePopup()
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                await ParentPage.Navigation.PopModalAsync(true);
            });
        }

        public void ShareUri()
        {
            ThreadHelper.BeginInvokeOnMainThread(async () =>
            {
                // On an iPad the share sheet opens as a popover that needs an anchor, so a
                // zero-size rectangle 20 points down at the left edge is passed; every other
                // device gets Rectangle.Empty.
                await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest
                {
                    Title = ShareTitle,
                    File = new ShareFile(FileUri),
                    PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet
                        ? new System.Drawing.Rectangle(0, 20, 0, 0)
                        : System.Drawing.Rectangle.Empty
                });
            });
        }
    }
}

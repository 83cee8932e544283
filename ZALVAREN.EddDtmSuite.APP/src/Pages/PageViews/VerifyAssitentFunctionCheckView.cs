/*
 * Shows the function check step of the verification assistant as a vertical stack: the first info
 * text, the check's options drawn by OptionViewFactory with an OptionGlyphConverter, and the
 * second info text. The view model comes from the page model, gets the split view controller and
 * is the binding context. Refresh, OnCancel and OnResume pass on to its UpdateView, IsCancelled
 * and Continue, and the other page calls do nothing.
 */
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Helpers;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The function check page of the verification assistant: its info texts and the options
    /// of the check.
    /// </summary>
    public class VerifyAssitentFunctionCheckView : ContentView, IPageView
    {
        private readonly VerifyAssitentFunctionCheckViewModel _viewModel;

        public VerifyAssitentFunctionCheckView(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            _viewModel = model as VerifyAssitentFunctionCheckViewModel;
            _viewModel.Initialize(parametrizationViewController);
            BindingContext = _viewModel;
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 8, 4, 4);

            // The info texts are copied in once, not bound, so later changes to InfoText1 or
            // InfoText2 do not show in these labels.
            Content = new StackLayout
            {
                Spacing = 8,
                Children =
                {
                    new Label { Text = _viewModel.InfoText1, FontSize = AppConstants.ParameterNameFontSize, TextColor = AppConstants.InfoTextColor },
                    OptionViewFactory.CreateOptions(_viewModel.Options.Options, new OptionGlyphConverter()),
                    new Label { Text = _viewModel.InfoText2, FontSize = AppConstants.ParameterValueFontSize, TextColor = AppConstants.InfoTextColor },
                }
            };
        }

        public void Initialize()
        {
        }

        public Task ReadDataFromDevice()
        {
            // Nothing is read for this step, and the completed task lets a caller awaiting it go
            // on at once.
            return Task.CompletedTask;
        }

        public void StartCommunication()
        {
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void Refresh()
        {
            _viewModel.UpdateView();
        }

        public void OnCancel()
        {
            _viewModel.IsCancelled = true;
        }

        public void OnResume()
        {
            _viewModel.Continue();
        }

        public void PrepareToRelease()
        {
        }
    }
}

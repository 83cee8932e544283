/*
 * Shows the PIN step of the verification assistant as a vertical stack: the first info text, the
 * PIN row that UiElementFactory builds from UiePin, and the second info text. The view model comes
 * from the page model, gets the split view controller and is the binding context. Refresh,
 * OnCancel and OnResume pass on to its UpdateView, IsCancelled and Continue, while the other page
 * calls do nothing.
 */
using System.Threading.Tasks;
using ZALVAREN.EddDtmSuite.APP.Model;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The PIN page of the verification assistant: its two info texts and the PIN row, which opens
    /// the text input.
    /// </summary>
    public class VerifyAssistentPinView : ContentView, IPageView
    {
        private readonly VerifyAssistentPinViewModel _viewModel;

        public VerifyAssistentPinView(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            _viewModel = model as VerifyAssistentPinViewModel;
            // Runs before the content is built, so the controller is already set when the view
            // model's texts and PIN element are read.
            _viewModel.Initialize(parametrizationViewController);
            BindingContext = _viewModel;
            BackgroundColor = ZalvarenColors.ParametrizationPageBackgroundColor;
            Padding = new Thickness(AppConstants.HorizontalParameterPagePadding, 8, 4, 4);

            // The info texts are copied in once, not bound, so later changes to InfoText1 or
            // InfoText2 do not reach these labels.
            Content = new StackLayout
            {
                Spacing = 8,
                Children =
                {
                    new Label { Text = _viewModel.InfoText1, FontSize = AppConstants.ParameterNameFontSize, TextColor = AppConstants.InfoTextColor },
                    new UiElementFactory().CreateElement(_viewModel.UiePin),
                    new Label { Text = _viewModel.InfoText2, FontSize = AppConstants.ParameterValueFontSize, TextColor = AppConstants.InfoTextColor },
                }
            };
        }

        public void Initialize()
        {
        }

        public Task ReadDataFromDevice()
        {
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

/*
 * Builds a Xamarin.Forms view from a view model. The constructor casts the supplied model,
 * initializes it with the split-view controller, and then stacks the info text, a blank label and
 * the option views from OptionViewFactory. ReadDataFromDevice is the only interface member with a
 * body; it hands the read to the view model on a background task.
 */
using System.Threading.Tasks;

using Zalvaren.App.Core;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Helpers;


using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    public class LinAssistantModeSelectionPageP3 : ContentView, IPageView
    {
        private LinAssistantModeSelectionViewModelP3 vm;
        private readonly OptionGlyphConverter optionConverter = new OptionGlyphConverter();

        public LinAssistantModeSelectionPageP3(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            // If the model is another type, the as-cast yields null and the Initialize call below
            // throws NullReferenceException.
            this.vm = model as LinAssistantModeSelectionViewModelP3;

            vm.Initialize(parametrizationViewController);

            var descriptionLabel = new Label { Text = vm.InfoText };

            StackLayout mainStack = new StackLayout
            {
                Children =
                {
                    descriptionLabel,
                    new Label()
                },
                Spacing = 10
            };

            Padding = 10;

            // Added after the blank label, so the options appear last in the stack.
            mainStack.Children.Add(OptionViewFactory.CreateOptions(vm.Options.Options, optionConverter));

            Content = mainStack;
        }

        public void Initialize()
        {
        }

        public void OnCancel()
        {
        }

        public void OnResume()
        {
        }

        public void PrepareToRelease()
        {
        }

        public async Task ReadDataFromDevice()
        {
            // Task.Run moves the view model's read onto the thread pool, and awaiting it passes on
            // any exception the read throws.
            await Task.Run(() => vm.ReadDataFromDevice());
        }

        public void Refresh()
        {
        }

        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        public void StartCommunication()
        {
        }
    }
}

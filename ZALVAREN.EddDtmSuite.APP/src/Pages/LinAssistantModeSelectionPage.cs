using Zalvaren.App.View.Core.Helpers;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Class LinAssistantModeSelectionPage.
    /// Implements the <see cref="Xamarin.Forms.ContentView" />
    /// Implements the <see cref="ZALVAREN.EddDtmSuite.APP.Model.IPageView" />
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentView" />
    /// <seealso cref="ZALVAREN.EddDtmSuite.APP.Model.IPageView" />
    public class LinAssistantModeSelectionPage : ContentView, IPageView
    {


        /// <summary>
        /// The vm
        /// </summary>
        private LinAssistantModeSelectionViewModel vm;



        /// <summary>
        /// Initializes a new instance of the <see cref="LinAssistantModeSelectionPage"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parametrizationViewController">The parametrization view controller.</param>
        public LinAssistantModeSelectionPage(
            IPageViewModel model,
            ISplitViewController parametrizationViewController)
        {
            // The cast uses "as", so a model of another type leaves vm null and the next line
            // throws.
            vm = model as LinAssistantModeSelectionViewModel;
            vm.Initialize(parametrizationViewController);
            // The converter is handed to the option factory, which draws the glyph of each option.
            var converter = new OptionGlyphConverter();
            var label = new Label { Text = vm.InfoText };
            this.Padding = 10;
            var grid = new StackLayout
                {
                    Spacing = 10,
                    Children =
                    {
                        label,
                        new Label(),
                    }
                };
            grid.Children.Add(OptionViewFactory.CreateOptions(vm.Options.Options, converter));
            this.Content = grid;
        }

        /// <summary>
        /// Called after the page view was created.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Called when the user has canceled to activate the page.
        /// </summary>
        public void OnCancel()
        {
        }

        /// <summary>
        /// Called when the page was activated by the user.
        /// </summary>
        public void OnResume()
        {
        }

        /// <summary>
        /// Releases memory in advance because it is known that the page will not be used anymore.
        /// </summary>
        public void PrepareToRelease()
        {
        }

        /// <summary>
        /// Reads the data from device asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        public async System.Threading.Tasks.Task ReadDataFromDevice()
        {
            // The read runs on a worker task so the UI thread is not blocked while waiting for the
            // device.
            await System.Threading.Tasks.Task.Run(() => vm.ReadDataFromDevice());
        }

        /// <summary>
        /// Refreshes its UI elements, e.g. updates run time diagnosis or refreshes created tables.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Shows the content of the given page if the device is locked and asks the user to unlock the device.
        /// </summary>
        /// <param name="isParameterEditRequest">True if the user requests changes to parameter, false if the user requests run time processes</param>
        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
        }

        /// <summary>
        /// Starts the communication.
        /// </summary>
        public void StartCommunication()
        {
        }
    }
}

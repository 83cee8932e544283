using Zalvaren.App.View.Core.Helpers;
using ZALVAREN.EddDtmSuite.APP.Model;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Class LinAssistantEmptyDistancePage.
    /// Implements the <see cref="ZALVAREN.EddDtmSuite.APP.Pages.GenericPageView" />
    /// </summary>
    /// <seealso cref="ZALVAREN.EddDtmSuite.APP.Pages.GenericPageView" />
    internal class LinAssistantEmptyDistancePage : GenericPageView
    {
        /// <summary>
        /// The vm
        /// </summary>
        private LinAssistantEmptyDistancePageViewModel vm;


        /// <summary>
        /// Initializes a new instance of the <see cref="LinAssistantEmptyDistancePage"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parametrizationViewController">The parametrization view controller.</param>
        public LinAssistantEmptyDistancePage(
            IPageViewModel model,
            ISplitViewController parametrizationViewController)
            : base(model, parametrizationViewController)
        {
            // The view model is cast with "as", so a model of another type leaves vm null and the
            // calls below would throw.
            this.Padding = new Thickness(5);
            this.vm = model as LinAssistantEmptyDistancePageViewModel;
        }

        /// <summary>
        /// Starts the communication.
        /// </summary>
        public override void StartCommunication()
        {
            vm.StartCommunication();
        }

        /// <summary>
        /// Releases memory in advance because it is known that the page will not be used anymore.
        /// </summary>
        public override void PrepareToRelease()
        {
            // Stopping here unregisters the cyclic reader, so it does not keep polling the device
            // after the page is gone.
            this.vm.StopCommunication();
        }
    }
}

/*
 * Walks the proof test assistant wizard page by page in a headless Xamarin.Forms host, pressing
 * the view model's commands as a user would. After each step it checks which wizard page the
 * carousel shows, whether going on is allowed and how the result follows the answers. Every touch
 * of the page or view model goes through HeadlessForms.Run, and Next also drains pending work so
 * the position has settled before the next check. The class joins the SearchApp collection, and
 * its constructor runs the shared app setup before each test.
 */
using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using Zalvaren.App.SerialNumberSearch.Contracts.Models;
using Zalvaren.App.SerialNumberSearch.View.View;
using Zalvaren.App.SerialNumberSearch.View.ViewModel;

namespace Zalvaren.App.SerialNumberSearch.View.Tests
{
    [Collection(SearchApp.Name)]
    public class ProofTestAssistantTests
    {
        public ProofTestAssistantTests()
        {
            SearchApp.Start();
        }

        [Fact]
        public void The_assistant_walks_its_pages_in_order_and_its_result_follows_the_answers()
        {
            // One feature labelled SIL with value 1. The same list goes into the SWING wrapper and
            // to the page, and it decides which test types can be chosen.
            var features = new List<SerialNumberFeatureInformation> { new SerialNumberFeatureInformation { FeatureLabel = "SIL", FeatureValue = 1 } };
            // The Tag "LT-1" is what DeviceTag picks up once the operating mode is chosen; the
            // empty document and certificate lists keep the item minimal.
            var item = new SerialNumberInfo { ProductName = "SWING 61", Tag = "LT-1", FlatDocuments = new List<FlatDocument>(), Certificates = new List<Tools.Service.Contract.SerialNumber.ToolsSerialNumberCertificate>() };
            // The page is pushed onto a navigation page so the last step can be seen to leave it.
            var navigation = HeadlessForms.Run(() => new NavigationPage(new ContentPage()));
            ProofTestAssistantPage page = null;
            HeadlessForms.Run(async () =>
            {
                page = new ProofTestAssistantPage("12345678", new SerialNumberInfoSwing(item, features), features, () => { });
                await navigation.PushAsync(page);
            });
            // The view model is taken from the page's BindingContext, so the commands pressed are
            // the ones the page is bound to.
            var vm = (ProofTestAssistantViewModel)page.BindingContext;
            var carousel = page.FindByName<CarouselView>("WizardPages");
            int Position() => HeadlessForms.Run(() => carousel.Position);
            // Name of the page type at the carousel's current position, used to tell the wizard
            // pages apart.
            string PageName() => HeadlessForms.Run(() => vm.WizardPages[carousel.Position].GetType().Name);
            void Next()
            {
                HeadlessForms.Run(() => vm.RightCommand.Execute(null));
                // Drained after each step so work queued by the command has run before the next
                // assertion reads the carousel.
                HeadlessForms.Drain();
            }
            void Run(System.Windows.Input.ICommand command) => HeadlessForms.Run(() => command.Execute(null));

            // Device information: the serial number must be confirmed before going on.
            Assert.Equal(("DeviceInformationWizardPage", false), (PageName(), vm.RightIsActive));
            // Answering "yes" to whether the serial numbers match is what makes RightIsActive
            // true.
            HeadlessForms.Run(() => vm.SerialNumbersMatchingOptions.Single(o => o.Id == "yes").SelectCommand.Execute(null));
            Next();
            Assert.Equal(("DeviceSettingsWizardPage", false), (PageName(), vm.RightIsActive));
            // Choosing the operating mode fills DeviceTag from the item's Tag.
            Run(vm.OperatingModeChoiceCommand);
            Assert.Equal("LT-1", vm.DeviceTag);
            Next();
            Assert.Equal("SecurityAdviceWizardPage", PageName());
            Next();
            // The device is approved for SIL only, so SIL is preset and WHG can't be chosen.
            Assert.Equal("TestTypeWizardPage", PageName());
            // Two test types: the first is enabled, the second disabled.
            Assert.Equal(new[] { true, false }, vm.TestTypeList.Select(o => o.IsEnabled).ToArray());
            Next();
            Assert.Equal(("InformationWizardPage", SearchApp.Text("sId_46")), (PageName(), vm.InformationTestType));
            Next();
            Assert.Equal(("VisualInspectionPage", false), (PageName(), vm.RightIsActive));
            Run(vm.ConnectionCableAndDeviceUndamagedCommand);
            Run(vm.SealsUndamagedCommand);
            Next();
            Assert.Equal("TestSequencePage", PageName());
            // Index 1 picks the second test sequence.
            HeadlessForms.Run(() => vm.TestSequenceList[1].SelectCommand.Execute(null));
            Next();
            // The second sequence was chosen, so the first one's page is passed over.
            Assert.Equal(("TestSequenceType2", 8), (PageName(), Position()));
            Run(vm.OutputSignalChangesStateCommand);
            // Pressed twice, the state reads text "3"; one more press below switches it to "2",
            // and the result page's ProofTestSuccessful follows whichever is set.
            Run(vm.OutputSignalChangesStateCommand);
            Assert.Equal(SearchApp.Text("3"), vm.OutputSignalChangesState);
            Next();
            Assert.Equal(("ResultPage", SearchApp.Text("3")), (PageName(), vm.ProofTestSuccessful));

            // LeftCommand goes back one page, to the chosen sequence page and not to the skipped
            // one.
            HeadlessForms.Run(() => vm.LeftCommand.Execute(null));
            Assert.Equal("TestSequenceType2", PageName());
            Run(vm.OutputSignalChangesStateCommand);
            Next();
            Assert.Equal(("ResultPage", SearchApp.Text("2")), (PageName(), vm.ProofTestSuccessful));

            // Next on the result page leaves the assistant, so it is no longer the current page of
            // the navigation.
            Next();
            Assert.NotSame(page, HeadlessForms.Run(() => navigation.CurrentPage));
        }
    }
}

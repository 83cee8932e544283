using System.Collections.Generic;
using System.Linq;
using JalvaVio.App.Host.Headless;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.APP.Tests.AssistantTests;
using static ZALVAREN.EddDtmSuite.APP.Tests.DeviceScreensTests;

namespace ZALVAREN.EddDtmSuite.APP.Tests
{
    /// <summary>
    /// The PIN verification assistant of the demo device's description, which locks the device.
    /// </summary>
    [Collection("Application")]
    public class LockAssistantTests
    {
        [Fact]
        public void LockAssistantRunsTheVerifyPagesLocksTheDeviceAndAnEditThenOffersTheUnlockWhichRefusesAWrongPin()
        {
            DeviceDataModel dm = DemoDevice.Connect(out VvoDevice device, out SimuVvoDevice simu);
            var page = OpenMenu(device, out var menu);
            var assistant = StartAssistant(page, menu, "LockAssistant", "StartLockAssistent");
            var shown = new List<string>();
            bool finished = false;
            var close = assistant.OnFinish;
            assistant.OnFinish = update => { finished = true; close(update); };
            while (!finished)
            {
                shown.Add(CurrentModel(assistant).PageId);
                Next(assistant, () => finished || CurrentModel(assistant).PageId != shown.Last());
            }

            Assert.Equal(new[] { "VerifyAssistentPin", "VerifyAssistentCheckFont", "VerifyAssistentCheckSerialnumber", "VerifyAssistentFunctionCheck",
                "VerifyAssistentSilParameter", "VerifyAssistentNonSilParameter", "VerifyAssistentFinal" }, shown);
            // The last page's lock method locked the device for verification, in the app and on the demo stack.
            Assert.Equal(DtmContext.DeviceLockStates.SIL, dm.Context.OnlineInfo.LockState);
            Assert.Equal((int)DtmContext.DeviceLockStates.SIL, simu.VvoData["ParameterizationState_State"]);

            // Editing the tag of the locked device offers the unlock instead of the input.
            HeadlessForms.Run(() => page.ShowPage(menu.First(i => i.Id == "Identification")));
            UiElementTextBox tag = null;
            WaitFor(() => (tag = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<UiElementTextBox>()
                .FirstOrDefault(e => e.Id == "DeviceTag")) != null && tag.CurrentValue != null);
            HeadlessForms.Run(() => tag.TapCommand.Execute(null));
            AmLockUnlockNonSilP3 unlock = null;
            WaitFor(() => (unlock = DemoDevice.Descendants(page).OfType<BindableObject>().Select(v => v.BindingContext).OfType<AmLockUnlockNonSilP3>().FirstOrDefault()) != null);

            // The PIN unlock leaves the SIL lock in place: each PIN, and text that is no PIN, is refused and asked for again.
            foreach (var pin in new[] { "1111", "" })
            {
                HeadlessForms.Run(() => { unlock.Pin = pin; unlock.OkCommand.Execute(null); });
                WaitFor(() => unlock.ErrorIsVisible);
                Assert.False(unlock.IsFinished);
                Assert.False(dm.Context.DeviceUnLocked);
            }
            Assert.Equal((int)DtmContext.DeviceLockStates.SIL, simu.VvoData["ParameterizationState_State"]);
            HeadlessForms.Run(() => unlock.CancelCommand.Execute(null));
            WaitFor(() => unlock.IsFinished);
        }
    }
}

/*
 * Popup model that takes the value the dielectric constant is calculated from. GetView binds the
 * data model and title, and Run waits for OK or Cancel before parsing the entry and calling the
 * device function of ActionId with it.
 */
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Takes the value the dielectric constant is calculated from and hands it to the device
    /// function of the action.
    /// </summary>
    public class AmDielecticCalculationFlx80 : ActionManager
    {
        public AmDielecticCalculationFlx80()
        {
            okCommand = new Command(() => waitForOk.Set());
            cancelCommand = new Command(Cancel);
        }

        public string Title { get; set; }
        public string InfoText { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public string ErrorInformation { get; set; }
        public bool ErrorIsVisible => !string.IsNullOrEmpty(ErrorInformation);
        public bool EntryIsVisible { get; set; } = true;

        public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
        {
            dm = dataModel;
            Title = dm.Dictionary.Text(ActionId);
            return PopupViewFactory.PopupViewType.dielectricCalculationFlx80;
        }

        public override Task Run()
        {
            return Task.Run(() =>
            {
                waitForOk.WaitOne();
                // The value is parsed in the current culture, so "2,5" is read in a German culture
                // and "2.5" in an English one. NumberStyles.Float allows a sign, a decimal point
                // and an exponent but no thousands separator. Text that does not parse sends
                // nothing, and the action still finishes.
                if (!isCanceled && double.TryParse(Value, NumberStyles.Float, CultureInfo.CurrentCulture, out double value))
                    IsUploadRequired = dm.ExecuteCommunicationFunction(ActionId, value, BlockIndex);
                IsFinished = true;
            });
        }
    }
}

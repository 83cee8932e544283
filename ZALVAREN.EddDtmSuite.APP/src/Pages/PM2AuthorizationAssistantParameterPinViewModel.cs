using System.Globalization;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// The code page of the PLICSMOBILE's authorization lock and unlock assistants: the code that
    /// the page's input holds goes on to the assistant's device function as the decimal text it
    /// takes; the page can't be left forward while it holds no whole number.
    /// </summary>
    public class PM2AuthorizationAssistantParameterPinViewModel : GenericPageViewModel
    {
        public PM2AuthorizationAssistantParameterPinViewModel(DeviceDataModel deviceDataModel, IPageInfo navigationItem) : base(deviceDataModel, navigationItem)
        {
        }

        private string Code => PageItems.OfType<UiElementTextBox>().FirstOrDefault()?.CurrentValue;

        public override object WizardData => Code;

        public override bool InputsHoldValues()
        {
            return long.TryParse(Code, NumberStyles.None, CultureInfo.InvariantCulture, out _);
        }
    }
}

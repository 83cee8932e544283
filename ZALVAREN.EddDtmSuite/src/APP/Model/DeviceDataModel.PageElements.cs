using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// What the edit popups and page lists of the device screens ask of a parameter: its label,
    /// help text, allowed range and input format, and the device functions named in the
    /// description.
    /// </summary>
    public partial class DeviceDataModel
    {
        /// <summary>
        /// The argument for one element of a page: the page id and, as the value to check, the
        /// current value of the element's variable.
        /// </summary>
        public DtmMethodArgument CreateDtmMethodArgument(int blockIndex, string parameterId, string pageId)
        {
            return new DtmMethodArgument(DevData, Context, Dictionary, blockIndex, ParameterList, pageId)
            {
                ValueToCheck = parameterId == null ? null : DevData.GetVariable(parameterId)?.ValueStr
            };
        }

        /// <summary>
        /// The label of a page element: its own label id, else the label id of its parameter in
        /// that block, else the element id.
        /// </summary>
        public string GetPageElementLabel(int blockIndex, string blockType, PageElement pageElement, Parameter parameter)
        {
            if (!string.IsNullOrEmpty(pageElement.LabelId))
                return Dictionary.Text(pageElement.LabelId);
            string labelId = parameter?.GetPropertyValue("LabelId", Context, DevData, Dictionary, blockType ?? "", blockIndex, "") as string;
            return string.IsNullOrEmpty(labelId) ? pageElement.ID : Dictionary.Text(labelId);
        }

        /// <summary>
        /// The help text of a parameter (its InfoText text id), or null if it has none.
        /// </summary>
        public string GetTooltip(string parameterId)
        {
            Parameter parameter = parameterId == null ? null : ParameterList?.Items.GetItemByName(parameterId);
            string textId = parameter?.GetPropertyValue("InfoText", Context, DevData, Dictionary, "", 0, "") as string;
            return string.IsNullOrEmpty(textId) ? null : Dictionary.Text(textId);
        }

        /// <summary>
        /// The text of the allowed range of a parameter, and its limits: the minimum and maximum
        /// where the description gives RangeMin / RangeMax, the length where it gives Length.
        /// </summary>
        public string GetRangeText(string parameterId, int blockIndex, out int? maxStringLength, out double? minValue, out double? maxValue)
        {
            maxStringLength = null;
            minValue = null;
            maxValue = null;
            Parameter parameter = parameterId == null ? null : ParameterList?.Items.GetItemByName(parameterId);
            if (parameter == null)
                return string.Empty;
            var checker = new RangeChecker(Context, Dictionary, DevData, ParameterList);
            if (parameter.PropertyList.GetItemByName("RangeMin") != null)
                minValue = checker.GetRangeValue("RangeMin", parameter);
            if (parameter.PropertyList.GetItemByName("RangeMax") != null)
                maxValue = checker.GetRangeValue("RangeMax", parameter);
            object length = parameter.GetPropertyValue("Length", Context, DevData, Dictionary, "", blockIndex, null);
            if (length != null && int.TryParse(length.ToString(), out int len))
                maxStringLength = len;
            if (minValue == null && maxValue == null && parameter.PropertyList.GetItemByName("ValidationFunction") == null)
                return string.Empty;
            return checker.GetRangeValueText(parameter, blockIndex);
        }

        /// <summary>
        /// Which keyboard an input format needs: numbers for Integer, Float and Broken, hidden
        /// input for PIN, Password and PSK.
        /// </summary>
        public void GetFormattingAttributes(out bool isNumeric, out bool isPassword, FormatValues format)
        {
            isNumeric = format == FormatValues.Integer || format == FormatValues.Float || format == FormatValues.Broken;
            isPassword = format == FormatValues.PIN || format == FormatValues.Password || format == FormatValues.PSK;
        }

        /// <summary>
        /// Runs a device function of the description (an exported method of the communication)
        /// with this device's data; false when the device has no such function.
        /// </summary>
        public bool ExecuteCommunicationFunction(string functionName, object dataContainer, int blockNo)
        {
            if (VvoCommunication == null || string.IsNullOrEmpty(functionName) || !VvoCommunication.MethodExists(functionName))
                return false;
            return VvoCommunication.ExecuteMethod(functionName, Context, DevData, dataContainer, blockNo);
        }
    }
}

using System;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Values as a device's documentation and pages show them: numbers with their decimal places,
    /// selections with the label of the selected item.
    /// </summary>
    public static class DocumentationUtil
    {
        /// <summary>The value with format decimal places.</summary>
        public static string FormattedValue(double value, int format)
        {
            return value.ToString("F" + Math.Max(0, format).ToString(), CultureInfo.CurrentCulture);
        }

        public static string FormattedVariableValue(string id, DtmMethodArgument arg)
        {
            Parameter parameter = arg.ParameterList == null ? null : arg.ParameterList.Items.GetItemByName(id);
            return FormattedVariableValue(id, arg.Context, arg.Variables, parameter, arg.Dictionary, arg.BlockNo);
        }

        public static string FormattedVariableValue(string id, DtmContext context, InstanceVariables variables, Parameter parameter, TextProvider dictionary, int blockNo)
        {
            string blockType = parameter == null ? "" : (string) parameter.GetPropertyValue("BlockType", context, variables, dictionary, "", 0, "");
            InstanceVariable variable = string.IsNullOrEmpty(blockType) || blockType == "none" ? variables.GetVariable(id) : variables.GetVariable(id, blockType, blockNo);
            return FormattedVariableValue(variable, context, variables, parameter, dictionary, blockNo, blockType);
        }

        /// <summary>
        /// A variable with a ListFunction shows the label of its selected item, a real value its
        /// Format decimal places (1 by default), anything else its text. A missing variable gives "".
        /// </summary>
        public static string FormattedVariableValue(InstanceVariable variable, DtmContext context, InstanceVariables variables, Parameter parameter, TextProvider dictionary, int blockNo, string blockType)
        {
            if (variable == null)
            {
                return "";
            }
            if (parameter == null)
            {
                return variable.ValueStr;
            }
            ElementPropertyMethod listFunction = parameter.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
            if (listFunction != null)
            {
                SelectionList list = listFunction.GetValue(new DtmMethodArgument(variables, context, dictionary, blockNo)) as SelectionList;
                SelctionListItem item = list == null ? null : list.Items.GetItemByName(variable.ValueStr);
                return item == null ? variable.ValueStr : item.Label;
            }
            if (parameter.DtmDataType == InstanceVariables.InstanceDataTypes.Real)
            {
                object format = parameter.GetPropertyValue("Format", context, variables, dictionary, blockType, blockNo, 1);
                return FormattedValue(variable.ValueDbl, Convert.ToInt32(format, CultureInfo.InvariantCulture));
            }
            return variable.ValueStr;
        }

        /// <summary>A time span as days, hours, minutes and seconds ("3 d 04:05:06").</summary>
        public static string FormatTimeSpan(TimeSpan span, TextProvider dictionary)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} d {1:00}:{2:00}:{3:00}", (int) span.TotalDays, span.Hours, span.Minutes, span.Seconds);
        }
    }
}

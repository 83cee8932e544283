/*
 * Builds the "Parameter" XML entries for a documentation page, one child element per printed
 * parameter under a given parent element. MetSensorSelectionV2 reads the FbSourceBlock variable of
 * a block. It either writes two fixed entries or uses that value as a block number to read and
 * decode the sensor data. The id-based AddParameter gathers metadata from paramList: a
 * documentation exception flag, a unit and a CDD entry. It then decides whether to print, picks
 * the value text and hands everything to the full AddParameter overload. The remaining overloads,
 * AddAttributes and AddMessage only write attributes, either onto a new child node or onto the
 * parent itself.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation {
    public partial class SpecialPages {
        private void MetSensorSelectionV2(string sPageName, SXmlElement parentElement, int BlockNo) {
            DtmMethodArgument Args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
            int naBlockNo = BlockNo;
            // The value is read as the FbSourceBlock variable of the "FB" group for this block. It
            // is either one of the two fixed codes handled first, or a block number for the "EB"
            // lookups below.
            int naFbSourceBlock = Args.Variables.GetVariable("FbSourceBlock","FB",naBlockNo).ValueInt;
            if (naFbSourceBlock == 16 || naFbSourceBlock == 17)
            {
                // Both entries in this branch take their Synchronized flag from FbSourceBlock
                // rather than from their own ids, and are always visible.
                AddParameter("SensorSelection", dictionary.Text("DevX_sId_190328_112013"), dictionary.Text("sId_54"), VariablesAccess.IsSyncronized("FbSourceBlock", naBlockNo), true, parentElement);
                // Only the tag text differs between 16 and 17.
                string lcTagText = (naFbSourceBlock == 16 ? dictionary.Text("DevX_sId_200813_143232") : dictionary.Text("DevX_sId_200813_143240"));
                AddParameter("SensorInput", dictionary.Text("4342"), lcTagText, VariablesAccess.IsSyncronized("FbSourceBlock", naBlockNo), true, parentElement);
            }
            else
            {         //SENSORbLOCK
                AddParameter("SensorSelection", dictionary.Text("DevX_sId_190328_112013"), dictionary.Text("6091"), VariablesAccess.IsSyncronized("FbSourceBlock", naBlockNo), true, parentElement);

                // naFbSourceBlock is used here as the block number of the "EB" variables.
                InstanceVariable lcAddress = devData.GetVariable("EbSensorAddress", "EB", naFbSourceBlock);
                int naAddress = lcAddress.ValueInt;
                int liEbTerminal = 1;
                // An address of 128 or above means terminal 2 with 128 subtracted. For example,
                // 130 gives terminal 2, address 2, and 5 gives terminal 1, address 5.
                if (naAddress >= 128) { liEbTerminal = 2; naAddress -= 128; }
                ZalvarenSubDeviceId naSensorType =
                    new ZalvarenSubDeviceId(VariablesAccess.GetValue("EbSensorTypeId", naFbSourceBlock));
                // The sub-entries use the four-argument overload, so they carry no Synchronized or
                // Visible attributes. A tab is prefixed to their texts.
                AddParameter("SensorTag", "\t" + dictionary.Text("3922"), VariablesAccess.GetValue("EbSensorTag", naFbSourceBlock), parentElement);
                AddParameter("SensorInput", "\t" + dictionary.Text("4342"), liEbTerminal.ToString(), parentElement);
                AddParameter("SensorAddress", "\t" + dictionary.Text("40"), naAddress.ToString(), parentElement);
                AddParameter("SensorSerialnumber", "\t" + dictionary.Text("1099"), VariablesAccess.GetValue("EbSensorSerialnumber", naFbSourceBlock), parentElement);
            }
        }

        /// <summary>
        /// Prints the stored value of parameter id in block BlockNo, with unit and CDD entry taken
        /// from the parameter's properties. It may return without adding anything, depending on the
        /// exception flag and printingSelection.
        /// </summary>
        private void AddParameter(string id, SXmlElement parentElement, int BlockNo, Indent indent = Indent.Standard)
        {
            BuildTree.DocumentationException exceptionFlag = BuildTree.DocumentationException.StandardPrint;
            string sUnit = string.Empty;
            string sCddEntry = string.Empty;
            // If anything in this block throws, the exception is discarded. Values set before the
            // failure are kept, the rest stay at their defaults, and printing goes on. If id is
            // not in paramList, all three stay at their defaults.
            try {
                Parameter param = paramList.Items.GetItemByName(id);
                if(param != null) {
                    // A missing DocumentationException property reads as 0 and is cast to the
                    // enum.
                    exceptionFlag = (BuildTree.DocumentationException)((int)param.GetPropertyValue("DocumentationException", 0));
                
                    DtmMethodsBase dtmMethods=DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    DtmMethodArgument Args = new DtmMethodArgument(devData, context, dictionary, BlockNo, paramList);
                    // UnitCode defaults to -1 when not set. The unit text is then looked up in the
                    // unit list returned for the function namespace of the context.
                    int UnitCode = (int)param.GetPropertyValue("UnitCode", context, devData, dictionary, "", 0, -1);
                    UnitList unitList = dtmMethods.GetUnitList(Args);
                    sUnit = unitList.Unit(UnitCode);
                    // If the code lookup gives an empty string, the Unit property is used. An int
                    // is resolved through a new UnitList(2), and anything else is printed with
                    // ToString.
                    if(sUnit == "")
                    {                                            // Wenn der Parameter "sUnit" nicht in der tEDDentry gefüllt ist, soll der Inhalt der Property "Unit" interpretiert werden
                        object unitP = param.GetPropertyValue("Unit", context, devData, dictionary, "", 0, "");
                        if(unitP is int)
                        {
                            UnitList unitList1 = new UnitList(2);
                            sUnit = unitList1.Unit((int)unitP);
                        }
                        else sUnit = unitP.ToString();
                    }
                    sCddEntry = (string)param.GetPropertyValue("CDDentry", context, devData, dictionary, "", 0, "");
                }
             }
            catch (Exception e) {
                string hint = e.Message;
            }
            // noPrint suppresses the entry unless statistics data is being printed.
            // noPrintInDataSystem suppresses it only for the DataSystem selection.
            if ((exceptionFlag == BuildTree.DocumentationException.noPrint &&
                 printingSelection != PrintSelection.DataForStatistics) ||
                (printingSelection == PrintSelection.DataSystem && exceptionFlag == BuildTree.DocumentationException.noPrintInDataSystem)) {
                return;
            }
            string sValue = VariablesAccess.GetValue(id, BlockNo);
            // For NoDefaultData parameters, a variable with status defaultData is printed as "---"
            // instead of its value.
            if (exceptionFlag == BuildTree.DocumentationException.NoDefaultData) {
                InstanceVariable xVariable = devData.GetVariable(id);
                if (xVariable != null) {
                    if (xVariable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData) sValue = "---";
                }
            }
            string sText = VariablesAccess.GetText(id);
            bool bSynchronized = VariablesAccess.IsSyncronized(id, BlockNo);
            bool bVisible = VariablesAccess.IsVisible(id, BlockNo);
            if (indent == Indent.Right){
                // Indent.Right prefixes four spaces to the label.
                sText = "    " + sText;
            }
            AddParameter(id, sText, sValue, bSynchronized, bVisible, sUnit, sCddEntry, parentElement);
        }
        /// <summary>
        /// Same as the full overload with no Unit or CDDentry attribute.
        /// </summary>
        private void AddParameter(string id, string sText, string sValue, bool bSynchronized, bool bVisible, SXmlElement parentElement) {
            AddParameter(id, sText, sValue, bSynchronized, bVisible, string.Empty, string.Empty, parentElement);
        }
        private void AddParameter(string id, string sText, string sValue, bool bSynchronized, bool bVisible, string sUnit, string sCddEntry, SXmlElement parentElement) {
            SXmlElement pNode = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", id, pNode);
            Documentation.AddAttribute("Text", sText, pNode);
            Documentation.AddAttribute("Value", sValue, pNode);
            Documentation.AddAttribute("Synchronized", bSynchronized.ToString(), pNode);
            Documentation.AddAttribute("Visible", bVisible.ToString(), pNode);
            // Unit and CDDentry are written only when non-empty, so a missing unit leaves no
            // attribute rather than an empty one.
            if (!string.IsNullOrEmpty(sUnit)) Documentation.AddAttribute("Unit", sUnit, pNode);
            if (!string.IsNullOrEmpty(sCddEntry)) Documentation.AddAttribute("CDDentry", sCddEntry, pNode);
            parentElement.AddElement(pNode);
        }
        /// <summary>
        /// Writes only Name, Text and Value.
        /// </summary>
        private void AddParameter(string id, string sText, string sValue, SXmlElement parentElement) {
            SXmlElement pNode = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", id, pNode);
            Documentation.AddAttribute("Text", sText, pNode);
            Documentation.AddAttribute("Value", sValue, pNode);
            parentElement.AddElement(pNode);
        }
        /// <summary>
        /// Writes the same attributes as the full AddParameter, but directly on parentElement
        /// instead of on a new "Parameter" child.
        /// </summary>
        private void AddAttributes(string id, string sText, string sValue, bool bSynchronized, bool bVisible, string sUnit, string sCddEntry, SXmlElement parentElement) {
            Documentation.AddAttribute("Name", id, parentElement);
            Documentation.AddAttribute("Text", sText, parentElement);
            Documentation.AddAttribute("Value", sValue, parentElement);
            Documentation.AddAttribute("Synchronized", bSynchronized.ToString(), parentElement);
            Documentation.AddAttribute("Visible", bVisible.ToString(), parentElement);
            if (!string.IsNullOrEmpty(sUnit)) Documentation.AddAttribute("Unit", sUnit, parentElement);
            if (!string.IsNullOrEmpty(sCddEntry)) Documentation.AddAttribute("CDDentry", sCddEntry, parentElement);
        }
        /// <summary>
        /// Adds a "Parameter" element with a Message attribute in place of Text and Value, and no
        /// Synchronized flag.
        /// </summary>
        private void AddMessage(string id, string sMessage, bool bVisible, SXmlElement parentElement) {
            SXmlElement pNode = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", id, pNode);
            Documentation.AddAttribute("Message", sMessage, pNode);
            Documentation.AddAttribute("Visible", bVisible.ToString(), pNode);
            parentElement.AddElement(pNode);
        }
    }
}

/*
 * Turns device variables and function-library results into documentation content. Three builders
 * each return an SXmlElement named root with Parameter and Page children, and a page generator
 * adds a navigation tree of ElementResult items to nav. BuildConfiguration is the entry for the
 * configuration section. When the measuring type's integer value is 160 it hands off to
 * BuildConfigurationMet, which in turn hands off to BuildConfigurationDis for the DISG1 family, so
 * only one builder produces the returned root. Each builder looks up the function library for
 * context.FunctionNameSpace, casts it to the class it needs, and reads labels through dictionary
 * and values through VariablesAccess and devData.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml;
    using ZALVAREN.Documentation.Contracts;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunctions;
    using Variable = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable;

    /// <summary>
    /// Documentation
    /// </summary>
    ///
    public partial class Documentation
    {
        /// <summary>
        /// Build diagnostic values of DIS sensors (P3 only)
        /// </summary>
        /// <param name="dynInfo">The dynamic information.</param>
        /// <param name="onlineData">The online data.</param>
        /// <returns></returns>
        private SXmlElement BuildDiagnosticDis(XmlElement dynInfo, InstanceVariables onlineData)
        {
            // The "+" and "-" trace lines mark entry to and exit from this method in the
            // "Documentation" trace category.
            Trace.WriteLine("+ BuildDiagnosticDis", "Documentation");

            SXmlElement root = new SXmlElement("root");

            // This argument, built without parList, is the one passed to every block's
            // DataFunction; the page-list call below gets its own argument that includes parList.
            DtmMethodArgument argument = new DtmMethodArgument(onlineData, context, dictionary, 0);
            // This is a direct cast outside the per-block try, so a library of another type throws
            // here and no root is returned.
            DisFunctions scanFunctions = (DisFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // Each entry in Blocks describes one diagnostic block, and its ViewType decides the
            // XML shape produced for it.
            MvItemInfoList itemList = (MvItemInfoList)scanFunctions.InvokeFunction("DiagValuePageList", new DtmMethodArgument(onlineData, context, dictionary, 0, parList), null);

            for (int i = 0; i < itemList.Blocks.Count; i++)
            {
                // Each case adds its element to root only as its last step, so a block that throws
                // adds nothing to root; the exception is traced and the loop goes on with the next
                // block.
                try
                {
                    MvItemInfoList info = itemList.Blocks[i];

                    // A ViewType other than the three handled cases produces no output for that
                    // block.
                    switch (info.ViewType)
                    {
                        // Seperate gives one Parameter directly under root, whose Value is the
                        // ErrorText of the block's DiagnosisItemDataDiagPage result.
                        case MvItemInfoList.ViewTypeSelection.Seperate:
                            SXmlElement param = new SXmlElement("Parameter");
                            AddAttribute("Name", info.Name, param);
                            AddAttribute("Text", info.Label, param);
                            DiagnosisItemDataDiagPage valueP = info.DataFunction(dynInfo, info.Name, argument) as DiagnosisItemDataDiagPage;
                            AddAttribute("Value", valueP.ErrorText, param);
                            root.AddElement(param);
                            break;

                        // List gives a Page carrying the block's label and name, with one
                        // Parameter per item in info.Items, in list order.
                        case MvItemInfoList.ViewTypeSelection.List:
                            SXmlElement page = new SXmlElement("Page");
                            AddAttribute("Label", info.Label, page);
                            AddAttribute("PageName", info.Name, page);
                            for (int s = 0; s < info.Items.Count; s++)
                            {
                                param = new SXmlElement("Parameter");
                                AddAttribute("Name", info.Items[s].Name, param);
                                AddAttribute("Text", info.Items[s].Label, param);
                                // An item without a DataFunction is not evaluated; it gets a
                                // single space as its Value.
                                if (info.Items[s].DataFunction != null)
                                {
                                    DiagnosisItemDataDiagParameter value = info.Items[s].DataFunction(dynInfo, info.Items[s].Name, argument) as DiagnosisItemDataDiagParameter;
                                    AddAttribute("Value", value.Text, param);
                                }
                                else
                                {
                                    AddAttribute("Value", " ", param);
                                }

                                page.AddElement(param);
                            }

                            root.AddElement(page);
                            break;

                        // Table nests Page > Parameter named Name+"Table" > Table > one Column per
                        // caption > one Parameter per cell.
                        case MvItemInfoList.ViewTypeSelection.Table:
                            page = new SXmlElement("Page");
                            AddAttribute("Label", info.Label, page);
                            AddAttribute("PageName", info.Name, page);
                            MvTableItemInfo ti = info as MvTableItemInfo;
                            SXmlElement table = new SXmlElement("Parameter");
                            AddAttribute("Name", info.Name + "Table", table);
                            AddAttribute("Text", string.Empty, table);
                            SXmlElement topTable = new SXmlElement("Table");
                            AddAttribute("Name", info.Name + "Table", topTable);
                            AddAttribute("Visible", true.ToString(), topTable);

                            // The column count comes from the caption array, so each row returned
                            // by GetRow must hold at least nCols entries; any extra entries are
                            // ignored.
                            int nCols = ti.Caption.Length;
                            SXmlElement[] tableA = new SXmlElement[nCols];
                            for (int x = 0; x < nCols; x++)
                            {
                                tableA[x] = new SXmlElement("Column");
                                AddAttribute("Name", info.Name + "Col" + x, tableA[x]);
                                AddAttribute("Text", ti.Caption[x], tableA[x]);
                            }

                            DiagnosisItemDataDiagTable dataT = info.DataFunction(dynInfo, info.Name, argument) as DiagnosisItemDataDiagTable;

                            // Cells are filled column by column. For example, with 2 captions and
                            // 3 rows, Column 0 receives Col0Row0, Col0Row1 and Col0Row2, and
                            // Column 1 receives Col1Row0 through Col1Row2.
                            for (int row = 0; row < dataT.RowCount; row++)
                            {
                                string[] values = dataT.GetRow(row);
                                for (int col = 0; col < nCols; col++)
                                {
                                    param = new SXmlElement("Parameter");
                                    AddAttribute("Name", info.Name + "Col" + col + "Row" + row, param);
                                    AddAttribute("Value", values[col], param);
                                    tableA[col].AddElement(param);
                                }
                            }

                            // Columns are attached to the Table only after all rows are read, so
                            // they appear in caption order.
                            for (int x = 0; x < nCols; x++)
                            {
                                topTable.AddElement(tableA[x]);
                            }

                            table.AddElement(topTable);

                            page.AddElement(table);
                            root.AddElement(page);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The message carries the failing block's name and the exception message.
                    Trace.WriteLine("  BuildDiagnosticDis " + itemList.Blocks[i].Name + " Error: itemList.Blocks[i].Name" + ex.Message, "Documentation");
                }
            }

            Trace.WriteLine("- BuildDiagnosticDis", "Documentation");

            return root;
        }

        /// <summary>
        /// Build configuration section
        /// </summary>
        /// <param name="dynInfo">The dynamic information.</param>
        /// <returns></returns>
        private SXmlElement BuildConfiguration(XmlElement dynInfo)
        {
            // value is shared by the DeviceVersion and ApprovalWhg parameters and is reset before
            // the ApprovalWhg lookup.
            string value = string.Empty;
            SXmlElement param;

            SXmlElement root = new SXmlElement("root");

            // The sub-device id is decoded from context.DeviceTypeId, and its measuring type
            // chooses between this path and the MET path.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // The MET path returns its own root, so none of the steps below run for it.
            bool met = (int)id.MeasType == 160;
            if (met)
            {
                return this.BuildConfigurationMet(dynInfo);
            }

            DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // The DeviceVersion parameter is written only when the library reports platform switch
            // support and the measuring type is Point.
            if (methods.PlattformSwitchSupport(context))
            {
                if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Point)
                {
                    // For "P3" the value is dictionary text userA_sId_19, and for "P2" it is
                    // userA_sId_18. Each gets a fixed prefix only when the vendor short name
                    // matches. Any other setting leaves value empty, and the parameter is still
                    // added with an empty Value.
                    if (VariablesAccess.GetValue("FirmwareVersionConfig") == "P3")
                    {
                        if (context.DtmVendor.ShortName.ToString() == "ZALVAREN")
                        {
                            value = "plics plus ";
                        }

                        value += dictionary.Text("userA_sId_19");
                    }
                    else if (VariablesAccess.GetValue("FirmwareVersionConfig") == "P2")
                    {
                        if (context.DtmVendor.ShortName.ToString() == "ZALVAREN")
                        {
                            value = "plics ";
                        }

                        value += dictionary.Text("userA_sId_18");
                    }

                    param = new SXmlElement("Parameter");
                    AddAttribute("Name", "DeviceVersion", param);
                    AddAttribute("Text", this.dictionary.Text("31257"), param);
                    AddAttribute("Value", value, param);
                    root.AddElement(param);
                }
            }

            // This fetches the same namespace's library as methods above, so that library is
            // resolved again here.
            DtmMethodsBase scanFunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, 0, parList);

            // The WHG check takes the integer FirmwareVersion from devData, so that variable has
            // to exist at this point.
            if (scanFunctions.CheckWhg(context, devData.GetVariable("FirmwareVersion").ValueInt))
            {
                // When no ApprovalWhg variable exists, the section stays without an approval
                // entry.
                Variable var = devData.GetVariable("ApprovalWhg");
            if (var != null)
            {
                Parameter par = this.parList.Items.GetItemByName("ApprovalWhg");
                // The name of the list-building function is read from the parameter's ListFunction
                // property (empty by default) and invoked by name; the result must be a
                // SelectionList.
                SelectionList options = (SelectionList)scanFunctions.InvokeFunction((string)par.GetPropertyValue("ListFunction", string.Empty), argument, null);

                if (options != null)
                {
                    value = string.Empty;

                    int intValue = VariablesAccess.GetIntValue("ApprovalWhg");
                    // This is a linear search: the label of the first item whose NumValue equals
                    // the stored integer becomes the value. For example, a stored value of 2 with
                    // items {1:"A", 2:"B"} gives "B". With no match, value stays empty.
                    foreach (SelctionListItem item in options.Items)
                    {
                        if (item.NumValue == intValue)
                        {
                            value = item.Label;
                            break;
                        }
                    }

                    param = new SXmlElement("Parameter");
                    AddAttribute("Name", "ApprovalWhg", param);
                    AddAttribute("Text", VariablesAccess.GetText("ApprovalWhg"), param);
                    AddAttribute("Value", value, param);

                    root.AddElement(param);
                }
            }
            }

            return root;
        }

        /// <summary>
        /// Build configuration section for (MET devices)
        /// </summary>
        /// <param name="dynInfo">The dynamic information.</param>
        /// <returns></returns>
        private SXmlElement BuildConfigurationMet(XmlElement dynInfo)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(this.context.DeviceTypeId);
            // DISG1 devices get the single-entry DIS configuration instead of the communication
            // and SIL entries below.
            if (id.FamilyName == "DISG1")
            {
                return this.BuildConfigurationDis(dynInfo);
            }

            string value = string.Empty;
            SXmlElement param;
            SXmlElement root = new SXmlElement("root");

            // The parameter definition supplies the ListFunction name used to build the options
            // for CommunicationHardwareSel.
            Parameter par = this.parList.Items.GetItemByName("CommunicationHardwareSel");
            MetScanPrMethods scanFunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, 0, parList);

            // The selection list is resolved by name from the parameter's ListFunction and matched
            // against the stored integer, just as for ApprovalWhg.
            SelectionList options = (SelectionList)scanFunctions.InvokeFunction((string)par.GetPropertyValue("ListFunction", string.Empty), argument, null);
            if (options != null)
            {
                value = string.Empty;

                int intValue = VariablesAccess.GetIntValue("CommunicationHardwareSel");
                foreach (SelctionListItem item in options.Items)
                {
                    if (item.NumValue == intValue)
                    {
                        value = item.Label;
                        break;
                    }
                }

                // The element is named CommunicationHardware, while its Text and Value come from
                // the CommunicationHardwareSel variable.
                param = new SXmlElement("Parameter");
                AddAttribute("Name", "CommunicationHardware", param);
                AddAttribute("Text", VariablesAccess.GetText("CommunicationHardwareSel"), param);
                AddAttribute("Value", value, param);

                root.AddElement(param);
            }

            // The SIL approval entry appears only when CheckSil accepts the argument. The par and
            // options variables are reused for it.
            if (scanFunctions.CheckSil(argument))
            {
                par = this.parList.Items.GetItemByName("ApprovalSil");
                options = (SelectionList)scanFunctions.InvokeFunction((string)par.GetPropertyValue("ListFunction", string.Empty), argument, null);

                if (options != null)
                {
                    value = string.Empty;

                    // The same first-match search turns the stored ApprovalSil integer into its
                    // list label; with no match the Value is empty.
                    int intValue = VariablesAccess.GetIntValue("ApprovalSil");
                    foreach (SelctionListItem item in options.Items)
                    {
                        if (item.NumValue == intValue)
                        {
                            value = item.Label;
                            break;
                        }
                    }

                    param = new SXmlElement("Parameter");
                    AddAttribute("Name", "ApprovalSil", param);
                    AddAttribute("Text", VariablesAccess.GetText("ApprovalSil"), param);
                    AddAttribute("Value", value, param);

                    root.AddElement(param);
                }
            }

            return root;
        }

        /// <summary>
        /// Build configuration section for DIS sensor (MET devices)
        /// </summary>
        /// <param name="dynInfo">The dynamic information.</param>
        /// <returns></returns>
        private SXmlElement BuildConfigurationDis(XmlElement dynInfo)
        {
            SXmlElement param;
            SXmlElement root = new SXmlElement("root");

            DisFunctions scanFunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DisFunctions;
            DtmMethodArgument argument = new DtmMethodArgument(this.devData, this.context, this.dictionary, 0, this.parList);
            // A Yes/No selection list is used to render the HART setting as a label rather than as
            // a raw number.
            SelectionList options = scanFunctions.YesNoList(argument);

            // The setting counts as yes (id 1) only when the HartCommunication integer equals
            // 0x334 exactly; every other value maps to id 0.
            bool value = devData.GetVariable("HartCommunication").ValueInt == 0x334;
            // GetLabelById receives the dictionary so that the Yes/No label comes back as
            // dictionary text.
            string valueText = options.GetLabelById(value ? 1 : 0, dictionary);

            param = new SXmlElement("Parameter");
            AddAttribute("Name", "HartCommunication", param);
            // The row label comes from a fixed dictionary key, not from the variable's own text.
            AddAttribute("Text", dictionary.Text("UserA_sId_130925_144311"), param);
            AddAttribute("Value", valueText, param);

            root.AddElement(param);

            return root;
        }

        /// <summary>
        /// Builds the device data content for P3 sensors.
        /// </summary>
        ///
        protected void GenerateP3DeviceDataPage()
        {
            // Definition of the Navigation Element for Documentation on DtmDevice "Device Name"
            NavPage navDeviceDataPage = new NavPage();
            navDeviceDataPage.Name = "DeviceData";                       // Don't change this line !
            // The page caption is dictionary text 3354. The page is added to nav before its items
            // are filled, so the items appear in the order they are added below.
            navDeviceDataPage.Text = this.dictionary.Text("3354");

            // add page to nav
            this.nav.Items.Add(navDeviceDataPage);

            // value is reassigned to a new ElementResult for each entry before it is added, so
            // each page item is a separate object.
            ElementResult value;

            /************** device info ***********************/
            value = new ElementResult("DeviceTag", VariablesAccess.GetName("DeviceTag"), VariablesAccess.GetValue("DeviceTag"));
            value.Synchronized = VariablesAccess.IsSyncronized("DeviceTag");
            navDeviceDataPage.Items.Add(value);

            // This direct cast requires the namespace's library to be a P3Functions.
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // The serial number is taken from the ASCII variable when the library reports it
            // available, and otherwise from the numeric Serialnumber variable.
            if (p3Functions.SerialnumberAsciiAvailable())
            {
                value = new ElementResult("Serialnumber", VariablesAccess.GetName("SerialNumberAscii_SerialNumberAscii"), VariablesAccess.GetValue("SerialNumberAscii_SerialNumberAscii"));
            }
            else
            {
                value = new ElementResult("Serialnumber", VariablesAccess.GetName("Serialnumber"), VariablesAccess.GetValue("Serialnumber"));
            }

            // A serial number of "0" is shown as "---".
            if (value.Value == "0")
            {
                value.Value = "---";
            }

            // The synchronized flag is always read from Serialnumber, even when the value came
            // from the ASCII variable.
            value.Synchronized = VariablesAccess.IsSyncronized("Serialnumber");
            navDeviceDataPage.Items.Add(value);

            value = new ElementResult("DeviceName", VariablesAccess.GetName("DeviceName"), VariablesAccess.GetValue("DeviceName"));
            value.Synchronized = VariablesAccess.IsSyncronized("DeviceName");
            navDeviceDataPage.Items.Add(value);

            /***** Approval Authority *************************/
            DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, 0, parList);

            // The WHG approval row depends on the integer FirmwareVersion, and it is added only
            // when ApprovalWhg has a non-empty value.
            bool siDevice = p3Functions.CheckWhg(context, devData.GetVariable("FirmwareVersion").ValueInt);
            if (siDevice)
            {
                // Doc. MET WHG PL
                if (VariablesAccess.GetValue("ApprovalWhg") != string.Empty)
                {
                    value = new ElementResult("ApprovalWhg", VariablesAccess.GetName("ApprovalWhg"), VariablesAccess.GetValue("ApprovalWhg"));
                    Variable v = VariablesAccess.GetInstanceVariable("ApprovalWhg", -1);
                    // Here synchronization is judged from the instance variable's status:
                    // Confirmed or Original count as synchronized, and any other status does not.
                    value.Synchronized = v.Status == Variables.InstanceVariables.InstanceDataStatusTypes.Confirmed || v.Status == Variables.InstanceVariables.InstanceDataStatusTypes.Original;
                    navDeviceDataPage.Items.Add(value);
                }
            }

            // Doc. MET SIL 3
            if (p3Functions.CheckSil(argument))
            {
                if (VariablesAccess.GetValue("ApprovalSil") != string.Empty)
                {
                    value = new ElementResult("ApprovalSil", VariablesAccess.GetName("ApprovalSil"), VariablesAccess.GetValue("ApprovalSil"));
                    Variable v = VariablesAccess.GetInstanceVariable("ApprovalSil", -1);
                    // SIL approval uses the same status rule as WHG, and it is shown only when
                    // CheckSil passes and ApprovalSil is not empty.
                    value.Synchronized = v.Status == Variables.InstanceVariables.InstanceDataStatusTypes.Confirmed || v.Status == Variables.InstanceVariables.InstanceDataStatusTypes.Original;
                    navDeviceDataPage.Items.Add(value);
                }
            }

            // parameter change counter
            if (P3Functions.IsPoint2x(context.DeviceTypeId) || P3Functions.IsPuls2x(context.DeviceTypeId) || P3Functions.IsAura(context.DeviceTypeId) || P3Functions.IsPuls42(context.DeviceTypeId) || P3Functions.IsBar1x(context.DeviceTypeId) || p3Functions.IsMet8xx(argument))
            {
                value = new ElementResult("ParameterModificationInfo_GlobalChangeCounter", VariablesAccess.GetName("ParameterModificationInfo_GlobalChangeCounter"), VariablesAccess.GetValue("ParameterModificationInfo_GlobalChangeCounter"));
                value.Synchronized = true;
                navDeviceDataPage.Items.Add(value);
            }

            // DTM Version creation date, last DTM save
            if (context.IsApp == false)
            {
                value = new ElementResult("DtmVersionCreation", VariablesAccess.GetName("DtmVersionCreation"), VariablesAccess.GetValue("DtmVersionCreation"));
                value.Synchronized = true;
                navDeviceDataPage.Items.Add(value);
                value = new ElementResult("DTMVersionLastSave", VariablesAccess.GetName("DTMVersionLastSave"), VariablesAccess.GetValue("DTMVersionLastSave"));
                value.Synchronized = true;
                navDeviceDataPage.Items.Add(value);
            }


            /******************* Electronics Sensor ********************************/

            // Definition of the Navigation Element for Documentation on Electronics Main
            NavPage navMainElectronicPage = new NavPage();
            // The sensor electronics page is a child of the device data page and appears under it
            // in the navigation tree.
            navMainElectronicPage.Name = "Sensorelectronics";
            navMainElectronicPage.Text = this.dictionary.Text("userB_sId_342");
            navDeviceDataPage.ChildNavPages.Add(navMainElectronicPage);

            // The variant variable is taken from MainElectronics when present, otherwise from
            // ElectronicsInformation; when neither exists, no variant entry is written.
            string id = string.Empty;
            if (this.devData.GetVariable("MainElectronics_ElectronicsVariant") != null)
            {
                id = "MainElectronics_ElectronicsVariant";
            }
            else if (this.devData.GetVariable("ElectronicsInformation_ElectronicsVariant") != null)
            {
                id = "ElectronicsInformation_ElectronicsVariant";
            }

            if (id != string.Empty)
            {
                value = new ElementResult("ElectronicsVariant", VariablesAccess.GetName(id), VariablesAccess.GetValue(id));
                value.Synchronized = VariablesAccess.IsSyncronized(id);

                // The variant shows "---" when its value is "0" or empty, or when it is not
                // synchronized.
                if ((value.Value == "0" || value.Value == string.Empty) || (value.Synchronized == false))
                {
                    value.Value = "---";
                }

                navMainElectronicPage.Items.Add(value);
            }

            // The library supplies the firmware variable name. Only an unsynchronized value is
            // replaced by "---", so a value of "0" is shown as is.
            string parNameFwVer = p3Functions.GetParNameFirmwareVersionAscii();
            value = new ElementResult("FirmwareVersionAscii", VariablesAccess.GetName(parNameFwVer), VariablesAccess.GetValue(parNameFwVer));
            value.Synchronized = VariablesAccess.IsSyncronized(parNameFwVer);

            if (value.Synchronized == false)
            {
                value.Value = "---";
            }

            navMainElectronicPage.Items.Add(value);

            // The hardware version name also comes from the library and follows the same "---"
            // rule as the variant: "0", empty or unsynchronized.
            string parNameHwAscii = p3Functions.GetParNameHwVersionAscii();
            value = new ElementResult("HardwareVersion", VariablesAccess.GetName(parNameHwAscii), VariablesAccess.GetValue(parNameHwAscii));
            value.Synchronized = VariablesAccess.IsSyncronized(parNameHwAscii);

            if ((value.Value == "0" || value.Value == string.Empty) || (value.Synchronized == false))
            {
                value.Value = "---";
            }

            navMainElectronicPage.Items.Add(value);

            /******************* AddElectronics Sensor ********************************/
            if (p3Functions.AddElectronicsVisible(new DtmMethodArgument(devData, context, dictionary, 0, parList)) == true)
            {
                NavPage navAddElectronicPage = new NavPage();
                navAddElectronicPage.Name = "AddElectronics";
                navAddElectronicPage.Text = this.dictionary.Text("userB_sId_343");
                navDeviceDataPage.ChildNavPages.Add(navAddElectronicPage);
                // The library supplies the variant variable name, which is requested again for the
                // name, the value and the synchronized flag.
                value = new ElementResult("AddElectronicsElectronicsVariant", VariablesAccess.GetName(p3Functions.GetParNameAddElectronicsVariant()), VariablesAccess.GetValue(p3Functions.GetParNameAddElectronicsVariant()));
                value.Synchronized = VariablesAccess.IsSyncronized(p3Functions.GetParNameAddElectronicsVariant());
                // On this page "0" or empty becomes "---", but unsynchronized values are kept,
                // unlike on the main electronics page.
                if (value.Value == "0" || value.Value == string.Empty)
                {
                    value.Value = "---";
                }

                navAddElectronicPage.Items.Add(value);
                // The software and hardware versions of the additional electronics use fixed
                // variable names and the same "0"-or-empty replacement.
                value = new ElementResult("AddElectronicsSoftwareVersion", VariablesAccess.GetName("AddElectronicsSoftwareVersion"), VariablesAccess.GetValue("AddElectronicsSoftwareVersion"));
                value.Synchronized = VariablesAccess.IsSyncronized("AddElectronicsSoftwareVersion");
                if (value.Value == "0" || value.Value == string.Empty)
                {
                    value.Value = "---";
                }

                navAddElectronicPage.Items.Add(value);
                value = new ElementResult("AddElectronicsHardwareVersion", VariablesAccess.GetName("AddElectronicsHardwareVersion"), VariablesAccess.GetValue("AddElectronicsHardwareVersion"));
                value.Synchronized = VariablesAccess.IsSyncronized("AddElectronicsHardwareVersion");

                if (value.Value == "0" || value.Value == string.Empty)
                {
                    value.Value = "---";
                }

                navAddElectronicPage.Items.Add(value);
            }
        }
    }
}

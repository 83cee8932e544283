/*
 * Builds the selection lists the runtime offers for device settings: address writability, Profibus
 * ident numbers, several unit lists, measured-value sources for channel and display, display
 * language and layout, scaling quantity and units, and the measuring application. Each call makes
 * a new SelectionList and fills it with SelctionListItem pairs of a fixed code string and a text
 * looked up in arg.Dictionary. Some items are bound through a BoolFunction to a visibility
 * predicate and arg. Lists built that way end in FilterVisibleItems with arg.GenerateMaxEnumList.
 * Unit lists turn numeric codes into names through a UnitList table, either PB_FF or HART.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : P3Functions
    {

        /// <summary>
        /// Liste der Möglichkeiten, wie die Geräteadresse eingestellt ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste der Möglichkeiten, wie die Geräteadresse eingestellt ist")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public SelectionList DeviceAddressWritabilityList(DtmMethodArgument arg)
        {
            // Three unconditional entries with the values 0, 1 and 2. The values are fixed, while
            // each caption comes from arg.Dictionary, so only the texts change with the dictionary
            // in use.
            SelectionList ret = new SelectionList();
            ret.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_640")));
            ret.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_641")));
            ret.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_642")));
            return ret;
        }


        /// <summary>
        /// Profibus Ident Number
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahl Profibus Ident Number")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
        {
            // The first five entries are added on every call, in this order, so value "0" ends up
            // fifth, after 241, rather than first. Their captions come from dictionary keys of two
            // different prefixes, and the code treats them alike.
            SelectionList ret = new SelectionList();
            ret.Items.Add(new SelctionListItem("1",arg.Dictionary.Text("dev2_sId_494")));
            ret.Items.Add(new SelctionListItem("127",arg.Dictionary.Text("dev2_sId_499")));
            ret.Items.Add(new SelctionListItem("240", arg.Dictionary.Text("dev2_sId_495")));
            ret.Items.Add(new SelctionListItem("241",arg.Dictionary.Text("dev2_sId_496")));
            ret.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("dev1_sId_639")));
            // Entry 249 is appended only when the context's vendor short name equals this literal.
            // C# string == compares ordinally and is case-sensitive, and a null ShortName simply
            // compares false. With any other vendor the list holds exactly the five entries above.
            if (arg.Context.DtmVendor.ShortName=="ZALVAREN")
            {
                ret.Items.Add(new SelctionListItem("249",arg.Dictionary.Text("dev1_sId_140128_114822")));
            }    
            return ret;
        }

        /// <summary>
        /// PA_VALUE_STATUS_ARRAY.Unit_OUT_1 (OUT_SCALE:UNIT_1)
        /// </summary>
        /// <param name="arg"></param>    
        /// <returns></returns>
        [DtmFunction("Liste der Einheiten für Out Scale Unit")]
        [UsedVariables()]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId sdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Names are looked up in the PB_FF table, so every number in the array below is a code
            // of that table, not a HART code as in ScalingUnitsList.
            UnitList units = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size="2";
            // Candidate codes in display order. The whole array goes to CheckSiLimited together
            // with arg, and its result replaces codelist, so the loop below sees only what that
            // helper returns.
            int[] codelist = new int[] {  1000, 1001, 1002, 1010, 1012, 1013, 1018, 1019, 1020, 
		                                  1034, 1035, 1036, 1037, 1038, 1041, 1042, 1043, 1044, 
		                                  1048, 1049, 1050, 1051, 1052, 1088, 1089, 1092, 1093, 
		                                  1094, 1097, 1099, 1100, 1103, 1105, 1130, 1132, 1133, 
		                                  1136, 1137, 1138, 1141, 1144, 1145, 1146, 1149, 1152, 
		                                  1155, 1157, 1318, 1319, 1320, 1321, 1322, 1323, 1324, 
		                                  1325, 1326, 1327, 1328, 1329, 1330, 1331, 1332, 1333, 
		                                  1342, 1347, 1348, 1349, 1350, 1351, 1352, 1353, 1354, 
		                                  1356, 1357, 1358, 1359, 1362, 1363, 1364, 1365, 1366, 
		                                  1367, 1368, 1369, 1370, 1371, 1372, 1373, 1374     };
            codelist = CheckSiLimited(codelist, arg);
            // Each code that remains becomes one item. For example, code 1342 gives the value
            // "1342" (the int in decimal) and the text units.Unit(1342) from the PB_FF table.
            // Items keep the order of the array CheckSiLimited returned.
            for (int i = 0; i < codelist.Length; i++)
            {
                list.Items.Add(new SelctionListItem(codelist[i].ToString(), units.Unit(codelist[i])));
            }
            return list;
        }
		/// <summary>
        /// PA_TB1.SECONDARY_VALUE_1.UNIT von "Setup/Signal/Differenz-druck signal/Einheit"
        /// </summary>
        /// <param name="arg"></param>        
        /// <returns></returns>
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables()]
        [UsedFunctions("PhysicalUnitList")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PA_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            UnitList units = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size="2";
            // The result is exactly what PhysicalUnitList returns for the same arg; this method
            // adds and removes nothing, which is why the UsedFunctions attribute names only
            // PhysicalUnitList.
            return PhysicalUnitList(arg);
        }

        /// <summary>
        /// PA_TB1.SECONDARY_VALUE_2.UNIT von "Setup/Signal - Primär oder System/Druck signal/Einheit"
        /// </summary>
        /// <param name="arg"></param>        
        /// <returns></returns>
        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables()]
        [UsedFunctions("PhysicalUnitList")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
        {
            UnitList units = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size="2";
            // Starts from PhysicalUnitList's result for the same arg and appends PB_FF code 1342
            // as the last item. This list therefore offers one entry more than the Secondary Value
            // 1 list, which passes PhysicalUnitList through unchanged.
            SelectionList ret= PhysicalUnitList(arg);
            // Uses the item constructor that takes the code as an int, whereas the loops elsewhere
            // pass codelist[i].ToString(). The text comes from the same PB_FF table as the other
            // entries.
            ret.Items.Add(new SelctionListItem(1342, units.Unit(1342)));
            return ret;
        }

                /// <summary>
        /// PA_TB1.PRIMARY_VALUE.UNIT using for calibrationTestTextbox
        /// </summary>
        /// <param name="arg"></param>        
        /// <returns></returns>
        [DtmFunction("Liste der Einheiten für Secondary Value 2 (abgeglichener Wert)")]
        [UsedVariables()]
        [UsedFunctions("PhysicalUnitList")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public  SelectionList PA_TB1_AdjustedValueUnitList(DtmMethodArgument arg)
        {
            UnitList units = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size="2";
            // Built by the same steps as PA_TB1_SecondaryValue2UnitList: PhysicalUnitList's result
            // with code 1342 appended last. A change to one of the two methods does not carry over
            // to the other.
            SelectionList ret= PhysicalUnitList(arg);
            ret.Items.Add(new SelctionListItem(1342, units.Unit(1342)));
            return ret;
        }

        /// <summary>
        /// PA_TB1.PRIMARY_VALUE.UNIT
        /// </summary>
        /// <param name="arg"></param>    
        /// <returns></returns>
        [DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PA_TB1_PrimaryValueUnitList(DtmMethodArgument arg)
        {            
            UnitList units = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size="2";
            // A fixed set of six PB_FF codes. Unlike PaOutscaleUnitList it does not go through
            // CheckSiLimited, so every call returns all six, in this order, whatever the device or
            // context.
            int[] codelist = new int[] { 1013, //m 
                                          1012, //mm 
                                          1010, //feet 
                                          1019, //inch
                                          1018,  //cm
                                          1342 // % - PB AI 3  
                };
            // Each code becomes an item whose value is its decimal string and whose text is
            // units.Unit(code) from the PB_FF table. For example, 1013 gives value "1013".
            for (int i = 0; i < codelist.Length; i++)
            {
                list.Items.Add(new SelctionListItem(codelist[i].ToString(), units.Unit(codelist[i])));
            }
            return list;
        }

        /// <summary>
        /// Eigenschaften : Process Value Source   
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für Quelle für Skalierung")]
        [UsedVariables()]
        [UsedFunctions("ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValueHeightVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueDensityCompHeightVisible,ChannelDiffPressureVisible,IsFlowApplication,IsDensityVisible,StaticPressureVisible")]
        [DDExportableList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList ChannelList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId SubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // 1 = Prozessdruck
            // 2 = Differenzdruck
            // 3 = Füllstand
            // 4 = Hydrostatischer Druck
            byte MesstypeGeraet = (byte)SubDevice.MeasType;
            // Each item is added with a BoolFunction that binds one visibility predicate to arg.
            // Nothing is dropped while the list is being built; only the FilterVisibleItems call
            // at the end decides which entries the caller gets.
            SelectionList list = new SelectionList(); //PN_908
            list.Size = "2";
            // This is the inverse of arg.AssistantMode, so it is true only when the function runs
            // outside assistant mode.
            bool isProgramming = !(arg.AssistantMode);

            // Seven items share the value 285 and differ only in text key and predicate. The
            // predicate order ProcessPressure, Height, Pressure, DiffPressure, Interface, Density,
            // DensityCompHeight repeats in the 323 and 274 groups below. ProcessPressure and
            // Pressure share one text key, and so do Height and DensityCompHeight. Several items
            // in a group can carry the same value, so which text is shown for 285 depends on which
            // predicates hold.
            list.Items.Add(new SelctionListItem("285", arg.Dictionary.Text("dev1_sId_131030_134730")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
            list.Items.Add(new SelctionListItem("285", arg.Dictionary.Text("dev1_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
            list.Items.Add(new SelctionListItem("285", arg.Dictionary.Text("dev1_sId_131030_134730")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
            list.Items.Add(new SelctionListItem("285", arg.Dictionary.Text("dev1_sId_131030_141205")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
            list.Items.Add(new SelctionListItem("285", arg.Dictionary.Text("dev1_sId_131030_141706")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
            list.Items.Add(new SelctionListItem("285", arg.Dictionary.Text("dev1_sId_131030_142123")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
            list.Items.Add(new SelctionListItem("285", arg.Dictionary.Text("dev1_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

            // Second group, value 323, with the same predicate sequence as the 285 group but its
            // own text keys. Again the ProcessPressure and Pressure entries use one key, and so do
            // the Height and DensityCompHeight entries.
            list.Items.Add(new SelctionListItem("323", arg.Dictionary.Text("dev1_sId_131030_140254")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
            list.Items.Add(new SelctionListItem("323", arg.Dictionary.Text("dev1_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
            list.Items.Add(new SelctionListItem("323", arg.Dictionary.Text("dev1_sId_131030_140254")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
            list.Items.Add(new SelctionListItem("323", arg.Dictionary.Text("dev1_sId_131030_141341")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
            list.Items.Add(new SelctionListItem("323", arg.Dictionary.Text("dev1_sId_140123_081823")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
			list.Items.Add(new SelctionListItem("323", arg.Dictionary.Text("dev1_sId_140123_081702")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
            list.Items.Add(new SelctionListItem("323", arg.Dictionary.Text("dev1_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);


            // Third group, value 274, in the same predicate order with a third set of text keys.
            // The three groups map one to one onto values 0, 1 and 2 of the pb/ff block in
            // DisplayMessgroessen, which uses the same keys in the same order.
            list.Items.Add(new SelctionListItem("274", arg.Dictionary.Text("dev1_sId_131030_140349")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
            list.Items.Add(new SelctionListItem("274", arg.Dictionary.Text("dev1_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
            list.Items.Add(new SelctionListItem("274", arg.Dictionary.Text("dev1_sId_131030_140349")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
            list.Items.Add(new SelctionListItem("274", arg.Dictionary.Text("dev1_sId_131030_141517")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
            list.Items.Add(new SelctionListItem("274", arg.Dictionary.Text("dev1_sId_131030_142039")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
            list.Items.Add(new SelctionListItem("274", arg.Dictionary.Text("dev1_sId_140123_081626")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
            list.Items.Add(new SelctionListItem("274", arg.Dictionary.Text("dev1_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);

            // From here on, single items are each tied to one predicate. IsFlowApplication gates
            // three of them (317, 319 and 321), so those three share one visibility condition.
            list.Items.Add(new SelctionListItem("271", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);

            list.Items.Add(new SelctionListItem("317", arg.Dictionary.Text("57")), new BoolFunction(IsFlowApplication), arg);
            list.Items.Add(new SelctionListItem("325", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
            list.Items.Add(new SelctionListItem("315", arg.Dictionary.Text("dev1_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);
            list.Items.Add(new SelctionListItem("319", arg.Dictionary.Text("dev1_sId_130522_080040")), new BoolFunction(IsFlowApplication), arg);
            list.Items.Add(new SelctionListItem("321", arg.Dictionary.Text("dev1_sId_130522_080122")), new BoolFunction(IsFlowApplication), arg);
            // Entry 283 is added without a predicate.
            list.Items.Add(new SelctionListItem("283", arg.Dictionary.Text("dev1_sId_130522_134418")));

            // Entry 316 takes isProgramming as a third constructor argument instead of a
            // BoolFunction, so its handling depends on assistant mode, not on the application
            // predicates.
            list.Items.Add(new SelctionListItem("316",arg.Dictionary.Text("dev2_sId_205"), isProgramming));

            // What FilterVisibleItems returns for arg.GenerateMaxEnumList is the result. The same
            // predicates as in DisplayMessgroessen appear here, and the UsedFunctions attribute
            // lists exactly the predicates bound above.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Eigenschaften Gerät : Anzeige Darstellung   
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Display: Darstellung")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public override SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            // Three unconditional entries with values 10001, 10002 and 10003. Unlike the language
            // list, it sets Size to "2" the way the channel and unit lists do.
            SelectionList list = new SelectionList(); //PN_706
            list.Size = "2";
            list.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("38")));
            list.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("dev1_sId_131128_132405")));
            list.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("dev1_sId_131128_132538")));
            return list;
        }

        /// <summary>
        // Eigenschaften Gerät : Anzeige Sprache   
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public override SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            // Item values are fixed numeric codes that are not ordered. The trailing comments name
            // the language meant for each dictionary key, and the order of Add calls is the
            // display order.
            SelectionList list = new SelectionList(); //PN_106
            list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));  //"chinesisch"
            list.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));  //"englisch"
            list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));  //"französisch"
            list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));  //"deutsch"
            list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("dev1_sId_120206_080650")));  //"italienisch"
            list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));  //"japanisch"
            list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));  //"niederländisch"
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615"))); //"russisch"
            // The two entries inside this branch are added only when IsBarRevision2(arg) is true,
            // and they go between the Russian and the Portuguese entries. The list has 13 entries
            // on such revisions and 11 otherwise.
            if (IsBarRevision2(arg))
            {
                list.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633"))); //"ungarisch"
                list.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634"))); //"tschechisch"
            }                    
            list.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("dev1_sId_130417_115348")));  //"portugiesisch"
			list.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("dev1_sId_130417_115356")));  //"spanisch"    
            list.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("dev1_sId_130417_115252")));//"bosnisch-kroatisch-serbisch"
            return list;
        }

        /// <summary>
        /// Liste für Anzeigewert auf Seite Display
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsFlowApplication,ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueHeightVisible,ListItemPhysicalValueDensityCompHeightVisible,ChannelDiffPressureVisible,IsDensityVisible,StaticPressureVisible,CurrentOutput2Visible")]
        [DDExportableList()]
        public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
            // The content depends only on the bus type read from the sub-device id built from
            // arg.Context.DeviceTypeId. A bus type that matches none of the five cases leaves the
            // list empty, and the empty list still goes through FilterVisibleItems.
            SelectionList list = new SelectionList();
            ZalvarenSubDeviceId SubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (SubDevice.BusType)
            {
                // The three HART bus types fall through to one shared block, so they get identical
                // entries in identical order.
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // In the HART block, value 0 is shared by seven entries, each gated by its own
                    // predicate. Entries 1, 3, 4, 2, 26 and 5 are added without a predicate. Entry
                    // 20, gated by CurrentOutput2Visible, appears only for HART.
                    list.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("57")), new BoolFunction(IsFlowApplication), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2913")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10144")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10139")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2914")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("131")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2003")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2003")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("25", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
                    list.Items.Add(new SelctionListItem("21", arg.Dictionary.Text("dev1_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9"))); // Lagetemperatur
                    list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10"))); // Elektronik-Temperatur
                    list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3502"))); //analoge Stromausgang 
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11"))); // Schleifenstrom
                    list.Items.Add(new SelctionListItem("23", arg.Dictionary.Text("dev1_sId_130522_080040")), new BoolFunction(IsFlowApplication), arg);
                    list.Items.Add(new SelctionListItem("24", arg.Dictionary.Text("dev1_sId_130522_080122")), new BoolFunction(IsFlowApplication), arg);
                    list.Items.Add(new SelctionListItem("26", arg.Dictionary.Text("dev1_sId_130522_134418")));
                    list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("dev2_sId_205")));
                    list.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("dev1_sId_111021_162327")), new BoolFunction(CurrentOutput2Visible), arg);
                    break;
                // Profibus and FF share one block. Values 0, 1 and 2 each appear seven times with
                // the same predicate sequence and text keys as the 285, 323 and 274 groups of
                // ChannelList. For example, value 1 here shows the same text as 323 there. The
                // single items map the same way: 22↔317, 27↔271, 25↔325, 21↔315, 23↔319, 24↔321,
                // 26↔283 and 5↔316.
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_131030_134730")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_131030_134730")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_131030_141205")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_131030_141706")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_131030_142123")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("dev1_sId_131030_140649")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_131030_140254")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_131030_140254")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_131030_141341")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_140123_081823")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_140123_081702")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("dev1_sId_131030_140916")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_131030_140349")), new BoolFunction(ListItemPhysicalValueProcessPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_131030_140349")), new BoolFunction(ListItemPhysicalValuePressureVisible), arg);
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_131030_141517")), new BoolFunction(ListItemPhysicalValueDiffPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_131030_142039")), new BoolFunction(ListItemPhysicalValueInterfaceVisible), arg);
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_140123_081626")), new BoolFunction(ListItemPhysicalValueDensityVisible), arg);
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("dev1_sId_131030_141023")), new BoolFunction(ListItemPhysicalValueDensityCompHeightVisible), arg);
                    list.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("57")), new BoolFunction(IsFlowApplication), arg);
                    list.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("10139")), new BoolFunction(ChannelDiffPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("25", arg.Dictionary.Text("2914")), new BoolFunction(IsDensityVisible), arg);
                    list.Items.Add(new SelctionListItem("21", arg.Dictionary.Text("dev1_sId_130522_135259")), new BoolFunction(StaticPressureVisible), arg);
                    list.Items.Add(new SelctionListItem("23", arg.Dictionary.Text("dev1_sId_130522_080040")), new BoolFunction(IsFlowApplication), arg);
                    list.Items.Add(new SelctionListItem("24", arg.Dictionary.Text("dev1_sId_130522_080122")), new BoolFunction(IsFlowApplication), arg);
                    list.Items.Add(new SelctionListItem("26", arg.Dictionary.Text("dev1_sId_130522_134418")));
                    // Here entry 5 has no condition, while its ChannelList counterpart 316 depends
                    // on isProgramming.
                    list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("dev2_sId_205")));
                    // Values 7, 8 and 9 are added without a predicate and exist only in the pb/ff
                    // block; the HART block has no entries with these values.
                    list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("dev1_sId_429"))); // Schaltzeiten
					list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("dev1_sId_430"))); // Sensorstatus
					list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("dev1_sId_431"))); // IO-Status                  
                    break;
            }
            // Both bus-type blocks are filtered in the same way as ChannelList, so predicate
            // results decide which of the duplicated 0, 1 and 2 entries remain.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Skalierung: Liste Skalierungsgröße
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>SelectionList</returns>
        [DtmFunction("Skalierung: Liste Skalierungsgröße")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            // Values 0 to 6 match the switch cases in ScalingUnitsList, where each value selects
            // one set of HART unit codes. For example, 4 selects the pressure codes and 6 the
            // three temperature codes.
            SelectionList ret = new SelectionList();
            ret.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("dev1_sId_130128_134710")));          //“Füllstand”   //Level
            ret.Items.Add(new SelctionListItem("1",arg.Dictionary.Text("2611")));                                //“Durchfluss”  //Flow
            ret.Items.Add(new SelctionListItem("2",arg.Dictionary.Text("2610")));                                //“Volumen”     //Volume
            ret.Items.Add(new SelctionListItem("3",arg.Dictionary.Text("78")));                                  //“Masse”       //Mass
            ret.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144")));                              //“Druck”   
			ret.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")));                                 //FlowVelocity
			ret.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("19")));       
            return ret;
        }

        /// <summary>
        /// Skalierung: Liste Skalierungseinheiten
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>SelectionList</returns>
        [DtmFunction("Skalierung: Liste Skalierungseinheiten")]
        [UsedVariables("UnitGroup_ScalingUnitGroup")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList")]
        [DDExportableUnitList()]
        public SelectionList ScalingUnitSel(DtmMethodArgument arg)
        {
            // When a maximal enumeration is requested, the unit-group variable is not read at all
            // and AllScalingUnitsSel(arg) is returned. Otherwise the list depends on the current
            // value of UnitGroup_ScalingUnitGroup.
            if (arg.GenerateMaxEnumList)
                return AllScalingUnitsSel(arg);
            else
            {
                // The variable's ValueInt becomes messgroesse. A value outside 0 to 6 reaches the
                // default case of ScalingUnitsList instead of raising an error here.
                int messgroesse = arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt;
                return ScalingUnitsList(arg, messgroesse);
            }
        }
        /// <summary>
        /// Skalierungseinheiten
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="messgroesse"></param>
        /// <returns>SelectionList</returns>        
        [DtmFunction("Skalierung: Liste Skalierungseinheiten")]
        [UsedVariables()]
        [UsedFunctions("CheckSiLimited,UnitList.GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            SelectionList ret = new SelectionList();

            // This one-element array is only a starting value; every branch of the switch,
            // including default, assigns a new array before it is used.
            int[] codelist = new int[1];
            ZalvarenSubDeviceId SubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
		    // Each case picks HART unit codes for one quantity, in display order. The trailing
		    // comments name the units as given in the code.
		    switch(messgroesse) 
            {	
            	case 0: //Level
                    codelist=new int[] {251/*Prozent*/,39/*m*/,57/*Fu*/ };
               	break;
            	case 1: //Flow
                    codelist = new int[]{61/*m??*/, 62/*m??*/, 63/*m??*/, 60/*m??*/, 64/*m??*/, 65/*m??*/ };
                	break;
            	case 2: //Volume
                    codelist = new int[]{41/*DAA1*/, 236/*Kubik - Yard*/, 43/*DAD1*/, 113/*Liter*/, 40/*DAB1*/, 112/*Gallone (us)*/, 46/*Barrel*/ };
                	break;
            	case 3: //Mass
                    codelist = new int[] { 49/*DAC1*/, 48/*t*/, 45/*DAE1*/, 47/*Pound*/, 44/*DAG1*/};
                	break;
            	case 4: //Druck
                    codelist = new int[] {  8/*mbar*/,   7/*bar*/,  11/*kPa*/,   12/*MPa*/, 237/*psi*/, 
                                            6/*hPa*/,    4/*atm*/,   5/*at*/,     1/*mmh2o*/,   3/*mmH2O*/,
                                            2/*mmHg*/,   13/*Torr*/};
                	break;
				case 5: //Durchflussgeschwindigkeit
                    codelist = new int[]{   24 /*fu/s*/, 
                                            17 /*m/s*/, 
                                            138 /*mm/s*/, 
                                            25 /*fu/min*/, 
                                            73 /*m/min*/, 
                                            28 /*ft/min*/, 
                                            131 /*ft/h*/,
                                            19 /*ft/s*/, 
                                            29/*m/h*/, 
                                            80/*ft/h*/, 
                                            81/*in/s*/, 
                                            82/*in/h*/, 
                                            22/*fu/h*/, 
                                            16/*ft/d*/, 
                                            136/*m/d*/, 
                                            235/*in/d*/, 
                                            23/*fu/d*/, 
                                            26/*in/min*/, 
                                            15/*cm/d*/,
                                            130/*cm/s*/, 
                                            27/*cm/min*/, 
                                            132/*in/d*/, 
                                            133/*in/d*/, 
                                            134/*in/d*/, 
                                            135/*in/d*/, 
                                            137/*m/d*/, 
                                            18/*cm/h*/, 
                                            30/*cm/s*/,
                                            31};
                    break;
				case 6: //Temperatur
					 codelist = new int[] { 32, //°C 
                                            33, //°F 
                                            35, //K 
                          };
				break;
            	default:
                    // Any messgroesse outside 0 to 6 yields a one-element array holding 0. It then
                    // runs through CheckSiLimited and the loop like any other list, so the result
                    // is not necessarily empty.
                    codelist = new int[1]; 
                	break;
		    }             
            // The selected codes go to CheckSiLimited with arg, and its result replaces codelist
            // before any item is built.
            codelist = CheckSiLimited(codelist, arg);
            // Texts come from the HART table, matching the codes chosen above, while each item's
            // value is converted separately below.
            UnitList units = new UnitList(UnitList.Table.HART);
            // The value is UnitList.GetUnitCodeFromHart(code, arg.Context) in decimal, while the
            // text is the HART-table name of the unconverted code. An item's value therefore need
            // not equal the HART code its text came from. For example, for messgroesse 0, codes
            // 251, 39 and 57 (as far as CheckSiLimited keeps them) give texts Unit(251), Unit(39)
            // and Unit(57) with converted values.
            for (int i = 0; i < codelist.Length; i++)
            {
                    ret.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(codelist[i],arg.Context).ToString()
                            , units.Unit(codelist[i])));
            }
            return ret;
        }
        /// <summary>
        /// Applikation: Messgröße
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions("IsBarIdPressure,IsBarIdFlow,IsDifOrEldif,IsAppDensityCompHeightVisible")]
        [DDExportableList()]
        public SelectionList DeviceApplicationList(DtmMethodArgument arg)
        {
            // The values are not in numeric order: the display order is 0, 2, 5, 1, 3, 4, 6. Entry
            // 2 is the only one added without a predicate. Entries 1, 3 and 4 share IsDifOrEldif,
            // so they are shown or hidden together.
            SelectionList list = new SelectionList(); //PN_0
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2913")), new BoolFunction(IsBarIdPressure), arg); // Prozessdruck
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4331"))); //Hydrostatischer Druck
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")), new BoolFunction(IsBarIdFlow), arg); //"Durchfluss"
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10139")), new BoolFunction(IsDifOrEldif), arg); // Differenzdruck
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2914")), new BoolFunction(IsDifOrEldif), arg); //Dichte
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3517")), new BoolFunction(IsDifOrEldif), arg); //"Grenzfläche"
            // Entry 6 is gated by IsAppDensityCompHeightVisible alone. Its dictionary key begins
            // with an upper-case "Dev1", unlike the other keys in this file.
            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("Dev1_sId_150317_105416")), new BoolFunction(IsAppDensityCompHeightVisible), arg); //Dichtekompensierte Höhe
            // The result is what FilterVisibleItems returns for arg.GenerateMaxEnumList, as in
            // ChannelList and DisplayMessgroessen. The UsedFunctions attribute names the four
            // predicates bound above.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
    }
}

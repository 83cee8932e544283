/*
 * Builds the value/text pick lists that the device methods hand out for enumerated parameters.
 * Each call starts from a new SelectionList and fills it with fixed codes paired with texts from
 * arg.Dictionary.Text or with unit names from a UnitList table. Several lists depend on the
 * device: the sub-device id built from arg.Context.DeviceTypeId gives the measuring type and bus
 * type, IsFlex and IsInterfaceApp add or drop entries, and arg.AssistantMode sets the third
 * constructor flag on many channel items, while arg.GenerateMaxEnumList forces the widest variant
 * of the conditional lists. Unit lists either translate HART codes through
 * UnitList.GetUnitCodeFromHart or pass fixed unit codes through CheckSiLimited before listing
 * them. The probe type list is built in two steps: ProbeTypeListAll pairs each probe entry with an
 * IsProbeType check, and ProbeTypeList then filters the result with FilterVisibleItems.
 */
using System.Collections.Generic;
using System.Globalization;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Three-entry mode list whose item values are the integers 0 to 2, using the int
        /// constructor overload rather than the string codes most later lists use. Texts come from
        /// the dictionary in code order, and no Size is set.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EchoCombinationModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("30041")));
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("bernd_sId_335")));
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("bernd_sId_352")));           
            return list;
        }

        /// <summary>
        /// Four-entry list with integer codes 0 to 3. The dictionary key used for code 1 is also
        /// the text of code 0 in ProbeLossDetection_ModeList, so the same label stands for
        /// different codes in the two lists.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MeasurementAveragingModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();           
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("1543")));
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("31164")));
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("bernd_sId_333")));
            list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("bernd_sId_334")));            
            return list;
        }

        /// <summary>
        /// Offers two units from the HART unit table. For each HART code, the item value is
        /// whatever UnitList.GetUnitCodeFromHart returns for that code and arg.Context, and the
        /// label is unitList.Unit on the same HART code, so the value and the label of an entry
        /// always come from one source code.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart")]
        [DDExportableUnitList]
        public SelectionList VelocityUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
            // Texts are resolved in the HART table, which matches the HART codes 120 and 1004 that
            // are also handed to GetUnitCodeFromHart below.
            UnitList unitList = new UnitList(UnitList.Table.HART);
            list.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(120, arg.Context), unitList.Unit(120)));
            list.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(1004, arg.Context), unitList.Unit(1004)));
           
            return list;
        }

        /// <summary>
        /// Same pattern as VelocityUnitList, with HART codes 1007 and 1008. Each code yields the
        /// item value through GetUnitCodeFromHart with arg.Context and the label through the HART
        /// UnitList.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart")]
        [DDExportableUnitList]
        public SelectionList DampingUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
            UnitList unitList = new UnitList(UnitList.Table.HART);
            list.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(1007, arg.Context), unitList.Unit(1007)));
            list.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(1008, arg.Context), unitList.Unit(1008)));
           
            return list;
        }

        /// <summary>
        /// Overrides the base display list. Codes 10001 and 10002 are always present, and 10003 is
        /// appended last only when IsFlex accepts arg.Context.DeviceTypeId, so a non-flex device
        /// type gets two entries and a flex one gets three.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsFlex")]
        [DDExportableList]
        public override SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            SelectionList list;
            list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
            list.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("38")));
            list.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("anton_sId_131128_132405")));
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                list.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("anton_sId_131128_132538")));
            }
            return list;
        }

        /// <summary>
        /// Builds the Profibus scaling-source list, keyed by the measuring type of the sub-device
        /// id decoded from arg.Context.DeviceTypeId. Puls devices get four fixed codes, and flex
        /// devices get a set that depends on IsInterfaceApp and arg.GenerateMaxEnumList. Any other
        /// measuring type falls through the switch and returns an empty list that still carries
        /// Size "2".
        /// </summary>
        [DtmFunction("Liste für Quelle für Skalierung")] 
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList ChannelList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId SubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes myMeasType = SubDevice.MeasType;
            SelectionList tmpList = new SelectionList();
            tmpList.Size = "2";
            switch (myMeasType)
            {
                //PULS
                case ZalvarenSubDeviceId.MeasuringTypes.puls: tmpList.Items.Add(new SelctionListItem("264", arg.Dictionary.Text("3674")));
                                                          tmpList.Items.Add(new SelctionListItem("270", arg.Dictionary.Text("2938")));
                                                          tmpList.Items.Add(new SelctionListItem("272", arg.Dictionary.Text("2939")));

                                                          tmpList.Items.Add(new SelctionListItem("318", arg.Dictionary.Text("2003")));
                    break;
                //FLEX
                case ZalvarenSubDeviceId.MeasuringTypes.flex: // Liste für die Quellenauswahl der Ausgangsskalierung, inkl Spezialparametern
                    {
                        // SkipItems is true inside an interface app and guards two blocks with
                        // opposite conditions. An interface app alone gives the six extra codes
                        // plus the six common ones (12 entries, no 312). Neither flag gives the
                        // six common ones plus 312 (7 entries). GenerateMaxEnumList satisfies both
                        // conditions and gives all 13.
                        bool SkipItems = false;
                        // ExpertMode is the negation of arg.AssistantMode and is passed as the
                        // third constructor argument to every flex item except 520 and 264, which
                        // use the two-argument overload. The same call can therefore return
                        // differently flagged items in assistant mode.
                        bool ExpertMode = !arg.AssistantMode;
                        if (IsInterfaceApp(arg))
                        {
                            SkipItems = true;
                        }
                        // Added before the common codes, so when present these six codes head the
                        // list.
                        if (SkipItems || arg.GenerateMaxEnumList)
                        {
                            tmpList.Items.Add(new SelctionListItem("526", arg.Dictionary.Text("anton_sId_120312_175433"), ExpertMode));
                            tmpList.Items.Add(new SelctionListItem("520", arg.Dictionary.Text("anton_sId_120312_175718")));
                            tmpList.Items.Add(new SelctionListItem("574", arg.Dictionary.Text("anton_sId_120312_175627"), ExpertMode));
                            tmpList.Items.Add(new SelctionListItem("528", arg.Dictionary.Text("anton_sId_120104_163446"), ExpertMode));
                            tmpList.Items.Add(new SelctionListItem("570", arg.Dictionary.Text("anton_sId_120312_175828"), ExpertMode));
                            tmpList.Items.Add(new SelctionListItem("566", arg.Dictionary.Text("anton_sId_120312_175900"), ExpertMode));
                        }
                        // The six common codes are added in every flex case, in the order 270,
                        // 264, 318, 272, 314, 316, which differs from the puls order 264, 270,
                        // 272, 318.
                        tmpList.Items.Add(new SelctionListItem("270", arg.Dictionary.Text("anton_sId_130121_144114"), ExpertMode));
                        tmpList.Items.Add(new SelctionListItem("264", arg.Dictionary.Text("anton_sId_130121_144216")));
                        tmpList.Items.Add(new SelctionListItem("318", arg.Dictionary.Text("anton_sId_120313_080236"), ExpertMode));
                        tmpList.Items.Add(new SelctionListItem("272", arg.Dictionary.Text("anton_sId_130121_144033"), ExpertMode));
                        tmpList.Items.Add(new SelctionListItem("314", arg.Dictionary.Text("anton_sId_120312_175803"), ExpertMode));
                        tmpList.Items.Add(new SelctionListItem("316", arg.Dictionary.Text("bernd_sId_205"), ExpertMode));
                        // Code 312 is left out only in an interface app that is not generating the
                        // max enum list.
                        if (!SkipItems || arg.GenerateMaxEnumList)
                        {
                            tmpList.Items.Add(new SelctionListItem("312", arg.Dictionary.Text("anton_sId_120105_160052"), ExpertMode));
                        }                        
                    }
                    break;
            }
            return tmpList;
        }

        /// <summary>
        /// Builds the Profibus output scale unit list from PB_FF unit codes. Flex devices on the pb
        /// bus type get 46 codes, and every other combination gets 42. The longer array is the
        /// shorter one with 1000, 1001 and 1002 in front and 1243 at the end, with the same order
        /// in between, so the shared run of codes exists twice.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Out Scale Unit")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
        {            
            // Both the measuring type and the bus type of this decoded id must match for the
            // longer array to be used.
            ZalvarenSubDeviceId SubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
            int[] values;
            if (SubDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && SubDevice.BusType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                // Flex on pb: 46 codes, listed in this order unless CheckSiLimited removes some.
                values = new[] { 1000, 1001, 1002, 1013, 1012, 1010, 1019, 1018,
                                 1138, 1137, 1130, 1133, 1132, 1141, 1149, 1157,
                                 1146, 1155, 1038, 1041, 1034, 1042, 1048, 1043,
                                 1051, 1088, 1092, 1094, 1351, 1352, 1353, 1347,
                                 1348, 1349, 1330, 1362, 1363, 1364, 1356, 1357,
                                 1358, 1322, 1211, 1342, 1997, 1243 };
            }
            else
            {
                // All other device types: 42 codes, the shared run without the four flex-pb
                // extras.
                values = new[] { 1013, 1012, 1010, 1019, 1018, 1138, 1137, 1130, 1133,
                                 1132, 1141, 1149, 1157, 1146, 1155, 1038, 1041, 1034,
                                 1042, 1048, 1043, 1051, 1088, 1092, 1094, 1351, 1352,
                                 1353, 1347, 1348, 1349, 1330, 1362, 1363, 1364, 1356,
                                 1357, 1358, 1322, 1211, 1342, 1997 };
            }
            // ermittle ob SI Grenzwerte überschritten werden . wenn ja alle über der Grenze entfernen.           
            values = CheckSiLimited(values, arg);
            // The array was replaced by CheckSiLimited's result, so the loop lists exactly what
            // that call returns, in its order, and an empty result yields an empty list.
            for (int i = 0; i < values.Length; i++)
            {
                // Each value is the unit code written as an invariant-culture decimal string, so
                // 1013 becomes "1013" whatever the current culture, and the text is that code's
                // name in the PB_FF table.
                list.Items.Add(new SelctionListItem(values[i].ToString(CultureInfo.InvariantCulture), unitList.Unit(values[i])));
            }
            return list;
            
        }
        
        /// <summary>
        /// Secondary value 1 units: six fixed PB_FF codes listed as they stand. Unlike the
        /// secondary value 2 lists, this one does not pass through CheckSiLimited, so all six
        /// always appear.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PA_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
           
            // SecondaryValue1:
            int[] values = new[] { 1013, 1012, 1010, 1019, 1018, 1342 }; // SENSOR; DRUCK; TEMP; LEVEL; DISTANCE; SchichtP1Proz
            for (int i = 0; i < values.Length; i++)
            {
                list.Items.Add(new SelctionListItem(values[i].ToString(CultureInfo.InvariantCulture), unitList.Unit(values[i])));
            }
            
            return list;
        }

        /// <summary>
        /// Secondary value 2 units for Profibus: the secondary value 1 codes without 1342, then
        /// reduced by CheckSiLimited. FF_TB1_SecondaryValue2List builds the same list for the FF
        /// bus type.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
            
            // SecondaryValue2:
            int[] values = new[] { 1013, 1012, 1010, 1019, 1018};            
            // ermittle ob SI Grenzwerte überschritten werden . wenn ja alle über der Grenze entfernen.           
            values = CheckSiLimited(values, arg);
            for (int i = 0; i < values.Length; i++)
            {
                list.Items.Add(new SelctionListItem(values[i].ToString(CultureInfo.InvariantCulture), unitList.Unit(values[i])));
            }
            
            return list;
        }


        /// <summary>
        /// Primary value units: the same six codes, in the same order, as
        /// PA_TB1_SecondaryValue1UnitList, and likewise without CheckSiLimited.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PA_TB1_PrimaryValueUnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
            // PrimaryValue:
            int[] values = new[] { 1013, 1012, 1010, 1019, 1018, 1342 }; // SENSOR; DRUCK; TEMP; LEVEL; DISTANCE; SchichtP1Proz
            
            for (int i = 0; i < values.Length; i++)
            {
                list.Items.Add(new SelctionListItem(values[i].ToString(CultureInfo.InvariantCulture), unitList.Unit(values[i])));
            }
            
            return list;
        }

        /// <summary>
        /// FF counterpart of PA_TB1_SecondaryValue2UnitList, with identical codes, table and
        /// CheckSiLimited step. It differs only in the fieldbus type attribute and in not being an
        /// override.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        public SelectionList FF_TB1_SecondaryValue2List(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList list = new SelectionList();
            list.Size = "2"; // Wird für das HTML benötigt
            // SecondaryValue2:
            int[] values = new[] { 1013, 1012, 1010, 1019, 1018 };
            // ermittle ob SI Grenzwerte überschritten werden . wenn ja alle über der Grenze entfernen.           
            values = CheckSiLimited(values, arg);
            for (int i = 0; i < values.Length; i++)
            {
                list.Items.Add(new SelctionListItem(values[i].ToString(CultureInfo.InvariantCulture), unitList.Unit(values[i])));
            }
            
            return list;
        }

       
        /// <summary>
        /// Three address modes with string codes 0 to 2.
        /// </summary>
        [DtmFunction("Liste der Möglichkeiten, wie die Geräteadresse bei PA eingestellt ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DeviceAddressWritabilityList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("anton_sId_640")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("anton_sId_641")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("anton_sId_642")));
            
            return list;
        }

        /// <summary>
        /// Two Modbus address states that reuse two texts of DeviceAddressWritabilityList under
        /// other codes. The text shown there for code 2 is code 0 here, and the text for code 0
        /// there is code 1 here, so a code does not carry the same meaning in both lists.
        /// </summary>
        [DtmFunction("Liste der Möglichkeiten, wie die Geräteadresse bei Modbus eingestellt ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ModbusHardwareAddressValidList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("anton_sId_642"))); 
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("anton_sId_640"))); 
            
            return list;
        }


        /// <summary>
        /// Lists Profibus ident number choices. Five entries are always added, in the order 1, 127,
        /// 240, 241, 0, so code 0 sits fifth rather than first. Codes 248 and 249 are appended only
        /// when the DTM vendor short name equals the literal compared below.
        /// </summary>
        [DtmFunction("Auswahl Profibus Ident Number")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public override SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
        {
            // PSC6C = 0x15b7, PSC4D = 0x15b4 PAC4D = 0x15b3 PXC4D = 0x15b5 PULS
            // PAC4C = 0x15b6, PSC4C = 0x15a5, PXC4C = 0x15a6 PULS (beide V1)
            // PSC6LX = 0x15b9, PXC6LX = 0x15b8 PULS (beide V2)                        
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("bernd_sId_494")));    // profileSpecific (0x0001) = PROFIBUS PA Profile 3.02
            list.Items.Add(new SelctionListItem("127", arg.Dictionary.Text("bernd_sId_499")));    // profileSpecific (0x167f) = PROFIBUS PA Profile 2.0 / device specific HART v5.x, V8  (Suchkriterium für Sensor-Achsen)
            list.Items.Add(new SelctionListItem("240", arg.Dictionary.Text("bernd_sId_495")));    // PSK4 = 0x15b2, PSK6 = 0x15b1                                                                              
            list.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("bernd_sId_496")));    // PSK4-2 = 0x15af, PSK6-2 = 0x15b0
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("anton_sId_639")));  // - (Suchkriterium für Platinenachsen)
            // String == is an ordinal, case-sensitive comparison, so any other spelling of the
            // short name leaves only the five entries; the device type plays no part in this
            // check.
            if (arg.Context.DtmVendor.ShortName == "ZALVAREN")
            {
                list.Items.Add(new SelctionListItem("248", arg.Dictionary.Text("bernd_sId_498")));    // profileSpecific (0x15af) = nur für ZALVAREN-Geräte  (müssen ggf. in ...API.xml ergänzt werden!!!),  Platinenadresse=1 ("new address"?) hier 248
                list.Items.Add(new SelctionListItem("249", arg.Dictionary.Text("bernd_sId_497")));    // Platinenadresse=3 ("old address") hier 249
            }
            return list;
        }
       
        /// <summary>
        /// FF channel list built like ChannelList but with its own codes. For flex devices it uses
        /// the same dictionary keys, in the same order, as ChannelList: 526, 520, 574, 528, 570,
        /// 566 become 102, 101, 104, 103, 105, 108; then 270, 264, 318, 272, 314, 316 become 2, 1,
        /// 4, 3, 5, 7; and 312 becomes 6. No expert-mode flag is passed here, and measuring types
        /// other than puls and flex return an empty list.
        /// </summary>
        [DtmFunction("Liste für Channel")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp")]        
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        public SelectionList ChannelFFList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId SubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes myMeasType = SubDevice.MeasType;
            SelectionList tmpList = new SelectionList();
            tmpList.Size = "2";
            switch (myMeasType)
            {
                //PULS
                case ZalvarenSubDeviceId.MeasuringTypes.puls: tmpList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("48")));
                                                          tmpList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("47")));
                                                          tmpList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("46")));

                                                          tmpList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("2003")));
                    break;
                //FLEX
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        bool SkipItems = false;
                        if (arg.GenerateMaxEnumList)  // Wenn das EnumMaxList File erstellt wird, dann sollen alle ProzesswertKanal Codes vorhanden sein,
                                                      // deshalb wird der folgende IF Block nicht ausgewertet.
                        {
                            SkipItems = true;
                        }
                        else if (IsInterfaceApp(arg))      // nur im InterfaceApp Modus werden im Enumstring besondere Werte für Schichtstand usw. angezeigt
                        {                            
                            SkipItems = true;
                        }
                        // With SkipItems set by either flag, the max enum list gets 13 entries
                        // (six extra, six common, plus code 6), an interface app gets 12 (no code
                        // 6), and any other call gets 7.
                        if (SkipItems)
                        {
                            tmpList.Items.Add(new SelctionListItem("102", arg.Dictionary.Text("anton_sId_120312_175433")));
                            tmpList.Items.Add(new SelctionListItem("101", arg.Dictionary.Text("anton_sId_120312_175718")));
                            tmpList.Items.Add(new SelctionListItem("104", arg.Dictionary.Text("anton_sId_120312_175627")));
                            tmpList.Items.Add(new SelctionListItem("103", arg.Dictionary.Text("anton_sId_120104_163446")));
                            tmpList.Items.Add(new SelctionListItem("105", arg.Dictionary.Text("anton_sId_120312_175828")));
                            tmpList.Items.Add(new SelctionListItem("108", arg.Dictionary.Text("anton_sId_120312_175900")));
                        }

                        // The six common codes are always added in the order 2, 1, 4, 3, 5, 7,
                        // with code 6 held back until the end.
                        tmpList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("anton_sId_130121_144114")));
                        tmpList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("anton_sId_130121_144216")));
                        tmpList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("anton_sId_120313_080236")));
                        tmpList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("anton_sId_130121_144033")));
                        tmpList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("anton_sId_120312_175803")));

                        tmpList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("bernd_sId_205")));

                        // Code 6 is added outside an interface app or when the max enum list is
                        // generated.
                        if (!SkipItems || arg.GenerateMaxEnumList)
                        {
                            tmpList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("anton_sId_120105_160052")));
                        }
                    }
                    break;
            }
            return tmpList;
        }

        /// <summary>
        /// Three modes with codes 0 to 2. The keys and codes are identical to
        /// OverfillingDetectionModeList, and code 2 also shares its text with code 2 of
        /// ProbeLossDetection_ModeList.
        /// </summary>
        [DtmFunction("Liste für Systemrauschbehandlung (Spezialparameter)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList NoiseHandlingModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2")));     //Automatisch
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));     //Messwert halten
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("anton_sId_533")));    //Aus; nicht empfohlen!
                    
            return list;
        }

        /// <summary>
        /// Same three dictionary keys under the same three codes as NoiseHandlingModeList.
        /// </summary>
        [DtmFunction("Liste für Überfüllsicherheit (Spezialparameter PulsP3)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList OverfillingDetectionModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2")));     //Automatisch
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));     //Manuell
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("anton_sId_533")));    //Aus; nicht empfohlen!
            
            return list;
        }

        /// <summary>
        /// Fourteen PULS entries whose codes skip 1 and 10 and end at 255. The trailing comments
        /// number the entries 0 to 14 without 9, so a code is not its list position: the entry
        /// commented 10 carries code 11.
        /// </summary>
        [DtmFunction("Liste des Störechospeichers PULS")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList FalseSignalCmdList(DtmMethodArgument arg)
        {
            // Achtung ! hier sind Lücken da die Display Werte übernommen wurden!
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("carla_sId_228")));  // 0
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("carla_sId_229")));  // 1
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("bernd_sId_375"))); // 2
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("carla_sId_234")));  // 3
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("carla_sId_230")));  // 4
            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("carla_sId_231")));  // 5
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("carla_sId_232")));  // 6
            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("carla_sId_233")));  // 7
            list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("2071")));    // 8
            list.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("carla_sId_236"))); // 10
            list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("carla_sId_235"))); // 11
            list.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("carla_sId_239"))); // 12
            list.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("carla_sId_237"))); // 13
            list.Items.Add(new SelctionListItem("255", arg.Dictionary.Text("carla_sId_238"))); // 14
            
            return list;
        }

        /// <summary>
        /// FLEX counterpart with six codes: 1 to 4, 9 and 10. Codes 3 and 4 carry the same texts as
        /// codes 3 and 4 in FalseSignalCmdList, while the text listed under code 2 there appears
        /// here under code 1.
        /// </summary>
        [DtmFunction("Liste des Störechospeichers FLEX")]  // Achtung ! hier sind Lücken da die Display Werte übernommen wurden!
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ProfileManualActionListFlex(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("carla_sId_229")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("carla_sId_286")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("bernd_sId_375")));
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("carla_sId_234")));            
            list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("Anton_sId_170316_115006")));
            list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("Anton_sId_170316_115042")));

            return list;
        }

        /// <summary>
        /// Three record modes with string codes 0 to 2.
        /// </summary>
        [DtmFunction("Aufzeichnungsmodus für den Echokurvenspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EchoCurveStorageRecordModeSelectionList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3855"))); //Gleitend
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6262"))); //Messung
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("carla_sId_303"))); //Störung
            
            return list;
        }

        /// <summary>
        /// Two actions, with codes 0 and 1.
        /// </summary>
        [DtmFunction("Liste für die Berechnung der Dielektrizitätszahl ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ErCalculationActionList(DtmMethodArgument arg)
        {           
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("Anton_sId_150707_102213")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("anton_sId_120430_114206")));
            
            return list;
        }

        /// <summary>
        /// Offers a single choice, code 3, so the list never contains codes 0 to 2.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ResetSignalProcessingSelectionList(DtmMethodArgument arg)
        {           
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("bernd_sId_432")));     // "Letztes Signalauswerteergebnis"
                        
            return list;
        }

        /// <summary>
        /// Two entries, with codes 0 and 1.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EndOfProbeDetector_EOPEchoSignList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("anton_sId_120417_160312")));;
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("anton_sId_120417_160334")));
            
            return list;
        }

        /// <summary>
        /// Three modes, with codes 0 to 2 and code 0 listed first.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EchoLossDetection_ModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("anton_sId_120109_100222")));       // aus
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("anton_sId_120516_112200")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("anton_sId_120516_112241")));
            
            return list;
        }

        /// <summary>
        /// Two probe variants, with codes 0 and 1.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ProbeFlex_VariantList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("anton_sId_120516_114922")));       
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("anton_sId_120516_115010")));
            
            return list;
        }
        
        /// <summary>
        /// Codes 0 to 2. Code 0 reuses the text of code 1 in MeasurementAveragingModeList, and code
        /// 2 reuses the text shared by the noise and overfilling lists.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ProbeLossDetection_ModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));              // auto
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("anton_sId_533")));    // Aus; nicht empfohlen!
            
            return list;
        }


        /// <summary>
        /// Returns the probe types filtered for visibility. ProbeTypeListAll supplies every entry
        /// together with its group check, and FilterVisibleItems is then called with true when the
        /// max enum list is generated or when either DeviceName or Serialnumber is not yet
        /// allDataLoaded. It is called with false only when both are loaded and no max enum list is
        /// being generated.
        /// </summary>
        [DtmFunction("Liste für den Sondentyp, abhängig vom eingebauten Sondentyp")]
        [UsedVariables("DeviceName,Serialnumber")]
        [UsedFunctions("ProbeTypeListAll")]
        [DDExportableList]
        public SelectionList ProbeTypeList(DtmMethodArgument arg)
        {
            // The freshly created list is replaced at once by the result of ProbeTypeListAll.
            SelectionList list = new SelectionList();
            list = ProbeTypeListAll(arg);

            // Wenn das EnumMaxList File erstellt wird (wird für die Skalierung der Anzeige usw. benötigt),
            // dann alle Sondentypen anzeigen 
            if (arg.GenerateMaxEnumList)
            {
                // In this branch arg.GenerateMaxEnumList is known to be true, so the call receives
                // true.
                list = list.FilterVisibleItems(arg.GenerateMaxEnumList);
            }
            // wenn der Status beider Variablen gleich allDataLoaded ist sind bereits im FDT/DTM Variablen vorhanden
            // dann soll auch die Sonde in der Direktverbindung angezeigt werden können.

            else if (arg.Variables.GetVariable("DeviceName").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded &&
                     arg.Variables.GetVariable("Serialnumber").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                // Reached only when GenerateMaxEnumList is false, so with both variables loaded
                // this becomes FilterVisibleItems(false).
                list = list.FilterVisibleItems(arg.GenerateMaxEnumList);
            }            
            else
            {
                // Fallback when either variable has any other status: it passes true, the same
                // argument as the max enum case.
                list = list.FilterVisibleItems(true);
            }
           
            return list;
        }

        /// <summary>
        /// Adds every known probe type code without filtering, each paired through an Add overload
        /// with one IsProbeType check and arg; ProbeTypeList applies FilterVisibleItems afterwards.
        /// Entries follow list order, not code order. For example, 0, 100, 101, 107 and 106 come
        /// first and all use IsProbeTypeGroup1, 117 alone uses IsProbeTypeCable_dia_4mmVisible, and
        /// 204 with IsProbeTypeGroup14 sits between 200 and 201.
        /// </summary>
        [DtmFunction("Sondenliste komplett")]
        [UsedVariables("")]
        [UsedFunctions("IsProbeTypeGroup1,IsProbeTypeCable_dia_4mmVisible,IsProbeTypeGroup2,IsProbeTypeGroup3,IsProbeTypeGroup4,IsProbeTypeGroup5,IsProbeTypeGroup6,IsProbeTypeGroup7,IsProbeTypeGroup8,IsProbeTypeGroup9,IsProbeTypeGroup10,IsProbeTypeGroup14,IsProbeTypeGroup11,IsProbeTypeGroup12,IsProbeTypeGroup13")]
        public SelectionList ProbeTypeListAll(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
          
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("anton_sId_120119_085149")), IsProbeTypeGroup1 , arg);     // no probe selected            
            list.Items.Add(new SelctionListItem(100, arg.Dictionary.Text("anton_sId_120119_091220")), IsProbeTypeGroup1, arg);    // Rod >= 5.1.4        
            list.Items.Add(new SelctionListItem(101, arg.Dictionary.Text("anton_sId_120119_091308")), IsProbeTypeGroup1, arg);    // 2-wire Cable                
            list.Items.Add(new SelctionListItem(107, arg.Dictionary.Text("anton_sId_120119_091448")), IsProbeTypeGroup1, arg);    // 2-lead Cable
            list.Items.Add(new SelctionListItem(106, arg.Dictionary.Text("anton_sId_120119_091433")), IsProbeTypeGroup1 , arg);    // 2-wire Cable
            list.Items.Add(new SelctionListItem(117, arg.Dictionary.Text("Anton_sId_141217_083241")), IsProbeTypeCable_dia_4mmVisible, arg);    // 2-lead Cable neue Namensgebung aus 141202 1.1 935 Z1                          
            list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("anton_sId_120119_085308")), IsProbeTypeGroup2, arg);       // Rod <= 5.1.3            
            list.Items.Add(new SelctionListItem(114, arg.Dictionary.Text("anton_sId_120423_112720")), IsProbeTypeGroup2, arg);    // Coax-Rod >= 5.1.4
            list.Items.Add(new SelctionListItem(116, arg.Dictionary.Text("anton_sId_120423_112836")), IsProbeTypeGroup2, arg);    // Coax-Rod <= 5.1.3           
            list.Items.Add(new SelctionListItem(112, arg.Dictionary.Text("anton_sId_120423_112621")), IsProbeTypeGroup3, arg);    // Coax >= 5.1.4
            list.Items.Add(new SelctionListItem(115, arg.Dictionary.Text("anton_sId_120423_112751")), IsProbeTypeGroup3, arg);    // Coax <= 5.1.3
            list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("anton_sId_120423_103347")), IsProbeTypeGroup4, arg);       // Cable <= 5.1.3           
            list.Items.Add(new SelctionListItem(102, arg.Dictionary.Text("anton_sId_120119_091322")), IsProbeTypeGroup4, arg);    // 2-lead Cable 
            list.Items.Add(new SelctionListItem(103, arg.Dictionary.Text("anton_sId_120119_091404")), IsProbeTypeGroup4, arg);    // 2-wire Cable
            list.Items.Add(new SelctionListItem(109, arg.Dictionary.Text("anton_sId_120423_112454")), IsProbeTypeGroup4, arg);    // Cable >= 5.1.4
            list.Items.Add(new SelctionListItem(108, arg.Dictionary.Text("anton_sId_120423_112227")), IsProbeTypeGroup4, arg);    // Coax-Cable >= 5.1.4       
            list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("anton_sId_120423_103448")), IsProbeTypeGroup5, arg);       // Coax-Cable <= 5.1.3
            list.Items.Add(new SelctionListItem(104, arg.Dictionary.Text("anton_sId_120119_091350")), IsProbeTypeGroup5, arg);    // 2-lead Cable
            list.Items.Add(new SelctionListItem(105, arg.Dictionary.Text("anton_sId_120119_091417")), IsProbeTypeGroup5, arg);    // 2-wire Cable
            list.Items.Add(new SelctionListItem(110, arg.Dictionary.Text("anton_sId_120423_112523")), IsProbeTypeGroup5, arg);    // Coax-Cable <= 5.1.3
            list.Items.Add(new SelctionListItem(111, arg.Dictionary.Text("anton_sId_120423_112550")), IsProbeTypeGroup5, arg);    // Coax-Cable <= 5.1.3
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("anton_sId_120119_085208")), IsProbeTypeGroup6, arg);       // Rod
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("anton_sId_120119_085221")), IsProbeTypeGroup7, arg);       // 2-wire Cable
            list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("anton_sId_120119_085242")), IsProbeTypeGroup8, arg);       // 2-wire Cable
            list.Items.Add(new SelctionListItem(113, arg.Dictionary.Text("anton_sId_120423_112647")), IsProbeTypeGroup9, arg);    // Coax
            list.Items.Add(new SelctionListItem(200, arg.Dictionary.Text("anton_sId_120119_091500")), IsProbeTypeGroup10, arg);   // Rod
            list.Items.Add(new SelctionListItem(204, arg.Dictionary.Text("Anton_sId_141217_074132")), IsProbeTypeGroup14, arg);   // 2-lead Cable neue Namensgebung aus 141202 1.1 935 Z3
            list.Items.Add(new SelctionListItem(201, arg.Dictionary.Text("anton_sId_120119_091514")), IsProbeTypeGroup11, arg);   // 2-lead Cable
            list.Items.Add(new SelctionListItem(202, arg.Dictionary.Text("anton_sId_120119_091527")), IsProbeTypeGroup12, arg);   // 2-wire Cable
            list.Items.Add(new SelctionListItem(203, arg.Dictionary.Text("anton_sId_120119_091544")), IsProbeTypeGroup13, arg);   // Relative Permittivity Value measurement 10bcg ; 110ydg


            return list;
        }


        /// <summary>
        /// Reads ProbeFlex_Type as an integer, casts it to ProbeTypesFlex and returns true for the
        /// six probe types listed in the switch. The cast does not validate, so any other value,
        /// including an integer with no named member, matches no case and leaves VisibilityState
        /// false. Being virtual, it lets a derived class change the visibility of the five
        /// ProbeTypeListAll entries tied to this group.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsProbeTypeGroup1(DtmMethodArgument arg)
        {
            bool VisibilityState = false;
            ProbeTypesFlex ProbeType = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            switch (ProbeType)
            {                
                case ProbeTypesFlex.Rod_dia_8mm:
                case ProbeTypesFlex.Cable_dia_2mm_CW:
                case ProbeTypesFlex.Cable_dia_2mm_GW:
                case ProbeTypesFlex.Cable_dia_4mm_CW:
                case ProbeTypesFlex.Cable_dia_4mm_GW:
                case ProbeTypesFlex.Cable_dia_4mm:
                VisibilityState = true;
                    break;
            }
            return VisibilityState;
        }


    }
}

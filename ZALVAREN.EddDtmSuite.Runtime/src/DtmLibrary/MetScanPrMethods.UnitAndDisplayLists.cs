/*
 * Builds the selection lists that the DTM offers for unit, relay-mode, output-mode and display
 * parameters, each as a SelectionList of key and text items added in display order. Unit lists
 * pick an array of unit codes and turn each code into an item whose text comes from a UnitList
 * created with argument 2. Other lists take their texts from arg.Dictionary or from literal
 * strings. Which items appear depends on the device type id in arg.Context, variables read through
 * arg.Variables for the current or first block, IsCompatibleVersion checks on the firmware,
 * IsWhgAB and the assistant mode. FbUnitList delegates to FbUnitListPhys, and both unit-table
 * methods pass their arrays through CheckSiLimited before the items are built.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime.Variables;



namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        /// <summary>
        /// Returns the assistant's unit choices as items keyed by the unit code's decimal string.
        /// The code array is chosen by FbType and sensor type, using the application and
        /// openChannelType arguments in some cases, and then passes through CheckSiLimited. The
        /// tables here differ from FbUnitListPhys in both content and order. For example, Level
        /// with Bar puts 49, 48, 45, 44 first here but last there, so a change to one table does
        /// not carry over to the other.
        /// </summary>
        [DtmFunction("Unit-Codes für FB-Typ+SensorTyp für Assistent: Seite Messaufgabe")]
        [UsedVariables("FbType,FbSensorType")]
        [UsedFunctions("")]
        public SelectionList FbApplicationUnitListPhys(DtmMethodArgument arg, int application, int openChannelType)
        {
            // {251} is the fallback. It stays when FbType matches no case, or when FbType matches
            // but the sensor type has no inner case, for example Pressure with Son or Temperature
            // never reaching the switch.
            int[] unitCodes = new int[] { 251 };
            // FbType is read from the FB block at arg.BlockNo, but FbSensorType is always read
            // from FB block 1, whichever block the call is for.
            int fbType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt;
            int fbSensorType = arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt;

            SelectionList list;
            UnitList unitList;

            switch ((BlockDefFB.FbApplications)fbType)
            {
                case BlockDefFB.FbApplications.Level:
                case BlockDefFB.FbApplications.Interface:

                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls: //Puls, SONRIC und FMCW haben die gleiche Einheiten-Liste
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            unitCodes = new int[] { 45, 44 }; // Ultraschall, Laufzeit
                            break;

                        // For Bar under Level or Interface, application 2 yields only {49, 48, 45,
                        // 44}. Any other value appends the ten codes 8, 7, 11, 12, 237, 6, 4, 5,
                        // 1, 2, giving 14 items.
                        case BlockDefFB.SensorTypes.Bar:
                            //Spezialmesswerte bei Messaufgabe Durchfluss
                            if (application == 2) //Assistent: Messaufgabe Durchfluss->keine Durchflusseinheiten
                            { unitCodes = new int[] { 49, 48, 45, 44 }; } //mbar,bar, Ultraschall, Laufzeit
                            else
                            { unitCodes = new int[] { 49, 48, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 }; }
                            break;

                        case BlockDefFB.SensorTypes.Cap:
                            unitCodes = new int[] { 153}; //Kapazität, % v. Parameter
                            break;

                        // Undefined, Dif and HART get the same two codes as the Son group above.
                        // Here the inner switch covers every sensor type that the Level group
                        // names, so only unlisted values keep {251}.
                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            unitCodes = new int[] { 45, 44  }; //Ultraschall, Laufzeit
                            break;

                        case BlockDefFB.SensorTypes.Current:
                            unitCodes = new int[] { 39 }; //mA
                            break;
                    }
                    break;

                // Under Generic, every listed sensor type except Current shares one long list that
                // ends with 39, 106, 57, 251, 153, 32, 33, 35. Current alone gets only code 39.
                case BlockDefFB.FbApplications.Generic:

                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Bar: 
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls:
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.Cap:
                        case BlockDefFB.SensorTypes.HART:
                        case BlockDefFB.SensorTypes.InterfaceFlex: //gleiche Einheiten wie Add-On Generisch
                            unitCodes = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 41, 236, 43, 113, 40, 112, 61, 62, 63, 24, 17, 138, 28, 131, 19, 73, 74, 75, 80, 81, 82, 22, 16, 136, 26, 15, 130, 39, 106, 57, 251, 153, 32, 33, 35 };
                            break;

                        case BlockDefFB.SensorTypes.Current: //gleiche Einheiten wie Add-On Generisch
                            unitCodes = new int[] { 39 }; //mA
                            break;
                    }
                    break;

                // Pressure has no case for Son, Puls, Flex, InterfaceFlex or Cap, so those sensor
                // types keep the fallback {251}.
                case BlockDefFB.FbApplications.Pressure:

                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Bar:
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            unitCodes = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
                            break;

                        case BlockDefFB.SensorTypes.Current:
                            unitCodes = new int[] { 39 }; //mA
                            break;
                    }
                    break;

                case BlockDefFB.FbApplications.Flow:

                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls: //Puls, SONRIC und FMCW haben die gleiche Einheiten-Liste
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            unitCodes = new int[] { 45, 44 }; // Ultraschall, Laufzeit
                            break;

                        case BlockDefFB.SensorTypes.Bar:
                            // openChannelType matters only when application is 1. For example,
                            // application 1 with openChannelType 9 gives {45, 44}, while
                            // application 3 with openChannelType 9 falls to the default branch and
                            // gets all 15 codes.
                            switch (application)
                            {
                                case 1: //Assistent: Messaufgabe Füllstand
                                    if(openChannelType == 9) //Flex
                                    {
                                        unitCodes = new int[] { 45, 44 }; // Ultraschall, Laufzeit
                                    }
                                    else
                                    {
                                        unitCodes = new int[] { 49, 48, 45, 47, 44 }; //mbar,bar, Ultraschall, Messwertbuffer, Laufzeit
                                    }
                                    break;

                                // Application 2 gets the same five codes as application 1 without
                                // openChannelType 9. Both include 47, which the Level/Bar lists
                                // above leave out.
                                case 2: //Assistent: Messaufgabe Durchfluss
                                    unitCodes = new int[] { 49, 48, 45, 47, 44 }; //mbar,bar, Ultraschall, Messwertbuffer, Laufzeit
                                    break;

                                default:
                                    unitCodes = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
                                    break;
                            }
                            break;

                        case BlockDefFB.SensorTypes.Cap:
                            unitCodes = new int[] { 153 }; //Kapazität, % v. Parameter
                            break;

                        // For Flow with Undefined, Dif or HART, the ten pressure codes come before
                        // 49, 48, 45, 44. Since items are added in array order, this order is also
                        // the order the user sees.
                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            unitCodes = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2, 49, 48, 45, 44 }; 
                            break;

                        case BlockDefFB.SensorTypes.Current:
                            unitCodes = new int[] { 39 }; //mA
                            break;
                    }
                    break;

                case BlockDefFB.FbApplications.Temperature:

                    // This compares the raw int with 10 rather than an enum member. Any other
                    // value, including one outside the SensorTypes enum, gets the three
                    // temperature codes 32, 33, 35.
                    if (fbSensorType == 10) //Current-Sensortype
                    {
                        unitCodes = new int[] { 39 }; //mA
                    }
                    else
                    {
                        unitCodes = new int[] { 32, 33, 35 };
                    }

                    break;
            }

            // CheckSiLimited runs after the switch on every path, so the fallback {251} also
            // passes through it. Its returned array replaces unitCodes and alone decides which
            // items are built.
            unitCodes = CheckSiLimited(unitCodes, arg);

            list = new SelectionList();
            // This UnitList gets only the argument 2, without arg.Context.DeviceTypeId, unlike the
            // other unit lists in this class.
            unitList = new UnitList(2); //2...Kurztexte aus UnitList-Bibliothek verwenden

            for (int i = 0; i < unitCodes.Length; i++)
            {
                // One item is added per code, in array order. The key is the code as a decimal
                // string (45 becomes "45") and the text is UnitList's short text for that code.
                list.Items.Add(new SelctionListItem(unitCodes[i].ToString(), unitList.Unit(unitCodes[i])));
            }

            return list;
        }

        /// <summary>
        /// Returns a fixed list of 18 flow unit codes. It reads no variables and skips
        /// CheckSiLimited. Keys are passed as ints here, whereas FbApplicationUnitListPhys and
        /// FbUnitList pass decimal strings.
        /// </summary>
        [DtmFunction("Durchflusseinheit für Formeleingabe")]
        [UsedVariables("")]
        [DDExportableUnitList]
        [UsedFunctions("")]
        public SelectionList FlowUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // VolumeFlowUnitList keeps the same order but leaves out 80, 81, 82 and 73, 74, 75.
            int[] einheit = new int[] { 24, 17, 138, 28, 131, 19, 80, 81, 82, 22, 16, 136, 26, 15, 130, 73, 74, 75 };

            UnitList unitList = new UnitList(2, arg.Context.DeviceTypeId); //2...Kurztexte aus UnitList-Bibliothek verwenden A1747 und V1018.05 und Messtechn. Angabe ist für das Tooltip

            for (int i = 0; i < einheit.Length; i++)
            {
                list.Items.Add(new SelctionListItem(einheit[i], unitList.Unit(einheit[i])));
            }

            return list;
        }

        /// <summary>
        /// Returns a fixed 12-code subset of FlowUnitList's codes in the same relative order, with
        /// int keys and no variable reads.
        /// </summary>
        [DtmFunction("Durchflusseinheit für Gerinne")]
        [UsedVariables("")]
        [DDExportableUnitList]
        [UsedFunctions("")]
        public SelectionList VolumeFlowUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            int[] einheit = new int[0];
            // Only this array is used for the items. The empty array on the line before is
            // overwritten at once.
            einheit = new int[] { 24, 17, 138, 28, 131, 19, 22, 16, 136, 26, 15, 130 };

            UnitList unitList = new UnitList(2, arg.Context.DeviceTypeId); //2...Kurztexte aus UnitList-Bibliothek verwenden A1747 und V1018.05 und Messtechn. Angabe ist für das Tooltip

            for (int i = 0; i < einheit.Length; i++)
            {
                list.Items.Add(new SelctionListItem(einheit[i], unitList.Unit(einheit[i])));
            }

            return list;
        }

        /// <summary>
        /// Returns the five codes 49, 48, 45, 47, 44 with int keys. This is the same set
        /// FbApplicationUnitListPhys gives for Flow with Bar in assistant application 2.
        /// </summary>
        [DtmFunction("Einheit für Brunnenmessung")]
        [DDExportableUnitList]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList AdjustWellUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            int[] einheit = new int[0];
            einheit = new int[] { 49, 48, 45, 47, 44 };

            UnitList unitList = new UnitList(2, arg.Context.DeviceTypeId); //2...Kurztexte aus UnitList-Bibliothek verwenden

            for (int i = 0; i < einheit.Length; i++)
            {
                list.Items.Add(new SelctionListItem(einheit[i], unitList.Unit(einheit[i])));
            }

            return list;
        }

        /// <summary>
        /// Lists the output behaviours for the current AB block, chosen by its AbType. Some items
        /// use literal milliamp texts and others use dictionary texts. IsWhgAB removes items from
        /// the Limit, PSG1 and Alarm cases.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbApprovalWhg")]
        [UsedFunctions("")]
        public virtual SelectionList AbFalseSignalModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // AbType is read from the AB block at arg.BlockNo and switched on as a raw int. The
            // case values carry no enum names, only the trailing comments.
            int activeType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;

            switch (activeType)
            {
                case 10: //AB-Typ Current-Source
                    // Key 0 has the literal text "0 mA" for type 10 but the dictionary text 6081
                    // for types 8, 1 and 13. The text shown for a key therefore depends on the
                    // type.
                    list.Items.Add(new SelctionListItem(0, "0 mA")); break;

                case 8: //AB-Typ Pumpensteuerung genormt
                    list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6081"))); break;

                case 1: //AB-Typ Grenzwert
                case 13: //Add-On PSG1
                    list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6081")));
                    // For types 1 and 13, key 0 is always listed. Key 2 is added only when IsWhgAB
                    // returns false, so such a block ends up with a single item.
                    if (!IsWhgAB(arg.BlockNo, arg.Variables))
                    { list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3572"))); }                    
                    break;

                case 3: //AB-Typ Alarm
                    // When IsWhgAB is true, the alarm type offers only key 1 ("22 mA"). Otherwise
                    // it offers seven items in the order 2, 0, 6, 10, 11, 5, 1, which is not
                    // numeric order, and key 1 is always last.
                    if (!IsWhgAB(arg.BlockNo, arg.Variables))
                    {
                        list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3572")));
                        list.Items.Add(new SelctionListItem(0, "0 mA"));
                        list.Items.Add(new SelctionListItem(6, "<3.6 mA"));
                        list.Items.Add(new SelctionListItem(10, "4 mA"));
                        list.Items.Add(new SelctionListItem(11, "20 mA"));
                        list.Items.Add(new SelctionListItem(5, "20.5 mA"));
                    }
                    list.Items.Add(new SelctionListItem(1, "22 mA"));
                    break;

                default:
                    // Any other AbType, including values with no case here, gets only key 2 with
                    // dictionary text 3572.
                    list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3572")));
                    break;
            }

            return list;
        }


        /// <summary>
        /// Lists current-output modes with keys built as decimal strings, such as 33.ToString()
        /// giving "33". Device type "160662" gets a fixed pair, and all other devices start with
        /// keys 33 and 34.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbApprovalWhg,FirmwareVersion")]
        [UsedFunctions("IsWhgAB,IsCompatibleVersion")]
        public virtual SelectionList AusgangsbetriebsartStrom(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // This is an exact string comparison of the device type id. For this id, neither
            // IsWhgAB nor the firmware version is consulted.
            if (arg.Context.DeviceTypeId == "160662")
            {
                list.Items.Add(new SelctionListItem(33.ToString(),  arg.Dictionary.Text("7059"))); //"Alarm nach NAMUR"));
                list.Items.Add(new SelctionListItem(35.ToString(), arg.Dictionary.Text("3570"))); //"20.5 mA"));
            }
            else
            {
                list.Items.Add(new SelctionListItem(33.ToString(), arg.Dictionary.Text("7059"))); //"Alarm nach NAMUR"));
                list.Items.Add(new SelctionListItem(34.ToString(), arg.Dictionary.Text("Author3_sId_180530_100523")));
                // Keys 35 and 36 need IsWhgAB to be false, and 12 and 13 also need version "C".
                // For example, a non-WHG block failing the "C" check gets 33, 34, 35, 36, while a
                // WHG block gets only 33 and 34.
                if (!IsWhgAB(arg.BlockNo, arg.Variables))
                {
                    list.Items.Add(new SelctionListItem(35.ToString(), arg.Dictionary.Text("3570"))); //"20.5 mA"));
                    list.Items.Add(new SelctionListItem(36.ToString(), arg.Dictionary.Text("Author3_sId_180530_100612"))); //"<3.6 mA"));
                    if (IsCompatibleVersion("C", arg.Variables)) //VIPA 30E19.21 und VIPA 30G71
                    {
                        list.Items.Add(new SelctionListItem(12.ToString(), arg.Dictionary.Text("6335")));//"20 mA"));
                        list.Items.Add(new SelctionListItem(13.ToString(), arg.Dictionary.Text("6339")));//"4 mA"));
                    }
                }

            }

            return list;
        }

        /// <summary>
        /// Lists relay modes for the current AB block. The fault-signal key 0 depends on the fault
        /// relay and on assistant mode, key 1 is always present, and the rest depends on
        /// AbApprovalWhg, ApprovalSil, the firmware version, the item number, the block number and
        /// the device type.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbApprovalWhg,FirmwareVersion")]
        [UsedFunctions("")]
        public virtual SelectionList RelaisModeSelList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            int abApprovalWhg = 0; //wenn AB Add-On ist
            // A missing AbApprovalWhg variable leaves abApprovalWhg at 0, which is treated as "no
            // approval".
            InstanceVariable v = arg.Variables.GetVariable("AbApprovalWhg", "AB", arg.BlockNo);
            if (v != null)
            {
                abApprovalWhg = v.ValueInt;
            }

            //mit EHB->automatisch Notrelais (Ausfallsicherheit und Minimum-Alarm) 
            int activeReduced = 0;
            // ApprovalSil is looked up by name alone, with no block type or block number. A null
            // result leaves activeReduced at 0.
            v = arg.Variables.GetVariable("ApprovalSil");
            if (v != null) { activeReduced = v.ValueInt; }

            bool possibleFaultAB = false;
            // itemNo is the current AB block's item number for this device. It is used only to
            // limit the PI and PID entries to items 4 and below.
            int itemNo = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
            // possibleFaultAB becomes true only when this block's number equals the block number
            // that GetPossibleFaultRelaisAb returns.
            if( arg.BlockNo == GetPossibleFaultRelaisAb(arg)) { possibleFaultAB = true; }

            // Key 0 requires both the fault-relay match and assistant mode being off. Key 1
            // follows for every block, so the list is never empty.
            if(possibleFaultAB && !arg.AssistantMode) //Ausfallsignal
                list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6076")));//"Ausfallsignal"));

            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6077")));//"Betriebssignal"));

            // Both values must be 0 here. The branch below needs activeReduced == 1, so the two
            // never both add items and no key appears twice. Any other combination, such as abApprovalWhg
            // set or activeReduced of 2, yields only keys 0 and 1.
            if (abApprovalWhg == 0 && activeReduced == 0) //kein Notrelais(HB) und keine AB EHB!
            {
                list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6078")));//"Sammelalarm"));
                list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6079")));//"Minimum-Alarm")) ;
                list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6080")));//"Maximum-Alarm"));
                // This check and the next one both test version "C". The order of the two blocks
                // puts 12 and 13 before 5 and 6, so a full list reads 1, 2, 3, 4, 12, 13, 5, 6,
                // 14, 15, 16, 17 after an optional 0.
                if (IsCompatibleVersion("C", arg.Variables))
                {
                    list.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6335")));//"20 mA"));
                    list.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("6339")));//"4 mA"));
                }
                if (IsCompatibleVersion("C", arg.Variables))
                {
                    list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("6393")));//"Dosierimpuls"));
                    list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("6392")));//"Pulslänge/Pausenverhältnis"));
                    // The PI entries need both assistant mode off and itemNo of at most 4. For
                    // example, itemNo 5 stops the list at key 6.
                    if(!arg.AssistantMode && itemNo <= 4) //4...#Relais für PI-Regler
                    {
                        // The same dictionary id is used with argument "1" or "2" to form both PI
                        // texts. The PID entries below use another id with "3" and "4".
                        list.Items.Add(new SelctionListItem(14, arg.Dictionary.Text("author1_sId_510", "1")));//"PI-Regler für (+)-Richtung"));
                        list.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("author1_sId_510", "2")));//"PI-Regler für (-)-Richtung"));
                        // Keys 16 and 17 appear only for device type "160391" or "161391" and only
                        // when version "O" is compatible. This test runs inside the PI condition,
                        // so it inherits the itemNo and assistant-mode limits.
                        if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") //PM
                        {
                            if (IsCompatibleVersion("O", arg.Variables))
                            {
                                list.Items.Add(new SelctionListItem(16, arg.Dictionary.Text("author1_sId_511", "3")));//"PID-Regler für (+)-Richtung"));
                                list.Items.Add(new SelctionListItem(17, arg.Dictionary.Text("author1_sId_511", "4")));//"PID-Regler für (-)-Richtung"));
                            }
                        }
                    }
                    
                }
            }

            //bei EHB auch auswählbar (nur in diesen AB), Notrelais ist nicht mehr auswählbar!
            if (activeReduced == 1)
            {
                // With activeReduced equal to 1, key 2 is added for any block. For example, block
                // 5 that is not the fault relay gets only keys 1 and 2.
                list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6078")));//"Sammelalarm"));
                // This tests the raw block number, not itemNo. Blocks 8 and 9 then get the same 3,
                // 4, 12, 13, 5, 6 and PI/PID sequence, under the same version, itemNo,
                // assistant-mode and device checks as above.
                if (arg.BlockNo == 8 || arg.BlockNo == 9)
                {
                    list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6079")));//"Minimum-Alarm"));
                    list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6080")));//"Maximum-Alarm"));
                    if (IsCompatibleVersion("C", arg.Variables))
                    {
                        list.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6335")));//"20 mA"));
                        list.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("6339")));//"4 mA"));
                    }
                    if (IsCompatibleVersion("C", arg.Variables))
                    {
                        list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("6393")));//"Dosierimpuls"));
                        list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("6392")));//"Pulslänge/Pausenverhältnis"));
                        if (!arg.AssistantMode && itemNo <= 4) //4...#Relais für PI-Regler
                        {
                            list.Items.Add(new SelctionListItem(14, arg.Dictionary.Text("author1_sId_510", "1")));//"PI-Regler für (+)-Richtung"));
                            list.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("author1_sId_510", "2")));//"PI-Regler für (-)-Richtung"));
                            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") //PM
                            {
                                if (IsCompatibleVersion("O", arg.Variables))
                                {
                                    list.Items.Add(new SelctionListItem(16, arg.Dictionary.Text("author1_sId_511", "3")));//"PID-Regler für (+)-Richtung"));
                                    list.Items.Add(new SelctionListItem(17, arg.Dictionary.Text("author1_sId_511", "4")));//"PID-Regler für (-)-Richtung"));
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Lists the value sources a relay can compare against, chosen by the AbType of the current
        /// AB block. IsWhgAB and RelaisValueScaledVisible remove items.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbType,AbApprovalWhg")]
        [UsedFunctions("")]
        public virtual SelectionList AbValueSelection(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            int activeType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;

            switch (activeType)
            {
                case 8: //AB-Typ Pumpensteuerung genormt
                case 10: //AB-Typ Current-Source
                    // Types 8 and 10 get only key 2 and skip the IsWhgAB check. The dictionary ids
                    // 9, 11 and 10 used in this method are the same ones DisplayValueSelection
                    // labels as sensor, trend and scaled.
                    list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11")));
                    break;

                case 1: //AB-Typ Grenzwert
                case 13: //Add-On PSG1
                    // Types 1 and 13 always list key 1. Key 2 needs IsWhgAB to be false, and key 3
                    // needs RelaisValueScaledVisible. For example, a WHG block whose scaled value
                    // is visible gets keys 1 and 3.
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));
                    if (!IsWhgAB(arg.BlockNo, arg.Variables))
                    { list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11"))); }
                    if (RelaisValueScaledVisible(arg)) { list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("10"))); }
                    break;

                default:
                    // Every other AbType gets key 1, plus key 2 when IsWhgAB is false. It never
                    // gets key 3.
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9")));
                    if (!IsWhgAB(arg.BlockNo, arg.Variables))
                    { list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11"))); }
                    break;
            }

            return list;
        }

        /// <summary>
        /// Returns two fixed items, keys 0 and 1, with no variable reads or conditions.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList AbPumpMonitoringLevelList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("author2_sId_183"))); //"Low-Level"
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("author2_sId_182"))); //"High-Level"

            return list;
        }

        /// <summary>
        /// Returns the fixed keys 255 and 1, in that order, so 255 is shown first.
        /// </summary>
        [DtmFunction("Verschiedene Pumpensteuerungsbetriebsarten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList AbRelaisOperationModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(255, arg.Dictionary.Text("Author1_sId_150615_162233"))); //"Flussmonitoring"
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("Author1_sId_150615_162250"))); //"Pausenverlängerung"

            return list;
        }

        /// <summary>
        /// Lists display languages with string keys in a fixed order. The only condition is version
        /// "B", which adds key "39".
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public virtual SelectionList DisplayLanguage(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));
            list.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));
            list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));
            list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));
            if (IsCompatibleVersion("B", arg.Variables))
            {
                // Key "39" is inserted only when version "B" is compatible. Its position, between
                // "7" and "31", does not change.
                list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));
            }
            list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));

            return list;
        }

        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,FbSensorType,FbType")]
        [UsedFunctions("")]
        public virtual SelectionList DisplayValueSelection(DtmMethodArgument arg)
        {
            // Keys 10, 1, 2, 3 are always added first and in this order, so key 10 is shown first.
            // Key 7 can only be appended after them.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("3804"))); //Kein
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("9"))); // Sensor
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("11"))); //Trend
            list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("10"))); //Geskalierten Wert            
            if (IsCompatibleVersion("B", arg.Variables))
            {
                // This condition reduces to block number not 3, or device type "160693". For
                // example, block 3 on any other device never gets key 7, even with version "B".
                if (arg.BlockNo != 3 || (arg.BlockNo == 3 && arg.Context.DeviceTypeId == "160693"))
                {
                    // FbSensorType is read here from the FB block with the same number as
                    // arg.BlockNo, not from block 1 as in FbApplicationUnitListPhys.
                    int fbSensorType = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
                    // Only the raw values 3, 4, 5 and 14 add key 7. Any other sensor type adds
                    // nothing.
                    switch (fbSensorType)
                    {
                        case 3:
                        case 4:
                        case 5:
                        case 14:
                            list.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("2003"))); //Mittelwert
                            break;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns display value choices only for device type "160662". For any other device it
        /// returns an empty list.
        /// </summary>
        [DtmFunction("Messwertauswahl Display für C62")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList DisplayValueSelectionC62(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            if (arg.Context.DeviceTypeId == "160662") //Condensophant
            {
                // The AB block number is first turned into its item number, then into an FB block
                // number through BlockNoFromItemNo. That result becomes the base key for the four
                // items.
                int fb1ItemNo = BlockNoFromItemNo(ItemNoFromBlockNo(arg.BlockNo, "AB", "160662"), "FB", "", "160662");
                // Keys are the base plus 2, 1, 0 and 3. For example, base 4 gives items 6, 5, 4, 7
                // with texts 3804, 9, 11, 10. A base of 13 or more leaves the list empty.
                if (fb1ItemNo < 13)
                {
                    list.Items.Add(new SelctionListItem(fb1ItemNo + 2, arg.Dictionary.Text("3804")));
                    list.Items.Add(new SelctionListItem(fb1ItemNo + 1, arg.Dictionary.Text("9"))); //Aktuell
                    list.Items.Add(new SelctionListItem(fb1ItemNo, arg.Dictionary.Text("11"))); //Trend
                    list.Items.Add(new SelctionListItem(fb1ItemNo + 3, arg.Dictionary.Text("10"))); //Skaliert
                }
            }

            return list;
        }

        /// <summary>
        /// Lists the display views for the device type id. The keys are in the 10000 range, and the
        /// set and texts of the views differ per device.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList DisplayView(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            switch (arg.Context.DeviceTypeId)
            {
                // These four ids break out at once, so they get an empty list. Their trailing
                // comments are the only hint of what they are.
                case "170610"://VEGAMET 624
                case "170611"://VEGAMET 624
                case "170620"://VEGAMET 626
                case "170621"://VEGAMET 626
                    break;
                // This id gets the fixed keys 10001 and 10005 and nothing else.
                case "160624"://VEGASTATON - ohne Grafik-Anzeige
                    list.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("author2_sId_194"))); //"Eine große Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10005, arg.Dictionary.Text("author2_sId_195"))); //"Wlan & Bluetooth Nachrichten"
                    break;
                // After 10001 and 10005, this id can add totalizer views from FB block 1. It can
                // also add key 10016 whenever DisplayGraphPunpControlVisible returns true,
                // whatever the FbType.
                case "160391"://PM - VEGAMET 391
                case "161391"://PM - VEGAMET 391
                    list.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("author2_sId_194"))); //"Eine große Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10005, arg.Dictionary.Text("author2_sId_195"))); //"Wlan & Bluetooth Nachrichten"
                    //Totalizer Anzeige nur wenn ein Sensortype = Totalizer ist && der Totalizer enabled ist
                    if(arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == 8) //Totalizer
                    {
                        // 10015 needs FbType 8 and FbTotalizerEnabled 1. 10017 also needs version
                        // "V" and FbTotalizer2Enabled 1. For example, with only the first
                        // totalizer enabled, only 10015 is added.
                        if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1) //Enabled
                        { list.Items.Add(new SelctionListItem(10015, arg.Dictionary.Text("author2_sId_121"))); } //"Totalisatoranzeige"
                        if (IsCompatibleVersion("V", arg.Variables) && arg.Variables.GetVariable("FbTotalizerEnabled", "FB", 1).ValueInt == 1 //Enabled
                            && arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", 1).ValueInt == 1) //Enabled
                        { list.Items.Add(new SelctionListItem(10017, arg.Dictionary.Text("Author1_sId_151001_153404"))); } //"2 Messwerte und Totalisator"                            
                    }
                    //PM - VEGAMET 391-EDD, HMI-WP40.34 und DTM-WP 50.09, Punkt 11: "Neue Pumpenanzeige wird für alle Devices ab DTM-SW-Stand OV zusätzlich gesetzt."
                    //PM - VEGAMET 391-EDD, HMI-WP40.34 und DTM-WP 50.08, Punkt 11: "Die Variable für Pumpenbild-Anzeige ist nur sichtbar, wenn true. (Vorher wurde es in DDL gesetzt.)" ->gestrichen!
                    if (DisplayGraphPunpControlVisible(arg))
                    { list.Items.Add(new SelctionListItem(10016, arg.Dictionary.Text("author1_sId_120309_162755"))); } //"Pumps graphics"
                    break;
                // Here key 10004 is the status text 6207 and the last view is key 10007. The other
                // ids that offer this message view use key 10005.
                case "160625"://VEGADIS - ohne Grafik-Anzeige
                    list.Items.Add(new SelctionListItem(10004, arg.Dictionary.Text("6207"))); //"Status"
                    list.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("7142", "1"))); // Eine große Messwertanzeige
                    list.Items.Add(new SelctionListItem(10002, arg.Dictionary.Text("7142", "2"))); //"Zwei Messwerte gemischt und eine Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10003, arg.Dictionary.Text("7142", "3"))); //"Drei Messwerte gemischt und eine Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10007, arg.Dictionary.Text("sId_45"))); //"Wlan & Bluetooth Nachrichten"
                    break;
                case "160693"://VEGAMET 693 Add-On - ohne Grafik-Anzeige
                    // This id uses keys 10010 to 10014, with dictionary text 7142 filled with the
                    // ranges "1...3" up to "13...15".
                    list.Items.Add(new SelctionListItem(10010, arg.Dictionary.Text("7142", "1...3"))); //"Eine große Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10011, arg.Dictionary.Text("7142", "4...6"))); // "Zwei Messwerte gemischt und eine Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10012, arg.Dictionary.Text("7142", "7...9"))); //"Drei Messwerte gemischt und eine Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10013, arg.Dictionary.Text("7142", "10...12"))); //"Vier Messwerte gemischt und eine Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10014, arg.Dictionary.Text("7142", "13...15"))); //"Fünf Messwerte gemischt und eine Messwertanzeige"
                    break;
                case "160662"://Condensophant C62
                    list.Items.Add(new SelctionListItem(10001, arg.Dictionary.Text("7142", "1"))); // Eine große Messwertanzeige
                    list.Items.Add(new SelctionListItem(10002, arg.Dictionary.Text("7142", "2"))); //"Zwei Messwerte gemischt und eine Messwertanzeige"
                    list.Items.Add(new SelctionListItem(10003, arg.Dictionary.Text("7142", "3"))); //"Drei Messwerte gemischt und eine Messwertanzeige"
                    // Key 10004 means dictionary 7142 with "1...3" here, but status text 6207 for
                    // "160625". The same key can therefore stand for different views on different
                    // devices.
                    list.Items.Add(new SelctionListItem(10004, arg.Dictionary.Text("7142", "1...3")));
                    list.Items.Add(new SelctionListItem(10020, arg.Dictionary.Text("7142", "4...6")));
                    break;
                // Any device type id not listed gets an empty list.
                default:
                    break;
            }
            
            //"2 Messwerte und Totalisator" ist bei V enthalten und eigentlich können Messwerte und Totalisator nur bei PM verschieden belegt werden.
            //Da aber immer im string 10017: "2 Messwerte und Totalisator" verwendet wird, kann dieser Anzeigetyp auch bei jedenm Gerät ausgewählt
            //werden. Bei den Geräte wo die Totalisator auf Kein ist, bleibt aber der Anzeigewert "NAN".
            //Bei den Implementierungen muss dieser Anzeigetyp berücksichtigt werden.
            return list;
        }

        /// <summary>
        /// Lists the units for the current FB block as decimal-string keys. When FbType is 7, the
        /// choice is driven by FbValueSel. Otherwise FbUnitListPhys supplies the codes.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType")]
        [UsedFunctions("")]
        public virtual SelectionList FbUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // {251} stays when FbType is 7 and FbValueSel is not 0, 1, 2, 3 or 5, for example 4.
            int[] unit = new int[] { 251 };

            // FbType is parsed from ValueStr with int.Parse, so text that is not a number throws
            // FormatException. The other reads of FbType in this file use ValueInt.
            if (int.Parse(arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueStr) == 7) //FbKeinFunktion
            {
                switch (arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo).ValueInt)
                {
                    case 0: //FbSensor
                        // ApplicationSel is looked up by name only. When it is 2, FbUnitListPhys
                        // receives 2 as the fbType instead of the block's FbType. Both branches
                        // use the sensor type of FB block 1, not arg.BlockNo.
                        if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 2) //Assistent: Messaufgabe Durchfluss
                        { unit = FbUnitListPhys(arg, 2, arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt); }
                        else
                        { unit = FbUnitListPhys(arg, arg.Variables.GetVariable("FbType", "FB", 1).ValueInt, arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt); }
                        break;

                    case 1: //Slope
                        // The fixed arrays of cases 1, 2, 3 and 5 do not pass through
                        // CheckSiLimited. Only the FbUnitListPhys results do.
                        unit = new int[] { 57 }; // 57...%/h
                        break;

                    case 2: //Mittelwert
                        unit = new int[] { 106 }; // 106...Time after Overflow and Error in ms
                        break;

                    case 3: //skalierter Wert ->Einheitenauswahl als Vergleich bis 9030 in der DDL (Scaling-Unit)
                        // A single code is taken from FbScalingUnitSel of FB block 1, whatever
                        // value it holds, and UnitList resolves its text.
                        unit = new int[] { arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt }; //PV Unit
                        break;

                    case 5: //Temperatur FbMeasTemperature
                        unit = new int[] { 32, 33, 35 }; //°C, °F, K    
                        break;
                }
            }
            else
            {
                // Outside FbType 7, both FbType and FbSensorType come from the FB block at
                // arg.BlockNo.
                unit = FbUnitListPhys(arg, arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt, arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt);
            }

            UnitList unitList = new UnitList(2, arg.Context.DeviceTypeId); //2...Kurztexte aus UnitList-Bibliothek verwenden

            for (int i = 0; i < unit.Length; i++)
            {
                // Each code becomes one item in array order, keyed by its decimal string, for
                // example 39 becomes "39".
                list.Items.Add(new SelctionListItem(unit[i].ToString(), unitList.Unit(unit[i])));
            }

            return list;
        }

        /// <summary>
        /// Returns the raw unit-code array for an FB type and sensor type, without building items.
        /// It has no application or openChannelType arguments. Flow with Bar depends instead on
        /// CheckIfDifDurchfluss, and Generic depends on version "S". Every path ends in
        /// CheckSiLimited.
        /// </summary>
        protected int[] FbUnitListPhys(DtmMethodArgument arg, int fbType, int fbSensorType)
        {
            // The fallback {251} stays for an unmatched fbType or an unmatched sensor type, for
            // example Pressure with Cap.
            int[] unit = new int[] { 251 };
            switch((BlockDefFB.FbApplications)fbType)
            {
                case BlockDefFB.FbApplications.Level
                    :
                case BlockDefFB.FbApplications.Interface
                    :
                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls: //Puls, SONRIC und FMCW haben die gleiche Einheiten-Liste
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            unit = new int[] { 45, 44 }; // Ultraschall, Laufzeit
                            break;

                        case BlockDefFB.SensorTypes.Bar:
                            // Bar under Level or Interface always gets 14 codes, with the ten
                            // pressure codes first and 49, 48, 45, 44 last. This is the reverse
                            // order of the FbApplicationUnitListPhys list.
                            unit = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2, 49, 48, 45, 44 }; 
                            break;

                        case BlockDefFB.SensorTypes.Cap:
                            unit = new int[] { 153 }; //Kapazität, % v. Parameter
                            break;

                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            unit = new int[] { 45, 44 }; //Ultraschall, Laufzeit
                            break;

                        case BlockDefFB.SensorTypes.Current:
                            unit = new int[] { 39 }; //mA
                            break;
                    }
                break;

                case BlockDefFB.FbApplications.Generic:

                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Bar: 
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls:
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.Cap:
                        case BlockDefFB.SensorTypes.HART:
                        case BlockDefFB.SensorTypes.InterfaceFlex: //gleiche Einheiten wie Add-On Generisch
                            
                            // IsCompatibleVersion runs on the MetScanPrMethods object that
                            // GetFunctionsByNamespace returns for arg.Context.FunctionNameSpace,
                            // cast with as, not on this instance.
                            if (((DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace)) as MetScanPrMethods).IsCompatibleVersion("S", arg.Variables))
                            {
                                // Compared with the list in the else branch, the "S" list inserts
                                // the run 92 to 104 after 130, including 106, and adds 240 and 241
                                // after 251. The else list has no 106, although the Generic list
                                // in FbApplicationUnitListPhys does.
                                unit = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 41, 236, 43, 113, 40, 112, 61, 62, 63, 24, 17, 138, 28, 131,19, 73, 74, 75, 80, 81, 82, 22, 16, 136, 26, 15, 130,92, 96, 91, 95, 97, 94, 93, 98, 99, 101, 103, 102, 105, 106, 104, 39, 57, 251, 240, 241, 153, 32, 33, 35 };
                            }
                            else
                            {
                                unit = new int[] { 49, 48, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13, 41, 236, 43, 113, 40, 112, 61, 62, 63, 24, 17, 138, 28, 131, 19, 73, 74, 75, 80, 81, 82, 22, 16, 136, 26, 15, 130, 39, 57, 251, 153, 32, 33, 35 }; 
                            }
                            break;

                        case BlockDefFB.SensorTypes.Current: //gleiche Einheiten wie Add-On Generisch
                            unit = new int[] { 39 }; //mA
                            break;
                    }
                    break;

                case BlockDefFB.FbApplications.Pressure:

                    // Pressure matches FbApplicationUnitListPhys: ten pressure codes for
                    // Undefined, Bar, Dif and HART, 39 for Current, and {251} for the rest.
                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Bar:
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            unit = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
                            break;

                        case BlockDefFB.SensorTypes.Current:
                            unit = new int[] { 39 }; //mA
                            break;
                    }
                    break;

                case BlockDefFB.FbApplications.Flow:

                    switch ((BlockDefFB.SensorTypes)fbSensorType)
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls: //Puls, SONRIC und FMCW haben die gleiche Einheiten-Liste
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            unit = new int[] { 45, 44 }; // Ultraschall, Laufzeit
                            break;

                        case BlockDefFB.SensorTypes.Bar:
                            // If CheckIfDifDurchfluss is true, only the ten pressure codes are
                            // offered. If it is false, 49, 48, 45, 44 come first and the pressure
                            // codes follow, making 14 items.
                            if(CheckIfDifDurchfluss(arg))
                            {
                                unit = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 }; 
                            }
                            else
                            {
                                unit = new int[] { 49, 48, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
                            }
                            break;

                        case BlockDefFB.SensorTypes.Cap:
                            unit = new int[] { 153 }; //Kapazität, % v. Parameter
                            break;

                        case BlockDefFB.SensorTypes.Undefined:
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            // Undefined, Dif and HART get the same 14 codes in the same order as
                            // Bar when CheckIfDifDurchfluss is false.
                            unit = new int[] { 49, 48, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 }; 
                            break;

                        case BlockDefFB.SensorTypes.Current:
                            unit = new int[] { 39 }; //mA
                            break;
                    }
                    break;

                case BlockDefFB.FbApplications.Temperature:

                    // This is the same raw comparison with 10 as in FbApplicationUnitListPhys.
                    // Every other value gets 32, 33, 35.
                    if (fbSensorType == 10) //Current-Sensortype
                    {
                        unit = new int[] { 39 }; //mA
                    }
                    else
                    {
                        unit = new int[] { 32, 33, 35 };
                    }

                    break;
            }

            // CheckSiLimited is applied to whatever array the switch left, including {251}, and
            // its result is returned unchanged to FbUnitList.
            unit = CheckSiLimited(unit, arg);

            return unit;
        }
    }
}

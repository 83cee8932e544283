/*
 * Builds the option lists that PlicsMethods offers for device parameters. Each method takes a
 * DtmMethodArgument and returns a new SelectionList of key/text pairs, where each text is looked
 * up in arg.Dictionary by id. Many lists are fixed. The others branch on a ZalvarenSubDeviceId,
 * parsed either from the SubDeviceType variable or from arg.Context.DeviceTypeId, and on current
 * variable values such as ApplicationType, ApprovalWhg, ApprovalSil, FirmwareVersion or
 * AntennaType. No method here keeps data in fields, so each call reflects the variables at that
 * moment. A device/variable combination that no branch covers gives a shorter list, or in some
 * methods an empty one.
 */
using System;
using System.Collections.Generic;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Fixed list with keys "0" to "4". It reads no variables and no device id, so every device
        /// gets the same five entries. Texts 3737 and 31164 also appear in LabParamByte20List, but
        /// under other keys, so a text does not carry the same key across the two lists.
        /// </summary>
        [DtmFunction("Liste anzeigen 'Umschaltbarer Messwertfilter mit Hysterese(Byte7)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList LabParamByte7List(DtmMethodArgument arg)
        {
            // A fresh list is created on every call, so adding items to a returned list never
            // changes what a later call returns.
            SelectionList selList = new SelectionList();

            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1557")));
            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3737")));
            selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1559")));
            selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("31164")));
            selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("1558")));

            return selList;
        }

        /// <summary>
        /// Keys "0" and "1" both use text 31371, and keys "2" to "4" all use 31370. The five
        /// entries carry only two distinct texts, so they can be told apart only by their key.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'Radar-Frequenz(RadarFrequency)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList RadarFrequencyList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();
            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31371")));
            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31371")));
            selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("31370")));
            selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("31370")));
            selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("31370")));
            return selList;
        }


        /// <summary>
        /// Four fixed entries with keys "0" to "3". Key "0" uses text 4709, the same text
        /// AntennaTypeList uses for antenna code 0.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'Abspannung'(nur für Flex)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList FixingList(DtmMethodArgument arg)
        {

            SelectionList selList = new SelectionList();
            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4709")));
            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1561")));
            selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1562")));
            selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("1563")));

            return selList;
        }

        /// <summary>
        /// Four fixed entries with keys "0" to "3". No variable or device type is consulted.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'LabParamByte20'(nur für Flex)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList LabParamByte20List(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();

            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31362")));
            selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("31363")));
            selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("3737")));

            return selList;
        }

        /// <summary>
        /// Builds the antenna choices from the device id parsed out of the SubDeviceType variable,
        /// not from arg.Context. Pulse devices get four fixed string keys "0" to "3". Flex devices
        /// get integer-keyed entries chosen by device type number. Any other measuring type matches
        /// no case and returns an empty list.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'Antennentyp(AntennaType)")]
        [UsedVariables("SubDeviceType,AntennaType")]
        [UsedFunctions("")]
        public SelectionList AntennaTypeList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();
            // The id is taken from the variable's string value. The MeasType and DeviceTypeNo used
            // below therefore follow whatever SubDeviceType currently holds.
            ZalvarenSubDeviceId subDId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            switch (subDId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4709")));
                    selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31367")));
                    selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("31368")));
                    selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("31369")));
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        // These locals name the antenna codes used as integer keys for the flex
                        // cases. Every case below adds its codes in ascending order, so the list
                        // order follows the code order.
                        int iNoAntenna = 0;
                        int iZAntenna = 1;
                        int iZStabAntenna = 2;
                        int iZRodAntenna = 3;
                        int iZStabRodAntenna = 4;
                        int iRodAntenna = 5;

                        // int.Parse throws a FormatException when DeviceTypeNo is not a decimal
                        // integer string. A parsed number outside 61, 62, 63, 65, 66 and 67 adds
                        // nothing, so a flex device with, for example, type 64 gets an empty list.
                        switch (int.Parse(subDId.DeviceTypeNo))
                        {
                            case 61:
                            case 63:
                                // Code 0 is offered only when AntennaType already holds 0. A
                                // device set to 0 keeps its current value selectable, but a device
                                // set to another code cannot choose 0. Example: type 61 with
                                // AntennaType 3 yields codes 1 and 3 only.
                                if (arg.Variables.GetVariable("AntennaType").ValueInt == iNoAntenna)
                                {
                                    selList.Items.Add(new SelctionListItem(iNoAntenna, arg.Dictionary.Text("4709")));
                                }
                                selList.Items.Add(new SelctionListItem(iZAntenna, arg.Dictionary.Text("4704")));
                                selList.Items.Add(new SelctionListItem(iZRodAntenna, arg.Dictionary.Text("4706")));
                                break;
                            // Type 62 offers codes 2 and 4, plus 0 under the same rule. Example:
                            // AntennaType 0 yields 0, 2, 4.
                            case 62:
                                if (arg.Variables.GetVariable("AntennaType").ValueInt == iNoAntenna)
                                {
                                    selList.Items.Add(new SelctionListItem(iNoAntenna, arg.Dictionary.Text("4709")));

                                }
                                selList.Items.Add(new SelctionListItem(iZStabAntenna, arg.Dictionary.Text("4705")));
                                selList.Items.Add(new SelctionListItem(iZStabRodAntenna, arg.Dictionary.Text("4707")));
                                break;
                            // Type 65 offers only code 5 and never code 0, whatever AntennaType
                            // holds.
                            case 65:
                                selList.Items.Add(new SelctionListItem(iRodAntenna, arg.Dictionary.Text("4710")));
                                break;
                            // Type 66 offers every code from 1 to 5, plus 0 when AntennaType is
                            // already 0, which gives six entries at most.
                            case 66:
                                if (arg.Variables.GetVariable("AntennaType").ValueInt == iNoAntenna)
                                {
                                    selList.Items.Add(new SelctionListItem(iNoAntenna, arg.Dictionary.Text("4709")));
                                }
                                selList.Items.Add(new SelctionListItem(iZAntenna, arg.Dictionary.Text("4704")));
                                selList.Items.Add(new SelctionListItem(iZStabAntenna, arg.Dictionary.Text("4705")));
                                selList.Items.Add(new SelctionListItem(iZRodAntenna, arg.Dictionary.Text("4706")));
                                selList.Items.Add(new SelctionListItem(iZStabRodAntenna, arg.Dictionary.Text("4707")));
                                selList.Items.Add(new SelctionListItem(iRodAntenna, arg.Dictionary.Text("4710")));
                                break;
                            // Type 67 offers codes 1, 3 and 5, plus 0 under the same AntennaType
                            // rule.
                            case 67:
                                if (arg.Variables.GetVariable("AntennaType").ValueInt == iNoAntenna)
                                {
                                    selList.Items.Add(new SelctionListItem(iNoAntenna, arg.Dictionary.Text("4709")));
                                }
                                selList.Items.Add(new SelctionListItem(iZAntenna, arg.Dictionary.Text("4704")));
                                selList.Items.Add(new SelctionListItem(iZRodAntenna, arg.Dictionary.Text("4706")));
                                selList.Items.Add(new SelctionListItem(iRodAntenna, arg.Dictionary.Text("4710")));
                                break;
                        }

                        // Leaves the outer switch. Only puls and flex have cases there, so every
                        // other measuring type returns the still-empty list.
                        break;
                    }

            }

            return selList;
        }

        /// <summary>
        /// Three fixed entries. Key "2" takes its text from a non-numeric dictionary id, while the
        /// other two keys use numeric ids.
        /// </summary>
        [DtmFunction("Liste anzeigen für HART")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList HartList(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();
            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));
            selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("usera_sId_81")));

            return selList;

        }

        /// <summary>
        /// When ApprovalSil is 1, only key "1" is offered, so the value cannot be switched to "0".
        /// For any other ApprovalSil value, key "0" is added first and key "1" follows.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public SelectionList Ubyte61List(DtmMethodArgument arg)
        {
            SelectionList selList = new SelectionList();

            if (arg.Variables.GetVariable("ApprovalSil").ValueInt != 1)
            {
                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2")));
            }

            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));
            return selList;
        }

        /// <summary>
        /// Key "0" is always the first entry. Whether any other key follows depends on the
        /// ApprovalWhg check, then on measuring type, ApplicationType and arg.Context.IsApp.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,ApprovalWhg,ApplicationType")]
        [UsedFunctions("linearizationWithWhgAllowed")]
        public override SelectionList Linearisierung(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            // The flag ends up true only when ApprovalWhg is 1 and
            // linearizationWithWhgAllowed(arg) returns false. In that case the list stays at the
            // single key "0". With ApprovalWhg 0, linearizationWithWhgAllowed is not called at
            // all.
            bool showCustVolumeInMklToggle = false;
            SelectionList selList = new SelectionList();
            selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));


            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                showCustVolumeInMklToggle = true;
                if (linearizationWithWhgAllowed(arg))
                {
                    showCustVolumeInMklToggle = false;
                }
            }

            if (!showCustVolumeInMklToggle)
            {
                // For barDif devices, ApplicationType 0 or 1 yields keys 0, 1, 2 and 128.
                // ApplicationType 2 yields 0, 3, 9, 10 and 128. Any other ApplicationType value
                // matches no case and leaves only key "0".
                if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                {
                    switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
                    {
                        case 0:
                        case 1:
                            selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));
                            selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));
                            selList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));
                            break;
                        case 2:
                            selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("usera_sId_48")));
                            selList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("usera_sId_49")));
                            selList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("usera_sId_50")));
                            selList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));
                            break;
                    }
                }
                else
                {
                    // For all other measuring types, keys 1 and 2 always follow key 0, and key 128
                    // is always last. Keys 5, 6 and 8 are added only when arg.Context.IsApp is
                    // false. Example: IsApp true gives 0, 1, 2, 128 (four entries), while IsApp
                    // false gives seven entries.
                    selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));
                    selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));
                    if (!arg.Context.IsApp)
                    {
                        selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));
                        selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));
                        selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));
                    }
                    selList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));
                }
            }

            return selList;
        }

           /// <summary>
           /// Virtual, so a derived class may replace these entries. The keys are 0, 8 and 9, so
           /// values 1 to 7 are never offered by this base version.
           /// </summary>
           [DtmFunction("")]
           [UsedVariables("")]
           [UsedFunctions("")]
           [DDExportableList()]
           public virtual SelectionList FlowUnitGroupList(DtmMethodArgument arg)
           {
               SelectionList selList = new SelectionList();

               selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("77")));
               selList.Items.Add(new SelctionListItem("8",arg.Dictionary.Text("usera_sId_53")));
               selList.Items.Add(new SelctionListItem("9",arg.Dictionary.Text("usera_sId_54")));

              return selList;

           }

           /// <summary>
           /// Two fixed entries, keys "0" and "1". No device data is read.
           /// </summary>
           [DtmFunction("Auflösung AD-Wandler (SON)")]
           [UsedVariables("")]
           [UsedFunctions("")]
           [DDExportableList()]
           public SelectionList AdConverterResolutionList(DtmMethodArgument arg)
           {
               SelectionList selList = new SelectionList();
               selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31307")));
			   selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31308")));

               return selList;
           }

           /// <summary>
           /// Uses the device id from arg.Context.DeviceTypeId, not from a variable. DeviceTypeNo
           /// is compared as a string, so the three matches must be the exact strings "64", "65"
           /// and "66".
           /// </summary>
           [DtmFunction("Empfindlichkeit des Empfängers (SON)")]
           [UsedVariables("")]
           [UsedFunctions("")]
           public SelectionList ReceiverSensitivityList(DtmMethodArgument arg)
           {
               SelectionList selList = new SelectionList();
               ZalvarenSubDeviceId subDId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

               if (subDId.DeviceTypeNo=="64" || subDId.DeviceTypeNo=="65" ||subDId.DeviceTypeNo=="66")
               {
			   // For those three types the list has four entries, and text 1542 sits under key
			   // "2". In the else branch text 1542 moves to key "1" and text 1544 is absent, so
			   // key "1" means a different text depending on device type.
			   selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1541")));
               selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1544")));
               selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1542")));
               selList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("1543")));
               }
               else
               {
                   selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1541")));
                   selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1542")));
                   selList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("1543")));
               }
               return selList;
           }

            /// <summary>
            /// Overrides the base version with four fixed entries, keys "0" to "3", and reads no
            /// variables.
            /// </summary>
            [DtmFunction("Linearization Type (L Type) nur bei FF")]
            [UsedVariables("")]
            [UsedFunctions("")]
            public override SelectionList LTypeList(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3915")));
                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3916")));
                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("3917")));
                selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("3918")));
                return selList;
            }

            /// <summary>
            /// Two fixed entries, keys "0" and "1".
            /// </summary>
            [DtmFunction("Liste für den Phasenwinkel")]
            [UsedVariables("")]
            [UsedFunctions("")]
            [DDExportableList()]
            public SelectionList PhaseAngleList(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4541")));
                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4542")));

                return selList;
            }

            /// <summary>
            /// Device id comes from arg.Context. Only a flex device with DeviceTypeNo "67" gets the
            /// four-entry list built here. Every other device gets whatever YesNoList returns.
            /// </summary>
            [DtmFunction("Liste 'Erstes großes Echo wird als Distanz ausgegeben' speziell für Flex67 anpassen")]
            [UsedVariables("")]
            [UsedFunctions("YesNoList")]
            public SelectionList Ubyte58List(DtmMethodArgument arg)
            {
                ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.MeasuringTypes measType = devId.MeasType;

                SelectionList selList = new SelectionList();
                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && devId.DeviceTypeNo == "67")
                {
                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
					selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("userb_sId_91")));
					selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("userb_sId_92")));
					selList.Items.Add(new SelctionListItem("3",	arg.Dictionary.Text("userb_sId_93")));
                }
                else
                {
                    // Replaces the empty list created above with YesNoList's result for the same
                    // argument, so this method returns that list instead.
                    selList = YesNoList(arg);
                }
                return selList;
            }

            /// <summary>
            /// Keys are "2", "3" and "10", so values 0, 1 and 4 to 9 are not offered.
            /// </summary>
            [DtmFunction("Liste der Druckmessungsarten")]
            [UsedVariables("")]
            [UsedFunctions("")]
            [DDExportableList()]
            public SelectionList BarP2MeasurementTypeList(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("85")));
                selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("84")));
                selList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("6152")));

                return selList;
            }

            /// <summary>
            /// Two fixed entries, keys "0" and "1".
            /// </summary>
            [DtmFunction("")]
            [UsedVariables("")]
            [UsedFunctions("")]
            public SelectionList AnwendungMediumtyp(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3203")));
                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3204")));

                return selList;
            }

            /// <summary>
            /// Virtual; the entries depend only on the ApplicationTypeSel variable.
            /// </summary>
            [DtmFunction("")]
            [UsedVariables("ApplicationTypeSel")]
            [UsedFunctions("")]
            public virtual SelectionList AnwendungMedium(DtmMethodArgument arg)
            {
                string applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;

                SelectionList selList = new SelectionList();

                // The variable's string value is compared with "1" by exact string equality. Any
                // other value takes the else branch.
                if (applicationType == "1")
                {
                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));
                    selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4510")));
                    selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4511")));
                    selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("4512")));

                }
                else
                {
                    // Key "0" uses text 4509 in both branches. Only keys "1" to "3" change texts
                    // between the two branches.
                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));
                    selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4513")));
                    selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4514")));
                    selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("4515")));

                }
                return selList;
            }

            /// <summary>
            /// Combines the ApplicationTypeSel variable with the measuring type taken from
            /// arg.Context.DeviceTypeId. The device type matters only when ApplicationTypeSel is
            /// "1".
            /// </summary>
            [DtmFunction("")]
            [UsedVariables("ApplicationTypeSel")]
            [UsedFunctions("")]
            public virtual SelectionList AnwendungBehForm(DtmMethodArgument arg)
            {
                string applicationType = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
                ZalvarenSubDeviceId subDId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

                SelectionList selList = new SelectionList();
                if (applicationType == "1")
                {
                    // Son devices get keys 0, 1, 2, 4 and 6. Other devices get keys 0 to 5. Keys 3
                    // and 5 are therefore unavailable on son devices, and key 6 is available only
                    // there.
                    if (subDId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
                    {
                        selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));
                        selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4516")));
                        selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4517")));
                        selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("4519")));
                        selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("4532")));

                    }
                    else
                    {
                        selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));
                        selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4516")));
                        selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4517")));
                        selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("4518")));
                        selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("4519")));
                        selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("4520")));

                    }
                }
                else
                {
                    // For any ApplicationTypeSel other than "1", three entries are offered with
                    // keys 0 to 2, whatever the measuring type.
                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));
                    selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4521")));
                    selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4522")));

                }
                return selList;
            }

            /// <summary>
            /// Two fixed entries, keys "0" and "1".
            /// </summary>
            [DtmFunction("")]
            [UsedVariables("")]
            [UsedFunctions("")]
            public SelectionList AnwendungErwEinstellungen(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4524")));

                return selList;
            }

            /// <summary>
            /// Two fixed entries, keys "0" and "1".
            /// </summary>
            [DtmFunction("Liste anzeigen für Empfindlichkeit (nur Flex)")]
            [UsedVariables("")]
            [UsedFunctions("")]
            public SelectionList DielectricConstList(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4547")));
                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4548")));

                return selList;
            }


            /// <summary>
            /// Always starts with the same seven entries, whose keys are numbers such as 49, 44 and
            /// 7 rather than a 0-based sequence. Keys 86 and 81 are added at the end only when the
            /// measuring type, firmware version and, in the default branch, UserInterfaceHw allow
            /// it.
            /// </summary>
            [DtmFunction("")]
            [UsedVariables("FirmwareVersion,UserInterfaceHw")]
            [UsedFunctions("")]
            public virtual SelectionList DisplaySprache(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                selList.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));
                selList.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));
                selList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));
                selList.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));
                selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));
                selList.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));
                selList.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));

                // Get SubDeviceType
                ZalvarenSubDeviceId subDId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // Measuring type comes from arg.Context.DeviceTypeId, not from the SubDeviceType
                // variable.
                ZalvarenSubDeviceId.MeasuringTypes measType = subDId.MeasType;
				
                // The FirmwareVersion string is wrapped in a DeviceVersionInfo, and its Composite
                // value is what the thresholds below are compared against.
                DeviceVersionInfo swVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);

                switch (measType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        // The threshold evaluates to 1*1000000 + 2*1000 + 0 = 1,002,000. Example:
                        // a Composite of 1,001,999 leaves seven entries, while 1,002,000 or more
                        // adds keys 86 and 81.
                        if (swVersion.Composite >= (1*1000000) + (2*1000) + 0)
                        {
                            selList.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));
                            selList.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));
                        }
                        break;
                    // barDif devices never get the extra entries, whatever their firmware.
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        break;
                    default:
                        // UserInterfaceHw is read and parsed only on this path. int.Parse throws a
                        // FormatException if its string value is not a decimal integer. Cap and
                        // barDif devices never read it.
                        int uiHW = int.Parse(arg.Variables.GetVariable("UserInterfaceHw").ValueStr);
                        // Both conditions must hold. The version threshold evaluates to 3*1000000
                        // + 26*1000 + 7 = 3,026,007. Example: Composite 3,026,007 with
                        // UserInterfaceHw 0 adds nothing, and the same version with
                        // UserInterfaceHw 1 adds keys 86 and 81.
                        if ((swVersion.Composite >= (3 * 1000000) + (26 * 1000) + 7) && uiHW >= 1)
                        {
                            selList.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));
                            selList.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));
                        }
                        break;
                }

                return selList;
            }

            /// <summary>
            /// Chooses entries first by measuring type and then by bus type, both parsed from
            /// arg.Context.DeviceTypeId. Entries are added in a fixed order that is not sorted by
            /// key. A measuring type or bus type without a case here returns an empty list.
            /// </summary>
            [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
            [UsedVariables("ApplicationType,DeviceUnit")]
            [UsedFunctions("LevelValueVisible,TempValueVisible,UnitConversionTable.IsPressureUnit,GetDIFLabelIdPrimaryValue")]
            public virtual SelectionList DisplayMessgroessen(DtmMethodArgument arg)
            {
                SelectionList selList = new SelectionList();
                ZalvarenSubDeviceId subDId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                ZalvarenSubDeviceId.BusTypes busType = subDId.BusType;
                ZalvarenSubDeviceId.MeasuringTypes measType = subDId.MeasType;

                switch (measType)
                {
                    // For barRel and barAbs on any of the three HART bus types, key "0" gets text
                    // 2003 when LevelValueVisible holds and 10144 otherwise.
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel: 
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs: 
                        switch (busType)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                if (LevelValueVisible(arg.Variables))
                                {
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2003")));
                                }
                                else 
                                {
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10144")));
                                }
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                                selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                                // When TempValueVisible is true, key "5" is inserted before key
                                // "4". Example: both checks true gives keys 0, 1, 2, 3, 5, 4; both
                                // false gives 0, 1, 2, 3, 4.
                                if (TempValueVisible(arg.Variables))
                                {
                                    selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));
                                }
                                selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                                break;
                            // On PROFIBUS, key "0" carries text 47 and key "1" text 46. A
                            // temperature entry with key "5" is added only when TempValueVisible
                            // is true.
                            case ZalvarenSubDeviceId.BusTypes.pb:  // PROFIBUS 
                                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("47")));
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("46")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                                selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));
                                if (TempValueVisible(arg.Variables))
                                {
                                    selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));
                                }
                                break;
                            // On FF there is no temperature entry; keys 6, 8 and 9 follow the
                            // first three.
                            case ZalvarenSubDeviceId.BusTypes.ff:      // FF 
                                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("47")));
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("46")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                                selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));
                                selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));
                                selList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("122")));

                                break;

                        }
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.barDif: 
                        switch (busType)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                 // For barDif on HART, ApplicationType 2 gives key "1" the literal
                                 // text "DP%", which is not looked up in the dictionary. It also
                                 // gives key "2" the text whose id GetDIFLabelIdPrimaryValue
                                 // returns. Any other ApplicationType uses fixed ids 9 and 11.
                                 if ( arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                                {
                                    selList.Items.Add(new SelctionListItem("1", "DP%"));
                                    selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));
                                }
                                else
                                {
                                    selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                                    selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                                }
                                selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                                selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                                // Key "0" is added only after keys 3 and 4. It gets text 78 only
                                // when ApplicationType is 0 and DeviceUnit is not a pressure unit
                                // per UnitConversionTable.IsPressureUnit. In every other case it
                                // gets text 10139.
                                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0)
                                {
                                    if (UnitConversionTable.IsPressureUnit(arg.Variables.GetVariable("DeviceUnit").ValueInt))
                                    {
                                        selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10139"))); 
                                    }
                                    else
                                    {
                                        selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("78"))); 
                                    }
                                 }
                                else
                                {
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10139")));
                                }
                                selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));
                                // Key "16" is appended only for ApplicationType 2. Example:
                                // ApplicationType 2 on HART yields keys 1, 2, 3, 4, 0, 5, 16.
                                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                                {
                                        selList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("57")));

                                }
                                break;
                            // On PROFIBUS, barDif always takes key "2"'s text id from
                            // GetDIFLabelIdPrimaryValue, whatever the ApplicationType. Key "16"
                            // again depends on ApplicationType 2.
                            case ZalvarenSubDeviceId.BusTypes.pb:  // PROFIBUS 
                                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("usera_sId_129")));
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("usera_sId_130")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg)))); //Primärwert
                                selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));
                                selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));  //Temperatur
                                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                                {
                                        selList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("57")));

                                }
                                break;
                            // The FF branch follows the same pattern as PROFIBUS but uses keys 6,
                            // 8 and 9 with texts 120 to 122, and has no temperature entry.
                            case ZalvarenSubDeviceId.BusTypes.ff:      // FF 
                                selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("usera_sId_129")));
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("usera_sId_130")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));//Primärwert
                                selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));
                                selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));
                                selList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("122")));	
                                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                                {
                                        selList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("57")));

                                }
                                break;

                        }
                        break;

                    // Cap devices on HART get text 176 for key "0" and no temperature entry.
                    case ZalvarenSubDeviceId.MeasuringTypes.cap: 
                        switch (busType)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                 selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("176")));
                                 selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                                 selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                                 selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                                 selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                                break;
                            // On PROFIBUS, key "1" is inserted before key "0". The key/text pairs
                            // (0 with 46, 1 with 47) match the FF branch; only the entry order
                            // differs.
                            case ZalvarenSubDeviceId.BusTypes.pb:  // PROFIBUS 
                                 selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                                 selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));
                                 selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                                 selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));
                                 break;
                            // Cap on FF stops at key "8" and has no key "9", unlike the
                            // barRel/barAbs FF list.
                            case ZalvarenSubDeviceId.BusTypes.ff:      // FF 
                                 selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));
                                 selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                                 selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                                 selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));
                                 selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));

                                break;

                        }
                        break;

                    case ZalvarenSubDeviceId.MeasuringTypes.puls:  
                    case ZalvarenSubDeviceId.MeasuringTypes.son: 
                    case ZalvarenSubDeviceId.MeasuringTypes.flex: 
                        switch (busType)
                        {
                            case ZalvarenSubDeviceId.BusTypes.hart4L:
                            case ZalvarenSubDeviceId.BusTypes.hart2L1:
                            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                                // A flex device with DeviceTypeNo "67" uses texts 131 and 130 for
                                // keys "7" and "0". The same check is repeated in all three bus
                                // branches.
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDId.DeviceTypeNo == "67")
                                {
                                    selList.Items.Add(new SelctionListItem("7",arg.Dictionary.Text("131")));
                                    selList.Items.Add(new SelctionListItem("0",	arg.Dictionary.Text("130")));
                                }
                                else
                                {
                                    // Other HART devices in this group add key "0" before key "7".
                                    // The PROFIBUS and FF branches add key "7" first.
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                                    selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2003")));
                                }
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                                selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                                selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                                break;
                            case ZalvarenSubDeviceId.BusTypes.pb:
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDId.DeviceTypeNo == "67")
                                {
                                    selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("131")));
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("130")));
                                }
                                else
                                {
                                    // On PROFIBUS and FF, the non-67 devices give key "0" text 46
                                    // instead of the HART text 8.
                                    selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2003")));
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));
                                }
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                                selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));
                                break;
                            case ZalvarenSubDeviceId.BusTypes.ff:      /* FF */
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.flex && subDId.DeviceTypeNo == "67")
                                {
                                    selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("131")));
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("130")));
                                }
                                else
                                {
                                    selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2003")));
                                    selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));
                                }
                                selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                                selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                                selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));
                                selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));
                                // Key "9" is added only for son devices, so pulse and flex devices
                                // on FF end their list at key "8".
                                if (measType == ZalvarenSubDeviceId.MeasuringTypes.son)
                                {
                                    selList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("122")));

                                }
                                break;
                        }
                        break;
                }

                return selList;
            }
        
    }
}

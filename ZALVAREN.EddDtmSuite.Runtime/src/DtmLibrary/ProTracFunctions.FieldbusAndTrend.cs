/*
 * Holds the device-side helper functions that the DTM runtime calls by name. Each one receives a
 * DtmMethodArgument and works through its Variables (named instance variables and their status
 * flags), its Dictionary (localized text) and its Context. The adjustment checks validate a typed
 * minimum against the stored maximum, then set status flags on both variables. The Profibus
 * helpers split and rejoin tag descriptors and map a block's channel to a unit code. The trend
 * helpers build selection lists whose numeric values are bit masks or bit positions, and these are
 * tested against other bit masks. GetTrendRecordedValuesNames rebuilds the same list that
 * TrendRecordedValuesList offers, so both must stay consistent.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Collection of methods for Zalvaren devices, which support the ZALVAREN PACTware-Interface specification 2.1
    /// </summary>
    public partial class ProTracFunctions : PlicsMethods
    {
 
        #region adjustment

        
        /// <summary>
        /// Benutzer-Eingabe bei Min.-Abgleich (Anwendung Density)  auf deren Wertebereich prüfen
        /// </summary>
        /// <param name="arg">DtmMethodArgument object</param>
        /// <returns>Returns false, if entered value is incorrect.</returns>
        [DtmFunction("Anwendung Density: Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("DensityAdjustOutMax,DensityAdjustOutMin")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustDensityOutMinRange(DtmMethodArgument arg)
        {        
            // The stored maximum is read before anything is written, so this same number can be
            // written back to DensityAdjustOutMax further down if that variable was flagged
            // invalid.
            double dValueMaxOut = arg.Variables.GetVariable("DensityAdjustOutMax").ValueDbl;   // DensityAdjustOutMax ist Zahl
            double dValueToCheck = 0;
            bool bValid = true;

            try
            {
                // A parse failure only clears bValid, so the range and ordering checks are skipped
                // and the method ends on the invalid branch, which flags DensityAdjustOutMin as
                // invalidModified.
                dValueToCheck = DoubleParseWithException(arg.ValueToCheck);      
            }
            catch
            {
                bValid = false;
            }

            if (bValid)
            {
                // DensityAdjustOutMin Wertebereich prüfen
                RangeChecker rangeChecker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // The RangeChecker result becomes bValid, but the two comparisons below run either
                // way and can return early. Example with max 1.0: an input of 1.0 returns text
                // 3608, 1.5 returns text 2046, and 0.5 falls through with whatever CheckRanges
                // reported.
                bValid = rangeChecker.CheckRanges(arg.ParameterList.Items.GetItemByName("DensityAdjustOutMin"), dValueToCheck.ToString());

                // Die eingegebenen Werte müssen stimmen
                if (dValueToCheck == (dValueMaxOut))
                {
                    // Diese Einstellung ist nicht erlaubt.
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Dieser Wert ist nicht einstellbar
                    // Returning here leaves the Status of DensityAdjustOutMin as it was; only
                    // OutParameter carries the reason for the rejection.
                    return false;
                }

                // Equality was already handled above, so in practice this branch catches only
                // inputs strictly above the maximum.
                if (dValueToCheck >= dValueMaxOut)
                {
                    // Min.-Wert dürfen nicht größer als Max.-Wert sein.
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Min.-Wert kleiner als Max.-Wert ist einzugeben
                    return false;
                }
            }


            if (bValid)
            {
                // On success the minimum is marked validModified. If the maximum's own check had
                // flagged it invalidModified, the value captured at entry is written back and the
                // flag is cleared, so the pair counts as consistent again.
                arg.Variables.GetVariable("DensityAdjustOutMin").Status = InstanceDataStatusTypes.validModified;

                // DensityAdjustOutMax bekommt ggf. auch eingegeben Werte zugewisen. Bei der Überprüfung von AdjustOutMax wird das wieder zurückgenommen.
                if (arg.Variables.GetVariable("DensityAdjustOutMax").Status == InstanceDataStatusTypes.invalidModified)
                {
                    // Variable auf alten Wert zurücksetzten und Status wieder auf nicht geändert (ohne "invalid") setzen
                    arg.Variables.GetVariable("DensityAdjustOutMax").ValueDbl = dValueMaxOut;
                    arg.Variables.GetVariable("DensityAdjustOutMax").Status = InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // Reached when parsing failed or CheckRanges rejected the value; the minimum is
                // flagged invalidModified and the maximum is left untouched.
                arg.Variables.GetVariable("DensityAdjustOutMin").Status = InstanceDataStatusTypes.invalidModified;
                return false;
            }            
        }

        /// <summary>
        /// Benutzer-Eingabe bei Min.-Abgleich (Anwendung WeighScale)  auf deren Wertebereich prüfen
        /// </summary>
        /// <param name="arg">DtmMethodArgument object</param>
        /// <returns>Returns false, if entered value is incorrect.</returns>
        [DtmFunction("Anwendung WeighScale: Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("WeighAdjustOutMax,WeighAdjustOutMin")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustWeighScaleOutMinRange(DtmMethodArgument arg)
        {
            // Same flow as the density check, applied to the WeighAdjustOutMin/WeighAdjustOutMax
            // pair; the maximum is captured first so it can be restored below.
            double dValueMaxOut = arg.Variables.GetVariable("WeighAdjustOutMax").ValueDbl;   // WeighAdjustOutMax ist Zahl
            double dValueToCheck = 0;
            bool bValid = true;

            try
            {
                // On a parse error bValid becomes false, and the final branch marks
                // WeighAdjustOutMin as invalidModified.
                dValueToCheck = DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                bValid = false;
            }

            if (bValid)
            {
                // WeighAdjustOutMin Wertebereich prüfen
                RangeChecker rangeChecker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // CheckRanges sets bValid, yet the equality and greater-than tests below still
                // decide the result on their own and return false early with a dictionary message.
                bValid = rangeChecker.CheckRanges(arg.ParameterList.Items.GetItemByName("WeighAdjustOutMin"), dValueToCheck.ToString());

                // Die eingegebenen Werte müssen stimmen
                if (dValueToCheck == (dValueMaxOut))
                {
                    // Diese Einstellung ist nicht erlaubt.
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Dieser Wert ist nicht einstellbar
                    // This early return does not touch the Status of either weigh variable.
                    return false;
                }

                // Only values above the maximum can still reach this test, since equal values
                // returned above.
                if (dValueToCheck >= dValueMaxOut)
                {
                    // Min.-Wert dürfen nicht größer als Max.-Wert sein.
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Min.-Wert kleiner als Max.-Wert ist einzugeben
                    return false;
                }
            }


            if (bValid)
            {
                // The minimum is accepted, and an invalidModified maximum is reset to the value
                // read at entry with its flag cleared to validModified.
                arg.Variables.GetVariable("WeighAdjustOutMin").Status = InstanceDataStatusTypes.validModified;

                // WeighAdjustOutMax bekommt ggf. auch eingegeben Werte zugewisen. Bei der Überprüfung von AdjustOutMax wird das wieder zurückgenommen.
                if (arg.Variables.GetVariable("WeighAdjustOutMax").Status == InstanceDataStatusTypes.invalidModified)
                {
                    // Variable auf alten Wert zurücksetzten und Status wieder auf nicht geändert (ohne "invalid") setzen
                    arg.Variables.GetVariable("WeighAdjustOutMax").ValueDbl = dValueMaxOut;
                    arg.Variables.GetVariable("WeighAdjustOutMax").Status = InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // The invalid path flags only the minimum; the maximum keeps its current status.
                arg.Variables.GetVariable("WeighAdjustOutMin").Status = InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        #endregion


        #region PaFb

        /// <summary>
        /// Each status or substatus function for an output only forwards the name of that output's
        /// state variable to the shared GetFbOutState or GetFbOutSubState helper.
        /// </summary>
        [DtmFunction("Status für Profibus-Ausgang 1 ermitteln")]
        [UsedVariables(VarName: "PaOut1State")]
        [UsedFunctions(FunctionName: "GetFbOutState")]
        public override string PaFb1OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, Variable: "PaOut1State");
        }

        [DtmFunction("SubStatus für Profibus-Ausgang 1 ermitteln")]
        [UsedVariables(VarName: "PaOut1State")]
        [UsedFunctions(FunctionName: "GetFbOutSubState")]
        public override string PaFb1OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, Variable: "PaOut1State");
        }

        [DtmFunction("Status für Profibus-Ausgang 2 ermitteln")]
        [UsedVariables(VarName: "PaOut2State")]
        [UsedFunctions(FunctionName: "GetFbOutState")]
        public override string PaFb2OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, Variable: "PaOut2State");
        }

        [DtmFunction("SubStatus für Profibus-Ausgang 2 ermitteln")]
        [UsedVariables(VarName: "PaOut2State")]
        [UsedFunctions(FunctionName: "GetFbOutSubState")]
        public override string PaFb2OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, Variable: "PaOut2State");
        }


        /// <summary>
        /// Output 3 is declared without override, unlike outputs 1 and 2, but it delegates to the
        /// same helpers with PaOut3State.
        /// </summary>
        [DtmFunction("Status für Profibus-Ausgang 3 ermitteln")]
        [UsedVariables(VarName: "PaOut3State")]
        [UsedFunctions(FunctionName: "GetFbOutState")]
        public string PaFb3OutStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutState(arg, Variable: "PaOut3State");
        }

        [DtmFunction("SubStatus für Profibus-Ausgang 3 ermitteln")]
        [UsedVariables(VarName: "PaOut3State")]
        [UsedFunctions(FunctionName: "GetFbOutSubState")]
        public string PaFb3OutSubStateValueFunction(DtmMethodArgument arg)
        {
            return GetFbOutSubState(arg, Variable: "PaOut3State");
        }


        /// <summary>
        /// The post-edit wrappers pass the block number as a string because SplitTagDescriptor
        /// builds variable names by concatenation, for example "PaFb" + "1" + "Tag0" gives
        /// PaFb1Tag0.
        /// </summary>
        [DtmFunction("PaFb1: TagDescriptor muss auf PaFb1Tag0 u. PaFb1Tag1 aufgeteilt werden")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "SplitTagDescriptor")]
        public bool PostEditFb1TagDescriptor(DtmMethodArgument arg)
        {
            return SplitTagDescriptor(arg, "1");
        }

        [DtmFunction("PaFb2: TagDescriptor muss auf PaFb2Tag0 u. PaFb2Tag1 aufgeteilt werden")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "SplitTagDescriptor")]
        public bool PostEditFb2TagDescriptor(DtmMethodArgument arg)
        {
            return SplitTagDescriptor(arg, "2");
        }

        [DtmFunction("PaFb3: TagDescriptor muss auf PaFb3Tag0 u. PaFb3Tag1 aufgeteilt werden")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "SplitTagDescriptor")]
        public bool PostEditFb3TagDescriptor(DtmMethodArgument arg)
        {
            return SplitTagDescriptor(arg, "3");
        }

        [DtmFunction("PaFb1-3: TagDescriptor muss auf PaFb1-3Tag0 u. PaFb1-33Tag1 aufgeteilt werden")]
        [UsedVariables(VarName: "PaFb1TagDescriptor,PaFb1Tag0,PaFb1Tag1,PaFb2TagDescriptor,PaFb2Tag0,PaFb2Tag1,PaFb3TagDescriptor,PaFb3Tag0,PaFb3Tag1")]
        [UsedFunctions()]
        public bool SplitTagDescriptor(DtmMethodArgument arg, string fbNr)
        {
            // The descriptor variable is looked up by the composed name; an unknown fbNr gives a
            // name that has no matching variable.
            string TagDescriptor = arg.Variables.GetVariable("PaFb"+fbNr+"TagDescriptor").ValueStr;
            // Appending 32 spaces and then cutting to 32 makes sure both Substring calls below
            // have enough characters. A null ValueStr also becomes 32 spaces, because C# string
            // concatenation treats null as empty.
            TagDescriptor = TagDescriptor + "                                ";
            TagDescriptor = TagDescriptor.Substring(0, 32);

            // Example: "TANK1" padded to 32 gives Tag0 = "TANK1" followed by 11 spaces and Tag1 =
            // 16 spaces. Anything past 32 characters is dropped.
            arg.Variables.GetVariable("PaFb"+fbNr+"Tag0").ValueStr = TagDescriptor.Substring(0, 16);
            arg.Variables.GetVariable("PaFb"+fbNr+"Tag1").ValueStr = TagDescriptor.Substring(16, 16);

            // Both halves are marked as changed offline. SetPaFb1Tag through SetPaFb3Tag perform
            // the reverse step by joining Tag0 and Tag1 back into the descriptor.
            arg.Variables.GetVariable("PaFb"+fbNr+"Tag0").SetOfflineChanged();
            arg.Variables.GetVariable("PaFb"+fbNr+"Tag1").SetOfflineChanged();
            return true;
        }

        /// <summary>
        /// These wrappers pick the block number; PvScaleUnitFb turns that block's selected channel
        /// into a unit code.
        /// </summary>
        [DtmFunction("PaFb1: PvScaleUnitFb")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "PvScaleUnitFb")]
        public int PvScaleUnitFb1(DtmMethodArgument arg)
        {
            return PvScaleUnitFb(arg, "1");
        }

        [DtmFunction("PaFb2: PvScaleUnitFb")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "PvScaleUnitFb")]
        public int PvScaleUnitFb2(DtmMethodArgument arg)
        {
            return PvScaleUnitFb(arg, "2");
        }

        [DtmFunction("PaFb3: PvScaleUnitFb")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "PvScaleUnitFb")]
        public int PvScaleUnitFb3(DtmMethodArgument arg)
        {
            return PvScaleUnitFb(arg, "3");
        }

        [DtmFunction("PaFb1-3: PvScaleUnitFb")]
        [UsedVariables(VarName: "PaFb1Channel,PaFb2Channel,PaFb3Channel,Ch01ProcessValueUnit,Ch02DensityUnit,TempCompUnit,Ch05VolumetricFlowUnit,Ch06WeightUnit,Ch07BeltSpeedUnit,Ch10LoadUnit")]
        [UsedFunctions()]
        public int PvScaleUnitFb(DtmMethodArgument arg, string fbNr)
        {
            // The channel is compared as a string, so "01" or " 1" falls to the default branch and
            // yields 251.
            string PaFbChannel = arg.Variables.GetVariable("PaFb"+fbNr+"Channel").ValueStr;
            int unitCode = 251;
            // Channels 2 and 4 share Ch02DensityUnit, channels 3 and 8 share TempCompUnit, and
            // channel 9 has a fixed code. Example: PaFb2Channel "8" returns the integer value of
            // TempCompUnit.
            switch (PaFbChannel)
            {
                case "1":
                    unitCode = arg.Variables.GetVariable("Ch01ProcessValueUnit").ValueInt;
                    break;
                case "2":
                case "4":
                    unitCode = arg.Variables.GetVariable("Ch02DensityUnit").ValueInt;
                    break;
                case "3":
                case "8":
                    unitCode = arg.Variables.GetVariable("TempCompUnit").ValueInt;
                    break;
                case "5":
                    unitCode = arg.Variables.GetVariable("Ch05VolumetricFlowUnit").ValueInt;
                    break;
                case "6":
                    unitCode = arg.Variables.GetVariable("Ch06WeightUnit").ValueInt;
                    break;
                case "7":
                    unitCode = arg.Variables.GetVariable("Ch07BeltSpeedUnit").ValueInt;
                    break;
                case "9":
                    unitCode = 240; // Hz;
                    break;
                case "10":
                    unitCode = arg.Variables.GetVariable("Ch10LoadUnit").ValueInt;
                    break;
                default:
                    // The starting value of 251 is overwritten on every path, so this default
                    // branch alone decides the result for unknown channels.
                    unitCode = 251; // none
                    break;
            }

            return unitCode;
        }

    
        [DtmFunction("Achtung: gilt nur für ProTrac, nicht für andere P2-Sensoren")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        [DDExportableFieldbusType(fieldbusTypes: DDExportableFieldbusType.Types.Profibus)]
        public SelectionList BitEnumProfibusMode(DtmMethodArgument arg)
        {
            // BitEnum marks the list as a set of bit flags. The item values 8, 16 and 128 are the
            // single bits 3, 4 and 7, so a stored value can combine several entries.
            SelectionList sel = new SelectionList()
            {
                BitEnum = true,
            };

            sel.Items.Add(new SelctionListItem( "8",   arg.Dictionary.Text("3737")));
            sel.Items.Add(new SelctionListItem("16",   arg.Dictionary.Text("3738")));
            sel.Items.Add(new SelctionListItem("128",   arg.Dictionary.Text("3739")));
            return sel;
        }

        [DtmFunction("PaFb1TagDescriptor zusammengesetzt aus PaFb1Tag0 u. PaFb1Tag1")]
        [UsedVariables("PaFb1TagDescriptor, PaFb1Tag0, PaFb1Tag1")]
        [UsedFunctions()]
        public void SetPaFb1Tag(DtmMethodArgument arg)
        {
            // The two halves are joined without trimming, so a split descriptor rejoins to the
            // same 32-character padded text. The descriptor is then set to allDataLoaded rather
            // than marked as changed offline.
            arg.Variables.GetVariable("PaFb1TagDescriptor").ValueStr = arg.Variables.GetVariable("PaFb1Tag0").ValueStr + arg.Variables.GetVariable("PaFb1Tag1").ValueStr;
            arg.Variables.GetVariable("PaFb1TagDescriptor").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("PaFb2TagDescriptor zusammengesetzt aus PaFb2Tag0 u. PaFb2Tag1")]
        [UsedVariables("PaFb2TagDescriptor, PaFb2Tag0, PaFb2Tag1")]
        [UsedFunctions()]
        public void SetPaFb2Tag(DtmMethodArgument arg)
        {
            // Same rejoin for block 2; the order Tag0 then Tag1 must match the order used in
            // SplitTagDescriptor.
            arg.Variables.GetVariable("PaFb2TagDescriptor").ValueStr = arg.Variables.GetVariable("PaFb2Tag0").ValueStr + arg.Variables.GetVariable("PaFb2Tag1").ValueStr;
            arg.Variables.GetVariable("PaFb2TagDescriptor").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("PaFb3TagDescriptor zusammengesetzt aus PaFb3Tag0 u. PaFb3Tag1")]
        [UsedVariables("PaFb3TagDescriptor, PaFb3Tag0, PaFb3Tag1")]
        [UsedFunctions()]
        public void SetPaFb3Tag(DtmMethodArgument arg)
        {
            // Same rejoin for block 3, setting the descriptor status to allDataLoaded.
            arg.Variables.GetVariable("PaFb3TagDescriptor").ValueStr = arg.Variables.GetVariable("PaFb3Tag0").ValueStr + arg.Variables.GetVariable("PaFb3Tag1").ValueStr;
            arg.Variables.GetVariable("PaFb3TagDescriptor").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        #endregion


        #region Trend Settings

        /// <summary>
        /// Uses the same channel numbering "1" to "10" as PvScaleUnitFb and GetChannelParaName and
        /// returns the localized channel label. Any other string gives an empty label.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public string GetChannelName(string channel, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
        {
            string rval = "";
            switch (channel)
            {
                case "1":
                    rval = dictionary.Text("7688");  // Prozesswert
                    break;
                case "2":
                    rval = dictionary.Text("dev1_sId_110921_152600");      // Dampf-Dichte
                    break;
                case "3":
                    rval = dictionary.Text("7689");   // Temperatur
                    break;
                case "4":
                    rval = dictionary.Text("2914");   // Dichte
                    break;
                case "5":
                    rval = dictionary.Text("dev1_sId_54");      // Volumenfluss
                    break;
                case "6":
                    rval = dictionary.Text("dev1_sId_808");      // Gewicht
                    break;
                case "7":
                    rval = dictionary.Text("dev1_sId_732");      // Bandgeschwindigkeit
                    break;
                case "8":
                    rval = dictionary.Text("dev2_sId_205");     // Messröhrentemperatur
                    break;
                case "9":
                    rval = dictionary.Text("dev1_sId_452");             // Zählrate
                    break;
                case "10":
                    rval = dictionary.Text("dev1_sId_110927_090726");             // Beladung
                    break;
                default:
                    rval = "";
                    break;
            }
            return rval;         
        }

        /// <summary>
        /// Maps the same channel numbers to fixed parameter names. An unknown channel yields an
        /// empty string, so callers must check for that before looking up a variable.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public string GetChannelParaName(string channel)
        {
            string rval = "";
            switch (channel)
            {
                case "1":
                    rval = "Ch01ProcessValue";
                    break;
                case "2":
                    rval = "Ch02VaporDensity";
                    break;
                case "3":
                    rval = "Ch03ProcessTemperature";
                    break;
                case "4":
                    rval = "Ch04Density";
                    break;
                case "5":
                    rval = "Ch05VolumetricFlow";
                    break;
                case "6":
                    rval = "Ch06Weight";
                    break;
                case "7":
                    rval = "Ch07BeltSpeed";
                    break;
                case "8":
                    rval = "Ch08GaugeTemperature";
                    break;
                case "9":
                    rval = "Ch09CountRate";
                    break;
                case "10":
                    rval = "Ch10Load";
                    break;
                 default:
                    rval = "";
                    break;
            }
            return rval;         
        }

        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsChannelActiv(int channelList, int channelNo)
        {
            bool rval = false;
            // channelNo is a bit position, with bit 0 for channel 0. Example: channelList 10
            // (binary 1010) with channelNo 1 gives mask 2 and true, while channelNo 2 gives mask 4
            // and false. C# masks int shift counts to five bits, so a channelNo of 32 tests bit 0
            // again.
            int channel = 1 << channelNo;
            if ((channelList & channel) != 0)
            {
                rval = true;
            }
            return rval;
        }

        [DtmFunction("Einheit für den Channel 10(Beladung) ermitteln")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "MassLayerMeterVisible")]
        public int Ch10LoadUnitCode(DtmMethodArgument arg)
        {
            // The starting value is replaced on both branches: 248 when MassLayerMeterVisible is
            // true, otherwise 247.
            int unitCode = 248;
            if (MassLayerMeterVisible(arg))
            {
                unitCode = 248;
            }
            else
            {
                unitCode = 247;
            }
            return unitCode;
        }
        
        
        [DtmFunction("Namur-Icon für Statusanzeige aus P3 Namur-Status")]
        [UsedVariables()]
        [UsedFunctions()]
        public override StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo) 
        {
            // An empty status string hides the icon before parsing, so IntParse is never called
            // with "".
            if (statusNo == "")
            {
                return StatusIconId.unvisible;
            }
            // Only the NAMUR codes 0 to 4 map to an icon; any other parsed number also hides it.
            switch (IntParse(statusNo))
            {
                case 0: // OK
                    return StatusIconId.ok;

                case 1: // Function check
                    return StatusIconId.temporarilyInvalid;

                case 2: // Maintenance required
                    return StatusIconId.maintenance;

                case 3:  // Out of specification
                    return StatusIconId.warning;

                case 4: // Failure
                    return StatusIconId.error;

                default:
                    return StatusIconId.unvisible;
            }
        }


        #endregion


        #region Verschiedenes

        [DtmFunction("Adjustment nur bei bestimmten Anwendungen laden")]
        [UsedVariables(VarName: "ApplicationTypeSel")]
        [UsedFunctions()]
        public int UploadAdjustment(DtmMethodArgument arg)
        {
            // Returns 1 only for the listed applications and 0 for every other value, including
            // level, weighScale and the summation or vapor applications.
            int rval = 0;

            int application = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            switch (application)
            {
                case (int)Applications.density:       // 1
                case (int)Applications.pointLevel:    // 2
                case (int)Applications.massFlow:      // 4
                case (int)Applications.xRayAlarm:     // 5
                case (int)Applications.stdSlave:      // 6
                case (int)Applications.customized1:   // 9
                case (int)Applications.customized2:   // 10
                    rval = 1;
                    break;

                default:
                    break;
            }

            return rval;
        }


        [DtmFunction("Vorbelegung bei Umschaltung auf 2 Punkt-Abgleich")]
        [UsedVariables(VarName: "PointLevelAdjustMode,PointLevelCountRateMin,PointLevelPercentDeltai,PointLevelCountRateMax")]
        [UsedFunctions()]
        public  bool PostEditPointLevelAdjustMode (DtmMethodArgument arg)
        {
            // The defaults are written only when switching to levelNo2; any other mode leaves
            // PointLevelCountRateMax untouched, and the method always returns true.
            if (arg.Variables.GetVariable("PointLevelAdjustMode").ValueInt == (int)PointLevelAdjustModes.levelNo2)
            {
                // Max = Min × (1 − delta/100), with the division done in float so integer
                // percentages are not truncated. Example: min 1000 and delta 20 give 1000 × 0.8 =
                // 800.
                double CountRateLvl2 = arg.Variables.GetVariable("PointLevelCountRateMin").ValueInt * (1f - arg.Variables.GetVariable("PointLevelPercentDeltai").ValueInt / 100f);
                arg.Variables.GetVariable("PointLevelCountRateMax").ValueDbl = CountRateLvl2;
                // The derived maximum is marked as changed offline so it is treated like a user
                // edit.
                arg.Variables.GetVariable("PointLevelCountRateMax").SetOfflineChanged();
            }
            return true;
        }

        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList()]
        public override SelectionList StromausgangStoerverhalten(DtmMethodArgument arg)
        {
            // A plain list with two entries: key "1" with the 22 mA label and key "6" with the <
            // 3.6 mA label.
            SelectionList stoerverhalten = new SelectionList();
            stoerverhalten.Items.Add( new SelctionListItem("1", "22 mA"));
            stoerverhalten.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
            return stoerverhalten;
        }

        [DtmFunction("Mode (activ/not acktiv) for the used table points")]
        [UsedVariables()]
        [UsedFunctions()]
        public int GetLinActivIdx(Applications application)
        {
            // rval starts at 0 and has one enum value added, so the result is just that LinRedIdx
            // member. level and summationSlave get LevelX1, the weigh applications get Wt1, and
            // every other application gets Dns1.
            int rval = 0;
            switch (application)
            {
                case Applications.level:
                case Applications.summationSlave:
                    rval += (int)LinRedIdx.LevelX1;
                    break;
                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    rval += (int)LinRedIdx.Wt1;
                    break;
                default:
                    rval += (int)LinRedIdx.Dns1;
                    break;
            }
            return rval;
        }

        [DtmFunction("")]
        [UsedVariables(VarName: "ApplicationTypeSel,SsSlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions(FunctionName: "IsHart,IsPa")]
        [DDExportableList()]
        public SelectionList TrendRecordedValuesList(DtmMethodArgument arg)
        {
            var id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            int busType = (int)id.BusType;
            uint mt = (uint)id.MeasType;

            SelectionList sel = new SelectionList();
            SelctionListItem selLabel;

            // When the maximum list is requested, all eight entries are returned whatever the
            // application or bus type. Here action comes before gpoutStatus, while the normal list
            // below appends gpoutStatus first.
            if (arg.GenerateMaxEnumList)
            {
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.counrRate, arg.Dictionary.Text("dev1_sId_452")));
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.level, arg.Dictionary.Text("7688")));
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502")));
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.action, arg.Dictionary.Text("dev1_sId_140130_100901")));
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.gpoutStatus, arg.Dictionary.Text("dev2_sId_205")));
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.pa1, arg.Dictionary.Text("dev1_sId_429")));
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.pa2, arg.Dictionary.Text("dev1_sId_430")));
                sel.Items.Add(new SelctionListItem((int)TrendRecordValues.pa3, arg.Dictionary.Text("dev1_sId_431")));
                return sel;
            }

            // Count rate is always the first entry, whatever the application.
            selLabel = new SelctionListItem((int)TrendRecordValues.counrRate, arg.Dictionary.Text("dev1_sId_452"));
            sel.Items.Add(selLabel);

            int application = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            // The application decides whether level and temperature entries are offered. Case 0 is
            // grouped with the density-like applications, the level and summation applications add
            // only temperature, and any unlisted application such as weighScale adds nothing here.
            switch (application)
            {
                case 0:
                case (int)Applications.density:
                case (int)Applications.pointLevel:
                case (int)Applications.massFlow:
                case (int)Applications.xRayAlarm:
                    selLabel = new SelctionListItem((int)TrendRecordValues.level, arg.Dictionary.Text("7688"));
                    sel.Items.Add(selLabel);

                    // Temperature is offered only when IsHart reports a HART device, in every
                    // branch that adds it.
                    if (IsHart(arg))
                    {
                        selLabel = new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502"));
                        sel.Items.Add(selLabel);
                    }
                    break;
                case (int)Applications.level:
                    if (IsHart(arg))
                    {
                        selLabel = new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502"));
                        sel.Items.Add(selLabel);
                    }
                    break;
                case (int)Applications.stdSlave:
                    // For stdSlave, temperature depends on both the slave output being level and
                    // the device being HART; a level entry is never added.
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == (int)SsSlaveOutput.level)
                    {
                        if (IsHart(arg))
                        {
                            selLabel = new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502"));
                            sel.Items.Add(selLabel);
                        }
                    }
                    break;
                case (int)Applications.summationSlave:
                    if (IsHart(arg))
                    {
                        selLabel = new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502"));
                        sel.Items.Add(selLabel);
                    }
                    break;
                case (int)Applications.customized1:
                    // customized1 adds level, and temperature if IsHart, only when
                    // VaporSlaveOutput is set to level.
                    if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == (int)VaporSlaveOutput.level)
                    {
                        selLabel = new SelctionListItem((int)TrendRecordValues.level, arg.Dictionary.Text("7688"));
                        sel.Items.Add(selLabel);
                        if (IsHart(arg))
                        {
                            selLabel = new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502"));
                            sel.Items.Add(selLabel);
                        }
                    }
                    break;
                case (int)Applications.vaporCompensation:
                    if (IsHart(arg))
                    {
                        selLabel = new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502"));
                        sel.Items.Add(selLabel);
                    }
                    break;
                case (int)Applications.customized2:  // weighScale Summierung bei 1 Antrieb
                    // customized2 adds level, and temperature if IsHart, only when the summation
                    // slave output is set to weight.
                    if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == (int)WeighScaleSumSlaveOutput.weight)
                    {
                        selLabel = new SelctionListItem((int)TrendRecordValues.level, arg.Dictionary.Text("7688"));
                        sel.Items.Add(selLabel);
                        if (IsHart(arg))
                        {
                            selLabel = new SelctionListItem((int)TrendRecordValues.temp, arg.Dictionary.Text("3502"));
                            sel.Items.Add(selLabel);
                        }
                    }
                    break;
                default:
                    break;
            }
            // gpoutStatus and action are always appended. Example: density on a HART device gives
            // countRate, level, temp, gpoutStatus and action, in that order.
            selLabel = new SelctionListItem((int)TrendRecordValues.gpoutStatus, arg.Dictionary.Text("dev2_sId_205"));
            sel.Items.Add(selLabel);
            selLabel = new SelctionListItem((int)TrendRecordValues.action, arg.Dictionary.Text("dev1_sId_140130_100901"));
            sel.Items.Add(selLabel);
            // The three Profibus entries are appended last, and only when IsPa reports a Profibus
            // device.
            if (IsPa(arg))
            {
                selLabel = new SelctionListItem((int)TrendRecordValues.pa1, arg.Dictionary.Text("dev1_sId_429"));
                sel.Items.Add(selLabel);
                selLabel = new SelctionListItem((int)TrendRecordValues.pa2, arg.Dictionary.Text("dev1_sId_430"));
                sel.Items.Add(selLabel);
                selLabel = new SelctionListItem((int)TrendRecordValues.pa3, arg.Dictionary.Text("dev1_sId_431"));
                sel.Items.Add(selLabel);
            }
            return sel;
        }
        [DtmFunction("Messwerte die im Gerätetrend aufgezeichnet werden können")]
        [UsedVariables(VarName: "TrendBaseRecordSettings_RecordedValues")]
        [UsedFunctions(FunctionName: "checkIfTriggerValueInRecordedValues")]
        [DDExportableList()]
        public SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
        {
            // 0x0FFFFFFF sets the low 28 bits, so every trigger candidate passes the bit test when
            // the maximum list is generated.
            int recordedValues = 0x0FFFFFFF;
            if (!arg.GenerateMaxEnumList)
            {
                // Otherwise the list contains only triggers whose bit is set in the stored
                // recorded-values mask.
                recordedValues = arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;
            }

            SelectionList sel = new SelectionList();
            // Each TrendTriggerValue member is used as a bit position in recordedValues, not as a
            // mask. A trigger appears only if its measured value is being recorded.
            if (checkIfTriggerValueInRecordedValues((int)TrendTriggerValue.counrRate, recordedValues))
            {
                sel.Items.Add(new SelctionListItem((int)TrendTriggerValue.counrRate, arg.Dictionary.Text("dev1_sId_452")));
            }
            if (checkIfTriggerValueInRecordedValues((int)TrendTriggerValue.level, recordedValues))
            {
                sel.Items.Add(new SelctionListItem((int)TrendTriggerValue.level, arg.Dictionary.Text("7688")));
            }
            if (checkIfTriggerValueInRecordedValues((int)TrendTriggerValue.temp, recordedValues))
            {
                sel.Items.Add(new SelctionListItem((int)TrendTriggerValue.temp, arg.Dictionary.Text("3502")));
            }
            if (checkIfTriggerValueInRecordedValues((int)TrendTriggerValue.action, recordedValues))
            {
                sel.Items.Add(new SelctionListItem((int)TrendTriggerValue.action, arg.Dictionary.Text("dev1_sId_140130_100901")));
            }
            if (checkIfTriggerValueInRecordedValues((int)TrendTriggerValue.gpoutStatus, recordedValues))
            {
                sel.Items.Add(new SelctionListItem((int)TrendTriggerValue.gpoutStatus, arg.Dictionary.Text("dev2_sId_205")));
            }
            return sel;
        }

        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool checkIfTriggerValueInRecordedValues(int triggerValue, int recordedValues)
        {
            // Example: triggerValue 2 gives mask 4, and recordedValues 5 (binary 101) returns true
            // while recordedValues 3 returns false.
            int v = 1 << triggerValue;
            return((recordedValues & v) != 0);
        }
        [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
        [UsedVariables()]
        [UsedFunctions(FunctionName: "TrendRecordedValuesList")]
        public String GetTrendRecordedValuesNames(int selection, bool linebreaks, DtmMethodArgument arg)
        {
            // The list is rebuilt with the same argument, so GenerateMaxEnumList and the current
            // application shape which names are available.
            SelectionList sel = TrendRecordedValuesList(arg);
            String rval = "";
            for (int i = 0; i < sel.Items.Count; i++)
            {
                // Here each item's NumValue is ANDed directly with selection, so the item values
                // act as masks; a value of 0 can never match.
                if ((sel.Items[i].NumValue & selection) != 0)
                {
                    // The separator goes only between names. With linebreaks the newline comes
                    // after the comma, for example "A, \nB".
                    if (rval != "")
                    {
                        rval += ", ";
                        if (linebreaks)
                        {
                            rval += "\n";
                        }
                    }
                    rval += sel.Items[i].Label;
                }
            }
            return rval;
        }
        [DtmFunction("")]
        [UsedVariables(VarName: "ApplicationTypeSel,DensityAdjustUnit,LevelAdjustUnit")]
        [UsedFunctions(FunctionName: "CheckForDensityApp")]
        public int GetAdjustmentUnit(DtmMethodArgument arg)
        {
            int unitCode = 251;   // Neutral
            // The raw integer is cast to Applications without a range check, and
            // CheckForDensityApp decides between DensityAdjustUnit and LevelAdjustUnit. The 251
            // start value is always overwritten.
            if (CheckForDensityApp((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt))
            {
                unitCode = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
            }
            else
            {
                unitCode = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
            }
            return unitCode;
        }

        [DtmFunction("")]
        [UsedVariables(VarName: "ApplicationTypeSel,DensityAdjustUnit,WeighCalibrationMode,WeighAdjustUnit,WeighCalibrationUnit,WeighAdjustUnit,LevelAdjustUnit")]
        [UsedFunctions(FunctionName: "WeighAdjustUnitMassFlow,MassLayerUnit")]
        public int GetLinTableUnit(DtmMethodArgument arg)
        {
            int adUnitCode = 251;   // Neutral
            // Density-like applications use DensityAdjustUnit, the two weigh applications choose
            // among weigh units, and every other value, including unknown ones, uses
            // LevelAdjustUnit.
            switch((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case Applications.density:
                case Applications.pointLevel:
                case Applications.massFlow:
                case Applications.xRayAlarm:
                case Applications.stdSlave:
                case Applications.vaporCompensation:
                    adUnitCode = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
                    break;
                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    // With a mass-flow weigh unit, flowXWeight mode keeps WeighAdjustUnit, and any
                    // other calibration mode converts WeighCalibrationUnit through MassLayerUnit.
                    if (WeighAdjustUnitMassFlow(arg))
                    {
                        if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt ==  (int)WeighCalibrationModes.flowXWeight)
                        {
                            adUnitCode = arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
                        }
                        else
                        {
                            adUnitCode = MassLayerUnit(arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt);
                        }
                    }
                    else
                    {
                        // Without a mass-flow weigh unit, the calibration mode is not read and
                        // WeighAdjustUnit is returned as is.
                        adUnitCode = arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
                    }
                    break;
                default:
                    adUnitCode = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
                    break;
            }
            return adUnitCode;
        }

#endregion
    }
}

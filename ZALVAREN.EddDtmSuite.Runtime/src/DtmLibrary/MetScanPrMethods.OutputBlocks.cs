/*
 * Implements the DTM methods for output ("AB") blocks of MetScanPr devices, plus one "PB" check
 * and factories for EB, FB and AB block definitions. Most methods are visibility predicates: they
 * read variables of the block in arg.BlockNo from arg.Variables and compare code values. Post-edit
 * and pre-edit handlers rewrite related variables and mark them with SetOfflineChanged.
 * NewAbCurrentMode and NewAbRelaisMode rebuild the block through BlockBuilder.CreateBlock when a
 * new mode needs a different block definition. After the rebuild they write the chosen mode back
 * and call ChangeAbUnitValue, so the output unit follows the source FB's scaling unit.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        #region DTM Methods
        /////////////////////////////////////////////////////////////////////////////////AbTendenceRelaisRise/////////////////////////////////////////////////////////////////////////////
        [DtmFunction("Relaisausgang Tendenz steigend")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbTendenceRelaisRise(DtmMethodArgument arg)
        {
            // Returns true only when AbTendenceRelais(arg) is true and this block's relay mode
            // selection is 5. Because && short-circuits, the mode variable is read only after the
            // first check has passed.
            return AbTendenceRelais(arg) && arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 5;
        }
        /////////////////////////////////////////////////////////////////////////////////AbTendenceRelaisFall////////////////////////////////////////////////////////////////////
        [DtmFunction("Relaisausgang Tendenz fallsen")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbTendenceRelaisFall(DtmMethodArgument arg)
        {
            // Uses the same check as the rising variant but with mode 6. NewAbRelaisMode handles 5
            // and 6 together as the two tendency modes.
            return AbTendenceRelais(arg) && arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 6;
        }
        ///////////////////////////////////////////////////////////////////////////////AbPulseRelais///////////////////////////////////////////////////////////////////////////////////
        [DtmFunction("Puls Relaisausgang")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbPulseRelais(DtmMethodArgument arg)
        {
            // Returns true only for AbType 8, which this file's comments label as the pulse relay
            // output.
            return arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8;
        }
        ///////////////////////////////////////////////////////////////////////////////AbModePulse///////////////////////////////////////////////////////////////////////////////////
        [DtmFunction("Puls Strom/Relais-ausgang")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool AbModePulse(DtmMethodArgument arg)
        {
            // AbType 10 (pulse current output) or 8 (pulse relay output) counts as pulse mode. Any
            // other output type returns false. The variable is looked up once for each comparison.
            if ((arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 10) || //Stromausgang Puls
                (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8))
            {//oder Relaisausgang Puls?

                return true;
            }

            return false;
        }
        ///////////////////////////////////////////////////////////////////////////////AbModePulse///////////////////////////////////////////////////////////////////////////////////
        [DtmFunction("Puls Stromausgang mit Probenahmepuls")]
        [UsedVariables("AbType,AbCurrentModeSel")]
        [UsedFunctions("")]
        public bool AbProbePulseVisible(DtmMethodArgument arg)
        {
            // Each pulse type is checked against its own mode variable. Type 10 is compared with
            // AbCurrentModeSel and type 8 with AbRelaisModeSel, and both need mode 13, pulse with
            // sampling pulse. Example: type 10 with current mode 12 fails here and fails the relay
            // branch too, so the method returns false.
            if ((arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 10) && //Stromausgang Puls
                (arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt == 13))
            {//mit Probepuls?
                return true;
            }
            // This relay branch is reached only when the current-output branch did not match. A
            // type 8 block whose current mode selection is 13 still needs its relay mode to be 13.
            if ((arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8) && //Relaisausgang Puls
                (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 13))
            {//mit Probepuls?
                return true;
            }

            return false;
        }
        ///////////////////////////////////////////////////////////////////////////////AbModePulse///////////////////////////////////////////////////////////////////////////////////
        [DtmFunction("")]
        [UsedVariables("AbType")]
        [UsedFunctions("")]
        public bool RelaisOptionsVisible(DtmMethodArgument arg)
        {
            // The result starts as false, so every AbType other than 1 (digital) hides the relay
            // options without further checks.
            bool ret = false;
            if (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 1) //Digital
            {
                // Converts the block number to its item number among the AB blocks for this device
                // type. The SIL check below compares that item number with 3 and 4.
                int itemNo = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
                // On SIL devices relays 3 and 4 are hidden. For example, a digital AB with item
                // number 3 returns false, while item number 2 returns true.
                if (IsSIL(arg) && (itemNo == 3 || itemNo == 4)) //Relais 3 und 4 für SIL2/SIL3Messgeräte wegfallen
                {
                    ret = false;
                }
                else
                {
                    ret = true; //Relais
                }
            }
            return ret;
        }
        ///////////////////////////////////////////////////////////////////////////////AbProbePulseEnabledVisible///////////////////////////////////////////////////////////////////////////////////
        [DtmFunction("Puls Stromausgang mit Probenahmepuls")]
        [UsedVariables("AbType,AbCurrentModeSel")]
        [UsedFunctions("")]
        public bool AbProbePulseEnabledVisible(DtmMethodArgument arg)
        {
            // Applies exactly the same conditions as AbProbePulseVisible: type 10 with current
            // mode 13, or type 8 with relay mode 13. A change to one of these two predicates
            // should be made to both, or they will drift apart.
            if ((arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 10) && //Stromausgang Puls
                (arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt == 13))
            {//mit Probepuls?
                return true;
            }
            if ((arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt == 8) && //Relaisausgang Puls
                (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 13))
            {//mit Probepuls?
                return true;
            }

            return false;
        }
        /////////////////////////////////////////////////////////////////////////////////AbProbeTimeEnabledChanged///////////////////////////////////////////////////////////////////
        [DtmFunction("PostEdit: Probenahmepuls nach xx h freigeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void AbProbeTimeEnabledChanged(DtmMethodArgument arg)
        {
            // Post-edit handler for the sampling-pulse enable flag. It acts only on pulse types 8
            // and 10; for any other type the sampling time is left untouched.
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            if (abType == 8 || abType == 10) //Puls
            {
                // Disabling sets the sampling time to 0.0 and marks it offline changed, so the
                // cleared time is carried along with the block.
                if (arg.Variables.GetVariable("AbProbeTimeEnabled", "AB", arg.BlockNo).ValueInt == 0) //gesperrt
                {
                    arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl = 0.0;
                    arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).SetOfflineChanged();
                }
                else if (arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl == 0.0)//freigegeben
                {
                    // When the flag is enabled and the time is still 0.0, the time gets a default
                    // of 3600.0. A non-zero time is kept. Example: enabled with time 0 gives 3600;
                    // enabled with time 7200 stays 7200.
                    arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl = 3600.0;
                    arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).SetOfflineChanged();
                }
            }
        }
        /////////////////////////////////////////////////////////////////////////////////AbProbeTimeEnabledChanged///////////////////////////////////////////////////////////////////
        [DtmFunction("PreEdit: AbProbeTimeEnabled ist true wenn Probenahmezeit>0")]
        [UsedVariables("AbType,AbProbeTime,AbProbeTimeEnabled")]
        [UsedFunctions("")]
        public void SetAbProbeTimeEnabled(DtmMethodArgument arg)
        {
            // Pre-edit counterpart to AbProbeTimeEnabledChanged. It derives the flag from the
            // stored time, so the two stay in step: time 0.0 means disabled and any other time
            // means enabled. Only pulse types 8 and 10 are handled.
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            if (abType == 8 || abType == 10) //Puls
            {
                // If the time variable's status is invalidModified, the flag keeps whatever value
                // it already had.
                if (arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).Status != InstanceDataStatusTypes.invalidModified)
                {
                    // This is an exact comparison with 0.0, which matches the value the post-edit
                    // handler writes. Any non-zero time, however small, sets the flag to 1.
                    if (arg.Variables.GetVariable("AbProbeTime", "AB", arg.BlockNo).ValueDbl == 0.0)
                    {
                        arg.Variables.GetVariable("AbProbeTimeEnabled", "AB", arg.BlockNo).ValueInt = 0;
                    }
                    else
                    {
                        arg.Variables.GetVariable("AbProbeTimeEnabled", "AB", arg.BlockNo).ValueInt = 1;
                    }
                }
            }
        }
        //////////////////////////////////////////////////////////////////////////ChangeAbUnitValue///////////////////////////////////////////////////////////
        [DtmFunction("Einheiten für Ausgaenge ermitteln")]
        [UsedVariables("FbScalingUnitSel,AbType,AbUnitSel,AbValueSel")]
        [UsedFunctions("")]
        public virtual void ChangeAbUnitValue(DtmMethodArgument arg, int fbNo)
        {
            // Walks every block of the "AB" group. Block numbers are held as strings and are
            // parsed with int.Parse each time a variable is looked up.
            var g = arg.Variables.Groups["AB"];

            // AB Blöcke
            foreach (Block blk in g.Blocks)
            {
                // Only blocks for which BlockArrayNodeFilter returns true for this fbNo and
                // context are updated. All other AB blocks keep their unit selection.
                if (BlockArrayNodeFilter(int.Parse(blk.BlockNo), "AB", "", arg.Variables, fbNo, arg.Context))
                {
                    InstanceVariable blockType = arg.Variables.GetVariable("AbType", "AB", int.Parse(blk.BlockNo));
                    InstanceVariable unitSel = arg.Variables.GetVariable("AbUnitSel", "AB", int.Parse(blk.BlockNo));
                    // Blocks that lack either AbType or AbUnitSel are skipped without change.
                    if ((unitSel != null) && (blockType != null))
                    {
                        //FU29x Eigene Einheitenzuordnung
                        if (arg.Context.OnlineInfo.SilDevice == 1)
                        {
                            // When OnlineInfo.SilDevice is 1, blocks "10" and "11" always get unit
                            // 39, the value commented as "ohne" further down. The continue then
                            // skips the type-based mapping for them.
                            if (blk.BlockNo == "10" || blk.BlockNo == "11")
                            {
                                unitSel.ValueInt = 39;
                                continue;
                            }
                        }
                        // Impuls/Puls
                        if (blockType.ValueInt == 8 || blockType.ValueInt == 10)
                        {
                            // Pulse outputs (types 8 and 10) take the source FB's scaling unit
                            // after translation by GetAbUnitCode. For example, FB unit 26 becomes
                            // 0x70.
                            unitSel.ValueInt = GetAbUnitCode(arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt);
                        }
                        else // analoger Ausgang
                        {
                            // Non-pulse outputs choose their unit from which value they output. A
                            // block without AbValueSel keeps its unit.
                            InstanceVariable blockValue = arg.Variables.GetVariable("AbValueSel", "AB", int.Parse(blk.BlockNo));
                            if (blockValue != null)
                            {
                                // Value selection 3 copies the FB unit directly, with no
                                // GetAbUnitCode mapping. Selections 1 and 2 give 57, and 4 gives
                                // 39. Any other selection leaves unitSel as it was.
                                switch (blockValue.ValueInt)
                                {
                                    case 3://Messwert
                                        unitSel.ValueInt = arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbNo).ValueInt;
                                        break;
                                    case 1://Temperaturmax
                                    case 2:
                                        unitSel.ValueInt = 57; //°C
                                        break;
                                    case 4:
                                        unitSel.ValueInt = 39; //ohne
                                        break;
                                }
                            }
                        }
                    }
                }
            }

        }
        //////////////////////////////////////////////////////////////////////////GetAbUnitCode///////////////////////////////////////////////////////////
        public int GetAbUnitCode(int fbScaleUnit)
        {
            // The starting value 0x2b is overwritten in every branch of the switch, including
            // default, so it never reaches the return by itself.
            int iAbUnit = 0x2b;

            // Groups FB scaling unit codes into output unit codes. Codes without a listed case
            // pass through unchanged. Examples: 19 gives 0x2b, 16 gives 0x28, 87 gives 0x41, and
            // an unlisted 200 gives 200.
            switch (fbScaleUnit)
            {
                case 19://l
                case 28://l/h
                case 29://l/m
                case 131://Usg
                    iAbUnit = 0x2b;
                    break;
                case 15://gal
                case 26://m³/h
                case 27://m³/m
                case 130:
                    iAbUnit = 0x70;
                    break;
                case 16://bar
                case 22://kPa
                case 23://MPa
                case 235://mbar
                case 136:
                    iAbUnit = 0x28;
                    break;
                case 17://psi
                case 24://atm
                case 25://mmHg
                case 138:
                    iAbUnit = 0x29;
                    break;
                case 73://g
                case 74://g/l
                case 75://kg
                case 76://kg/l
                    iAbUnit = 0x3d;
                    break;
                case 80://m
                case 81://m3
                case 82://mm
                case 83://ft
                    iAbUnit = 0x3F;
                    break;
                case 18://°C
                case 30://°F
                case 31:
                case 137://K
                    iAbUnit = 0x2a;
                    break;
                case 84://m/s
                case 85://ft/s?
                case 86://in/s
                    iAbUnit = 0x40;
                    break;
                case 87://m3/d?
                case 88://ft3/d
                    iAbUnit = 0x41;
                    break;
                case 77://kg/d
                case 78://lbs/d
                case 79://gal/d
                    iAbUnit = 0x3E;
                    break;
                case 132://us.gal
                case 133://m3
                case 134://in3
                case 135://dm3
                    iAbUnit = 0x2E;
                    break;
                default:
                    // For an unlisted code the input itself is returned, so the result equals
                    // fbScaleUnit rather than the initial 0x2b.
                    iAbUnit = fbScaleUnit;
                    break;
            }
            return iAbUnit;
        }
        //////////////////////////////////////////////////////////////////////////PbDecimalPointEnabled///////////////////////////////////////////////////////////
        [DtmFunction("")]
        public bool PbDecimalPointEnabled(DtmMethodArgument arg)
        {
            // For device type "160662" the result depends on the PB's source block. For every
            // other device type the decimal point is enabled unless PbValueSel is 3.
            if (arg.Context.DeviceTypeId == "160662") //FU29x
            {
                // FU29x: die verschiedenen Füllstandmessungen sind  Teil des PB FU2x7 und Dezimalpunktumschaltung funktioniert nicht.
                int iPbSourceBlock = arg.Variables.GetVariable("PbSourceBlock", "PB", arg.BlockNo).ValueInt;
                // Converts the source block number into its FB item number for "160662", then back
                // into a block number with an empty sub-type argument.
                int iFu2x0BlockNo = BlockNoFromItemNo(ItemNoFromBlockNo(iPbSourceBlock, "FB", "160662"), "FB", "", "160662");
                // Enabled when that block number is 13 or higher, or when the source block is not
                // exactly three above it. Example: block 5 with source 8 returns false; block 5
                // with source 7 returns true.
                return (iFu2x0BlockNo >= 13) || (iPbSourceBlock != (iFu2x0BlockNo + 3)); 
            }
            else
            {
                // Value selection 3 is the only one that disables the decimal point switch.
                return !(arg.Variables.GetVariable("PbValueSel", "PB", arg.BlockNo).ValueInt == 3);
            }
        }
        //////////////////////////////NewAbCurrentMode/////////////////////////////////////
        [DtmFunction("Erzeugt neuen Stromausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables("AbType,AbSourceBlock,AbCurrentModeSel,AbCurrentLimitSel")]
        [UsedFunctions("ChangeAbUnitValue")]
        public virtual int NewAbCurrentMode(DtmMethodArgument arg)
        {
            // Rebuilds a current-output AB when its mode moves between standard and pulse. Every
            // path returns 0.
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            int newAbMode = 0;
            // The source FB number is read as a string because the block definitions take it as a
            // string. It is parsed with int.Parse where a numeric block number is needed, and
            // int.Parse throws if the string is not numeric.
            string abSource = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueStr;

            switch (abType)
            {
                case 3: //Stromausgang
                    newAbMode = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    // A standard current output (type 3) with mode 12 or 13 is rebuilt as a pulse
                    // block. The mode is written again after CreateBlock, so the recreated block
                    // holds the selected mode.
                    if (newAbMode >= 12 && newAbMode <= 13)//Puls/Pulse mit Probepulsausgang
                    { //DblVarSystemQRelayAB Puls block
                        BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                        blocks.CreateBlock(arg.BlockNo, new BlockDefAbStromPulse(abSource), InstanceDataStatusTypes.validModified);
                        arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                        // The unit is re-derived only when the source FB has a FbScalingUnitSel
                        // variable. ChangeAbUnitValue then updates every AB that passes its filter
                        // for that FB, not only this block.
                        if ((arg.Variables.GetVariable("FbScalingUnitSel", "FB", int.Parse(abSource))) != null)
                        {
                            this.ChangeAbUnitValue(arg, int.Parse(abSource));
                        }
                    }
                    else
                    {
                        // Any other mode keeps the standard block and only marks the current limit
                        // selection as offline changed.
                        arg.Variables.GetVariable("AbCurrentLimitSel", "AB", arg.BlockNo).SetOfflineChanged();
                    }
                    break;
                case 10: //Stromausgang PuLS
                    newAbMode = arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt;
                    // A pulse current output (type 10) with modes 33 to 36 is rebuilt as a
                    // standard current block, and the mode is written back. Unlike the other
                    // direction, no unit refresh follows. Any other mode leaves the block as it
                    // is.
                    if (newAbMode >= 33 && newAbMode <= 36)//Min/Max/MinMax/MaxMin; 
                    { //DblVarSystemQRelayAB Puls block
                        BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                        blocks.CreateBlock(arg.BlockNo, new BlockDefAbStromStd(abSource), InstanceDataStatusTypes.validModified);
                        arg.Variables.GetVariable("AbCurrentModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    }
                    break;
            }
            return 0;
        }
        /////////////////////////////////////
        [DtmFunction("Post read Methode für Betriebart Relaisausgang")]
        [UsedVariables("MaxRelaisCount,AbRelaisModeSel,AbRelaisModeLocalSel")]
        [UsedFunctions("")]
        public bool RelaisModePostRead(DtmMethodArgument arg)
        {
            // Walks relay items 1 to MaxRelaisCount, and the limit is read again on each
            // iteration. A count of 0 means no item is touched, and the method still returns true.
            for (int itemNo = 1; itemNo <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; itemNo++)
            {
                // The "relais" sub-type maps a relay item number to its AB block number for this
                // device type.
                int blockNo = BlockNoFromItemNo(itemNo, "AB", "relais", arg.Context.DeviceTypeId);
                InstanceVariable relaisModeSel = arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo);
                // Items without an AbRelaisModeSel variable are skipped.
                if (relaisModeSel != null)
                {
                    // Failure-signal blocks (type 6) get the local mode "0", which NewAbRelaisMode
                    // handles as case 0 and turns into a failure-signal block. All other relays
                    // copy their device relay mode into the local selection as a string.
                    if (arg.Variables.GetVariable("AbType", "AB", blockNo).ValueInt == 6) //Failure Signal
                    {
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).ValueStr = "0";
                    }
                    else
                    {
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).ValueStr = relaisModeSel.ValueStr;
                    }
                }
            }
            return true;
        }
        //////////////////////////////////////////////////////////////////
        //SIL / bestimmte Geräte
        public virtual bool PumpMonitoringAllowed(DtmMethodArgument arg)
        {
            // Only device types "160391" and "161391" allow pump monitoring. The method is
            // virtual, so a subclass can change this list.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                return true;
            }
            return false;
        }
        //Bandbreite, nur bei bestimmten Betriebsarten sichtbar
        [DtmFunction("Bandbreite für Schaltpunkte ist nur bei bestimmten Betriebsarten sichtbar")]
        [UsedVariables("")]
        public virtual bool AbBandWidthVisible(DtmMethodArgument arg)
        {
            // This check treats AB block numbers 8 to 13 as relays. The pump predicates below use
            // the narrower range 8 to 11.
            if (arg.BlockNo >= 8 && arg.BlockNo <= 13) //Relais
            {
                InstanceVariable relaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (relaisMode != null)
                {
                    // Relay modes 14 to 17 (the pump group modes in NewAbRelaisMode) and modes 1
                    // and 2 show the bandwidth. A missing mode variable or any other mode hides
                    // it.
                    if (relaisMode.ValueInt == 14 || 
                        relaisMode.ValueInt == 15 || 
                        relaisMode.ValueInt == 16 || 
                        relaisMode.ValueInt == 17 || 
                        relaisMode.ValueInt == 2  ||
                        relaisMode.ValueInt == 1)
                    {
                         return true;
                    }
                }
            }
            return false;
        }
        //PumpMonitoringVisible, nur bei bestimmten Betriebsarten sichtbar
        [DtmFunction("Pumpenumschaltfunktion mit Überwachung")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("PumpMonitoringAllowed")]
        public virtual bool PumpMonitoringVisible(DtmMethodArgument arg)
        {
            // The device gate comes first, so for device types that PumpMonitoringAllowed rejects,
            // no block variables are read at all.
            if (!PumpMonitoringAllowed(arg))
            {
                return false;
            }
            // Only blocks 8 to 11 can show pump monitoring. Relays on blocks 12 and 13 never do,
            // even in modes 14 to 17.
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11) //Relais
            {
                InstanceVariable relaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (relaisMode != null)
                {
                    // All four pump modes 14 to 17 qualify here, whereas the fair-weather pump
                    // options below accept only 15 and 17.
                    if (relaisMode.ValueInt == 14 || relaisMode.ValueInt == 15 || relaisMode.ValueInt == 16 || relaisMode.ValueInt == 17)
                    {
                         return true;
                    }
                }
            }
            return false;
        }

        //SIL / bestimmte Geräte
        public virtual bool PumpWeatherAllowed(DtmMethodArgument arg)
        {
            // Requires device type "160391" and a compatible version "V". Unlike
            // PumpMonitoringAllowed, "161391" is not accepted here.
            if (arg.Context.DeviceTypeId == "160391" && IsCompatibleVersion("V", arg.Variables))
            {
                return true;
            }
            return false;
        }
        //Betrieb mit Schönwetterpumpe
        [DtmFunction("Betrieb mit Schönwetterpumpe")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public virtual bool AbPumpWeatherVisible(DtmMethodArgument arg)
        {
            // If PumpWeatherAllowed rejects the device, the option stays hidden regardless of the
            // block or mode.
            if (!PumpWeatherAllowed(arg))
            {
                return false;
            }
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11) //Relais
            {
                InstanceVariable relaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (relaisMode != null)
                {
                    // Apart from the extra gate above, this uses the same block and mode rules as
                    // IsRelaisPumpControl: blocks 8 to 11 and modes 15 or 17.
                    if (relaisMode.ValueInt == 15 || relaisMode.ValueInt == 17)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        //Betrieb mit Schönwetterpumpe
        [DtmFunction("Betrieb mit Schönwetterpumpe")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsRelaisPumpControl(DtmMethodArgument arg)
        {
            // No device type is checked here, only the "V" version compatibility, followed by the
            // same block range 8 to 11 and modes 15 or 17.
            if (!IsCompatibleVersion("V", arg.Variables))
            {
                return false;
            }
            if (arg.BlockNo >= 8 && arg.BlockNo <= 11) //Relais
            {
                InstanceVariable relaisMode = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (relaisMode != null)
                {
                    if (relaisMode.ValueInt == 15 || relaisMode.ValueInt == 17)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Default-Methode für den Sichtbarkeitsfilter des Parameters "skalierter Wert des Relaisausgangs AbValueScaled".
        public virtual bool RelaisValueScaledVisible(DtmMethodArgument arg)
        {
            // Applies to the two listed device types or to any device with a compatible version
            // "S". For all other devices the scaled value is hidden.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391" || IsCompatibleVersion("S", arg.Variables))
            {
                //Sichtbarkeit gilt für alle Kanäle (s.o.) ausser Puls Relaisausgang (Type=8), Puls Strom-Relaisausgang (Type=10), Grenzwert (Type=13)
                InstanceVariable signalTypeInstVar = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo);
                int signalType = signalTypeInstVar.ValueInt;
                // Pulse types 8 and 10 and type 13 hide the scaled value; every other signal type
                // shows it.
                if ((signalType == 8) || (signalType == 10) || (signalType == 13))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        [DtmFunction("Pumpenumschaltfunktion eingeschaltet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpMonitoringActive(DtmMethodArgument arg)
        {
            // Returns true only when pump monitoring is allowed and the block has
            // AbPumpMonitoringActive set to 1. A missing variable counts as inactive.
            if (!PumpMonitoringAllowed(arg))
            {
                return false;
            }
            InstanceVariable pumpMoni = arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo);
            if (pumpMoni != null)
            {
                if (pumpMoni.ValueInt == 1)
                {
                    return true;
                }
            }
            return false;
        }
        //////////////////////////////////////////////////////////////
        [DtmFunction("nach Pumpenumschaltfunktion aktivieren -> Eingang setzen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void PostEditPumpMonitoring(DtmMethodArgument arg)
        {
            if (PumpMonitoringActive(arg))
            {
                // Sets the monitoring input to the block number plus 3, so block 8 gets 11. This
                // is the same rule NewAbRelaisMode applies when it creates the monitored pump
                // block.
                arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).ValueInt = arg.BlockNo + 3;
                arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).SetOfflineChanged();
            }
        }
        ///////////////////////////////////////////////////////////////
        [DtmFunction("nur eine Pumpe kann die Schönwetterpumpe sein")]
        [UsedVariables("AbPumpWeatherActive")]
        [UsedFunctions("")]
        public virtual void PostEditPumpWeatherActive(DtmMethodArgument arg)
        {
            // Keeps at most one fair-weather pump among relays in the same pump mode. Only relay
            // items 1 to 4 are checked, and only those whose mode (15 or 17) equals the edited
            // block's mode.
            if (PumpWeatherAllowed(arg))
            {
                // The edited block's relay mode decides which group of relays is affected. A relay
                // in the other fair-weather mode is left alone.
                int modeAB = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                int maxRelaisPumpCtrl = 4;
                for (int itemNo = 1; itemNo <= maxRelaisPumpCtrl; itemNo++)
                {
                    int blockNo = BlockNoFromItemNo(itemNo, "AB", "relais", arg.Context.DeviceTypeId);
                    if ((arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == 15) || (arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == 17))
                    {
                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == modeAB)
                        {
                            // If the edited block's flag is now 1, every other relay in the same
                            // mode has its flag cleared. The edited block itself is excluded by
                            // the check against blockNo.
                            if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt == 1)
                            {
                                if (blockNo != arg.BlockNo)
                                {
                                    arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).ValueInt = 0;
                                    arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).SetOfflineChanged();
                                }
                                // When IsAbPumpWeatherGroup returns true, each relay in the same
                                // mode, including the edited one, gets switching force 0 and
                                // operation mode 1.
                                if (IsAbPumpWeatherGroup(arg))
                                {
                                    arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", blockNo).ValueInt = 0;
                                    arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", blockNo).SetOfflineChanged();
                                    arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockNo).ValueInt = 1;
                                    arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockNo).SetOfflineChanged();
                                }
                            }
                            else
                            {
                                // If the edited block's flag is 0, every relay in the same mode,
                                // including the edited one, ends with its flag set to 0.
                                arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).ValueInt = 0;
                                arg.Variables.GetVariable("AbPumpWeatherActive", "AB", blockNo).SetOfflineChanged();
                            }
                        }
                    }
                }
            }
        }
        //////////////////////////////////////////////////////////////
        [DtmFunction("nur eine Pumpe kann die Schönwetterpumpe sein")]
        [UsedVariables("AbPumpWeatherActive")]
        [UsedFunctions("")]
        public virtual void PostEditAbRelaisOperationMode(DtmMethodArgument arg)
        {
            // Copies the edited relay's operation mode to every digital relay (AbType 1) that has
            // the same relay mode, including the edited block itself. Nothing happens without a
            // compatible version "V".
            if (IsCompatibleVersion("V", arg.Variables))
            {
                int modeAB = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                int relaisOperation = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt;
                int maxRelaisPumpCtrl;
                // Four relay items are scanned for the two listed device types and three for all
                // others.
                if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") //bestimmte Geräte
                {
                    maxRelaisPumpCtrl = 4;
                }
                else
                {
                    maxRelaisPumpCtrl = 3;
                }
                for (int itemNo = 1; itemNo <= maxRelaisPumpCtrl; itemNo++)
                {
                    int blockNo = BlockNoFromItemNo(itemNo, "AB", "relais", arg.Context.DeviceTypeId);
                    if ((arg.Variables.GetVariable("AbType", "AB", blockNo).ValueInt == 1) && (arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == modeAB))
                    {
                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockNo).ValueInt = relaisOperation;
                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockNo).SetOfflineChanged();
                    }
                }
            }
        }
        //////////////////////////////////////////////////////////////
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void PostEditAbValueSel(DtmMethodArgument arg)
        {
            // Here the source FB number is read as an integer, while NewAbCurrentMode and
            // NewAbRelaisMode read it as a string and parse it.
            int fbNo = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
            this.ChangeAbUnitValue(arg, fbNo);
        }
        /////////////////////////////NewAbRelaisMode////////////////////////////////////
        [DtmFunction("Erzeugt neuen Relaisausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int NewAbRelaisMode(DtmMethodArgument arg)
        {
            // Rebuilds the relay AB from the local mode selection, not from AbRelaisModeSel, and
            // then brings both mode variables in line with it. Every path returns 0.
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            int newAbMode = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt;
            string abSource;

            if (abType == 6)    //Defektsignal
            {
                // For a failure signal the source is always FB "1", as the comment explains; any
                // AbSourceBlock value is ignored.
                abSource = "1"; //Messwert ist immer FB 1, weil Analoger Ausgang bei Defektsignal nicht notwendig ist.
            }
            else
            {
                abSource = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueStr;
            }

            // Mode 0 gives a failure-signal block, 5 and 6 a tendency relay, and 12 and 13 a pulse
            // relay. Every other value goes to the default branch, which builds a standard relay
            // or a pump relay.
            switch (newAbMode)
            {
                case 0: //Ausfallsignal
                    {
                        BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                        // This branch does not assign the mode variables. They are only marked
                        // offline changed after the switch.
                        blocks.CreateBlock(arg.BlockNo, new BlockDefFailureSignalAB(), InstanceDataStatusTypes.validModified);
                    }
                    break;
                case 5: //Tendenzausgang steigend
                case 6: //Tendenzausgang fallend
                    {
                        // A block already of type 13 keeps its definition and only gets the new
                        // mode, so switching between rising (5) and falling (6) does not recreate
                        // it.
                        if (abType != 13)    //DblVarSystemQRelayAB ist bereits Tendenzrelais
                        {
                            BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                            blocks.CreateBlock(arg.BlockNo, new BlockDefAbRelaisTendence(abSource), InstanceDataStatusTypes.validModified);
                        }
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineChanged();
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineChanged();
                    }
                    break;
                case 12: //Puls
                case 13: //Puls mit Probenahmepuls
                    {
                        // A block already of type 8 is not recreated, so switching between modes
                        // 12 and 13 keeps its existing pulse settings.
                        if (abType != 8)   //DblVarSystemQRelayAB ist bereits Pulsausgang
                        {
                            BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                            blocks.CreateBlock(arg.BlockNo, new BlockDefAbRelaisPulse(abSource), InstanceDataStatusTypes.validModified);
                        }
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineChanged();
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineChanged();
                        //Impulseinheit soll Füllstandeinheit entsprechen
                        if ((arg.Variables.GetVariable("FbScalingUnitSel", "FB", int.Parse(abSource))) != null)
                        {
                            // The pulse unit follows the source FB's scaling unit through
                            // ChangeAbUnitValue, but only when that FB has a FbScalingUnitSel
                            // variable.
                            this.ChangeAbUnitValue(arg, int.Parse(abSource));
                        }
                    }
                    break;

                default:
                    {
                        //bei Betriebart Löschen das StandardRelais am Anfang erzeugen
                        if (abType != 1)
                        {
                            // An AB that is not yet of type 1 first gets a standard relay block.
                            // Type 1 blocks keep their current block before the pump handling
                            // below.
                            BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                            blocks.CreateBlock(arg.BlockNo, new BlockDefAbStandardRelais(abSource), InstanceDataStatusTypes.validModified);
                        }
                        if (newAbMode >= 14 && newAbMode <= 17)
                        {
                            {
                                // If pump monitoring is allowed and the block has no
                                // AbPumpMonitoringActive variable yet, the monitored pump block is
                                // created and its input is set to block number plus 3.
                                if (PumpMonitoringAllowed(arg) && arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo) == null)
                                {
                                    BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                                    blocks.CreateBlock(arg.BlockNo, new BlockDefAbPumpStRelaisMoni(abSource, newAbMode), InstanceDataStatusTypes.validModified); //MetScanPr SIL2
                                                                                                                                                                 //Eingangsauswahl belegt setzen SIL
                                    arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).ValueInt = arg.BlockNo + 3;
                                }
                                else
                                {
                                    // Otherwise a plain pump block is created only when the block
                                    // has no AbRelaisGroup variable, so an existing pump block is
                                    // kept.
                                    if (arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo) == null) //nur neu anlegen wenn es nicht schon einen von der SIL gibt
                                    {
                                        BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                                        blocks.CreateBlock(arg.BlockNo, new BlockDefAbPumpStRelais(abSource, newAbMode), InstanceDataStatusTypes.validModified); //alltagsgebrauch pumpschalter
                                    }
                                }

                                // Each switch into a pump mode resets the failure-signal function
                                // to 0 and marks it offline changed.
                                arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", arg.BlockNo).ValueInt = 0;//ohne Ausfallsignal als Standard
                                arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", arg.BlockNo).SetOfflineChanged();

                                // The group number is the mode minus 14: 14 gives 0, 15 gives 1,
                                // 16 gives 2 and 17 gives 3.
                                switch (newAbMode)//Gruppennummern notwendig, um zu ermitteln ob es schon Einträge im Parameterbaum gibt
                                {
                                    case 14:
                                        arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 0;
                                        break;
                                    case 15:
                                        arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 1;
                                        break;
                                    case 16:
                                        arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 2;
                                        break;
                                    case 17:
                                        arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 3;
                                        break;
                                }
                                arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).SetOfflineChanged();


                                // The operation-mode alignment runs only with a compatible version
                                // "V" and one of the two listed device types, so it scans relay
                                // items 1 to 4.
                                if (IsCompatibleVersion("V", arg.Variables))//Verhaltensreaktion nur bei MES
                                {
                                    if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") //bestimmte Geräte
                                    {
                                        int modeAB = newAbMode;
                                        int relaisOperation = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt;
                                        int maxRelaisPumpCtrl = 3;
                                        if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") //bestimmte Geräte
                                        {
                                            maxRelaisPumpCtrl = 4;
                                        }
                                        // Takes the operation mode from another digital relay in
                                        // the same mode. If several match, the last item in the
                                        // scan wins; if none matches, the block keeps its own
                                        // value.
                                        for (int itemNo = 1; itemNo <= maxRelaisPumpCtrl; itemNo++)
                                        {
                                            int blockNo = BlockNoFromItemNo(itemNo, "AB", "relais", arg.Context.DeviceTypeId);
                                            if (blockNo != arg.BlockNo)
                                            {
                                                if (arg.Variables.GetVariable("AbType", "AB", blockNo).ValueInt == 1 && arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo).ValueInt == modeAB)
                                                {
                                                    relaisOperation = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", blockNo).ValueInt;
                                                }
                                            }
                                        }
                                        // The adopted operation mode is written before the
                                        // fair-weather flag is checked, which is the order the
                                        // German comment below requires.
                                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt = relaisOperation;
                                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).SetOfflineChanged();

                                        //Zuerst Operation fertig einlesen, dann AbPumpWeatherActive wegnehmen
                                        if ((newAbMode == 14 || newAbMode == 16) && (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt == 1))
                                        {
                                            // Modes 14 and 16 cannot show the fair-weather option
                                            // (AbPumpWeatherVisible accepts only 15 and 17), so a
                                            // leftover flag of 1 is cleared.
                                            arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt = 0;
                                            arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).SetOfflineChanged();
                                        }
                                    }
                                }
                            }
                        }
                        // Bei Impulsen am StandardRelais muss AbPumpMonitoringActive gelöscht werden
                        else if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo) != null)
                        {
                            // A mode outside 14 to 17 on a block that still has
                            // AbPumpMonitoringActive is rebuilt as a standard relay block, as the
                            // comment above requires.
                            BlockBuilder blocks = new BlockBuilder(arg.Variables, arg.ParameterList);
                            blocks.CreateBlock(arg.BlockNo, new BlockDefAbStandardRelais(abSource), InstanceDataStatusTypes.validModified);
                        }


                        // The default branch writes both mode variables. Marking them offline
                        // changed happens after the switch.
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                        arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    }
                    break;
            }

            // These marks run for every mode. Mode 0 therefore also flags both mode variables,
            // even though its branch did not assign them.
            arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineChanged();
            // The lower and upper thresholds are flagged only if the rebuilt block has them.
            var instVar = arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo);
            if (instVar != null)
            {
                instVar.SetOfflineChanged();
            }
            instVar = arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo);
            if (instVar != null)
            {
                instVar.SetOfflineChanged();
            }
            // When DisplayGraphPunpControlVisible returns false and the page selection is 10016,
            // the selection is changed to 10001 and marked offline changed. Any other page is left
            // alone.
            if (!DisplayGraphPunpControlVisible(arg))
            {
                if (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt == 10016)
                {
                    arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt = 10001;
                    arg.Variables.GetVariable("PlicscomPageIdSel").SetOfflineChanged();
                }
            }




            return 0;
        }
        #endregion

        #region helper functions
        /////////////////////////////////GetNewEbBlock//////////////////////////////////
        public static object GetNewEbBlock(int ebType)
        {
            // Maps an EB type to a new block definition. Types 0, 1, 2 and 4 are handled, and null
            // is returned for every other type.
            switch (ebType)
            {
                case 0://analog
                    // The analog definition takes the type as a string, which here is always "0".
                    return new BlockDefEB(ebType.ToString());
                case 4://HART
                    return new BlockDefEbHart();
                case 2://Stromeingang
                    return new BlockDefEbStrom();
                case 1://Digital
                    return new BlockDefEbDigital();
                default:
                    return null;
            }
        }
        /////////////////////////////////GetNewFbBlock///////////////////////////////////////
        public static object GetNewFbBlock(int fbType, int source, string tag)
        {
            // Types 1, 2, 3, 5, 6 and 8 share the standard definition built with type, source and
            // tag. Type 7 gets the difference definition and 0 the base definition. Type 4 and any
            // unlisted type return null.
            switch (fbType)
            {
                case 7://Differenzberechnung
                    return new BlockDefFbDifference(tag);
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                case 8:
                    return new BlockDefFbStandard(fbType, source, tag);
                case 0:
                    return new BlockDefFB(fbType.ToString(), tag);
                default:
                    return null;
            }
        }
        /////////////////////////////////GetNewAbBlock///////////////////////////////////
        public virtual object GetNewAbBlock(int abType, int newAbMode, int fb, DtmContext context)
        {
            // The FB number is converted once to a string because every AB definition takes the
            // source as a string.
            string fbStr = fb.ToString();

            switch (abType)
            {
                case 3://Strom std
                    return new BlockDefAbStromStd(fbStr);
                case 10:
                    return new BlockDefAbStromPulse(fbStr);
                case 5:
                    return new BlockDefAbDis(fbStr);
                case 6:
                    return new BlockDefFailureSignalAB(); //Defektsignal
                case 1:
                    // For digital type 1, modes 14 to 17 give a pump relay; any other mode gives a
                    // standard relay. The monitored variant is chosen for the same two device
                    // types that PumpMonitoringAllowed accepts by default.
                    if (newAbMode >= 14 && newAbMode <= 17)
                    {
                        if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391") //bestimmte Geräte
                        {
                            return new BlockDefAbPumpStRelaisMoni(fbStr, newAbMode);
                        }
                        else
                        {
                            return new BlockDefAbPumpStRelais(fbStr, newAbMode);
                        }
                    }
                    else
                    {
                        return new BlockDefAbStandardRelais(fbStr);
                    }
                case 8:
                    return new BlockDefAbRelaisPulse(fbStr);
                case 13:
                    return new BlockDefAbRelaisTendence(fbStr);
            }

            // Types without a case, such as 2 or 4, return null.
            return null;
        }

        #endregion
    }
}

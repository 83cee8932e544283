/*
 * Supplies device-specific DTM behaviour for one device family on top of MetScanPrMethods:
 * change-status checks for the linearisation page, picture and label selection for UI pages, and
 * the building of EB, FB, AB, TB and LT variable blocks from the default applications stored in
 * the context's MetApplications. SetNewApplicationToDefault is the central path: it looks up the
 * default EB, FB and AB lists for the current device type, block and application number, then
 * rebuilds blocks through BlockBuilder and writes the default values as offline values. It relies
 * on NewDefaultAbRelaisMode for relay outputs and on the inherited SetApplicationFbList and
 * SetMax… helpers to finish. CheckApplicationConfiguration reads the same default lists to find
 * out whether the live FB and AB source assignments still match them. RelaisModeSelList builds the
 * relay mode choices that both the UI and that check consult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {
        public const int UserDefinedUnitNo = 245;

        public MetV2Functions()
            : base()
        {
        }

        /// <summary>
        /// Überprüfung des Change-Status für die aktuelle Seite
        /// </summary>
        /// <param name="modifed">Wenn true, dann ensthält Seite Änderungen</param>
        /// <param name="invalid">Wenn true, dann Seite nicht vollständig eingelesen</param>
        /// <param name="pg">Seite, deren Changed-Status gesetzt wird</param>
        /// <param name="devData">Die Instanzdaten des Geräts</param>
        /// <param name="blockNo">Blocknummer, für den Seite gilt</param>
        public override void GetChangedStatusForPage(ref bool modifed, ref bool invalid, Runtime.DeviceDescription.Page pg, Runtime.Variables.InstanceVariables devData, DtmContext context, Runtime.DeviceDescription.Parameters paramList, int blockNo)
        {
            // Both flags are reset first, so the page counts as unmodified and complete unless the
            // variable check or the base class sets them.
            modifed = false;
            invalid = false;
            
            int blNo;
           
            switch (pg.Name)
            {
                // The linearisation page is shared by all FBs, so it is resolved to an LT block
                // rather than to the FB the page was opened for.
                case "LinearisierungTabelleMetV2":
                    blNo = blockNo;

                    // In dieser Seite einheitliche Handlung für alle FB (FB1, FB2, FB3):
                    // globale Seite für alle FB (kein FBBlock-Rahmen)

                    // FB für aktuelle Linearisationstabelle LT:
                    if (blockNo < 128)
                    {
                        // Below 128 the block number is an FB number, and the FB's linearisation
                        // type selection gives the LT block to inspect. For example, blockNo 1
                        // with FbLinearisationTypeSel 129 leads to LT block 129. Values of 128 and
                        // above are taken as LT numbers unchanged.
                        blNo = devData.GetVariable(Variables.FbLinearisationTypeSel, Kz_Fb, blockNo).ValueInt;
                    }
                    // Only the LinTabX variable of the resolved LT block decides both flags for
                    // this page. Changes that touch only LinTabY are not looked at here.
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable(Variables.LinTabX, Kz_Lt, blNo));
                    break;
                default:
                    // Every other page keeps the inherited change-status logic.
                    base.GetChangedStatusForPage(ref modifed, ref invalid, pg, devData, context, paramList, blockNo);
                    break;
            }
        }

        /// <summary>
        /// Liste der Change-Counter-Variablen, Komma-separiert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // A fixed comma-separated list of five variable names with no spaces, returned
            // whatever the argument holds.
            return "ChangeCounterAb,ChangeCounterEb,ChangeCounterFb,ChangeCounterSb,ChangeCounterTb";
        }

        #region UI handling
        /// <summary>
        /// Erzeugen und zurückliefern der DTM-Id
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>DTM-Id</returns>
        [DtmFunction("DTM-Id ausgeben")]
        [UsedVariables(Variables.DeviceType)]
        [UsedFunctions("")]
        public string GetMetDtmId(DtmMethodArgument arg)
        {
            // The id comes straight from the context, not from the DeviceType variable listed in
            // the attribute.
            return arg.Context.DeviceTypeId;
        }

        /// <summary>
        /// Spaltenüberschrift für SG-Tabelle Spalte 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Wert Spaltenüberschrift</returns>
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return "";
        }

        /// <summary>
        /// FirmwareVersionAscii ausgeben bei Parameter FirmwareVersionAscii: XX,XX.XX
        /// ---  / noch nicht gelesen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables(Variables.FirmwareVersionAscii)]
        [UsedFunctions("")]
        public override string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            string res = "";
            Runtime.Variables.InstanceVariable var = arg.Variables.GetVariable(Variables.FirmwareVersionAscii);
            if (var != null)
            {
                // The stored string is shown only when the variable reports allDataLoaded. Any
                // other status shows the placeholder instead.
                if (var.Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    res = var.ValueStr;
                }
                else
                {
                    // If the variable does not exist at all, res stays empty, so callers see ""
                    // rather than "---".
                    res = "---";
                }
            }
            return res;
        }

        /// <summary>
        /// FbApplicationType: Bild auf der Seite Anwendung
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bild auf der Seite Anwendung ausgeben")]
        [UsedVariables(Variables.FbApplicationType)]
        [UsedFunctions("")]
        public string GetPictureApplication(DtmMethodArgument arg)
        {
            string value;

            // The application type of the FB named by arg.BlockNo is returned as its string value,
            // which the page uses as the picture key.
            value = arg.Variables.GetVariable(Variables.FbApplicationType, Kz_Fb, arg.BlockNo).ValueStr;
            return value;
        }

        /// <summary>
        /// FbSourceBlock: Bild auf der Seite Sensoreingang
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bild auf der Seite Sensoreingang ausgeben")]
        [UsedVariables(Variables.FbSourceBlock)]
        [UsedFunctions("")]
        public string GetPictureInputSelection(DtmMethodArgument arg)
        {
            int fbSource;
            string pic = "1";

            fbSource = arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, arg.BlockNo).ValueInt;
            // Picture "1" is the default. Only source blocks 16 and 17 switch it to "0", and any
            // other source number keeps "1".
            if ((fbSource == 16) || (fbSource == 17))
            {
                pic = "0"; // wenn aktuell Strom gewählt ist, nimm Strom-Bild:
            }
            return pic;
        }

        #endregion UI handling

        /// <summary>
        /// Erzeugen und zurückliefern der MetApplications für die aktuelle DeviceType
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Instanz MetApplications</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public MetApplications GetMetApplication(DtmMethodArgument arg)
        {
            // The `as` cast gives null when the context holds a MetApplications object of another
            // type, and callers would then fail on their next member access.
            return arg.Context.MetApplications as MetApplications;
        }

        /// <summary>
        /// Begin einer neuen Anwendung
        /// Alle Anwendungen zurücksetzen, nach Neuwahl Anwendung 1: FbList, AbList
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Alle/Ausgewählte Anwendungen zurücksetzen")]
        [UsedVariables(Variables.MaxFbCount + ",FbSourceBlock,AbSourceBlock,MaxAbCount")]
        [UsedFunctions("IsTwoChannelType,IsTwoChannelApplication")]
        public void DeleteApplication(DtmMethodArgument arg, bool resetAll)
        {
            // There are two modes. When a full reset is requested, or when the device and the
            // active application are both two-channel, every FB and AB source is cleared.
            // Otherwise only the blocks that belong to arg.BlockNo are cleared.
            if (resetAll || (IsTwoChannelType(arg) && IsTwoChannelApplication(arg)))
            {
                // MaxFbCount is read again on every pass. Block numbers start at 1, and FB blocks
                // that do not exist are skipped by the null check.
                for (int i = 1; i <= arg.Variables.GetVariable(Variables.MaxFbCount).ValueInt; i++)
                {
                    if (arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, i) != null)
                    {
                        // bei Nullsetzen muss Variable schon rot markieren, da änderung vorgenommen wurde
                        arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, i).ValueInt = 0;
                        arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, i).SetOfflineChanged();
                    }
                }
                for (int i = 1; i <= arg.Variables.GetVariable(Variables.MaxAbCount).ValueInt; i++)
                {
                    if (arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i) != null)
                    {
                        arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i).ValueInt = 0;
                        arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i).SetOfflineChanged();
                    }
                }
            }
            else
            {
                // In the selective path only the FB whose number equals arg.BlockNo is cleared.
                // With BlockNo 2, FB2 gets source 0 and FB1 keeps its source.
                for (int i = 1; i <= arg.Variables.GetVariable(Variables.MaxFbCount).ValueInt; i++)
                {
                    if ((arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, i) != null) && i == arg.BlockNo)
                    {
                        arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, i).ValueInt = 0;
                        arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, i).SetOfflineChanged();
                    }
                }
                for (int i = 1; i <= arg.Variables.GetVariable(Variables.MaxAbCount).ValueInt; i++)
                {
                    // Here the match is on the AB's source value, not on the AB number. With
                    // BlockNo 2, every AB whose AbSourceBlock is 2 is cleared, and ABs fed by FB1
                    // stay as they are.
                    if ((arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i) != null) && (arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i).ValueInt == arg.BlockNo))
                    {
                        arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i).ValueInt = 0;
                        arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i).SetOfflineChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Ausgewählte Anwendung(blockNr) wieder auf DefaultAnwendung(appId) zurücksetzen
        /// appId = 1/2
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Ausgewählte Anwendung(arg.BlockNo) wieder auf Default-Anwendung (appId) zurücksetzen")]
        [UsedVariables(Variables.DeviceType + "," + Variables.MaxAbCount + "," + Variables.AbType + "," + Variables.LinTabX)]
        [UsedFunctions("SetApplicationFbList,SetMaxRelaisCount")]
        public void SetNewApplicationToDefault(DtmMethodArgument arg, int appId)
        {
            // With appId 0 the rebuild is skipped entirely, but the minimum-count and display-view
            // calls at the end still run.
            if (appId != 0)
            {
                // reset aller Blöcke auf vorgesehene Default-Anwendung Anwendung appId
                string deviceTypeId = DocumentationUtil.FormattedVariableValue(Variables.DeviceType, arg);

                int countMaxEb;
                int countMaxFb;
                int countMaxAb;
                int countMaxTb;
                MetApplications metApplications;
                EbList ebList;
                FbList fbList;
                AbList abList;
                BlockBuilder bb;

                // The four maximum block counts are read before any block is rebuilt, and step 2
                // below uses them as its loop bounds.
                countMaxEb = arg.Variables.GetVariable("MaxEbCount").ValueInt;
                countMaxFb = arg.Variables.GetVariable("MaxFbCount").ValueInt;
                countMaxAb = arg.Variables.GetVariable("MaxAbCount").ValueInt;
                countMaxTb = arg.Variables.GetVariable("MaxTbCount").ValueInt;
                // A separate MetV2Functions instance is created only to reach GetMetApplication,
                // which just reads arg.Context.
                MetV2Functions fl = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetV2Functions();
                metApplications = fl.GetMetApplication(arg);

                // The default application is located by device type id, the current block number
                // and appId. The same lookup is repeated for the EB, FB and AB lists, so all three
                // come from the same application entry.
                ebList = metApplications.Items.GetItemByName(deviceTypeId).ApplicationList.GetItemByApp(arg.BlockNo, appId).EbList;
                fbList = metApplications.Items.GetItemByName(deviceTypeId).ApplicationList.GetItemByApp(arg.BlockNo, appId).FbList;
                abList = metApplications.Items.GetItemByName(deviceTypeId).ApplicationList.GetItemByApp(arg.BlockNo, appId).AbList;
                // One BlockBuilder is shared by all block creations in this method. It works
                // directly on arg.Variables.
                bb = new BlockBuilder(arg.Variables, arg.ParameterList);

                // GetMstApplication: Variablen-Blöcke neu erzeugen: Liste aller EBs, analog NewEbValueSel()
                // wichtig: sind EB-Blöcke ohne Korrelation zwischen EB-Block und delivery-EB!
                for (int eb = 1; eb <= ebList.Count; eb++)
                {
                    // List entries carry their own block number, so list position eb and block
                    // number ebNo can differ.
                    int ebNo = ebList[eb - 1].BlockNo;
                    // The EB block definition depends on the block number. EB 1 and 2 become HART
                    // blocks only on a HART channel; otherwise they, like every number outside
                    // 11–14, get the BlockDefEbStrom definition. EB 11–14 always get the digital
                    // definition.
                    if (((ebNo == 1) || (ebNo == 2)) && IsHartChannel(arg))
                    {
                        bb.CreateBlock(ebNo, new BlockDefEbHart(), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    else if ((ebNo >= 11) && (ebNo <= 14))
                    {
                        bb.CreateBlock(ebNo, new BlockDefEbDigital(), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    else
                    {
                        bb.CreateBlock(ebNo, new BlockDefEbStrom(), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    // Each default parameter of this EB is written as an offline value into the
                    // freshly created block.
                    foreach (ParameterRef param in ebList[eb - 1].Items)
                    {
                        arg.Variables.GetVariable(param.Name, Kz_Eb, ebNo).SetOfflineValue(param.AppValue);
                    }
                }
                // FbList
                for (int fb = 1; fb <= fbList.Count; fb++)
                {
                    // Only FB numbers 1 to 3 get a new block. Any other number skips block
                    // creation but still has its default values written.
                    int fbNo = fbList[fb - 1].BlockNo;
                    string strName;

                    // FB 1 and 2 use the standard definition with their own number and tag text.
                    // FB 3 uses the difference definition.
                    switch (fbNo)
                    {
                        case 1:
                            bb.CreateBlock(fbNo,
                                           new BlockDefFbStandard("1", "TAG No. 1"),
                                           InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 2:
                            bb.CreateBlock(fbNo,
                                           new BlockDefFbStandard("2", "TAG No. 2"),
                                           InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 3:
                            bb.CreateBlock(fbNo,
                                           new BlockDefFbDifference("TAG No. 3"),
                                           InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                    }
                    foreach (ParameterRef param in fbList[fb - 1].Items)
                    {
                        // A parameter with a DictionaryId takes its value from the dictionary text
                        // in the current language. Without one, the raw AppValue is used.
                        if (param.DictionaryId != null)
                        {
                            strName = arg.Dictionary.Text(param.DictionaryId);
                            if (param.Name == Variables.FbTag)
                            {
                                // Limitierung Länge Kurz-ID <17 laut Pflichtenheft
                                if (strName.Length > 16)
                                    strName = strName.Substring(0, 16);
                            }
                        }
                        else
                        {
                            strName = param.AppValue;
                        }
                        // The value ends up as an offline value on the FB block, after the FbTag
                        // entry has been limited to 16 characters. For example, a 20-character
                        // dictionary text keeps its first 16 characters.
                        arg.Variables.GetVariable(param.Name, Kz_Fb, fbNo).SetOfflineValue(strName);
                    }
                }
                // AbList
                for (int ab = 1; ab <= abList.Count; ab++)
                {
                    // The AB block number again comes from the list entry, not from the loop
                    // index.
                    int abNo = abList[ab - 1].BlockNo;
                    // AB 2–4 are rebuilt with the BlockDefAbStromStd definition. Relay numbers 1
                    // and 8–13 are handed to NewDefaultAbRelaisMode, which chooses the relay block
                    // type from the list's AbType and AbRelaisModeLocalSel values. Other numbers
                    // get no new block.
                    switch (abNo)
                    {
                        case 2:
                        case 3:
                        case 4:
                            bb.CreateBlock(abNo, new BlockDefAbStromStd("1"), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 1:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            // RelaisModeSel/AbRelaisModeLocalSel nur von XML übernehmen; FailureSignal nur falls nicht 
                            // bereits in aktueller Betriebsart ist (erzeugt sonst keine AB-Block)
                            NewDefaultAbRelaisMode(arg, abNo, abList, ab);
                            break;
                    }
                    // Unlike the EB and FB loops, values are written only where the variable
                    // exists, because a relay block may not contain every parameter listed in the
                    // defaults.
                    foreach (ParameterRef param in abList[ab - 1].Items)
                    {
                        if (arg.Variables.Exists(param.Name, Kz_Ab, abNo))
                        {
                            arg.Variables.GetVariable(param.Name, Kz_Ab, abNo).SetOfflineValue(param.AppValue);
                        }
                    }
                }

                // Schritt 2 (hier nur für andere Nr. (>eb/fb/abList.Count))

                // evtl. Anwendung alter Abstand ist größer und Blöcke-EB vorhanden:
                for (int eb = 1; eb <= countMaxEb; eb++)
                {
                    // Step 2 fills gaps. Any EB number up to MaxEbCount that still has no EbType
                    // variable gets a block with default status, following the same number ranges
                    // as above. EB 1 and 2 stay missing when the channel is not HART, and numbers
                    // outside 1–2, 11–14 and 16–17 are never created here.
                    if (arg.Variables.GetVariable("EbType", "EB", eb) == null)
                    {
                        if ((eb == 1) || (eb == 2))
                        {
                            if (IsHartChannel(arg))
                            {
                                bb.CreateBlock(eb, new BlockDefEbHart());
                            }
                        }
                        if ((eb >= 11) && (eb <= 14))
                        {
                            bb.CreateBlock(eb, new BlockDefEbDigital());
                        }
                        if ((eb == 16) || (eb == 17))
                        {
                            bb.CreateBlock(eb, new BlockDefEbStrom());
                        }
                    }
                }

                for (int fb = 1; fb <= countMaxFb; fb++)
                {
                    // A missing FbType means the FB block was not created by the application list.
                    // FB 3 gets the difference definition marked validModified, and every other
                    // missing FB gets a standard block tagged with its number.
                    if (arg.Variables.GetVariable("FbType", "FB", fb) == null)
                    {
                        if (fb == 3)
                        {
                            bb.CreateBlock(fb, new BlockDefFbDifference("TAG No. 3"), InstanceVariables.InstanceDataStatusTypes.validModified);
                        }
                        else
                        {
                            bb.CreateBlock(fb, new BlockDefFbStandard(fb.ToString(), "TAG No. " + fb.ToString()));
                        }
                    }
                }

                for (int ab = 1; ab <= countMaxAb; ab++)
                {
                    // Missing AB blocks 2–4 and 8–13 are created with the "0" argument, unlike the
                    // "1" used for application-listed blocks. Other AB numbers stay missing.
                    if (arg.Variables.GetVariable("AbType", "AB", ab) == null)
                    {
                        switch (ab)
                        {
                            case 2:
                            case 3:
                            case 4:
                                bb.CreateBlock(ab, new BlockDefAbStromStd("0"));
                                break;
                            case 8:
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                            case 13:
                                bb.CreateBlock(ab, new BlockDefAbStandardRelais("0"));
                                break;
                        }
                    }
                }

                // TB blocks are numbered from 0. With MaxTbCount 2, block 0 gets "34" and block 1
                // gets "33". TB blocks are rebuilt on every call, whether they exist or not.
                for (int tb = 1; tb <= countMaxTb; tb++)
                {
                    if (tb == 1)
                    {
                        bb.CreateBlock(tb - 1, new BlockDefTB("34")); // 34 Mat
                    }
                    else
                    {
                        bb.CreateBlock(tb - 1, new BlockDefTB("33")); // Tmx Block
                    }
                }
            }
            // Mindest-Anzahl (laut FbList) sicherstellen
            SetApplicationFbList(arg);
            // These calls run after the block rebuild so that the minimum block counts and the
            // display view reflect the new application. They also run when appId is 0.
            SetMaxRelaisCount(arg);
            SetMaxCurrentCount(arg);

            SetDefaultDisplayView(arg);
        }

        // Einmalige Erzeugung der Variablenblöcke für MetV2 LT (128-130)
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void CreateLtBlocks(DtmMethodArgument arg)
        {
            // Creates LT blocks 128, 129 and 130, the numbers GetChangedStatusForPage uses for
            // blockNo values of 128 and above.
            BlockBuilder bb = new BlockBuilder(arg.Variables, arg.ParameterList);

            for (int i = 128; i <= 130; i++)
            {
                bb.CreateBlock(i, new BlockDefLT());
                // Only the first table entry, index 1, of both X and Y is preset to 100.0. It is
                // set as a direct value, not as an offline change.
                arg.Variables.GetVariable(Variables.LinTabX, Kz_Lt, i, 1).ValueDbl = 100.0;
                arg.Variables.GetVariable(Variables.LinTabY, Kz_Lt, i, 1).ValueDbl = 100.0;
            }
        }
                
        /// <summary>
        /// Setzen der MST-Default-Werte des EB-Variablenblocks bei Änderung von EB-Funktion
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>immer true</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool NewEbValueSel(DtmMethodArgument arg)
        {
            // The MST default values of the EB block named by arg.BlockNo are applied in place.
            // The method gives no failure result and always reports true.
            BlockBuilder.SetMstDefaultValues(arg.BlockNo, arg.Variables);
            return true;
        }

        /// <summary>
        /// Erzeugen eines neuen AB-Variablenblocks bei Änderung von Relaisausgang-Betriebsart
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>immer 0</returns>
        [DtmFunction("Erzeugt neuen Relaisausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables(Variables.AbType + "," + Variables.AbRelaisModeLocalSel + "," + Variables.AbSourceBlock + "," + Variables.AbType)]
        [UsedFunctions("BlockDefFailureSignalAB,BlockDefAbRelaisPulse,BlockDefAbRelaisTendence,BlockDefAbPumpStRelaisMoni,BlockDefAbStandardRelais")]
        public int NewDefaultAbRelaisMode(DtmMethodArgument arg, int blockNo, AbList abList, int blNo)
        {
            // blNo is the 1-based position in abList, and blockNo is the AB block number. Both
            // AbType and AbRelaisModeLocalSel must be present in the entry and numeric, or
            // int.Parse or the item lookup throws.
            int abType = int.Parse(abList[blNo - 1].Items.GetItemByName(Variables.AbType).AppValue);
            int abLocalSel = int.Parse(abList[blNo - 1].Items.GetItemByName(Variables.AbRelaisModeLocalSel).AppValue);

            InstanceVariable var;
            string fbNoStr;

            BlockBuilder bb = new BlockBuilder(arg.Variables, arg.ParameterList);

            // A pump-type AB is always tied to source FB "1". Other types take the source block
            // from the default list.
            if (abType == (int)AbType.Pump)
            {
                fbNoStr = "1";
            }
            else
            {
                fbNoStr = abList[blNo - 1].Items.GetItemByName(Variables.AbSourceBlock).AppValue;
            }
            // default-Betriebsart der AB-Blöcke (buildt alle Variablenblöcke neu)
            var = arg.Variables.GetVariable(Variables.AbType, Kz_Ab, blockNo);

            // The current AbType variable (var) and relay mode variable are read before any
            // rebuild. A null value means the block does not yet exist in that form, which forces
            // creation below.
            InstanceVariable relModeSel = arg.Variables.GetVariable(Variables.AbRelaisModeSel, Kz_Ab, blockNo);

            // The relay mode chooses the block definition. The failure-signal and pump-monitoring
            // modes always rebuild the block. The pulse and tendency modes rebuild unless the
            // block already exists with that AbType.
            switch (abLocalSel)
            {
                case (int)Relaismode.ExtFail:
                    bb.CreateBlock(blockNo,
                                   new BlockDefFailureSignalAB(),
                                   InstanceVariables.InstanceDataStatusTypes.validModified);
                    break;
                case (int)Relaismode.ExtCurr:
                case (int)Relaismode.ExtVolt:
                    if (abType != (int)AbType.Pulse || var == null)
                    {
                        bb.CreateBlock(blockNo,
                                       new BlockDefAbRelaisPulse(fbNoStr),
                                       InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
                case (int)Relaismode.ExtCurrOne:
                case (int)Relaismode.ExtCurrTwo:
                    if (abType != (int)AbType.Tendence || var == null)
                    {
                        bb.CreateBlock(blockNo,
                                       new BlockDefAbRelaisTendence(fbNoStr),
                                       InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
                case (int)Relaismode.ExtConW:
                case (int)Relaismode.ExtConP:
                case (int)Relaismode.ExtInduR:
                case (int)Relaismode.ExtInduH:
                    bb.CreateBlock(blockNo,
                                   new BlockDefAbPumpStRelaisMoni(fbNoStr, abLocalSel),
                                   InstanceVariables.InstanceDataStatusTypes.validModified);
                    break;
                default:
                    // The default branch keeps an existing block only when it is already of alarm
                    // type and its AbRelaisModeSel equals the requested mode. For example, an
                    // alarm block in mode 5 that is asked for mode 5 is left untouched, and the
                    // same block asked for mode 6 is rebuilt.
                    if (abType != (int)AbType.Alarm || var == null || relModeSel == null || relModeSel.ValueInt != abLocalSel)
                    {
                        bb.CreateBlock(blockNo,
                                       new BlockDefAbStandardRelais(fbNoStr),
                                       InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
            }
            // The return value is always 0 and carries no status.
            return 0;
        }

        /// <summary>
        /// Gibt an wie die Konfigurationsseite heisst
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.Prototype)]
        public override string ConfigPageName(DtmContext context)
        {
            // The page name is a constant and does not depend on the context.
            return "Configuration";
        }

        /// <summary>
        /// Gibt die Bezeichnung für den ausgewählten EB-Block
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bezeichnung für den ausgewählten EB-Block")]
        [UsedVariables(Variables.EbType)]
        [UsedFunctions("")]
        public string GetEbBlockName(DtmMethodArgument arg, string varId, int blNo)
        {
            // The variable varId of block blNo is formatted for display, using the parameter
            // definition of the same name from the parameter list.
            return DocumentationUtil.FormattedVariableValue(varId, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(varId), arg.Dictionary, blNo);
        }

        /// <summary>
        /// Anhand von blNo-Parameter wird überprüft, ob der EB-Block von der Anwendung benutzt wird.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="fbSrc"></param>
        /// <param name="blNo"></param>
        /// <returns></returns>
        [DtmFunction("EB-Block wird von der Anwendung benutzt?")]
        [UsedVariables(Variables.EbType)]
        [UsedFunctions("")]
        public bool IsEbApplicationElement(DtmMethodArgument arg, string[] fbSrc, int blNo)
        {
            bool result = false;

            // fbSrc is used from index 1 onward. A one-channel application checks only fbSrc[1],
            // while a two-channel application accepts a match at any index. For example, with
            // fbSrc {null,"16","17"} and blNo 17, the result is false for one channel and true for
            // two.
            if (IsOneChannelApplication(arg))
            {
                result = fbSrc[1] == blNo.ToString();
            }
            else
            {
                for (int i = 1; i < fbSrc.Length; i++)
                {
                    if (fbSrc[i] == blNo.ToString())
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Anhand von fbNo-Parameter wird überprüft, ob der FB-Block von der Anwendung benutzt wird.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="fbNo"></param>
        /// <returns></returns>
        [DtmFunction("FB-Block wird von der Anwendung benutzt?")]
        [UsedVariables("")]
        [UsedFunctions("IsOneChannelApplication")]
        public bool IsFbApplicationElement(DtmMethodArgument arg, int fbNo)
        {
            bool result = false;
            int actBlockNo = arg.BlockNo;

            // In a one-channel application an FB is part of it only when it is the FB being edited
            // and its number is 1 or 2. A two-channel application claims every FB, including FB 3.
            if (IsOneChannelApplication(arg))
            {
                if (((fbNo == 1) && (actBlockNo == 1))
                    || ((fbNo == 2) && (actBlockNo == 2)))
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Anhand von blNo-Parameter wird überprüft, ob der AB-Block von der Anwendung benutzt wird.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="abSrc"></param>
        /// <param name="blNo"></param>
        /// <returns></returns>
        [DtmFunction("AB-Block wird von der Anwendung benutzt?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsAbApplicationElement(DtmMethodArgument arg, string[] abSrc, int blNo)
        {
            bool result = false;
            int actBlockNo = arg.BlockNo;

            // abSrc is indexed directly by the AB block number, so it must be long enough to reach
            // blNo. A null entry means the AB belongs to no application.
            if (abSrc[blNo] != null)
            {

                // In one-channel mode the AB must be fed by the FB currently being edited, 1 or 2.
                // For example, arg.BlockNo 2 with abSrc[blNo] "2" gives true, and with "1" gives
                // false.
                if (IsOneChannelApplication(arg))
                {
                    if ((actBlockNo == 1) && (abSrc[blNo] == "1"))
                    { result = true; }
                    if ((actBlockNo == 2) && (abSrc[blNo] == "2"))
                    { result = true; }
                }
                else
                {
                    // In two-channel mode a source of FB 1, 2 or 3 counts. Any other source,
                    // including "0", does not.
                    if ((abSrc[blNo] == "1") || (abSrc[blNo] == "2") || (abSrc[blNo] == "3"))
                    { result = true; }
                }
            }
            return result;
        }

        /// <summary>
        /// Es wird überprüft, ob es einen Pageview für die ausgewählte Seiten gibt.
        /// </summary>
        /// <param name="pageName"></param>
        /// <returns></returns>
        [DtmFunction("Eine EB/AB-Seite im Assistenten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsBlockPageName(string pageName)
        {
            // Only these five relay page names are reported as block pages. All other names return
            // false.
            if ((pageName == "Mst_Outputs_Relay") || (pageName == "Outputs_Relay_Monitoring") || (pageName == "Outputs_Relay_SwitchingPoint") || (pageName == "Outputs_Relay_Pump") || (pageName == "Outputs_Relay_PumpWeatherPoint"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gibt die Bezeichnung für den ausgewählten AB-Block
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bezeichnung für den ausgewählten AB-Block")]
        [UsedVariables(Variables.EbType)]
        [UsedFunctions("FormattedVariableValue")]
        public string GetAbBlockName(DtmMethodArgument arg, string varId, int blNo)
        {
            // This does the same formatting as GetEbBlockName. Which block kind is shown depends
            // only on the varId the caller passes.
            return DocumentationUtil.FormattedVariableValue(varId, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(varId), arg.Dictionary, blNo);
        }

        /// <summary>
        /// Überprüfung ob Anwendungen zu der aktueller Konfiguration(DeviceType) kompatibel sind.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anwendungen auf Änderungen der Konfiguration checken (Eingänge/Ausgänge)")]
        [UsedVariables(Variables.FbSourceBlock + "," + Variables.FbApplicationType + "," + Variables.DeviceType + "," + Variables.AbSourceBlock)]
        [UsedFunctions("")]
        public bool CheckApplicationConfiguration(DtmMethodArgument arg)
        {

            int fb2Idx = 1;
            int fbNoMax = 1;
            int fbAppType = 1;
            bool chkFbSrc = true;
            bool chkAbSrc = true;
            bool chkAbMd = true;
            bool chkAbRel = true;

            // Only the first application is checked unless a second one is visible and not
            // deactivated, in which case FB 1 and 2 are both checked.
            if (IsApplication2Visible(arg))
            {
                if (IsApp2Deactivated(arg))
                {
                    fbNoMax = 1;
                }
                else
                {
                    fbNoMax = 2;
                }
            }
            else
            {
                fbNoMax = 1;
            }

            for (fb2Idx = 1; fb2Idx <= fbNoMax; fb2Idx++)
            {
                // An application type of 0 means no application is set for this FB, and the FB is
                // skipped without affecting the result.
                fbAppType = arg.Variables.GetVariable(Variables.FbApplicationType, Kz_Fb, fb2Idx).ValueInt;
                if (fbAppType != 0)
                {
                    MetV2Functions fl = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetV2Functions();
                    // dirArg carries the FB index as its block number, so the one-channel test is
                    // done for that application rather than for arg.BlockNo.
                    DtmMethodArgument dirArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fb2Idx);

                    string deviceTypeId = DocumentationUtil.FormattedVariableValue(Variables.DeviceType, arg);
                    MetApplications metApplications = fl.GetMetApplication(arg);
                    EbList ebList = metApplications.Items.GetItemByName(deviceTypeId).ApplicationList.GetItemByApp(fb2Idx, fbAppType).EbList;
                    FbList fbList = metApplications.Items.GetItemByName(deviceTypeId).ApplicationList.GetItemByApp(fb2Idx, fbAppType).FbList;
                    AbList abList = metApplications.Items.GetItemByName(deviceTypeId).ApplicationList.GetItemByApp(fb2Idx, fbAppType).AbList;

                    // Both arrays get one extra slot so that index 1 matches FB 1, which is the
                    // convention IsEbApplicationElement also uses.
                    string[] fbDel = new string[fbList.Count + 1];
                    string[] fbAct = new string[fbList.Count + 1];

                    if (fl.IsOneChannelApplication(dirArg))
                    {
                        fbDel[1] = fbList[0].Items.GetItemByName(Variables.FbSourceBlock).AppValue;
                        fbAct[1] = arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, fb2Idx).ValueStr;

                        // A difference in FB source fails the check only when both the default and
                        // the current value are above 15. For example, default "16" and current
                        // "17" fails, while default "16" and current "1" is tolerated. A
                        // non-numeric value makes int.Parse throw.
                        if ((fbDel[1] != fbAct[1]) && ((int.Parse(fbDel[1]) > 15) && (int.Parse(fbAct[1]) > 15)))
                        {
                            chkFbSrc = false;
                        }
                    }
                    else
                    {
                        fbDel[1] = fbList[0].Items.GetItemByName(Variables.FbSourceBlock).AppValue;
                        fbDel[2] = fbList[1].Items.GetItemByName(Variables.FbSourceBlock).AppValue;

                        fbAct[1] = arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, 1).ValueStr;
                        fbAct[2] = arg.Variables.GetVariable(Variables.FbSourceBlock, Kz_Fb, 2).ValueStr;

                        // A two-channel application compares FB 1 and FB 2 against the first two
                        // entries of the default FbList. The FbList must therefore hold at least
                        // two entries.
                        if ((fbDel[1] != fbAct[1]) || (fbDel[2] != fbAct[2]))
                        {
                            if ((fbDel[1] != fbAct[1]) && (int.Parse(fbDel[1]) > 15) && (int.Parse(fbAct[1]) > 15))
                            {
                                chkFbSrc = false;
                            }
                            if ((fbDel[2] != fbAct[2]) && (int.Parse(fbDel[2]) > 15) && (int.Parse(fbAct[2]) > 15))
                            {
                                chkFbSrc = false;
                            }
                        }
                    }
                    // Every AB number up to MaxAbCount is checked against the defaults of the
                    // current application index fb2Idx.
                    int abMax = arg.Variables.GetVariable(Variables.MaxAbCount).ValueInt;
                    string abDel = "";
                    string abAct = "";
                    for (int i = 1; i <= abMax; i++)
                    {
                        abDel = "";
                        abAct = "";
                        bool chkMode = true;

                        if (arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i) != null)
                        {
                            abAct = arg.Variables.GetVariable(Variables.AbSourceBlock, Kz_Ab, i).ValueStr;
                            // Only a source that points at this application's FB is kept. A source
                            // of "0" or one pointing at another FB is reduced to "", so it takes
                            // part in the comparison as "not assigned here".
                            if ((abAct == "0") || (abAct != fb2Idx.ToString()))
                            {
                                abAct = "";
                            }

                            // Relay ABs 8–13 that are assigned to this application must still
                            // offer their current mode. A missing AbRelaisModeSel on such a block
                            // throws here.
                            if ((abAct != "") && ((i >= 8) && (i <= 13)))
                            {
                                // prüfen ob die Betriebsart des Relaisausgangs noch verfügbar ist:
                                chkMode = false;
                                int relModeSel = arg.Variables.GetVariable(Variables.AbRelaisModeSel, Kz_Ab, i).ValueInt;

                                DtmMethodArgument abArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                                // The mode list is built in assistant mode for this AB, so the
                                // available modes depend on the application type of its source FB.
                                // An empty list marks the mode as unavailable.
                                abArg.AssistantMode = true;
                                SelectionList list = RelaisModeSelList(abArg);
                                for (int j = 0; j < list.Items.Count; j++)
                                {
                                    if (relModeSel == list.Items[j].NumValue)
                                    {
                                        chkMode = true;
                                    }
                                }
                            }
                        }

                        // Any single relay whose mode is no longer offered makes the whole check
                        // fail.
                        if (chkMode == false)
                        {
                            chkAbMd = false;
                        }


                        // The default AbSourceBlock for AB i is reduced to "" in the same way as
                        // the current value. If no default entry has block number i, abDel stays
                        // "".
                        for (int abIdx = 1; abIdx <= abList.Count; abIdx++)
                        {
                            if ((abList[abIdx - 1].Items.GetItemByName(Variables.AbSourceBlock) != null)
                                && (abList[abIdx - 1].BlockNo == i))
                            {
                                abDel = abList[abIdx - 1].Items.GetItemByName(Variables.AbSourceBlock).AppValue;
                                if ((abDel == "0") || (abDel != fb2Idx.ToString()))
                                {
                                    abDel = "";
                                }
                            }
                        }

                        // A mismatch on any AB fails the check. For example, when AB 9 defaults to
                        // source "1" but currently has "2", checking application 1 gives abDel "1"
                        // and abAct "".
                        if (abDel != abAct)
                        {
                            chkAbRel = false;
                        }
                    }
                }
            }

            // The result is true only if the FB source, AB assignment and relay mode checks all
            // passed. chkAbSrc is never changed in this method.
            if ((chkFbSrc) && (chkAbRel) && (chkAbSrc) && (chkAbMd))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Liste aller Betriebsarten für die Strom-Relais-Betriebsart, inkl. Einschränkung bei WHG-Ausgang
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Liste der Strom-Relais-Betriebsarten</returns>
        [DtmFunction("")]
        [UsedVariables("AbApprovalWhg,FirmwareVersion")]
        [UsedFunctions("IsWhgAB")]
        public override SelectionList AusgangsbetriebsartStrom(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // One device type id gets a fixed two-entry list. All others start with two entries
            // and add four more unless the AB is a WHG output according to IsWhgAB.
            if (arg.Context.DeviceTypeId == "160662")
            {
                list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
            }
            else
            {
                list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("MeierK_sId_180530_100523")));
                if (IsWhgAB(arg.BlockNo, arg.Variables) == false)
                {
                    list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                    list.Items.Add(new SelctionListItem("36", arg.Dictionary.Text("MeierK_sId_180530_100612")));
                    list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("6335")));
                    list.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("6339")));
                }
            }
            return list;
        }

        /// <summary>
        /// erzeugen und zurückliefern einer Liste der einstellbaren Betriebsarten für AB-Block-Nr
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Instanz von SelctionList</returns>
        [DtmFunction("")]
        [UsedVariables("ApprovalSil,AbApprovalWhg,FirmwareVersion")]
        [UsedFunctions("GetPossibleFaultRelaisAb")]
        public override SelectionList RelaisModeSelList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            InstanceVariable var;
            int actFwVersion;
            int actAbVersion;
            bool isFaultRelais = false;

            // These two variables are read when present, but the resulting values take no further
            // part in building the list.
            var = arg.Variables.GetVariable("AbApprovalWhg", "AB", arg.BlockNo);
            if (var != null)
            {
                actAbVersion = var.ValueInt;
            }
            var = arg.Variables.GetVariable("ApprovalSil");
            if (var != null)
            {
                actFwVersion = var.ValueInt;
            }
            ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);
            // Only the AB that GetPossibleFaultRelaisAb names for this device type can offer the
            // failure-signal mode, and only outside assistant mode.
            if (arg.BlockNo == GetPossibleFaultRelaisAb(arg))
            {
                isFaultRelais = true;
            }
            if (isFaultRelais && (!arg.AssistantMode))
            {
                list.Items.Add(new SelctionListItem((int)Relaismode.ExtFail, arg.Dictionary.Text("6076")));
            }

            if (arg.AssistantMode)
            {
                int ebBlock;
                int fbApplication;

                // In assistant mode the AB's source block is used as an FB number to find the
                // application type. That FB's FbApplicationType variable must exist, or the access
                // fails.
                ebBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                fbApplication = arg.Variables.GetVariable("FbApplicationType", "FB", ebBlock).ValueInt;

                // Application types 5 and 10 offer the four pump-monitoring modes, and the listed
                // types offer the four standard relay modes. Any other type gives an empty list,
                // which CheckApplicationConfiguration treats as an unavailable mode.
                switch (fbApplication)
                {
                    case 5:
                    case 10:
                        list.Items.Add(new SelctionListItem((int)Relaismode.ExtConW, arg.Dictionary.Text("hans_sId_510", "1")));
                        list.Items.Add(new SelctionListItem((int)Relaismode.ExtConP, arg.Dictionary.Text("hans_sId_510", "2")));
                        list.Items.Add(new SelctionListItem((int)Relaismode.ExtInduR, arg.Dictionary.Text("hans_sId_511", "3")));
                        list.Items.Add(new SelctionListItem((int)Relaismode.ExtInduH, arg.Dictionary.Text("hans_sId_511", "4")));
                        break;
                    case 2:
                    case 3:
                    case 8:
                    case 9:
                    case 129:
                    case 130:
                    case 131:
                    case 132:
                        list.Items.Add(new SelctionListItem((int)Relaismode.FixCurrSig, arg.Dictionary.Text("6077")));
                        list.Items.Add(new SelctionListItem((int)Relaismode.CurrADis, arg.Dictionary.Text("6078")));
                        list.Items.Add(new SelctionListItem((int)Relaismode.Hyst, arg.Dictionary.Text("6079")));
                        list.Items.Add(new SelctionListItem((int)Relaismode.WinWarn, arg.Dictionary.Text("6080")));
                        break;
                }
            }
            else
            {
                // Outside assistant mode the four standard modes and the four external-signal
                // modes are always offered.
                list.Items.Add(new SelctionListItem((int)Relaismode.FixCurrSig, arg.Dictionary.Text("6077")));
                list.Items.Add(new SelctionListItem((int)Relaismode.CurrADis, arg.Dictionary.Text("6078")));
                list.Items.Add(new SelctionListItem((int)Relaismode.Hyst, arg.Dictionary.Text("6079")));
                list.Items.Add(new SelctionListItem((int)Relaismode.WinWarn, arg.Dictionary.Text("6080")));

                list.Items.Add(new SelctionListItem((int)Relaismode.ExtCurr, arg.Dictionary.Text("6335")));
                list.Items.Add(new SelctionListItem((int)Relaismode.ExtVolt, arg.Dictionary.Text("6339")));
                list.Items.Add(new SelctionListItem((int)Relaismode.ExtCurrOne, arg.Dictionary.Text("6393")));
                list.Items.Add(new SelctionListItem((int)Relaismode.ExtCurrTwo, arg.Dictionary.Text("6392")));
                var = arg.Variables.GetVariable("MaxRelaisCount");
                int relaisOutputCount = var.ValueInt;
                // The last relay that may offer the pump-monitoring modes counts up from AB 8.
                // With MaxRelaisCount 4 this is 8+4-1 = 11, or 10 when the AB is currently a pump
                // AB.
                int lastRelaisIndex = 8 + relaisOutputCount - 1;
                var = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo);
                int actAbType = var.ValueInt;
                if (actAbType == (int)AbType.Pump)
                {
                    lastRelaisIndex--;
                }

                // On two-channel device types the limit is fixed at 11, replacing both the
                // count-based value and the pump decrement.
                if (IsTwoChannelType(arg))
                {
                    lastRelaisIndex = 11;
                }
                // For example, with a limit of 10, AB 10 gets the pump-monitoring modes and AB 11
                // does not.
                if (arg.BlockNo <= lastRelaisIndex)
                {
                    list.Items.Add(new SelctionListItem((int)Relaismode.ExtConW, arg.Dictionary.Text("hans_sId_510", "1")));
                    list.Items.Add(new SelctionListItem((int)Relaismode.ExtConP, arg.Dictionary.Text("hans_sId_510", "2")));
                    list.Items.Add(new SelctionListItem((int)Relaismode.ExtInduR, arg.Dictionary.Text("hans_sId_511", "3")));
                    list.Items.Add(new SelctionListItem((int)Relaismode.ExtInduH, arg.Dictionary.Text("hans_sId_511", "4")));
                }
            }

            return list;
        }

        /// <summary>
        /// Liefert die Blocknummer des AB, der als Störmelderelais möglich ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Blocknummer des AB</returns>
        public override int GetPossibleFaultRelaisAb(DtmMethodArgument arg)
        {

            // The fault relay AB is chosen by device type id. The first three ids give AB 3, the
            // next three depend on the parsed DeviceTypeNo, and every unlisted id also falls back
            // to AB 3.
            switch (arg.Context.DeviceTypeId)
            {
                case "162140":
                case "162340":
                case "162840":
                    return 3;
                case "162160":
                case "162360":
                case "162860":
                    // The id is parsed again so that its DeviceTypeNo part can be compared. A
                    // match with 162, 362 or 862 selects AB 6, and any other value selects AB 4.
                    ZalvarenSubDeviceId did = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                    if (
                        (did.DeviceTypeNo == "162") ||
                        (did.DeviceTypeNo == "362") ||
                        (did.DeviceTypeNo == "862")
                       )
                        return 6;
                    else
                        return 4;
            }
            return 3;
        }

        /// <summary>
        /// Überprüft, ob der Bluetooth Seite sichtbar sein soll.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ist im Gerät Bluetooth aktiviert?")]
        [UsedVariables(Variables.BleFinallyDisabled_Disabled)]
        [UsedFunctions("")]
        public bool BluetoothVisible(DtmMethodArgument arg)
        {
            // Only the value 0 shows the Bluetooth page. Every non-zero value hides it.
            if (arg.Variables.GetVariable(Variables.BleFinallyDisabled_Disabled).ValueInt == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gibt an ob das Gerät die Seriennummer als Ascii unterstützt
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool SerialnumberAsciiAvailable()
        {
            // This override reports support unconditionally for all devices handled by this class.
            return true;
        }
        
        /// <summary>
        /// Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ConnectionStateAvailable()
        {
            // As with the serial number, the answer is fixed and does not depend on any device
            // data.
            return true;
        }
    }
}

/*
 * Provides device-method callbacks for one family of device descriptions. These are factories for
 * CB, TB, PB and MB block definitions, localized text builders for MB blocks, and validation,
 * post-edit and post-read hooks for AB thresholds, relays, pump settings and the web server
 * password. Most methods take a DtmMethodArgument and read or write InstanceVariables addressed by
 * variable name, group ("PB", "FB", "MB", "AB") and block number. Written values are flagged with
 * SetOfflineChanged or an explicit status. The MB text builders combine settings of the MB block
 * with those of its source FB block and resolve strings by id through a TextProvider or the
 * argument's Dictionary. Threshold checking is centralized in abThresholdValidation, which the
 * edit-time validators and both post-edit hooks call, each time against the opposite threshold.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
#endregion
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Global
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Methodenklasse für MetScan und Pr Windows Dtms
    /// </summary>
    public partial class MetScanPrMethods : DtmMethodsBase
    {

        // Methoden für CB- und TB-Blöcke
        #region CB-TB

        public static object GetNewCbBlock(int cb)
        {
            // The block number is passed as its decimal string because BlockDefCB takes a string.
            return new BlockDefCB(cb.ToString());
        }

        public static object GetNewTbBlock(string trendMaxMemory)
        {
            // The trend memory setting is handed through unchanged as text.
            return new BlockDefTB(trendMaxMemory);
        }
        #endregion

        //PB Methoden

        public static object GetNewPbBlock(int pb)
        {
            // Same conversion as the CB factory: the PB number becomes its decimal string.
            return new BlockDefPB(pb.ToString());
        }

        /// <summary>
        /// Nachkommastellen werden automatisch auf die FB-Skalierungsformat gesetzt
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Bei Auswahl 'Skaliert' wird die Anzahl Nachkommastellen des FB verwendet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PbValueSelectionChanged(DtmMethodArgument arg)
        {
            // The whole handler does nothing for device type "160662"; for every other device it
            // may overwrite PbDecimalPointWord of the current PB block.
            if (arg.Context.DeviceTypeId != "160662")
            {
                // When the decimal point is not editable, the PB inherits the decimal count of its
                // source FB's scaling format, so the PB value is shown with the same precision as
                // the FB.
                if (PbDecimalPointEnabled(arg) == false)
                {
                    int fbNo = arg.Variables.GetVariable("PbSourceBlock", "PB", arg.BlockNo).ValueInt;
                    // Source block 0 means no FB is linked, so nothing is copied; a missing
                    // FbScalingFormat for that block number is skipped by the null check below.
                    if (fbNo != 0)
                    {
                        InstanceVariable vFbFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", fbNo);
                        if (vFbFormat != null)
                        {
                            arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).ValueInt = vFbFormat.ValueInt;
                            // The copied value is flagged as changed offline, as the other edit
                            // hooks here do after writing a value.
                            arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).SetOfflineChanged();
                        }
                    }
                }
                // This runs after the copy above, so for device types "160391" and "161391" the
                // selections 19 and 20 end up with zero decimals whatever the FB format was.
                if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                {
                    if (arg.Variables.GetVariable("PbValueSel", "PB", arg.BlockNo).ValueInt == 19 ||  //Versorgungsspannung
                        arg.Variables.GetVariable("PbValueSel", "PB", arg.BlockNo).ValueInt == 20)    //Kapazität
                    {
                        arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).ValueInt = 0;
                        arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).SetOfflineChanged();
                    }
                }

            }
        }

        #region AB-Parameter


        /// <summary>
        /// Extrapolates a two-point adjustment (physical minAbgl at minProzent %, maxAbgl at
        /// maxProzent %) to the physical values at 0 % and 100 %. Example: 4 at 20 % and 12 at 60 %
        /// gives slope 8/40 = 0.2 per %, minPhys = 4 - 0.2*20 = 0, maxPhys = 0 + 0.2*100 = 20.
        /// </summary>
        public void NormalizePhysAdjTo100Percent(double minAbgl, double maxAbgl, double minProzent, double maxProzent, ref double minPhys, ref double maxPhys)
        {
            // A percent span of 0.001 or less would divide by (almost) zero, so the adjustment
            // values are then returned unchanged as the 0 % and 100 % values.
            if (Math.Abs(maxProzent - minProzent) > 0.001)
            {
                double maxMinProzent = (maxAbgl - minAbgl) / (maxProzent - minProzent);
                minPhys = minAbgl - maxMinProzent * minProzent;
                maxPhys = minPhys + maxMinProzent * 100;
            }
            else
            {
                minPhys = minAbgl;
                maxPhys = maxAbgl;
            }

        }

        /// <summary>
        /// Picks the message text by MB type and mode; any type or mode combination not handled
        /// below returns an empty string. For type 1, modes 1 and 2 share text 6436.
        /// </summary>
        public virtual string GetMbBaText(int mbMode, int mbType, int mbNo, InstanceVariables variables, TextProvider texte, string subDevTypeId)
        {
            string result = "";
            if (mbType == 1)
            {
                if (mbMode == 1)
                {
                    result = texte.Text("6436");
                }
                if (mbMode == 2)
                {
                    result = texte.Text("6436");
                }
                if (mbMode == 0)
                {
                    result = texte.Text("6303");
                }

            }
            if (mbType == 2)
            {
                // The MB's source block number is turned into an FB item number only to test
                // whether it is above 3 on device type "160662".
                int fbBlockNr = variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt;
                int fbItemNr = ItemNoFromBlockNo(fbBlockNr, "FB", subDevTypeId);

                if (mbMode == 1)
                {
                    if (subDevTypeId == "160662" && fbItemNr > 3)
                    {
                        result = texte.Text("7334"); // HMF- Sensor #):
                    }
                    else
                    {
                        result = texte.Text("6305");    //E-Mail wenn Wert kleiner als #):

                    }
                }
                if (mbMode == 0)
                {
                    if (subDevTypeId == "160662" && fbItemNr > 3)
                    {
                        result = texte.Text("7335"); // HMF- Sensor #): kleiner Wert
                    }
                    else
                    {
                        result = texte.Text("6306"); //E-Mail wenn Wert größer als #):
                    }

                }
            }
            if (mbType == 3)
            {
                result = texte.Text("6264");    //E-Mail wenn Quellblock nicht korrekt

            }
            return result;
        }

        /// <summary>
        /// Builds the hysteresis line: text 6098, then MbHysteresis (a percent of the FB span)
        /// converted to physical units, formatted with the FB's format index and followed by its
        /// unit text.
        /// </summary>
        public virtual string GetMbHystBezug(int MbNo, InstanceVariables variables, TextProvider texte)
        {
            String nachricht = "";
            double physMin = 0;
            double physMax = 0;

            String nachrichtHyst = texte.Text("6098"); // E-Mail wenn Hysterese= +-
            String strUnit = "";
            int formatIndex;

            int fbBlockNr = variables.GetVariable("MbSourceBlock", "MB", MbNo).ValueInt;
            int mbItem = variables.GetVariable("MbValueSel", "MB", MbNo).ValueInt;
            // Only value selections 0 and 10 (FB adjustment variables) and 3 (FB scaling
            // variables) produce text; any other selection returns an empty string.
            switch (mbItem)
            {
                case (0):
                case (10):
                    // The span used for 0 and 10 is the adjustment extrapolated to 0..100 % by
                    // NormalizePhysAdjTo100Percent, so the hysteresis refers to the full measuring
                    // range.
                    formatIndex = variables.GetVariable("FbAdjustFormat", "FB", fbBlockNr).ValueInt;
                    strUnit = UnitString(variables.GetVariable("FbUnitSel", "FB", fbBlockNr).ValueInt, "VVO2");

                    // Anzeige von Grenzwerte als % von Messspanne
                    NormalizePhysAdjTo100Percent(variables.GetVariable("FbAdjustMinPhysical", "FB", fbBlockNr).ValueDbl,
                                               variables.GetVariable("FbAdjustMaxPhysical", "FB", fbBlockNr).ValueDbl,
                                               variables.GetVariable("FbAdjustMinPercent", "FB", fbBlockNr).ValueDbl,
                                               variables.GetVariable("FbAdjustMaxPercent", "FB", fbBlockNr).ValueDbl,
                                               ref physMin, ref physMax);
                    // Hysteresis = |physMax - physMin| / 100 * MbHysteresis. Example: span 0..20
                    // and hysteresis 5 give 1.0 in the FB's adjust format; Math.Abs keeps the
                    // amount positive when the adjustment falls.
                    nachricht = nachrichtHyst + "   " + DocumentationUtil.FormattedValue(Math.Abs(physMax - physMin) / 100 * variables.GetVariable("MbHysteresis", "MB", MbNo).ValueDbl, formatIndex) + " " + strUnit;
                    break;
                case (3):
                    formatIndex = variables.GetVariable("FbScalingFormat", "FB", fbBlockNr).ValueInt;
                    strUnit = UnitString(variables.GetVariable("FbScalingUnitSel", "FB", fbBlockNr).ValueInt, "VVO2");
                    // For scaled values the span is FbScalingMax - FbScalingMin taken directly.
                    // Example: scaling 0..200 with hysteresis 2 gives 4 in the scaling format and
                    // unit.
                    nachricht = nachrichtHyst + "   " + (DocumentationUtil.FormattedValue((variables.GetVariable("FbScalingMax", "FB", fbBlockNr).ValueDbl - variables.GetVariable("FbScalingMin", "FB", fbBlockNr).ValueDbl) / 100 * variables.GetVariable("MbHysteresis", "MB", MbNo).ValueDbl, formatIndex)) + " " + strUnit;
                    break;
                default:
                    break;
            }



            return nachricht;
        }

        /// <summary>
        /// Describes when the MB triggers, chosen by MbModeSel. Mode 1 is periodic every N hours,
        /// mode 2 is a weekday list plus time window and interval, and mode 0 is a weekday list
        /// plus one trigger time. Any other mode returns an empty string.
        /// </summary>
        public string GetMbZeitText(int MbNo, InstanceVariables variables, TextProvider texte, bool showDays)
        {
            String nachricht = "";
            int mbWeekday;
            int StartTimeHour, StartTimeMin;
            int StopTimeHour, StopTimeMin;
            double mbTriggerInterval;
            String strDays = "";
            String strStopTime;
            int mbModeSel = variables.GetVariable("MbModeSel", "MB", MbNo).ValueInt;
            switch (mbModeSel)
            {
                case 1:
                    // MbInterval is in seconds and is truncated to whole hours. Example: 7200
                    // gives "2" and 5400 gives "1".
                    mbTriggerInterval = variables.GetVariable("MbInterval", "MB", MbNo).ValueInt;
                    // Immer    Periodisch alle Stunden "
                    nachricht = texte.Text("6274", ((int)(mbTriggerInterval / 3600.0)).ToString());
                    break;
                case 2:
                    // Verwendete Tage in text ausgeben
                    mbWeekday = variables.GetVariable("MbWeekday", "MB", MbNo).ValueInt;
                    // MbWeekday is a bit mask with one bit per weekday from 1 to 64; 127 has all
                    // seven bits set and is printed as a single "all days" text.
                    if (mbWeekday == 127)
                        strDays = texte.Text("6445") + ",";//alle Tage
                    else
                    {
                        // t walks 1, 2, 4 … 64, and each set bit appends its short day name and a
                        // comma. Example: mask 5 gives the names for bits 1 and 4, so the list
                        // always ends with a comma.
                        int t = 1;
                        for (int i = 1; i <= 7; i++)
                        {
                            if ((mbWeekday & t) == t)
                                strDays += GetWeekdayText(t, true, texte) + ",";
                            t = (t << 1);
                        }
                    }
                    nachricht = strDays;
                    // An empty day list means no weekday is selected, and then the whole message
                    // stays empty.
                    if (strDays != "")
                    {
                        mbTriggerInterval = variables.GetVariable("MbInterval", "MB", MbNo).ValueDbl;
                        StartTimeHour = variables.GetVariable("MbStartTimeH", "MB", MbNo).ValueInt;
                        StartTimeMin = variables.GetVariable("MbStartTimeM", "MB", MbNo).ValueInt;
                        StopTimeHour = variables.GetVariable("MbStopTimeH", "MB", MbNo).ValueInt;
                        StopTimeMin = variables.GetVariable("MbStopTimeM", "MB", MbNo).ValueInt;

                        // A window from 00:00 to 23:59 counts as the whole day, so no time range
                        // is printed, only the interval.
                        if (StartTimeHour == 0 && StartTimeMin == 0 && StopTimeHour == 23 && StopTimeMin == 59)
                        {
                            // Intervals under one hour are shown in minutes (900 s gives "15").
                            // Exactly 86400 s is shown as "24" hours without the 6443 prefix, and
                            // other intervals as whole hours with the prefix.
                            if ((int)mbTriggerInterval < 3600)
                            {
                                nachricht += " " + texte.Text("6443") + " " + texte.Text("jordan_sId_607", ((int)(mbTriggerInterval / 60.0)).ToString());
                            }
                            else if ((int)mbTriggerInterval == 86400)
                            {
                                nachricht += " " + texte.Text("6274", ((int)(mbTriggerInterval / 3600.0)).ToString());
                            }
                            else
                            {
                                nachricht += " " + texte.Text("6443") + " " + texte.Text("6274", ((int)(mbTriggerInterval / 3600.0)).ToString());
                            }
                        }
                        else
                        {
                            // Any other window is printed through text 6446 as zero-padded HH:mm
                            // start and stop. Example: 7 and 5 give "07:05".
                            strStopTime = texte.Text("6446", StartTimeHour.ToString("00") + ":" + StartTimeMin.ToString("00"),
                                StopTimeHour.ToString("00") + ":" + StopTimeMin.ToString("00"));
                            nachricht = nachricht + " " + strStopTime + " ";
                            // Inside a limited window the interval uses the same minute and hour
                            // split, but without the 6443 prefix.
                            if ((int)mbTriggerInterval < 3600)
                            {
                                nachricht += " " + texte.Text("jordan_sId_607", ((int)(mbTriggerInterval / 60.0)).ToString());
                            }
                            else
                            {
                                nachricht += " " + texte.Text("6274", ((int)(mbTriggerInterval / 3600.0)).ToString());
                            }
                        }
                    }
                    else
                    {
                        nachricht = ""; // keine Tage ausgewählt
                    }
                    break;
                case 0:
                    // Verwendete Tage in text ausgeben
                    mbWeekday = variables.GetVariable("MbWeekday", "MB", MbNo).ValueInt;
                    // Hour, minute and second are read, but only hour and minute go into the
                    // printed time.
                    int triggerHour = variables.GetVariable("MbTriggerTimeH", "MB", MbNo).ValueInt;
                    int triggerMin = variables.GetVariable("MbTriggerTimeM", "MB", MbNo).ValueInt;
                    int triggerSec = variables.GetVariable("MbTriggerTimeS", "MB", MbNo).ValueInt;

                    // The day texts keep a "#" placeholder that is filled in with the time after
                    // the text is built. With showDays false, only the "at #" phrase is produced,
                    // without days.
                    if (showDays)
                    {
                        if (mbWeekday == 127)
                            strDays = texte.Text("6327", "#");//täglich um #":
                        else
                        {
                            int t = 1;
                            for (int i = 1; i <= 7; i++)
                            {
                                if ((mbWeekday & t) == t)
                                    strDays += GetWeekdayText(t, true, texte) + ",";
                                t = (t << 1);
                            }
                            strDays += " " + texte.Text("6275", "#"); // um 
                        }
                    }
                    else
                    {
                        strDays = " " + texte.Text("6275", "#"); // um                         
                    }

                    // The hour is not padded but the minute is. Example: 8 and 5 give "8:05".
                    string timeString = (triggerHour).ToString() + ":" + triggerMin.ToString("00");
                    // Replace fills every "#" in the assembled text with the time string.
                    nachricht = strDays.Replace("#", timeString);
                    break;
                default:
                    nachricht = "";
                    break;
            }

            return nachricht;
        }

        /// <summary>
        /// Maps one weekday bit (1, 2, 4 … 64) to its short name. A value that is not one of these
        /// single bits (for example 3), or shortName false, returns an empty string.
        /// </summary>
        public string GetWeekdayText(int mbWeekday, Boolean shortName, TextProvider texte)
        {
            if (shortName)
            {
                switch (mbWeekday)
                {
                    case (1):
                        return texte.Text("166");  //Montag
                    case (2):
                        return texte.Text("167");  //Dienstag
                    case (4):
                        return texte.Text("168");  //Mittwoch
                    case (8):
                        return texte.Text("169");  //Donnerstag
                    case (16):
                        return texte.Text("170");  //Freitag
                    case (32):
                        return texte.Text("171");  //Samstag
                    case (64):
                        return texte.Text("172");  //Sonntag
                    default:
                        return "";
                }
            }
            return "";
        }

        /// <summary>
        /// Gibt den Dateitypnamen für den Dateitypen zurück
        /// </summary>
        /// <param name="mbFileType"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public string GetMbFileTypeText(int mbFileType, DtmMethodArgument arg)
        {
            // Maps a file type code to its display name. Pairs such as 1/21 and 3/22 share a text,
            // and status variants 2, 4, 6 and 8 reuse the base text, so MbFileTypeHasStatusOption
            // is what tells them apart. Some codes return fixed literal names, and unknown codes
            // get text 6359.
            switch (mbFileType)
            {
                case (0):
                    return arg.Dictionary.Text("6308");//Text
                case (1):
                case (21):
                    return arg.Dictionary.Text("6265");//Excel-Tabelle
                case (2):
                    return arg.Dictionary.Text("6265");//Excel-Tabelle status
                case (3):
                case (22):
                    return arg.Dictionary.Text("6266");//Trendfile
                case (4):
                    return arg.Dictionary.Text("6266");//Trendfile status
                case (5):
                case (23):
                    return arg.Dictionary.Text("6267");//DIF-Format
                case (6):
                    return arg.Dictionary.Text("6267");//DIF-Format status
                case (7):
                case (24):
                    return arg.Dictionary.Text("6268");//SYLK-Format
                case (8):
                    return arg.Dictionary.Text("6268");//SYLK-Format status
                case (9):
                    return "Visual ZALVAREN";
                case (20):
                    return arg.Dictionary.Text("6411"); //CSV mit Dezimalpunkt
                case (40):
                    return arg.Dictionary.Text("Jordan_sId_170421_131539");
                case (41):
                    return arg.Dictionary.Text("casey_sId_51");
                case (30):
                    return arg.Dictionary.Text("jordan_sId_826"); //XML                
                case (60):
                    return arg.Dictionary.Text("Jordan_sId_160616_135816");
                case (61):
                    return arg.Dictionary.Text("Jordan_sId_150914_081239");
                case (100):
                    return arg.Dictionary.Text("6454");
                case (224):
                    return "Debug.log";
                case (225):
                    return "Modem.log";
                case (240):
                    return "WEB-VV.log";
                case (241):
                    return "SMTP.log";
                case (242):
                    return "POP.log";
                case (238):
                    return arg.Dictionary.Text("6461"); // NAMUR NE107
                default:
                    return arg.Dictionary.Text("6359");// Unbekannter Dateityp
            }
        }

        /// <summary>
        /// Gibt True falls der MbFileType es erlauben für den Status auszulösen
        /// </summary>
        /// <param name="mbFileType"></param>
        /// <returns></returns>
        public bool MbFileTypeHasStatusOption(int mbFileType)
        {
            // Returns true only for 2, 4, 6, 8 and 13; every other code, listed or not, returns
            // false.
            switch (mbFileType)
            {
                case (0):
                    return false;//Text
                case (1):
                    return false;//Excel-Tabelle
                case (2):
                    return true;//Excel-Tabelle status
                case (3):
                    return false;//Trendfile
                case (4):
                    return true;//Trendfile status
                case (5):
                    return false;//DIF-Format
                case (6):
                    return true;//DIF-Format status
                case (7):
                    return false;//SYLK-Format
                case (8):
                    return true;//SYLK-Format status
                case (9):
                    return false;//VISplus
                case (13):
                    return true;
                case (20):
                    return false;//CSV mit Dezimalpunkt
                case (21):
                    return false;//Excel-Tabelle
                case (22):
                    return false;//Trendfile
                case (23):
                    return false;//DIF-Format
                case (24):
                    return false;//SYLK-Format
                case (30):
                    return false;//XML
                case (40):
                    return false;
                case (41):
                    return false;
                case (60):
                    return false;
                case (61):
                    return false;
                case (224):
                    return false;
                case (225):
                    return false;
                case (240):
                    return false;
                case (241):
                    return false;
                case (242):
                    return false;
                case (238):
                    return false;// Namur 107




                default:
                    return false;
            }
        }


        /// <summary>
        /// Sets exactly one of the three flags to true and never clears any, so callers must start
        /// with all three false. Codes 11 and 13 are SMS; 30, 40, 41 and 60–62 are web; everything
        /// else, including unknown codes, is e-mail.
        /// </summary>
        public static void MailFileType(int ftype, ref bool isEmail, ref bool isSMS, ref bool isWebVV)
        {
            switch (ftype)
            {
                case (0):
                case (1):
                case (2):
                case (3):
                case (4):
                case (5):
                case (6):
                case (7):
                case (8):
                case (9):
                case (20):
                case (21):
                case (22):
                case (23):
                case (24):
                case (100):
                    isEmail = true;
                    break;

                case (11):
                case (13):
                    isSMS = true;
                    break;
                case (30):
                case (40):
                case (41):
                case (60):
                case (61):
                case (62):
                    isWebVV = true;
                    break;

                default:
                    isEmail = true;
                    break;
            }

        }
        public static bool MailFileTypeIsVIS(int ftype)
        {
            // Only codes 60 and 61 count; every other code returns false.
            if (ftype == 60 || ftype == 61) // VISplus Format              
                return true;
            return false;
        }


        /// <summary>
        /// Liefert einen neuen MB- Block vom passenden Typ
        /// </summary>
        /// <param name="MbType"></param>
        /// <param name="mbMode"></param>
        /// <returns></returns>
        public static BlockDefMB GetNewMbBlock(int MbType, int mbMode)
        {
            // Chooses the concrete MB definition from type and mode. Type 4 uses the time-time
            // variant for mode 0 and the interval variant for any other mode. Type 0 gets a plain
            // BlockDefMB(0, 0), and unknown types get a status block.
            switch (MbType)
            {
                case 1:
                    if (mbMode == 1) return new BlockDefMBTimeIntervallOldVersion();
                    if (mbMode == 0) return new BlockDefMBTimeTime();
                    if (mbMode == 2) return new BlockDefMBTimeIntervall();
                    break;
                case 3:
                    return new BlockDefMBStatus();
                case 2:
                    return new BlockDefMBValue(1);
                case 4:
                    if (mbMode == 0) return new BlockDefMBValueTimeTime();
                    else return new BlockDefMBValueTimeIntervall();
                case 0:
                    return new BlockDefMB(0, 0); //Alle Zustände deaktiv[0]
                default:
                    return new BlockDefMBStatus(); //Status
            }

            // Reached only for type 1 with a mode other than 0, 1 or 2, which falls back to a
            // status block.
            return new BlockDefMBStatus(); //Status
        }

        /// <summary>
        /// Gibt den Format Index zum ausgewählten Anzeige-Item des AB-Blockes zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public virtual int GetSelectedDisplayValueForMst(DtmMethodArgument arg)
        {
            // Value 1 is returned when no display block matches.
            int result = 1; //Messwert                     
            // arg.BlockNo is treated as an FB item number and mapped to its FB block number; the
            // result is used only in the non-"160662" branch.
            int fbNr = BlockNoFromItemNo(arg.BlockNo, "FB", "", arg.Context.DeviceTypeId);

            var deviceTypeId = arg.Context.DeviceTypeId;
            // On device type "160662" the display value follows from which FB block the display AB
            // block uses as its source.
            if (deviceTypeId != null && deviceTypeId == "160662")
            {
                int abBlockNoItemDisplay = BlockNoFromItemNo(arg.BlockNo, "AB", "dis", "160662");
                int fbSourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", abBlockNoItemDisplay).ValueInt;
                if (arg.BlockNo < 4)
                {
                    // Each item 1–3 owns four consecutive FB blocks, and subtracting (BlockNo - 1)
                    // * 4 gives the position 1..4. Example: BlockNo 2 with source 7 gives 7 - 4 =
                    // 3, so the result is 0. Positions outside 1..4 keep the default 1.
                    switch (fbSourceBlock - (arg.BlockNo - 1) * 4)
                    {
                        case (1):
                            result = 2;//Messwert in %
                            break;
                        case (2):
                            result = 1;//Messwert 
                            break;
                        case (3):
                            result = 0;//Messwert in phys. Einheiten
                            break;
                        case (4):
                            result = 3;//Primärwert                                    
                            break;
                    }
                }         // Impedanz hat nur falscher Quellblock    
                else
                {
                    // Items 4 and above return 1000, which lies outside the 0..3 codes chosen
                    // above.
                    result = 1000;
                }            
            }
            else
            {
                int i;
                // alle Anzeigewerte überprüfen                 
                for (i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
                {
                    int view = BlockNoFromItemNo(i, "AB", "dis", arg.Context.DeviceTypeId);
                    InstanceVariable v = arg.Variables.GetVariable("AbSourceBlock", "AB", view);
                    if (v != null && v.ValueInt == fbNr)
                    {
                        v = arg.Variables.GetVariable("AbValueSel", "AB", view);
                        result = v.ValueInt;
                        break;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Gibt den Fehlerrelaisnummer zur Erstinbetriebnahme
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public virtual int GetPossibleFaultRelaisAb(DtmMethodArgument arg)
        {
            // Device type "160391" gives relay 13 and "161391" gives relay 9; any other id,
            // including null, gives 1.
            var deviceTypeId = arg.Context.DeviceTypeId;
            if (deviceTypeId != null)
                switch (deviceTypeId)
                {
                    case "160391": // MIM Ein
                        return 13;
                    case "161391":// MIM Ein
                        return 9;
                }
            return 1;
        }

        /// <summary>
        /// Gibt den Fehlerrelaisnummer zum Zurücksetzen nach Fehler
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public int GetStandardFaultRelaisAb(DtmMethodArgument arg)
        {
            // Returns relay 1 for every device.
            return 1;
        }

        /// <summary>
        /// AB-Werte Validierungsmethode
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Validierungsergebnis; bei Fehler steht der Hinweistext im DtmMethodArgument.OutParameter</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool AbLowerThresholdValidation(DtmMethodArgument arg)
        {
            // The candidate in arg.ValueToCheck is checked against the upper threshold, so a lower
            // threshold equal to the upper one is rejected.
            return abThresholdValidation(arg, arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo));
        }
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool AbUpperThresholdValidation(DtmMethodArgument arg)
        {
            // Mirror of the lower check: the candidate upper value must differ from the current
            // lower threshold.
            return abThresholdValidation(arg, arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo));
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditScaling(DtmMethodArgument arg)
        {
            // alle AB-Blöcke mit phys. Grenzwerten überprüfen
            foreach (Block block in arg.Variables.Groups["AB"].Blocks)
            {
                // Only AB blocks that pass BlockArrayNodeFilter for the current block and context
                // are rechecked.
                if (BlockArrayNodeFilter(int.Parse(block.BlockNo), "AB", "", arg.Variables, arg.BlockNo, arg.Context))
                {
                    // Ist es ein Grenzwert?
                    InstanceVariable type = arg.Variables.GetVariable("AbType", "AB", int.Parse(block.BlockNo));
                    // Only threshold blocks (AbType 1) with value selection 3 are rechecked,
                    // because those are the only ones whose allowed range comes from FB scaling in
                    // abThresholdValidation.
                    if (type != null && type.ValueInt == 1)
                    {
                        // Anzeigewert: Messwert
                        if (arg.Variables.GetVariable("AbValueSel", "AB", int.Parse(block.BlockNo)).ValueInt == 3)
                        {
                            InstanceVariable upperThreshold = arg.Variables.GetVariable("AbUpperThreshold", "AB", int.Parse(block.BlockNo));
                            InstanceVariable lowerThreshold = arg.Variables.GetVariable("AbLowerThreshold", "AB", int.Parse(block.BlockNo));
                            // Grenzwerte entsprechend anpassen
                            DtmMethodArgument checkArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, int.Parse(block.BlockNo));
                            // A fresh argument per threshold carries this AB block's number and
                            // the candidate value, because abThresholdValidation reads BlockNo and
                            // ValueToCheck and writes OutParameter; the caller's argument stays
                            // untouched.
                            checkArg.ValueToCheck = lowerThreshold.ValueStr;
                            // The threshold ends up as either validModified or invalidModified, so
                            // it is marked as modified in both cases.
                            if (abThresholdValidation(checkArg, upperThreshold)) // Grenzwert ok?
                                lowerThreshold.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            else
                                lowerThreshold.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified; //ungültig machen

                            // A second fresh argument is created so that OutParameter from the
                            // lower-threshold check does not carry over to the upper-threshold
                            // check.
                            checkArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, int.Parse(block.BlockNo));
                            checkArg.ValueToCheck = upperThreshold.ValueStr;
                            if (abThresholdValidation(checkArg, lowerThreshold)) // Grenzwert ok?
                                upperThreshold.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            else
                                upperThreshold.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified; //ungültig machen
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks arg.ValueToCheck against an allowed range and against the other threshold var.
        /// The range defaults to -110..110 and, for selection 3, comes from the source FB's
        /// scaling. On failure OutParameter gets text casey_sId_31 with the widened range.
        /// </summary>
        private bool abThresholdValidation(DtmMethodArgument arg, InstanceVariable var)
        {
            double physMax = 110;
            double physMin = -110;
            int warnType = arg.Variables.GetVariable("AbValueSel", "AB", arg.BlockNo).ValueInt;
            // The candidate is parsed from its string form through the base class's DoubleParse.
            double value = DtmMethodsBase.DoubleParse(arg.ValueToCheck);

            if (warnType == 3)
            {
                int fbNr = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                InstanceVariable scalingMax = arg.Variables.GetVariable("FbScalingMax", "FB", fbNr);
                // A missing FbScalingMax or FbScalingMin leaves that end of the default range (110
                // or -110) in place.
                if (scalingMax != null)
                    physMax = scalingMax.ValueDbl;
                scalingMax = arg.Variables.GetVariable("FbScalingMin", "FB", fbNr);
                if (scalingMax != null)
                    physMin = scalingMax.ValueDbl;
            }

            // A reversed scaling (min above max) is swapped so the range test below works in both
            // directions.
            if (physMin > physMax)
            {
                double dswap = physMin;
                physMin = physMax;
                physMax = dswap;
            }
            // The range is widened by a tenth of its span on each side. Example: scaling 0..100
            // gives -10..110, and the default -110..110 gives -132..132.
            double dd = (physMax - physMin) / 10; //loader tolleranz
            physMax += dd;
            physMin -= dd;

            if (value > physMax)
            {
                arg.OutParameter = arg.Dictionary.Text("casey_sId_31", physMin.ToString() + "..." + physMax.ToString());
                return false;
            }
            if (value < physMin)
            {
                arg.OutParameter = arg.Dictionary.Text("casey_sId_31", physMin.ToString() + "..." + physMax.ToString());
                return false;
            }

            // Exact double equality with the other threshold is rejected; any difference, however
            // small, passes.
            if (value == var.ValueDbl)
            {
                arg.OutParameter = arg.Dictionary.Text("casey_sId_31", physMin.ToString() + "..." + physMax.ToString());
                return false; // grenzwerte dürfen nicht gleich sein
            }
            return true;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditThreshold(DtmMethodArgument arg, InstanceVariable var)
        {
            // var is the opposite threshold, passed in by the two wrappers below. If it was marked
            // invalid, it is rechecked against the threshold that was just edited and, when it now
            // passes, flagged as changed offline.
            if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified) // ungültig machen
            {
                // This overwrites ValueToCheck on the caller's argument with the opposite
                // threshold's value.
                arg.ValueToCheck = var.ValueStr;
                InstanceVariable upper = arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo);
                // Chooses whichever threshold is not var; any var other than the upper threshold
                // is compared against the upper one.
                InstanceVariable edited = var == upper ? arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo) : upper;
                // A threshold that still fails keeps its invalidModified status.
                if (abThresholdValidation(arg, edited)) // Grenzwert ok?
                    var.SetOfflineChanged();
            }
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditAbLowerThreshold(DtmMethodArgument arg)
        {
            // After the lower threshold is edited, the upper threshold is rechecked.
            PostEditThreshold(arg, arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo));
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditAbUpperThreshold(DtmMethodArgument arg)
        {
            // After the upper threshold is edited, the lower threshold is rechecked.
            PostEditThreshold(arg, arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo));
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int AbThresholdFormatInfo(DtmMethodArgument arg)
        {
            // Selection 3 takes the FB scaling format. AbUnitSel "39" is tested last, so it forces
            // format 1 even then.
            int format = 2; // 0.00
            if (arg.Variables.GetVariable("AbValueSel", "AB", arg.BlockNo).ValueInt == 3)
            {
                int fbNr = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                format = arg.Variables.GetVariable("FbScalingFormat", "FB", fbNr).ValueInt;
            }
            if (arg.Variables.GetVariable("AbUnitSel", "AB", arg.BlockNo).ValueStr == "39") //Unit mmHg                
                format = 1;
            return format;
        }

        #endregion

        #region S-Parameter   
        [DtmFunction("")]
        [UsedVariables("AbPumpSwitchingForceTime,AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public void PostReadAbPumpSwitchingForceTime(DtmMethodArgument arg)
        {
            // For "S"-compatible versions, the AbPumpSwitchingForce flag of each relay AB block is
            // derived from whether its time is nonzero (3600 gives 1, 0 gives 0). The flag is
            // marked allDataLoaded, not as an offline change.
            if (IsCompatibleVersion("S", arg.Variables))
            {
                for (int i = 1; i <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; i++)
                {
                    int abBlockNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                    InstanceVariable var = arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", abBlockNo);
                    // Relay blocks without AbPumpSwitchingForceTime are skipped; when the time
                    // exists, the flag variable is used without a null check.
                    if (var != null)
                    {
                        if (var.ValueDbl != 0)
                        {
                            arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", abBlockNo).ValueInt = 1;
                        }
                        else
                        {
                            arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", abBlockNo).ValueInt = 0;
                        }

                        arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", abBlockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                }
            }
        }

        [DtmFunction("")]
        [UsedVariables("AbRelaisModeLocalSel,AbRelaisOperationMode")]
        [UsedFunctions("")]
        public void PostReadAbRelaisOperationMode(DtmMethodArgument arg)
        {
            // For "V"-compatible versions, relays with local mode 14..17 whose operation mode
            // reads "0" get "255" instead, marked as loaded data.
            if (IsCompatibleVersion("V", arg.Variables))
            {
                for (int i = 1; i <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; i++)
                {
                    int abBlockNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                    int relaisModeLocal = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", abBlockNo).ValueInt;
                    if (relaisModeLocal >= 14 && relaisModeLocal <= 17 &&
                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", abBlockNo).ValueStr == "0")
                    {
                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", abBlockNo).ValueStr = "255";
                        arg.Variables.GetVariable("AbRelaisOperationMode", "AB", abBlockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }

                }
            }
        }

        /// <summary>
        /// Setzt beim Ein-/Ausschalten des Pumpen-Zwangsschaltens die Zeit auf 0 bzw. eine Stunde
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("AbPumpSwitchingForceTime,AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public virtual void PostEditAbPumpSwitchingForce(DtmMethodArgument arg)
        {
            // Reverse of PostReadAbPumpSwitchingForceTime: switching the flag off writes time 0,
            // and switching it on writes 3600 s. Both are flagged as changed offline.
            if (IsCompatibleVersion("S", arg.Variables))
            {
                // Only AB blocks 8 to 11 are handled; edits on other block numbers change nothing.
                if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
                {
                    InstanceVariable var = arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", arg.BlockNo);
                    if (var != null)
                    {
                        if (var.ValueInt == 0)
                        {
                            arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).ValueInt = 0;
                            arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).SetOfflineChanged();
                        }
                        else
                        {     // eine Stunde als Dummy-Eintrag
                            arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).ValueInt = 3600;
                            arg.Variables.GetVariable("AbPumpSwitchingForceTime", "AB", arg.BlockNo).SetOfflineChanged();
                        }
                    }
                }
            }
        }

        [DtmFunction("Das Webserver-Kennwort muss vor dem Download chiffriert werden")]
        [UsedVariables("WebServerPassword")]
        [UsedFunctions("")]
        public void PostEditWebserverPassword(DtmMethodArgument arg)
        {
            // The stored password is replaced by its bytewise XOR with a repeating 14-byte key.
            // Each call encodes whatever value is currently stored; an empty password leaves c at
            // length 0, so the value becomes an empty string.
            InstanceVariable pwd = arg.Variables.GetVariable("WebServerPassword");
            if (pwd != null)
            {
                string s = pwd.ValueStr;
                // c is sized from the string length and filled with one char per byte of the
                // converted array.
                char[] c = new char[s.Length];
                int count = 0;
                if (s != "")
                {
                    // placeholder key
                    byte[] cryptKey = new byte[14] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
                    byte[] s1 = ByteArray.AsciiToByteArray(s);
                    int index = 0;
                    while (s1.Length > count)
                    {
                        // index wraps back to 0 after 14 bytes, so the 15th byte uses the first
                        // key byte again.
                        byte b = (byte)(s1[count] ^ cryptKey[index]);
                        c[count] = (char)b;
                        count++; index++;
                        if (index == cryptKey.Length)
                            index = 0;
                    }
                }
                // Each char holds the XOR result as a code from 0 to 255.
                pwd.ValueStr = new string(c);
            }

        }
        #endregion


        //###
        //###
        //### Neue Methoden

        [DtmFunction("Text 'Stunden' als Unit anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string UnitHourString(DtmMethodArgument arg)
        {
            // Returns the hours unit text (id 6434) regardless of block.
            return arg.Dictionary.Text("6434");
        }


        [DtmFunction("Durchflusseinheit als Skalierungseinheit ausgewählt?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsScalingUnitFlow(DtmMethodArgument arg)
        {
            // Returns true when the FB's FbScalingUnitSel matches any code in the flow-unit list.
            // "O"-compatible versions use the longer list, and there is no early exit, but result
            // stays true after the first match.
            bool result = false;
            int[] flowUnints = new int[0];

            if (IsCompatibleVersion("O", arg.Variables)) //Ab Version O2.0 die neuen Durchflusseinheiten
                flowUnints = new int[] { 24, 17, 138, 25, 28, 131, 19, 29, 80, 81, 82, 83, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31, 70, 71, 72, 73, 74, 75, 76, 84, 85, 86, 87, 88, 77, 78, 79 };
            else
                flowUnints = new int[] { 24, 17, 138, 28, 131, 19, 80, 81, 82, 22, 16, 136, 26, 15, 130, 73, 74, 75 };
            
            for (int t = 0; t < flowUnints.Length; t++)
            {
                if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt == flowUnints[t])
                {
                    result = true;
                }
            }
            return result;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsAbPumpWeather(DtmMethodArgument arg)
        {
            // Only when PumpWeatherAllowed is true, relays 1–4 are scanned. The result is true if
            // a relay with pump mode 15 or 17 has the same AbRelaisModeSel as this block and
            // AbPumpWeatherActive 1. The match is by mode value, so any relay in the same pump
            // mode counts.
            if (PumpWeatherAllowed(arg))
            {

                int ownRelais = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                int relayCount = 4; // Relais 5-8 noch nicht ab hier
                // alle relais überprüfen            
                for (int i = 1; i <= relayCount; i++)
                {
                    int view = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                    if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", view).ValueInt == 15 ||     //Pumpensteuerung
                        arg.Variables.GetVariable("AbRelaisModeSel", "AB", view).ValueInt == 17)       //Pumpensteuerung rückwärts
                    {
                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", view).ValueInt == ownRelais)
                        {
                            if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", view).ValueInt == 1) //Wetterkompensation aktiv??
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// liefert das XML-Kommando für einen Reset-Block
        /// </summary>
        /// <param name="resetType"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string ResetInformationXml(string resetType, DtmContext context)
        {
            // int.Parse throws for a resetType that is not an integer.
            int resetId = int.Parse(resetType);

            // Fluß-Sensor (HMF)
            if (resetId > 10000) //10001
            {
                // Ids above 10000 reset block resetId - 10000 with blockSel 2, using reset id 18
                // on "160662" and 4 otherwise. Example: 10003 gives blockNr 3.
                if (context.DeviceTypeId == "160662")
                {
                    return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"2\"/>", 18, resetId - 10000);
                }
                else
                {
                    return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"2\"/>", 4, resetId - 10000);
                }
            }

            //Relais RFAs, RLAs
            if (resetId >= 2100)
            {
                // The tests run from the highest bound down because each uses >=. 2100 and up
                // becomes id 21 with offset blockNr, so 2105 gives 5.
                return string.Format("<reset id=\"21\" blockNr=\"{0}\" blockSel=\"3\"/>", resetId - 2100);
            }
            if (resetId >= 2003)
            {
                // Ids 2003..2099 become id 2003 with blockNr resetId - 2003. Example: 2010 gives
                // 7.
                return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2003, resetId - 2003);
            }
            if (resetId >= 2002)
            {
                // From here each bound matches a single value (2002, 2001, 2000), so blockNr is
                // always 0.
                return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2002, resetId - 2002);
            }
            if (resetId >= 2001)
            {
                return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2001, resetId - 2001);
            }
            if (resetId >= 2000)
            {
                return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 2000, resetId - 2000);
            }
            // alle ab 1500 sind vom Relais 

            if (resetId >= 1500)
            {
                // Ids 1500..1999 become id 1500 with blockNr resetId - 1500. Example: 1504 gives
                // 4.
                return string.Format("<reset id=\"{0}\" blockNr=\"{1}\" blockSel=\"3\"/>", 1500, resetId - 1500);
            }

            // Below 1500 the original resetType string is written verbatim as the id, with blockNr
            // 1 and blockSel 0.
            return string.Format("<reset id=\"{0}\" blockNr=\"1\" blockSel=\"0\"/>", resetType);
        }
        //###
        //###
        //### Neue Methoden ende


    }
}

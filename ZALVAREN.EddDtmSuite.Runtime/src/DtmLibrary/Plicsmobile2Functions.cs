/*
 * Handlers for the pages of a message wizard in a DTM, working on one message block chosen by
 * arg.BlockNo through variables in the "MB" group. Pre-page handlers copy block settings into
 * shared wizard variables such as MbStartTime or MbMeasuredMode. Post-page handlers check those
 * values, report failures as dictionary text in arg.OutParameter, and write results back with
 * SetOfflineValue. Branch handlers are called once per candidate page in arg.ValueToCheck and
 * return true for the page that follows. PostRead and PreWrite handlers convert block values when
 * they are loaded or stored. List block 16 holds the measured-value storage settings.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  // Funktion des DTMs MetScanPr V2.04.02 und Plicsmobile V2.04.02 mit gemeinsamer EDD
  public partial class Plicsmobile2Functions : MetScanPrMethods
  {
    /// <summary>
    /// Returns one of three id strings for the address page header, chosen only by the block's file
    /// type.
    /// </summary>
    [DtmFunction("Headerinfo für die Seite Adresse"),
      UsedVariables("MbFileType"), UsedFunctions("")]
    public string AddressSelectionHeaderInfoId(DtmMethodArgument arg)
    {
      // A null lookup means the block has no MbFileType, and "0" is returned without reaching the
      // switch.
      InstanceVariable mbFileType = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
      if (mbFileType == null)
        return "0"; // Fallback
      string ret = "0";

      // Only 11 and 13 give "6363", and only 30, 40, 41, 60 and 61 give "6430". Every other value
      // falls to "6283", whether it is listed or not (for example 9 or 110). For example, type 41
      // returns "6430".
      switch (mbFileType.ValueInt)
      {
        case 0: // Standort-Datei
        case 1: // Monitor-Datei
        case 2: // Monitor-Datei Compact
        case 3: // Monitor-Datei Min/Max
        case 4: // Monitor-Datei Min/Max Compact
        case 5: // Monitor-Datei Max
        case 6: // Monitor-Datei Max Compact
        case 7: // Monitor-Datei Max/Min
        case 8: // Monitor-Datei Max/Min Compact
        case 20: // TXT-Datei
        case 21: // TXT-Datei Min/Max
        case 22: // TXT-Datei Max
        case 23: // TXT-Datei Max/Min
        case 24: // TXT-Datei Single
        case 100: // mmc Messdaten-Datei
        case 224: // TXT-Datei Monitor für Dinkey Dacom
        case 225: // Monitor-DAT-Datei für Dinkey Dacom
        case 238: // TXT-Datei für lokales Ziel
        case 240: // NDB-Datei
        case 241: // NDP-Datei
        case 242: // NDJ-Datei
          ret = "6283";
          break;
        case 11: //Container-Datei (ZIP)
        case 13: //Container-Datei (TXT im ZIP)
          ret = "6363";
          break;
        case 30: //AutoDAT 200
        case 40: //Dinkey Delfin 25/SD
        case 41: //Dinkey Delfin 50/SD
        case 60: //Dinkey Delfin 50
        case 61: //Dinkey Delfin 25
          ret = "6430";
          break;
        case 9: //tmc Datei
          ret = "6283";
          break;
        default:
          ret = "6283";
          break;
      }
      return ret;
    }

    /// <summary>
    /// The wizard edits one shared MessageWizardAddress, which this copies into the block's own
    /// address variable.
    /// </summary>
    [DtmFunction("Kopiert Adresse in File-Parameter"),
      UsedVariables("MessageListMessageType"), UsedFunctions("")]
    public void PostEditMessageWizardAddress(DtmMethodArgument arg)
    {
      // Builds the per-block name, so BlockNo 3 targets "MailAddress3" and each block keeps its
      // own address.
      string varname = "MailAddress" + arg.BlockNo.ToString();
      InstanceVariable addr = arg.Variables.GetVariable(varname);
      InstanceVariable addi = arg.Variables.GetVariable("MessageWizardAddress");

      addr.SetOfflineValue(addi.ValueStr); // Addressuebernahme
    }

    [DtmFunction("Kopiert Betreff in File-Parameter"),
      UsedVariables("MessageListMessageType"), UsedFunctions("")]
    public void PostEditMessageWizardSubject(DtmMethodArgument arg)
    {
      // Same per-block naming as the address: BlockNo 2 writes to "MailSubject2".
      string varname = "MailSubject" + arg.BlockNo.ToString();
      InstanceVariable subj = arg.Variables.GetVariable(varname);
      InstanceVariable subi = arg.Variables.GetVariable("MessageWizardSubject");

      subj.SetOfflineValue(subi.ValueStr); // Betreffübernahme
    }

    [DtmFunction("Prüfungsfunktion für Adress-Seite"),
      UsedVariables("MessageListMessageType"), UsedFunctions("")]
    public bool PostPageMessageAssistantAddessSelection(DtmMethodArgument arg)
    {
      // The message type is read from the edited block; only type 0 requires a subject.
      InstanceVariable mbtype = arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo);

      // Prüfung auf Betreff bei Mail
      if (mbtype.ValueInt == 0 && arg.Variables.GetVariable("MessageWizardSubject").ValueStr == "")
      {
        // A missing subject and a missing address both report the same "sId_31" text, and false
        // marks the page check as failed.
        arg.OutParameter = arg.Dictionary.Text("sId_31");
        return false;
      }
      // Prüfung auf Adresse
      if (arg.Variables.GetVariable("MessageWizardAddress").ValueStr == "")
      {
        // Unlike the subject check, the address check applies to every message type.
        arg.OutParameter = arg.Dictionary.Text("sId_31");
        return false;
      }
      return true;
    }

    [DtmFunction("Vorbereitung der Assistentenseite Versandzeitpunkt"),
     UsedVariables("MessageListMessageType"), UsedFunctions("")]
    public bool PrePageMessageAssistantSendingTime(DtmMethodArgument arg)
    {
      // The same string is reused for start, stop and trigger times; each is written only when
      // both of its parts exist in the block.
      string time = "";

      // Versandzeitpunkt von/bis (bestimmt nur Beginn/Ende des Versandtages) vom DTM auf EDD-Syntax setzen
      if (arg.Variables.Exists("MbStartTimeH", "MB", arg.BlockNo) && arg.Variables.Exists("MbStartTimeM", "MB", arg.BlockNo))
      {
        // Joins two-digit hours and minutes, so H=7 and M=5 give "07:05". If either part is
        // missing, MbStartTime keeps its earlier string.
        time = arg.Variables.GetVariable("MbStartTimeH", "MB", arg.BlockNo).ValueInt.ToString("00") + ":" + arg.Variables.GetVariable("MbStartTimeM", "MB", arg.BlockNo).ValueInt.ToString("00");
        arg.Variables.GetVariable("MbStartTime").ValueStr = time; 
      }
      if (arg.Variables.Exists("MbStopTimeH", "MB", arg.BlockNo) && arg.Variables.Exists("MbStopTimeM", "MB", arg.BlockNo))
      {
        time = arg.Variables.GetVariable("MbStopTimeH", "MB", arg.BlockNo).ValueInt.ToString("00") + ":" + arg.Variables.GetVariable("MbStopTimeM", "MB", arg.BlockNo).ValueInt.ToString("00");
        arg.Variables.GetVariable("MbStopTime").ValueStr = time; 
      }
            
      // Mode 1 only for exactly "00:00" to "23:59". A window such as "00:00" to "22:00" gives 0,
      // and the check uses whatever strings the two steps above left.
      if (arg.Variables.GetVariable("MbStartTime").ValueStr == "00:00" && arg.Variables.GetVariable("MbStopTime").ValueStr == "23:59")
        arg.Variables.GetVariable("MbSendingTimeDay").ValueInt = 1; // getrennte Felder
      else
        arg.Variables.GetVariable("MbSendingTimeDay").ValueInt = 0; // Combo-Box
         
      //  - MbTriggerTime wird nur für trigger=event benötigt -  
      if (arg.Variables.Exists("MbTriggerTimeH", "MB", arg.BlockNo) && arg.Variables.Exists("MbTriggerTimeM", "MB", arg.BlockNo))
      {
        // Same "HH:MM" formatting for the trigger time.
        time = arg.Variables.GetVariable("MbTriggerTimeH", "MB", arg.BlockNo).ValueInt.ToString("00") + ":" + arg.Variables.GetVariable("MbTriggerTimeM", "MB", arg.BlockNo).ValueInt.ToString("00");
        arg.Variables.GetVariable("MbTriggerTime").ValueStr = time;
      }

      // The && order means MbModeSel is only read after Exists confirms it. Only the case
      // PmContinous 2 with MbModeSel 0 is changed to 2; other modes stay as they are.
      if (arg.Variables.GetVariable("PmContinous").ValueInt == 2 && arg.Variables.Exists("MbModeSel")
                                                                && arg.Variables.GetVariable("MbModeSel").ValueInt == 0)
      {  // Ab FW 2.9.0.0 im online/offline-Mode 2 = "wenn letzte Aktion vor dem Speichern im Alarm" for events.
        arg.Variables.GetVariable("MbModeSel").SetOfflineValue(2);  // "wenn letzte Aktion vor dem Speichern im Alarm"
      }

      // Preparation cannot fail; it always returns true.
      return true;
    }

    [DtmFunction("Prüfungs- und Übernahmefunktion für Seite Versandzeitpunkt"),
      UsedVariables(""), UsedFunctions("")]
    public bool PostPageMessageAssistantSendingTime(DtmMethodArgument arg)
    {
      // In the event branch, startSec ends up holding the stop time in seconds, and sendMin takes
      // the start minutes and then the stop minutes.
      int sendMin = -1, startSec = 0;

      // Versandzeitfenster bei Event mit Trigger Bedingung von bis
      if (arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == 1)   // trigger = event
      {
        // Only MbModeSel 1 is checked. Times become seconds since midnight: a start of 08:30 gives
        // 30600 and a stop of 07:00 gives 25200. Because start is greater than stop, the page
        // fails with text "21".
        int hour = arg.Variables.GetVariable("MbStartTimeH", "MB", arg.BlockNo).ValueInt;
        sendMin = arg.Variables.GetVariable("MbStartTimeM", "MB", arg.BlockNo).ValueInt;
        int startSec2 = hour * 3600 + sendMin * 60;
        int hour2 = arg.Variables.GetVariable("MbStopTimeH", "MB", arg.BlockNo).ValueInt;
        sendMin = arg.Variables.GetVariable("MbStopTimeM", "MB", arg.BlockNo).ValueInt;
        startSec = hour2 * 3600 + sendMin * 60;
        // A strict comparison, so equal start and stop times pass.
        if (startSec2 > startSec)
        {
          arg.OutParameter = arg.Dictionary.Text("21");
          return false;
        }
        return true;
      }
      // Any other trigger mode is accepted without checks.
      return true;
    }
    /// <summary>
    /// Parses "HH:MM" into hr and min, which are set to -1 first. "7:5" gives true with 7 and 5.
    /// "24:00" gives false with hr 24. "12" gives false with both at -1.
    /// </summary>
    bool CheckSendingTime(string tstr, ref int hr, ref int min)
    {
      bool ret = true;

      hr = -1;
      min = -1;
      string[] str = tstr.Split(':');
      if (str.Length == 2)
      {
        try
        {
          // If the hour parses but the minute throws, hr keeps its parsed value while min stays
          // -1.
          hr = int.Parse(str[0]);
          min = int.Parse(str[1]);
        }
        catch
        {
          ret = false;
        }
        // The range check also runs after a parse failure; the -1 left behind makes the result
        // false.
        if (hr < 0 || hr > 23 || min < 0 || min > 59)
        {
          ret = false;
        }
      }
      else
      {
        ret = false;
      }
      return ret;
    }

    [DtmFunction(""),
       UsedVariables("MbList,MbInterval"), UsedFunctions("GetMinIntervallTime")]
    public bool CheckStorageIntervallVisible(DtmMethodArgument arg)
    {
      // MbList is decoded into a ByteArray from its string, and bit 15 is the active flag of the
      // measured-value storage.
      ByteArray listFlags = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
      if (listFlags.GetBit(15) == true)
      {
        // The page counts as visible only when the minimum interval strictly exceeds the
        // configured one. For example, a minimum of 300 against 60.0 gives true, while 300 against
        // 300 gives false.
        int arraySize = GetMinIntervallTime(arg, arg.BlockNo);
        int maxDataCount = 16;
        // Reads the interval of list block 16, not of the edited block. Math.Round with 0 digits
        // rounds midpoints to even, so 2.5 gives 2.
        int intervalTime = (int)Math.Round(arg.Variables.GetVariable("MbInterval", "MB", maxDataCount).ValueDbl, 0);
        if (arraySize > intervalTime)
          return true;
      }

      return false;
    }

    // In der Uebersicht der Nachrichtenvorlage werden bei Froststallüberwachungsstationen
    // die VIS-Nachrichtenvorlage doppelt angezeigt
    [DtmFunction("Checken auf VIS-MB für Akkustatus. Wenn nicht benutzt, dann löschen"),
      UsedVariables("PmContinous,MaxMbCount,MbFileType,MbPowerScheme"), UsedFunctions("AccuStateVisAvailable,SetNewVisAccuMbBlock")]
    public void CheckForAccuStateMB(DtmMethodArgument arg)
    {
      int accustatemb = AccuStateVisAvailable(arg); // liefert früheste Funkzelle oder 0
      // Nothing happens when no cell is found (0) or when PmContinous is not 2.
      if (accustatemb != 0 && arg.Variables.GetVariable("PmContinous").ValueInt == 2)
      {
        // prüfen, ob schon vorhanden
        for (int blockn = 1; blockn <= arg.Variables.GetVariable("MaxMbCount").ValueInt; blockn++)
        {
          InstanceVariable type = arg.Variables.GetVariable("MbFileType", "MB", blockn);
          InstanceVariable powsch = arg.Variables.GetVariable("MbPowerScheme", "MB", blockn);
          // A block counts only if both variables exist, its power scheme is Vis and its file type
          // is 60 or 61. The first match returns, so no second block is created.
          if (type != null && powsch !=null && powsch.ValueInt == (int)PowerSchemePr.Vis)
          {
            if (type.ValueInt == 60 || type.ValueInt == 61) // Dinkey Delfin 50/25
            {
              return;
            }
          }
        }
        // Reached only when no block matched; the earliest cell found above is passed on.
        SetNewVisAccuMbBlock(arg, accustatemb, false);
      }
    }

    [DtmFunction("Vorbereitung der Assistentenseite Messwertspeicher"),
    UsedVariables("MbList,MbMeasuredMode"), UsedFunctions("")]
    public bool PrePageMessageAssistantMeasuredStorage(DtmMethodArgument arg)
    {
      // Bit 15 of MbList sets the wizard's storage mode: set gives 1, clear gives 0.
      ByteArray listFlags = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
      if (listFlags.GetBit(15) == true)
      {
        // Messwertspeicher ist aktiv
        arg.Variables.GetVariable("MbMeasuredMode").ValueInt = 1;
      }
      else
      {
        // Messwertspeicher ist nicht aktiv
        arg.Variables.GetVariable("MbMeasuredMode").ValueInt = 0;
      }
      // Copies block 16's interval into the wizard field, which the post-page handler checks and
      // writes back.
      arg.Variables.GetVariable("MbMeasuredInterval").ValueInt = arg.Variables.GetVariable("MbInterval", "MB", 16).ValueInt;
      return true;
    }

    [DtmFunction("Prüfungs- und Übernahmefunktion für Seite Messwertspeicher"),
      UsedVariables("MbList,MbMeasuredMode"), UsedFunctions("")]
    public Boolean PostPageMessageAssistantMeasuredStorage(DtmMethodArgument arg)
    {
      // Only the value 1 counts as active; any other mode clears bit 15.
      InstanceVariable measMode = arg.Variables.GetVariable("MbMeasuredMode");
      bool mode = false;
      if (measMode.ValueInt == 1)
      {
        mode = true;
      }
      //  - Aktivierung des Messwertspeicher wird in MbList Bit 15 gesetzt -
      ByteArray listFlags = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
      // Bit 15 is stored back into MbList before the interval check, so a failing check still
      // leaves the new bit in place.
      listFlags.SetBit(15, mode);
      arg.Variables.GetVariable("MbList").SetOfflineValue(listFlags.StringValue);

      if (mode == true)
      {
        // Messwertspeicher ist aktiv
        // - Die Blockadresse 1 des Messwertspeichers wird die Listenadresse 16 - 
        int measuredStorage = 16;
        // - prüft die Intervallzeit mit MbMinIntervallTime -
        if (GetMinIntervallTime(arg, arg.BlockNo) > arg.Variables.GetVariable("MbMeasuredInterval").ValueInt)
        {
          arg.OutParameter = arg.Dictionary.Text("Editor_sId_160803_084111");
          return false;
        }

        if (mode == true)
        {
          // - Übernahme der Voreinstellungen für Messwertspeicher
          arg.Variables.GetVariable("MbWeekday", "MB", measuredStorage).SetOfflineValue(arg.Variables.GetVariable("MbWeekday", "MB", arg.BlockNo).ValueInt);
          arg.Variables.GetVariable("MbPbAssignment", "MB", measuredStorage).SetOfflineValue(arg.Variables.GetVariable("MbPbAssignment", "MB", arg.BlockNo).ValueStr);
          arg.Variables.GetVariable("MbType", "MB", measuredStorage).SetOfflineValue("1");

          arg.Variables.GetVariable("MbModeSel", "MB", measuredStorage).SetOfflineValue("2"); // control (5 min)
          arg.Variables.GetVariable("MbFileType", "MB", measuredStorage).SetOfflineValue("110");  // Messwertlogger-Datei

          // The fixed 00:00 to 23:59 window matches the pair that
          // PrePageMessageAssistantSendingTime treats as a whole day.
          arg.Variables.GetVariable("MbStartTimeH", "MB", measuredStorage).SetOfflineValue("0");
          arg.Variables.GetVariable("MbStartTimeM", "MB", measuredStorage).SetOfflineValue("0");
          arg.Variables.GetVariable("MbStartTimeS", "MB", measuredStorage).SetOfflineValue("0");

          arg.Variables.GetVariable("MbStopTimeH", "MB", measuredStorage).SetOfflineValue("23");
          arg.Variables.GetVariable("MbStopTimeM", "MB", measuredStorage).SetOfflineValue("59");
          arg.Variables.GetVariable("MbStopTimeS", "MB", measuredStorage).SetOfflineValue("0");
          // The chosen interval goes to block 16, where the pre-page handler and
          // CheckStorageIntervallVisible read it again.
          arg.Variables.GetVariable("MbInterval", "MB", measuredStorage).SetOfflineValue(arg.Variables.GetVariable("MbMeasuredInterval").ValueInt);
        }
      }
      // When storage is inactive, only the cleared bit in MbList changes, and block 16's settings
      // are left as they were.
      return true;
    }

    [DtmFunction("Float-Wert MbIntervall für Liste in Integer wandeln"),
      UsedVariables(""), UsedFunctions("")]
    public bool PostReadMbIntervall(DtmMethodArgument arg)
    {
      // Replaces the integer value with the rounded double; 59.6 becomes 60, and midpoints round
      // to even.
      arg.Variables.GetVariable("MbInterval", "MB", arg.BlockNo).ValueInt =
        (int)Math.Round(arg.Variables.GetVariable("MbInterval", "MB", arg.BlockNo).ValueDbl, 0);
      return true;
    }

    [DtmFunction("Vorbereitung der Assistentenseite Formatierung"),
    UsedVariables("MbFormatType,MbFileType"), UsedFunctions("")]
    public bool PrePageMessageAssistantFormatSelection(DtmMethodArgument arg)
    {
      // The string copy is overwritten below by the integer mapping, which is what the page ends
      // with.
      arg.Variables.GetVariable("MbFormatType").ValueStr = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueStr;
      int mbFormatType = 0;

      // Each compact file type maps to the same format as its plain pair. Any file type not
      // listed, such as 60 or Restart, leaves mbFormatType at 0.
      switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
      {
        case (int)eMbFiletype.Standard:
          mbFormatType = (int)eMbFormattype.Standard;
          break;
        case (int)eMbFiletype.Monitor:
        case (int)eMbFiletype.MonitorCompact:
          mbFormatType = (int)eMbFormattype.Monitor;
          break;
        case (int)eMbFiletype.MonitorMinMax:
        case (int)eMbFiletype.MonitorMinMaxCompact:
          mbFormatType = (int)eMbFormattype.MonitorMinMax;
          break;
        case (int)eMbFiletype.MonitorMax:
        case (int)eMbFiletype.MonitorMaxCompact:
          mbFormatType = (int)eMbFormattype.MonitorMax;
          break;
        case (int)eMbFiletype.MonitorMaxMin:
        case (int)eMbFiletype.MonitorMaxMinCompact:
          mbFormatType = (int)eMbFormattype.MonitorMaxMin;
          break;
      }
      //WarnMail dInkey-Kanäle können von der Liste FormatType nicht bedient werden.
      //das hat das Format Monitor-DAT-Datei als Default!
      arg.Variables.GetVariable("MbFormatType").ValueInt = mbFormatType;

      return true;
    }

    [DtmFunction("Prüfungs- und Übernahmefunktion für Seite Formatierung"),
      UsedVariables(""), UsedFunctions("")]
    public bool PostPageMessageAssistantFormatSelection(DtmMethodArgument arg)
    {
      // Accepts every state of the format page.
      return true;
    }

    [DtmFunction("Geladener Wert \t in TAB umwandeln"),
      UsedVariables("MbSeparatorField"), UsedFunctions("")]
    public bool PostReadMbSeparatorField(DtmMethodArgument arg)
    {
      // Both a tab and a single space are shown as "TAB" after loading.
      if (arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr == "\t" ||
        arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr == " ")  // ValueMap entspr. " ". 
      {
        arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr = "TAB";
      }
      return true;
    }

    [DtmFunction("TAB in \t umwandeln"),
      UsedVariables("MbSeparatorField"), UsedFunctions("")]
    public string PreWriteMbSeparatorField(DtmMethodArgument arg)
    {
      // Only "TAB" is turned back into a tab, so a loaded space is written back as a tab. Any
      // other text is written unchanged.
      if (arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr == "TAB")
      {
        return "\t"; // obsolet war "Tab"
      }
      else
      {
        return arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr;
      }
    }

    [DtmFunction("Verzweigung nach Start-Seite im Ereignis-Assistent"),
     UsedVariables(""), UsedFunctions("")]
    public bool BranchActionMessageAssistantTypeSelection(DtmMethodArgument arg)
    {
      bool ret = false;

      bool isrestfile = false;
      // A missing MbFileType counts as not a restart block.
      InstanceVariable var = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
      if (var != null)
        isrestfile = var.ValueInt == (int)eMbFiletype.Restart;

      // A restart block leads only to the sending time page; any other block leads to every
      // candidate except that page.
      switch (arg.ValueToCheck)
      {
        case "MessageAssistantSendingTime":
          ret = isrestfile;
          break;
        default:
          ret = !isrestfile;
          break;
      }

      return ret;
    }
    [DtmFunction("Verzweigung nach Adress-Seite im Ereignis-Assistent"),
       UsedVariables(""), UsedFunctions("")]
    public bool BranchActionMessageAssistantAddressSelection(DtmMethodArgument arg)
    {
      bool ret = false;
      bool isCSVFile = false, isTXTFile = false, isDSMFile = false;

      // MailFileType sets the three flags from the block's file type, and the branches below test
      // them.
      MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref isCSVFile, ref isTXTFile, ref isDSMFile);

      int mbtype = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;

      // The variable name is spelled "MessagetListContentType" here and must match exactly for the
      // lookup.
      int messagelistcontenttype = arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).ValueInt;

      switch (arg.ValueToCheck)
      {
        case "MessageAssistantFbSelection":
          // The station selection follows for any CSV file, for TXT files that are cyclic, or
          // weekly or plain events with ContentView, and for cyclic DSM files.
          if (isCSVFile || (isTXTFile && mbtype == (int)Alarmtable.Cycle)
            || (isTXTFile && mbtype == (int)Alarmtable.EventWeekly && messagelistcontenttype == (int)MessageListContentType.ContentView)
            || (isTXTFile && mbtype == (int)Alarmtable.Event && messagelistcontenttype == (int)MessageListContentType.ContentView)
            || (isDSMFile && mbtype == (int)Alarmtable.Cycle))
          {
            ret = true;
          }
          break;
        case "MessageAssistantMeasuredTrigger":
          // Measured-trigger follows only for TXT event blocks that list values.
          if (isTXTFile && mbtype == (int)Alarmtable.Event && messagelistcontenttype == (int)MessageListContentType.Values)
          {
            ret = true;
          }
          break;
        case "MessageAssistantMeasuredTriggerVis":
          // The VIS trigger page follows only for DSM blocks of type Vis.
          if (isDSMFile && mbtype == (int)Alarmtable.Vis)
          {
            ret = true;
          }
          break;
        case "SummaryAssist":
          // A weekly TXT event that lists values goes straight to the summary. Candidates not
          // listed in the switch return false.
          if (isTXTFile && mbtype == (int)Alarmtable.EventWeekly && messagelistcontenttype == (int)MessageListContentType.Values)
          {
            ret = true;
          }
          break;
      }

      return ret;
    }

    [DtmFunction("Verzweigung nach Messstellenauswahl-Seite im Ereignis-Assistent"),
      UsedVariables(""), UsedFunctions("")]
    public bool BranchActionMessageAssistantFbSelection(DtmMethodArgument arg)
    {
      bool ret = false;
      bool isCSVFile = false, isTXTFile = false, isDSMFile = false;

      MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref isCSVFile, ref isTXTFile, ref isDSMFile);

      int mbtype = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;

      int messagelistcontenttype = arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).ValueInt;


      switch (arg.ValueToCheck)
      {
        case "MessageAssistantSendingTime":
          // The tests are ordered by priority. Cyclic CSV or TXT blocks go to timing first. A DSM
          // block with accu VIS goes to the accu page at 494 instead, and any other DSM block goes
          // to timing.
          if ((isCSVFile && mbtype == (int)Alarmtable.Cycle) || (isTXTFile && mbtype == (int)Alarmtable.Cycle))
          {
            ret = true;
          }
          else if (isDSMFile && AccuStateVis(arg) && (AccuStateVisPossible(arg) != 0 || AccuStateVisAvailable(arg) != 0))
            ret = false;
          else if (isDSMFile)
            ret = true;
          break;
        case "MessageAssistantFormatSelection":
          // Format selection follows only for weekly event blocks of CSV or TXT files.
          if ((isCSVFile && mbtype == (int)Alarmtable.EventWeekly) || (isTXTFile && mbtype == (int)Alarmtable.EventWeekly))
          {
            ret = true;
          }
          break;
        case "MessageAssistantMeasuredTriggerAccuVis":
          if (isDSMFile && AccuStateVis(arg) && (AccuStateVisPossible(arg) != 0 || AccuStateVisAvailable(arg) != 0))
          {
            ret = true;
          }
          break;
        case "MessageAssistantMeasuredTrigger":
          // Any file type with MbType Event may lead to measured-trigger.
          if (mbtype == (int)Alarmtable.Event)
          {
            ret = true;
          }
          break;
        case "SummaryAssist":
          if (isTXTFile && mbtype == (int)Alarmtable.EventWeekly && messagelistcontenttype == (int)MessageListContentType.ContentView)
          {
            ret = true;
          }
          break;
      }

      return ret;
    }

    [DtmFunction("Verzweigung nach Messwertüberwachung-Seite im Ereignis-Assistent"),
      UsedVariables(""), UsedFunctions("")]
    public bool BranchActionMessageAssistantMeasuredTrigger(DtmMethodArgument arg)
    {
      bool ret = false;
      bool isCSVFile = false, isTXTFile = false, isDSMFile = false;

      MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref isCSVFile, ref isTXTFile, ref isDSMFile);

      // CSV files continue to format selection and TXT files to the summary. Other file types
      // return false for every candidate.
      if (isCSVFile == true)
      {
        ret = arg.ValueToCheck == "MessageAssistantFormatSelection";
      }
      else if (isTXTFile == true)
      {
        ret = arg.ValueToCheck == "SummaryAssist";
      }

      return ret;
    }
    [DtmFunction("Verzweigung nach Messwertüberwachung-Seite für VIS im Ereignis-Assistent"),
      UsedVariables(""), UsedFunctions("BatteryAvailable,AccuStateVisPossible,AccuStateVisAvailable")]
    public bool BranchActionMessageAssistantMeasuredTriggerVis(DtmMethodArgument arg)
    {
      bool ret = false;

      // AkkuTyp pruefen
      if (BatteryAvailable(arg) == true)
      {
        // With a battery, either a possible or an available accu VIS cell leads to the accu page.
        // Without one, or with neither, the next page is the sending time page.
        if (AccuStateVisPossible(arg) != 0 || AccuStateVisAvailable(arg) != 0)
        {
          ret = arg.ValueToCheck == "MessageAssistantMeasuredTriggerAccuVis";
        }
        else
        {
          ret = arg.ValueToCheck == "MessageAssistantSendingTime";
        }
      }
      else
      {
        ret = arg.ValueToCheck == "MessageAssistantSendingTime";
      }

      return ret;
    }

    [DtmFunction("Verzweigung nach Zeiteinstellung-Seite im Ereignis-Assistent"),
      UsedVariables(""), UsedFunctions("")]
    public bool BranchActionMessageAssistantSendingTime(DtmMethodArgument arg)
    {
      // Tested first, so a restart block skips every later lookup and goes straight to the
      // summary.
      if (IsRestartFileType(arg))
      {
        return arg.ValueToCheck == "SummaryAssist"; // bei Restart direkt zur Uebersicht
      }

      bool isCSVFile = false, isTXTFile = false, isDSMFile = false;
      MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref isCSVFile, ref isTXTFile, ref isDSMFile);
      // DSM blocks and file types outside IsContentView end at the summary. The exception is a DSM
      // block with MbModeSel Event and MbType Cycle, which goes to measured storage. TXT
      // content-view blocks also reach the summary, and the rest reach format selection.
      if (isDSMFile == true || IsContentView(arg) == false)
      {
        if (isDSMFile == true && arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == (int)TriggerMode.Event
                              && arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == (int)Alarmtable.Cycle)
        {
          return arg.ValueToCheck == "MessageAssistantMeasuredStorage"; // Ab V2.2.0 bei Ereignis-Trigger Messwertspeicher einsetzbar
        }
        return arg.ValueToCheck == "SummaryAssist";
      }
      else if (isTXTFile == true)
      {
        return arg.ValueToCheck == "SummaryAssist";
      }

      return arg.ValueToCheck == "MessageAssistantFormatSelection";
    }

    /************************************************************************************************************/
    /* Zusatzfunktionen                                                                                         */
    /************************************************************************************************************/
    /// <summary>
    /// Prüft, ob beim DTM aktuell auf einem Restart-Block agiert wird.
    /// </summary>
    /// <param name="arg">DTM-Methodenargumente</param>
    public static bool IsRestartFileType(DtmMethodArgument arg)
    {
      // Static so it works without an instance; a missing variable gives false.
      InstanceVariable var = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
      if (var != null && var.ValueInt == (int)eMbFiletype.Restart)
      {
        return true;
      }
      return false;
    }
    bool IsContentView(DtmMethodArgument arg)
    {
      bool ret = false;
      // Only the listed file types give true. For example, 100 or 240 gives false, which sends a
      // block to the summary in BranchActionMessageAssistantSendingTime.
      int filetype = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt;

      switch (filetype)
      {
        case (int)eMbFiletype.Standard:
        case (int)eMbFiletype.Monitor:
        case (int)eMbFiletype.MonitorCompact:
        case (int)eMbFiletype.MonitorMinMax:
        case (int)eMbFiletype.MonitorMinMaxCompact:
        case (int)eMbFiletype.MonitorMax:
        case (int)eMbFiletype.MonitorMaxCompact:
        case (int)eMbFiletype.MonitorMaxMin:
        case (int)eMbFiletype.MonitorMaxMinCompact:
        case 9: // tmc Datei
        case 11: // Container-Datei (ZIP)
        case 13: // Container-Datei (TXT im ZIP)
        case 20: // TXT-Datei
        case 21: // TXT-Datei Min/Max
        case 22: // TXT-Datei Max
        case 23: // TXT-Datei Max/Min
        case 24: // TXT-Datei Single
        case 30: // AutoDAT 200
        case 40: // Dinkey Delfin 25/SD
        case 41: // Dinkey Delfin 50/SD
        case 60: // Dinkey Delfin 50
        case 61: // Dinkey Delfin 25
          ret = true;
          break;
      }

      return ret;
    }
  }
}

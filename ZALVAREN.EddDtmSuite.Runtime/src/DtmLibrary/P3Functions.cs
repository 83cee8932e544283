using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Collections.Generic;
using System.Resources;

#if Android
using Resources = ZALVAREN.BlazorToolkit.Locale.TextDictionary;
#endif

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Functions for P3DTM
    /// </summary>
    public partial class P3Functions:DtmMethodsBase
    {
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendTriggeredValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStartTriggerValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopTriggerValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStartTriggerCondition()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopTriggerCondition()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopMemoryFull()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopTrigger()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendTriggerUnit()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordedValues()
        {
            return null;
        }


        [DtmFunction("Parametername für Max. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMaxPhysicalValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Min. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMinPhysicalValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Max. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMaxPercentValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Min. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMinPercentValue()
        {
            return null;
        }

        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeCounter()
        {
            return "";
        }

        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeYear()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeMonth()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeDay()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeHour()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeMinute()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeSecond()
        {
            return null;
        }

        [DtmFunction("Parametername für Firmwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameFirmwareVersionAscii()
        {
            return null;
        }

        [DtmFunction("Parametername für Hardwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameHwVersionAscii()
        {
            return null;
        }

        [DtmFunction("Parametername für Parameterreset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameResetType()
        {
            return null;
        }

        [DtmFunction("Parametername für die Seriennummer der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameAddElectronicsSerialNo()
        {
            return null;
        }

        [DtmFunction("Parametername für die Elektronikvariante der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameAddElectronicsVariant()
        {
            return null;
        }

        [DtmFunction("Parametername für die Elektronikvariante-Index der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameAddElectronicsVariantIndex()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1StRev()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB2StRev()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB3StRev()
        {
            return null;
        }

        [DtmFunction("Parametername für Channel Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1ChannelData()
        {
            return null;
        }

        [DtmFunction("Parametername für PV Scale (min.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1PVscaleLoScale()
        {
            return null;
        }

        [DtmFunction("Parametername für PV Scale (max.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1PVScaleHiScale()
        {
            return null;
        }

        [DtmFunction("Parametername für Lin. Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1LinType()
        {
            return null;
        }

        [DtmFunction("Parametername für Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameLinPercent(ZalvarenSubDeviceId id)
        {
            return "LinPercent";
        }
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual VerifyTexte GetSilText(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string ParamModifStorageStatus()
        {
            return null;
        }

        [DtmFunction("gibt an welche Linearisierungskurve editiert werden kann")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool EditLintabVisible(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetTrendRecordedValuesNames(int selection, bool linebreaks, DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Zuordnung der VVO3 Parameterversion zur Firmwareversion")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int GetVvo3ParameterVersion(int firmwareVersion, String subDeviceTypeId, int silDevice, DeviceRevisionInfos DevRevInfo)
        {
            int vvo3Version = 1; // 1..? Bisher gibt es nur Version 1
            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(subDeviceTypeId);

            if (DevRevInfo != null)
            {
                DeviceRevisionCollection listToUse = null;
                switch (subId.BusType)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:

                        if (silDevice == 1)
                        {
                            listToUse = DevRevInfo.HartSilDeviceRevisions;
                        }
                        else
                        {
                            listToUse = DevRevInfo.HartDeviceRevisions;
                        }
                        break;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        listToUse = DevRevInfo.PaDeviceRevisions;
                        break;
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        listToUse = DevRevInfo.FfDeviceRevisions;
                        break;
                    case ZalvarenSubDeviceId.BusTypes.modbus:
                        listToUse = DevRevInfo.ModbusDeviceRevisions;
                        break;
                    case ZalvarenSubDeviceId.BusTypes.sdi:
                        listToUse = DevRevInfo.SDIDeviceRevisions;
                        break;
                }

                if (listToUse != null)
                {
                    vvo3Version = listToUse.GetVvoRevisionByFirmwareVersion(firmwareVersion);
                }
            }

            return vvo3Version;
        }

        [DtmFunction("Prüft ob das Gerät den VVO3 Parameter #5 unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public virtual bool HartDeviceStateVvo3ParameterSupported(DtmMethodArgument arg)
        {
            return IsHart(arg);
        }

        [DtmFunction("Anwendung Trennschichtmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsInterfaceApp(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("Anwendung nicht Trennschichtmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsNotInterfaceApp(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("Aufruf aus der Schnellinbetriebnahme")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsAssistantMode(DtmMethodArgument arg)
        {
            return (arg.AssistantMode);
        }

        [DtmFunction("Aufruf nicht aus der Schnellinbetriebnahme")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsNotAssistantMode(DtmMethodArgument arg)
        {
            return (!arg.AssistantMode);
        }

        // Liste der Messwerte
        //=====================================
        [DtmFunction("Messwertstatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EnumMeasuredValuesStatus(DtmMethodArgument arg)
        {
            SelectionList liste = new SelectionList();
            liste.BitEnum = true;

            liste.Items.Add(new SelctionListItem("1", GetMvalStatusText(arg, "1")));
            liste.Items.Add(new SelctionListItem("2", GetMvalStatusText(arg, "2")));
            liste.Items.Add(new SelctionListItem("4", GetMvalStatusText(arg, "4")));
            liste.Items.Add(new SelctionListItem("8", GetMvalStatusText(arg, "8")));
            liste.Items.Add(new SelctionListItem("16", GetMvalStatusText(arg, "16")));
            liste.Items.Add(new SelctionListItem("32", GetMvalStatusText(arg, "32")));
            liste.Items.Add(new SelctionListItem("64", GetMvalStatusText(arg, "64")));
            return liste;

        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool SetScalingUnitGroupSel_Level(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool SetScalingUnitGroupSel_Interface(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("simulierbare werte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendSampleTimeList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendSampleTimeListForEchoStorage(DtmMethodArgument arg)
        {
            return null;
        }


        [DtmFunction("Unit Code für Trend-Trigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int TrendTriggerUnitCode(DtmMethodArgument arg)
        {
            return 0;
        }

        [DtmFunction("Unit Code für Trend-Trigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int TrendTriggerUnitCodeForEchoStorage(DtmMethodArgument arg)
        {
            return 0;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void SetTrendTriggerUnitCode(DtmMethodArgument arg)
        {
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void SetEchoStorageTriggerUnitCode(DtmMethodArgument arg)
        {
        }

        [DtmFunction("Text-ID für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TrendRecordedValuesTextId(uint mask, DtmMethodArgument arg)
        {
            return null;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendRecordedValuesList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Nachkommastellen für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId)
        {
            return 2;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendTriggeredValueListForEchoStorage(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool checkIfTriggerValueInRecordedValues(int triggerValue, int recordedValues)
        {
            int mask = 1 << triggerValue;
            return ((recordedValues & mask) != 0);
        }

        [DtmFunction("Ändert die Zeit von lokaler Zeit --> UTC")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public String SetLocalTimeToUTC(long totalSecondsLocal)
        {
            DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime epoch = dt1970.AddSeconds(totalSecondsLocal);
            epoch = epoch.ToUniversalTime();

            TimeSpan span = epoch.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            long seconds = (long)span.TotalSeconds;

            return seconds.ToString();
        }

        [DtmFunction("Ändert die Zeit von UTC --> lokaler Zeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public long SetUTCtoLocalTime(long totalSecondsUtc)
        {
            DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime epoch = dt1970.AddSeconds(totalSecondsUtc);
            epoch = epoch.ToLocalTime();

            TimeSpan span = epoch.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            return (long)span.TotalSeconds;
        }

        [DtmFunction("Zeitdifferenz zwischen Gerät u. PC kompensieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public long SetTimeAddActualTimeDifference(long deviceTimeSeconds, long actualTimeDifference)
        {
            return deviceTimeSeconds + actualTimeDifference;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            return true;
        }

        [DtmFunction("Namur-Icon für Statusanzeige aus P3 Namur-Status")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo)
        {
            if (statusNo == "")
            {
                return StatusIconId.unvisible;
            }

            switch (IntParse(statusNo))
            {
                case 0: return StatusIconId.ok;
                case 1: return StatusIconId.temporarilyInvalid;
                case 2: return StatusIconId.maintenance;
                case 3: return StatusIconId.warning;
                case 4: return StatusIconId.error;
            }
            return StatusIconId.unvisible;
        }
        [DtmFunction("Diagnosetexte für Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetStatusText(DtmMethodArgument arg, string statusNo)
        {
            int DiagNo = 0;
            string DiagErrText = "";
            try
            {
                DiagNo = Int32.Parse(statusNo);
            }
            catch { }
            switch (DiagNo)
            {
                case 0: DiagErrText = arg.Dictionary.Text("5"); break;
                case 13: DiagErrText = arg.Dictionary.Text("userA_sId_390"); break;
                case 17: DiagErrText = arg.Dictionary.Text("3608"); break;
                case 25: DiagErrText = arg.Dictionary.Text("userA_sId_392"); break;
                case 34: DiagErrText = arg.Dictionary.Text("userA_sId_393"); break;
                case 35: DiagErrText = arg.Dictionary.Text("userA_sId_394"); break;
                case 36: DiagErrText = arg.Dictionary.Text("userA_sId_395"); break;
                case 37: DiagErrText = arg.Dictionary.Text("userA_sId_396"); break;
                case 40: DiagErrText = arg.Dictionary.Text("userA_sId_397"); break;
                case 41: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_112744"); break;
                case 42: DiagErrText = arg.Dictionary.Text("UserB_sId_150318_075617"); break;
                case 80: DiagErrText = arg.Dictionary.Text("userA_sId_398"); break;
                case 105: DiagErrText = arg.Dictionary.Text("userA_sId_399"); break;
                case 113: DiagErrText = arg.Dictionary.Text("userA_sId_400"); break;
                case 125: DiagErrText = arg.Dictionary.Text("userA_sId_401"); break;
                case 259: DiagErrText = arg.Dictionary.Text("userA_sId_402"); break;
                case 260: DiagErrText = arg.Dictionary.Text("userA_sId_403"); break;
                case 261: DiagErrText = arg.Dictionary.Text("userA_sId_404"); break;
                case 264: DiagErrText = arg.Dictionary.Text("userA_sId_405"); break;
                case 265: DiagErrText = arg.Dictionary.Text("userA_sId_428"); break;
                case 266: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_112804"); break;
                case 267: DiagErrText = arg.Dictionary.Text("3610"); break;
                case 500: DiagErrText = arg.Dictionary.Text("userA_sId_406"); break;
                case 501: DiagErrText = arg.Dictionary.Text("userA_sId_407"); break;
                case 502: DiagErrText = arg.Dictionary.Text("userA_sId_408"); break;
                case 503: DiagErrText = arg.Dictionary.Text("userA_sId_409"); break;
                case 504: DiagErrText = arg.Dictionary.Text("userA_sId_410"); break;
                case 505: DiagErrText = arg.Dictionary.Text("userA_sId_390"); break;
                case 506: DiagErrText = arg.Dictionary.Text("userA_sId_405"); break;
                case 507: DiagErrText = arg.Dictionary.Text("userA_sId_404"); break;
                case 508: DiagErrText = arg.Dictionary.Text("UserC_sId_190726_070733"); break;
                case 509: DiagErrText = arg.Dictionary.Text("UserC_sId_190726_070934"); break;
                case 510: DiagErrText = arg.Dictionary.Text("UserC_sId_190726_071523"); break;
                case 511: DiagErrText = arg.Dictionary.Text("UserC_sId_190726_071059"); break;
                case 600: DiagErrText = arg.Dictionary.Text("userA_sId_401"); break;
                case 601: DiagErrText = arg.Dictionary.Text("userA_sId_513"); break;
                case 602: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_112848"); break;
                case 603: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_112804"); break;
                case 605: DiagErrText = arg.Dictionary.Text("UserB_sId_170403_154603"); break;
                case 700: DiagErrText = arg.Dictionary.Text("27118"); break;

                case 701: DiagErrText = arg.Dictionary.Text("userB_sId_130405_151818"); break;

                case 800: DiagErrText = arg.Dictionary.Text("userA_sId_429"); break;
                case 801: DiagErrText = arg.Dictionary.Text("userA_sId_430"); break;
                case 802: DiagErrText = arg.Dictionary.Text("userA_sId_514"); break;
                case 803: DiagErrText = arg.Dictionary.Text("userA_sId_515"); break;
                case 804: DiagErrText = arg.Dictionary.Text("userA_sId_516"); break;
                case 805: DiagErrText = arg.Dictionary.Text("userA_sId_517"); break;
                case 810: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_114248"); break;
                case 811: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_114305"); break;
                case 812: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_114321"); break;
                case 813: DiagErrText = arg.Dictionary.Text("UserA_sId_120612_114335"); break;
                case 814: DiagErrText = arg.Dictionary.Text("userB_sId_130405_152346"); break;
                case 815: DiagErrText = arg.Dictionary.Text("userB_sId_130405_152438"); break;
                case 816: DiagErrText = arg.Dictionary.Text("UserD_sId_180508_081045"); break;
                case 817:
                case 818:
                case 819: DiagErrText = arg.Dictionary.Text("UserD_sId_180508_081147"); break;
                case 820: DiagErrText = arg.Dictionary.Text("UserB_sId_170420_151332"); break;
                case 821: DiagErrText = arg.Dictionary.Text("UserD_sId_180508_151716"); break;
                case 822: DiagErrText = arg.Dictionary.Text("UserD_sId_180508_081530"); break;

                default: DiagErrText = ""; break;
            }
            return DiagErrText;
        }

        [DtmFunction("Status-Nummer mit Kennbuchstaben (P3: nach NAMUR)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetStatusId(DtmMethodArgument arg, string statusNo, string namurStatusNo)
        {
            string kennbst = "";
            int statusNumber = IntParse(statusNo);

            switch (namurStatusNo)
            {
                case "0":
                    kennbst = "";
                    break;
                case "1":
                    kennbst = "C";
                    break;
                case "2":
                    kennbst = "M";
                    break;
                case "3":
                    kennbst = "S";
                    break;
                case "4":
                    kennbst = "F";
                    break;
            }

            if (statusNumber == 0)
            {
                kennbst = "OK";
            }
            else
            {
                kennbst = kennbst + statusNumber.ToString("000");
            }
            return kennbst;
        }

        [DtmFunction("Liste für Quelle für Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public virtual SelectionList ChannelList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Prüft und ändert WHG Parameter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool CheckWhgParameter(DtmMethodArgument arg, bool changeParameters)
        {
            return false;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste der Einheiten für Out Scale Unit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public virtual SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Seite Skalierung (unter Inbetriebnahme) nur bei WL61 anzeigen ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ScalingVisible(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("Einheitenliste für Temperaturmessstelle")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        public virtual SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Stromausgang: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Stromausgang2: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList ErrorCurrent2TypeList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Stromausgang: Ausgangskennlinie")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList CurrentModeList(DtmMethodArgument arg)
        {
            return null;
        }

        // HART current mode(Aktivierung des HART Stromausgangs)
        //=====================================
        [DtmFunction("Aktivierung des HART Stromausgangs")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList HartCurrentOutputModeList(DtmMethodArgument arg)
        {
            SelectionList liste = new SelectionList();
            liste.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("30041"))); //Nein
            liste.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("5253"))); //Ja
            return liste;
        }

        [DtmFunction("Nur bei Kugeltank u. liegender Rundtank und Durchflussmessungen die Bemaßungswerte anzeigen")]
        [UsedVariables("LinearisationTypeSel")]
        [UsedFunctions("")]
        public virtual bool LinearizationCurveDimensionVisible(DtmMethodArgument arg)
        {
            bool result = false;

            if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 1 ||
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 2 ||
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 5 ||
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 6 ||
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 8 ||
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 128) {

                result = true;
            }
            return result;
        }

        [DtmFunction("Nur bei Kugeltank u. liegender Rundtank die Note zu den Bemaßungswerten anzeigen")]
        [UsedVariables("LinearisationTypeSel")]
        [UsedFunctions("")]
        public virtual bool LinearizationCurveDimensionNoteVisible(DtmMethodArgument arg) {

            bool result = false;

            if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 1 ||
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 2 ||
                arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 128) {

                result = true;
            }
            return result;
        }
        [DtmFunction("Stromausgang: Max-Strom")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MaxCurrentList(DtmMethodArgument arg)
        {
            SelectionList liste = new SelectionList();
            liste.Items.Add(new SelctionListItem("1", "20.5 mA"));
            liste.Items.Add(new SelctionListItem("0", "20 mA"));
            return liste;
        }

        [DtmFunction("Stromausgang: Min-Strom")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MinCurrentList(DtmMethodArgument arg)
        {
            SelectionList liste = new SelectionList();
            liste.Items.Add(new SelctionListItem("0", "3.8 mA"));
            liste.Items.Add(new SelctionListItem("1", "4 mA"));
            return liste;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportablePlattformType(DDExportablePlattformType.Types.P3)]
        public override SelectionList DensityUnitList(DtmMethodArgument arg)
        {
            UnitList temp = new UnitList(arg.Context.TypeData.UnitTableSelection);

            SelectionList list = new SelectionList();
            list.Size = "2";
            int[] codes = new int[] {
				UnitList.GetUnitCodeFromHart(96, arg.Context), //g/cm3
				UnitList.GetUnitCodeFromHart(94, arg.Context) //kg/dm3
			};
            codes = CheckSiLimited(codes, arg);
            for (int i = 0; i < codes.Length; i++) {
                list.Items.Add(new SelctionListItem(codes[i].ToString(), temp.Unit(codes[i])));
            }
            return list;
        }
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public virtual SelectionList PA_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            return null;
        }
    }
}

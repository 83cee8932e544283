/*
 * Supplies device-specific helpers for a DTM, as one part of the partial class P3Functions.
 * LinAssistentWizzardSummary reads values through arg.Variables and labels through arg.Dictionary
 * and turns them into an ordered list of caption and value items for the linearization assistant.
 * GetComparisonCurveInfo turns a stored comparison-curve timestamp into display texts. Other
 * members check device-type ids against fixed strings, derive decimal counts per unit code, and
 * build the comma-separated list of parameters a page still needs to upload. Both
 * ParameterListForPage overloads pass their list through
 * ParameterListForPageRemoveLoadedParameters before joining it back with commas. Many of the
 * visibility checks and parameter-name getters return fixed values and are virtual, so a derived
 * class can replace them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

//---------------------------------------------------------------------------

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    ///<summary>
    /// Derived class with P3specific methods and method replacements.
    ///</summary>
    public partial class P3Functions : DtmMethodsBase
    {
        //******************************************
       
        [DtmFunction("Zusammenfassung des Linearisierungsassistenten")]
        [UsedVariables(@"LinarizationCurve_SensorZeroToVesselTopDistance, LinarizationCurve_VesselHeight,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions(@"GetParNameDeviceUnit, FormatInfoDeviceUnit,GetParNameMaxPhysicalValue,GetParNameMinPhysicalValue,GetParNameScalingUnit,GetParNameScalingFormat,GetParNamePAFB1ChannelData,GetParNamePAFB1PVscaleLoScale,GetParNamePAFB1PVScaleHiScale,GetParNamePAFB1LinType,GetParNameMinScale,GetParNameMaxScale")]
        public virtual  AssistantSummaryItem[] LinAssistentWizzardSummary( DtmMethodArgument arg)
        {
             //setzte die devicebezogende einheiten auf leere 
            UnitList list = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Resolves the device unit code to its display text, using the unit table chosen in
            // the type data. The same text is appended to every length value below, and format is
            // the decimal setting that each GetFormatedValue call receives.
            string einheit = list.Unit(arg.Variables.GetVariable(this.GetParNameDeviceUnit()).ValueInt);
            int format = this.FormatInfoDeviceUnit(arg);
            // Items are collected untyped in display order and copied into a typed array at the
            // end, so the order of the Add calls is the order in which the summary shows them.
            ArrayList temp = new ArrayList();
            //Informationen über das Gerät
            AssistantSummaryItem tmpAssItem = new AssistantSummaryItem();
            //Überschrift
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            // Captions carry only a label taken from the dictionary and no value; they split the
            // summary into device, adjustment and scaling sections.
            tmpAssItem.Label = arg.Dictionary.Text("devA_sId_121114_160359");
            temp.Add(tmpAssItem);
            //Behältertiefe
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            tmpAssItem.Label = arg.Dictionary.Text("devB_sId_130319_112538") ;
            // Distance and height are read as doubles under fixed variable names rather than
            // through a GetParName lookup, and they use the device-unit precision and unit text.
            tmpAssItem.Value = (GetFormatedValue(arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl, format) +" "+ einheit);
            temp.Add(tmpAssItem);
            //Behälterhöhe
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            tmpAssItem.Label = arg.Dictionary.Text("devB_sId_130319_114939") ;
            tmpAssItem.Value = (GetFormatedValue(arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl, format)+" "+einheit);
            temp.Add(tmpAssItem);
            //Überschrift
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            // Second caption opens the adjustment section, where fixed percent rows alternate with
            // the physical values read from the device.
            tmpAssItem.Label = arg.Dictionary.Text("3501");
            temp.Add(tmpAssItem);
            
            //0%    
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            tmpAssItem.Label = arg.Dictionary.Text("e24");
            // Percent rows are literal strings. Only the value row beneath each one comes from the
            // device, through the max and min physical value parameter names.
            tmpAssItem.Value = "100 %";
            temp.Add(tmpAssItem);
            //Null Abgleich    
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            tmpAssItem.Label = arg.Dictionary.Text("e3");
            // The max physical value follows the "100 %" row, and the min physical value follows
            // the "0 %" row further down.
            tmpAssItem.Value = (GetFormatedValue(arg.Variables.GetVariable(this.GetParNameMaxPhysicalValue()).ValueDbl, format)+" "+einheit);           
            temp.Add(tmpAssItem);
           
            //100% 
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            tmpAssItem.Label = arg.Dictionary.Text("e23");
            tmpAssItem.Value = "0 %";
            temp.Add(tmpAssItem);
            //Spanen Abgleich
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            tmpAssItem.Label = arg.Dictionary.Text("e4");
            tmpAssItem.Value =(GetFormatedValue(arg.Variables.GetVariable(this.GetParNameMinPhysicalValue()).ValueDbl, format) + " " + einheit);
            temp.Add(tmpAssItem);
            
            //Parameter für Skalierung            
            //Überschrift
            tmpAssItem = new AssistantSummaryItem();
            tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            // Third caption opens the scaling section, whose content depends on the bus type
            // tested next.
            tmpAssItem.Label = arg.Dictionary.Text("3904");
            temp.Add(tmpAssItem);
            //wenn ein HART-Gerät konfiguriert werde soll
                if (this.IsHart(arg) || this.IsModbus(arg))
                {
                    // HART and Modbus devices show the scaling unit, a format mask and rounded
                    // min/max scale values. Any other bus takes the else branch, which shows
                    // function-block channel, scale and linearization values.
                    string skalierung = list.Unit(arg.Variables.GetVariable(this.GetParNameScalingUnit(arg)).ValueInt);
                    // The format variable holds a decimal count. A count of 2 yields "0.00", so a
                    // minimum scale of 12.3 prints as 12.30, with the separator set by the current
                    // culture. A negative count would make the string constructor throw.
                    string sformat = "0." + new string('0',arg.Variables.GetVariable(this.GetParNameScalingFormat(arg)).ValueInt );
                    

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value ;
                    tmpAssItem.Label = arg.Dictionary.Text("2607");
                    tmpAssItem.Value = skalierung;
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("4616");
                    // Shows the format as a mask instead of a number: a count of 2 gives "#.##"
                    // and a count of 0 gives "#.".
                    tmpAssItem.Value ="#." + new string('#', arg.Variables.GetVariable(this.GetParNameScalingFormat(arg)).ValueInt); ;
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("2623");
                    // Min and max scale are read as doubles, rounded through sformat, and followed
                    // by the scaling unit text.
                    tmpAssItem.Value = arg.Variables.GetVariable(this.GetParNameMinScale(arg)).ValueDbl.ToString(sformat)+ " "+ skalierung ;
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("2624");
                    tmpAssItem.Value = arg.Variables.GetVariable(this.GetParNameMaxScale(arg)).ValueDbl.ToString(sformat)+" "+ skalierung ;
                    temp.Add(tmpAssItem);
                }
                //für ein FF-Device
                else
                {
                    // Two unit texts are needed here. skaliereinheit, from PA_FB1_PvScaleUnit,
                    // labels the low and high process-value scale. skalierung, from the
                    // scaling-unit parameter, labels the unit row and the min/max scale rows
                    // further down.
                    string skaliereinheit = list.Unit(PA_FB1_PvScaleUnit(arg));
                    string skalierung = list.Unit(arg.Variables.GetVariable(this.GetParNameScalingUnit(arg)).ValueInt);
                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value ;
                    tmpAssItem.Label = arg.Dictionary.Text("3903");
                    // Channel and linearization type go through
                    // DocumentationUtil.FormattedVariableValue, which takes a parameter name and
                    // arg instead of a raw value.
                    tmpAssItem.Value = DocumentationUtil.FormattedVariableValue(this.GetParNamePAFB1ChannelData(), arg);
                    temp.Add(tmpAssItem);
                    
                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("2227");
                    // In this branch the scale values are shown as the variables' stored strings,
                    // with no rounding, unlike the doubles formatted in the HART/Modbus branch.
                    tmpAssItem.Value = arg.Variables.GetVariable(this.GetParNamePAFB1PVscaleLoScale()).ValueStr + " " + skaliereinheit;
                    temp.Add(tmpAssItem);
                    
                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("2228");
                    tmpAssItem.Value = arg.Variables.GetVariable(this.GetParNamePAFB1PVScaleHiScale()).ValueStr +" "+ skaliereinheit ;
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("devB_sId_320") ;
                    tmpAssItem.Value = DocumentationUtil.FormattedVariableValue(this.GetParNamePAFB1LinType(), arg);
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("devB_sId_319") ;
                    tmpAssItem.Value = skalierung;
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("4616") ;
                    // Same "#." mask as in the HART/Modbus branch, built from the same
                    // scaling-format count.
                    tmpAssItem.Value = "#." + new string('#', arg.Variables.GetVariable(this.GetParNameScalingFormat(arg)).ValueInt) ;
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("2229") ;
                    tmpAssItem.Value = arg.Variables.GetVariable(this.GetParNameMinScale(arg)).ValueStr +" " + skalierung ;               
                    temp.Add(tmpAssItem);

                    tmpAssItem = new AssistantSummaryItem();
                    tmpAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    tmpAssItem.Label = arg.Dictionary.Text("2230");
                    tmpAssItem.Value = arg.Variables.GetVariable(GetParNameMaxScale(arg)).ValueStr + " " + skalierung;
                    temp.Add(tmpAssItem);
                }
                // CopyTo into a typed array needs every element to be an AssistantSummaryItem,
                // which holds because nothing else is added to temp.
                AssistantSummaryItem[] summaryItems = new AssistantSummaryItem[temp.Count];
                temp.CopyTo(summaryItems);
                return summaryItems;
        }

        //******************************************
        [DtmFunction("Info über aktuelle Inbetriebnahmekurve")]
        [UsedVariables("EchoStorage_ComparisonEchoCurveTime_s")]
        [UsedFunctions("")]
        public virtual void GetComparisonCurveInfo(DtmMethodArgument arg,
            out string stateText, out string dateText)
        {
            // Defaults are one dictionary state text and a "---" date. Both are kept unless a
            // positive timestamp is found.
            stateText = arg.Dictionary.Text("devC_sId_480");
            dateText = "---";
            // A missing variable and a value of zero or below both leave the defaults in place.
            InstanceVariable var = arg.Variables.GetVariable("EchoStorage_ComparisonEchoCurveTime_s");
            if (var != null)
            {
                if (var.ValueLong > 0)
                {
                    DateTime utcTime;
                    // The stored value counts seconds from the Unix epoch. The DateTime built here
                    // has unspecified kind, which ToLocalTime treats as UTC. A value of 3600
                    // therefore gives one hour past the epoch, shifted into the local time zone.
                    DateTime date1 = new DateTime(1970, 01, 01,00,00,00);
                    date1 = date1.AddSeconds(var.ValueLong);
                    utcTime = date1.ToLocalTime();
                    // Date and time strings come from OsSpecificMethods and are joined with one
                    // space. The state text changes only on this path.
                    dateText = OsSpecificMethods.ToShortDateString(utcTime) + " " + OsSpecificMethods.ToShortTimeString(utcTime);
                    stateText = arg.Dictionary.Text("devC_sId_479");
                }
            }
        }

        //******************************************
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void ImportDeviceUnitCorrection
            (InstanceVariables var, DtmMethodArgument arg,
                                        string NewDeviceUnitName, string NewDeviceUnit)
        {
        }
        //******************************************
        [DtmFunction("")]
        [UsedVariables("FirmwareVersionAscii")]
        [UsedFunctions("GetParNameFirmwareVersionAscii")]
        public override string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            // Returns an empty string when the variable is unknown. Returns "---" for any status
            // other than allDataLoaded, validModified included. Only a fully loaded value returns
            // its stored string.
            string ret = "";
            var variable = arg.Variables.GetVariable(this.GetParNameFirmwareVersionAscii());
            if (variable != null)
            {
                if (variable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    ret = variable.ValueStr;
                else
                    ret = "---";
            }
            return ret;
        }
        //******************************************
        [DtmFunction("Gerätetyp Water-Radar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsWL61(string subDevTypeId)
        {
            // A null id gives false. Otherwise the id must equal one of three fixed strings
            // exactly, with ordinal comparison and no trimming.
            if (subDevTypeId != null)
            {
                if ((subDevTypeId == "11171") || (subDevTypeId == "12171") || (subDevTypeId == "14171"))
                        return true;
            }
            return false;
        }
        [DtmFunction("Gerätetyp Water-Radar ohne HART")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsWLS61(string subDevTypeId)
        {
            if (subDevTypeId != null)
            {
                // One exact match against a single fixed id; null returns false.
                if (subDevTypeId == "10171")
                    return true;
            }
            return false;
        }
        //******************************************
        [DtmFunction("Gerätetyp Water-Radar ohne HART")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsPulsSdi12(string subDevTypeId)
        {
            if (subDevTypeId != null)
            {
                // One exact match against a single fixed id; null returns false.
                if (subDevTypeId == "17121")
                    return true;
            }
            return false;

	    }
        
        //******************************************
        [DtmFunction("Gerätetyp nicht Water-Radar ohne HART")]
        [UsedVariables("")]
        [UsedFunctions("IsWLS61")]
        public bool IsNotWLS61(DtmMethodArgument arg)
        {
            // Reads the id from the context. Since IsWLS61 returns false for null, a null
            // DeviceTypeId makes this return true.
            return !IsWLS61(arg.Context.DeviceTypeId);

        }
        //******************************************
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ParameterListForPageRemoveLoadedParameters")]
        public string ParameterListForPage(string pageId, Pages pageList, InstanceVariables devData, Parameters parList, bool ignoreAlreadyLoadedData)
        {
            // Collects the names from the page's UsedVariables. The filter call afterwards decides
            // which names remain.
            ArrayList tmpUploadLst = new ArrayList();
            //nachsehen, ob die Seite bei sich bereits Variablen definiert hat
            if ((pageId == null) || (pageId != "initial"))
            {
                // The test lets any pageId other than "initial" reach getPageByName, null
                // included. For "initial" the list stays empty and the method returns an empty
                // string.
                Page selectedPage = pageList.getPageByName(pageId);
                // An unknown page adds nothing, which also ends in an empty result.
                if (selectedPage != null)
                {
                    foreach (var UV in selectedPage.UsedVariables)
                    {
                        tmpUploadLst.Add(UV.Name);
                    }
                }
            }
            // Filtering changes tmpUploadLst in place. It removes names that are unknown, already
            // loaded (when the flag is set), undescribed, or marked to be skipped.
            ParameterListForPageRemoveLoadedParameters(tmpUploadLst, devData, parList, ignoreAlreadyLoadedData);
            if (tmpUploadLst.Count == 0)
            {
                return "";
            }
            else
            {
                // Joins with commas and no spaces. Names A, B and C give "A,B,C"; a single name is
                // returned on its own.
                string retLstPar = tmpUploadLst[0].ToString();
                for (int i = 1; i < tmpUploadLst.Count; i++)
                {
                    retLstPar = retLstPar + "," + tmpUploadLst[i].ToString();
                }
                return retLstPar;
            }
        }
        //******************************************
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ParameterListForPageRemoveLoadedParameters")]
        public string ParameterListForPage(string parameterToLoad, InstanceVariables devData, Parameters parList, bool ignoreAlreadyLoadedData)
        {
            //Parameterliste mit KOmma getrennt erhalten
            string[] UploadParLst = parameterToLoad.Split(new char[] { ',' });
            // Split keeps empty pieces, so "A,,B," first yields A, "", B and "", and the loop
            // drops the empty ones. Whitespace is not trimmed, so " B" stays as given. A null
            // parameterToLoad fails at Split.
            ArrayList tmpUploadLst = new ArrayList();
            for (int i = 0; i < UploadParLst.Length; i++)
            {
                if ((UploadParLst[i] != null) && (UploadParLst[i] != ""))
                {
                    tmpUploadLst.Add(UploadParLst[i]);
                }
            }
            // Same filter and the same comma join as the page-based overload, so both overloads
            // return the same format.
            ParameterListForPageRemoveLoadedParameters(tmpUploadLst, devData, parList, ignoreAlreadyLoadedData);
            if (tmpUploadLst.Count == 0)
            {
                return "";
            }
            else
            {
                string retLstPar = tmpUploadLst[0].ToString();
                for (int i = 1; i < tmpUploadLst.Count; i++)
                {
                    retLstPar = retLstPar + "," + tmpUploadLst[i].ToString();
                }
                return retLstPar;
            }
        }
        //******************************************
        [DtmFunction("")]
        [UsedVariables("ComparisonEchoCurve_Time,ComparisonEchoCurve")]
        [UsedFunctions("GetParNameEchoStorageComparisonEchoCurveTime_s,")]
        private void ParameterListForPageRemoveLoadedParameters(ArrayList lst, InstanceVariables devData, Parameters parList, bool ignoreAlreadyLoadedData)
        {
            // Matches are gathered in delItem and removed only after the scan. Removing inside the
            // index loop would shift later entries down and skip one.
            ArrayList delItem = new ArrayList();
            for (int i = 0; i < lst.Count; i++)
            {
                // Names that the device data does not know fall through to the final else and are
                // dropped.
                InstanceVariable currVar = devData.GetVariable(lst[i].ToString());
                if (currVar != null)
                {
                    // The comparison curve has its own rule and skips the loaded-flag and
                    // UploadException checks. It is dropped only when the curve is fully loaded,
                    // the device-side time is fully loaded, and that time is not newer than the
                    // ComparisonEchoCurve_Time mark. Example: a device time of 500 with a mark of
                    // 500 drops it; a device time of 600 with a mark of 500 keeps it for upload.
                    if (currVar.ID == "ComparisonEchoCurve")
                    {
                        // The device-side time variable is found through a virtual name getter,
                        // while the mark is read under a fixed name.
                        string comparisonEchoCurveTimeParName = this.GetParNameEchoStorageComparisonEchoCurveTime_s();
                        InstanceVariable varTimeMark = devData.GetVariable("ComparisonEchoCurve_Time");
                        InstanceVariable varEchoTime = devData.GetVariable(comparisonEchoCurveTimeParName);
                        //Anmerkung: Nur wenn die Zeitmarke vom DTM des Geräts abweicht 
                        //wird die Kurve neu vom Gerät gelesen.
                        //Dieser Fall tritt auf wenn im DTM eine zweite Kurve erstellt wird.
                        //In diesem Fall muss angenommen werden, dass sich die Kurve im Gerät geändert hat.
                        if ((devData.GetVariable("ComparisonEchoCurve").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) &&
                            (varEchoTime.ValueLong <= varTimeMark.ValueLong) &&
                            (varEchoTime.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            delItem.Add(lst[i]);
                        }
                    }
                    else if (((currVar.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                         || (currVar.Status == InstanceVariables.InstanceDataStatusTypes.validModified))
                       && (ignoreAlreadyLoadedData))
                    {
                        // With ignoreAlreadyLoadedData set, values that are fully loaded or
                        // locally modified are not read again. Without the flag they go on to the
                        // parameter check below.
                        delItem.Add(lst[i]);
                    }
                    else
                    {
                        // A variable with no matching parameter description is dropped, and so is
                        // one whose UploadException property equals 2. The cast assumes that
                        // GetPropertyValue, called here with 0 as its second argument, returns a
                        // boxed int.
                        Parameter currPar = parList.Items.GetItemByName(currVar.ID);
                        if (currPar != null)
                        {
                            //Parameter der nur im Fehlerfall hochgeladen werden sollen, auslassen
                            if ((int)currPar.GetPropertyValue("UploadException", 0) == 2)
                            {
                                delItem.Add(lst[i]);
                            }
                        }
                        else
                        {
                            delItem.Add(lst[i]);
                        }
                    }
                }
                else
                {
                    delItem.Add(lst[i]);
                }
            }
            // ArrayList.Remove deletes the first equal entry on each call, so a name that is
            // listed twice and matched twice is removed twice.
            for (int i = 0; i < delItem.Count; i++)
            {
                lst.Remove(delItem[i]);
            }
        }
        //******************************************
        [DtmFunction("Zusatzelektronik vorhanden")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public virtual bool AddElectronicsVisible(DtmMethodArgument arg)
        {
            // For device types that IsPuls accepts, firmware below the fixed threshold hides the
            // additional electronics whatever the variable says. Otherwise the result is true only
            // when DeviceConfig_AdditionalElectronicsType exists and its value is positive and not
            // 2: values 1 and 3 show it, 0 and 2 hide it.
            if ((IsPuls(arg.Context.DeviceTypeId)) && (arg.Context.OnlineInfo.FirmwareVersion < 4020000))
                return false;
            //---------------------------------------
            InstanceVariable var = arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType");
            //--------------------------------
            return (var != null) && ((var.ValueInt > 0) && (var.ValueInt != 2));
        }
        //******************************************
        [DtmFunction("DetailedState nur sichtbar, wenn Gerätestatus nicht OK ist")]
        [UsedVariables("ZalvarenState")]
        [UsedFunctions("")]
        public virtual bool DetailedStateVisible(DtmMethodArgument arg)
        {
            // && short-circuits, so ZalvarenState is read only when communication is possible. Any
            // nonzero state then makes the detailed state visible.
            return (arg.Context.CommunicationPossible) && (arg.Variables.GetVariable("ZalvarenState").ValueInt != 0);
        }
        //******************************************
        [DtmFunction("Prüft ob Parameteränderungsspeicher verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
        {
            // Fixed false in this class; since the method is virtual, a derived class can report
            // support instead.
            return false;
        }
        //******************************************
        [DtmFunction("Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool CheckSilDownload(DtmMethodArgument arg)
        {
            // Fixed false here, so the SIL download condition is never met unless an override
            // changes it.
            return false;
        }
        //******************************************
        [DtmFunction("Seite Stromausgang2 nur sichtbar mit Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool CurrentOutput2Visible(DtmMethodArgument arg)
        {
            return false;
        }
        //******************************************
        [DtmFunction("Schnellinbetriebnahme Seite Abgleich: Min.-/Max. Strom bei 0/100% anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool CurrentMinMaxAdjVisible(DtmMethodArgument arg)
        {
            return false;
        }
        //******************************************
        [DtmFunction("Prüft ob Echokurvenspeicher verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool EchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            // Fixed false here; the false-echo storage check below follows the same pattern.
            return false;
        }
        //******************************************
        [DtmFunction("Prüft ob Störechokurvenspeicher verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool FalseEchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            return false;
        }
        //******************************************
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            // Overrides the base method and always reports a clock; it does not consult arg.
            return true;
        }
        //******************************************
        [DtmFunction("gibt den Parameter für die aktuelle Systemzeit an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int GetParNoSystemTime(DtmMethodArgument arg)
        {
            // Fixed parameter number, independent of arg.
            return 148;
        }
        //******************************************
        [DtmFunction("gibt den Parameter für das aktuelle Systemzeitformat an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int GetParNoSystemTimeFormat(DtmMethodArgument arg)
        {
            // Fixed parameter number, independent of arg, like the system-time number above.
            return 150;
        }
        //******************************************
        [DtmFunction("Parameter (Einheiten), die zum Auslesen der Schleppzeiger benötigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsMinMaxUnitInfo(DtmMethodArgument arg, string parName)
        {
            // No parameter name counts as min/max unit info in this class, whatever parName is.
            return false;
        }
        //******************************************
        [DtmFunction("Prüft ob der Elektroniktausch für SIL-Geräte verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool HwExchangeSILAvailable(DtmMethodArgument arg)
        {
            return false;
        }
        //******************************************
        [DtmFunction("Gerät ohne HART")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool HartVisible(DtmMethodArgument arg)
        {
            // Always true here; it does not consult arg.
            return true;
        }
        //******************************************
        [DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int FormatInfoDeviceUnit(DtmMethodArgument arg)
        {
            // Zero in this class, so LinAssistentWizzardSummary passes 0 as the format to
            // GetFormatedValue unless an override returns another count.
            return 0;
        }
        //******************************************
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("UserDefinedUnitPressure_BaseFactor")]
        [UsedFunctions("")]
        public override int FormatInfo(DtmMethodArgument arg,
            int mehX, int dzpBar)
        {
            // Shifts the decimal count dzpBar according to the unit code mehX. With dzpBar = 3:
            // code 237 gives 4; codes 6, 7, 44, 45 and 96 give 3; codes 2, 47, 94 and 8 give 2;
            // codes 12 and 48 give 1; codes 1, 5 and 49 give 0; codes 4 and 11 go negative and are
            // clamped to 0. Unlisted codes keep dzpBar.
            int ret = 0;
            switch (mehX)
            {
                case 237: //%
                    ret = dzpBar + 1;
                    break;
                case 6://kPa
                case 7:
                case 44:
                case 45:
                case 96:
                    ret = dzpBar;
                    break;
                case 2: //hPa
                case 47://mmh2o
                case 94://mmh2o
                    ret = dzpBar - 1;
                    break;
                case 12://Pa
                case 48://Pa
                    ret = dzpBar - 2;
                    break;
                case 8: //mbar
                    ret = dzpBar - 1;
                    break;
                case 1://bar
                case 5:
                case 49:
                    ret = dzpBar - 3;
                    break;
                case 4: //mbar
                    ret = dzpBar - 4;
                    break;
                case 11: //Pa
                    ret = dzpBar - 5;
                    break;
                case 243://userdefined
                    // The user-defined branch runs its ifs in sequence, and each later match
                    // overwrites the earlier one. A base factor of 250 passes the 10 and 100
                    // thresholds and gives dzpBar - 2. A NaN factor fails every comparison and
                    // leaves ret at its initial 0. A negative factor counts as below 10.
                    double i = arg.Variables.GetVariable("UserDefinedUnitPressure_BaseFactor").ValueDbl;
                    if (i < 10.0)
                        ret = dzpBar;
                    if (i >= 10.0)
                        ret = dzpBar - 1;
                    if (i >= 100.0)
                        ret = dzpBar - 2;
                    if (i >= 1000.0)
                        ret = dzpBar - 3;
                    break;
                default:
                    ret = dzpBar;
                    break;
            }
            // The clamp keeps the result a non-negative decimal count. For example, dzpBar = 1
            // with code 1 gives -2, which is returned as 0.
            if (ret < 0)
                ret = 0;
            return ret;
        }
        //******************************************
        [DtmFunction("Channel-Einheit für FF_FB1_OUT - FF_FB3_OUT")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetFfFbOutInputUnit(DtmMethodArgument arg, string OutName)
        {
            // Empty unit text in this class for any OutName.
            return "";
        }
        //******************************************
        [DtmFunction("Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetPaFbOutInputUnit(DtmMethodArgument arg, string OutName)
        {
            // Empty unit text in this class for any OutName.
            return "";
        }
        //******************************************
        [DtmFunction("Parametername für max. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMaxScale(DtmMethodArgument arg)
        {
            // Returns an empty name here. LinAssistentWizzardSummary reads the max scale variable
            // through this name in both bus branches.
            return "";
        }
        //******************************************
        [DtmFunction("Parametername für min. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMinScale(DtmMethodArgument arg)
        {
            return "";
        }
        //******************************************
        [DtmFunction("Parametername für Skalierungsformat abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameScalingFormat(DtmMethodArgument arg)
        {
            // Null here. LinAssistentWizzardSummary uses this name both for the sformat decimals
            // and for the "#." mask.
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Skalierungseinheit abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameScalingUnit(DtmMethodArgument arg)
        {
            // Null here. Both summary branches read the scaling unit variable through this name.
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_EventTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageEventTrigger()
        {
            // The echo-storage name getters from here on all return null in this class; each is
            // virtual, so a derived class can give it a device-specific name.
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_RecordMode")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageRecordMode()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_SampleTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageSampleTimes()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_StopMemoryFull")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopMemoryFull()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_TriggeredValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageTriggeredValue()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_ValueDifference")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageValueDifference()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_StartTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStartTrigger()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_StopTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopTrigger()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_StartTriggerCondition")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStartTriggerCondition()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_StopTriggerCondition")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopTriggerCondition()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_StartTriggerValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStartTriggerValue()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_StopTriggerValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopTriggerValue()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_ActivationStatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageActivationStatus()
        {
            // Null here, like the other echo-storage getters.
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_FirstEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageFirstEchoCurveTimes()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_LastEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageLastEchoCurveTimes()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_NumberRecordedEchoCurve")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageNumberRecordedEchoCurve()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für EchoStorage_ComparisonEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageComparisonEchoCurveTime_s()
        {
            // Null here. ParameterListForPageRemoveLoadedParameters passes this name to
            // GetVariable to find the device-side comparison-curve time.
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendActivationStatus()
        {
            // The trend name getters from here on likewise return null and are virtual.
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordFirstTimeS()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordLastTimeS()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendMaxNumberRecordedDataSet()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendNumberRecordedDataSet()
        {
            // Null here, like the other trend getters.
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendSampleTimeMs()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStartTrigger()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordMode()
        {
            return null;
        }
        //******************************************
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendValueDifference()
        {
            // The last of the trend name getters; it also returns null in this class.
            return null;
        }
    }
}
//******************************************
//*************************End*Of*File****************************

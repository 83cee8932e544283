/*
 * Decides, from the device type number inside the context's device type id and from current
 * instance variables, which calibration fields are shown or enabled. It fills the selection lists
 * for sensor type, medium type and secondary-value units. It also keeps the adjust min/max values,
 * their backup copies and the allowed upper range in step when the unit, the zero point or the
 * medium type is edited or read. Post-read and post-edit handlers copy the adjust values into the
 * backup variables, and unit and medium changes restore or reset them, after which
 * setAdjustPhysicalRanges recomputes AdjustMaxPhysicalRangeMax. Further members map status numbers
 * to dictionary texts and status icons, and compare an import data set with the current instance,
 * producing one ImportCheckItem per compared property. Each call builds its own
 * ZalvarenSubDeviceId, and state is shared between methods only through the named instance
 * variables.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Spezifische Methoden für alle Plics DTM's
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {

        //---------------------- Calibration ----------------

        /// <summary>
        /// DK-Wert-Feld freigeben, wenn Online und keine PPM
        /// </summary>
        [DtmFunction("DK-Wert Bestimmung freigeben")]
        [UsedVariables("CalSensorTypeSel,DeviceUnit,MediumTypeSel")]
        [UsedFunctions("IsOnline")]
        public bool DcMeasurementVisibleCal(DtmMethodArgument arg)
        {
            // The result starts as visible. Both the offline test and the device-type switch can
            // only set it to false, never back to true.
            bool retBool = true;

            // The device type comes from the context's DeviceTypeId and not from an instance
            // variable, so it describes the DTM the method runs in.
            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // Offline hides the field for every device type. The switch below can hide it further
            // but cannot show it again.
            if (IsOnline(arg) == false)
            {
                retBool = false;
            }

            // Ab 63 wird wegen Messringkorrektur auch bei OFFLINE ausgeblendet
            int deviceTypeNo = Int32.Parse(zalvarenDevId.DeviceTypeNo);
            // Int32.Parse throws if DeviceTypeNo is not a decimal integer text. Types not listed
            // here keep the result of the online test alone; for example, type 70 online gives
            // true.
            switch (deviceTypeNo)
            {
                // Types 64, 65 and 66 never show the field, not even when online.
                case 64:    // ProTrac S oder SI (min/max)
                case 65:    // MaxTrac S oder SI (min)
                case 66:	// ProTrac -Z-/-ZR-	(lev./max.)
                    retBool = false;
                    break;

                // For these four types the result depends on the sensor type chosen in the list
                // field (CalSensorTypeSel), whose values come from CalSensorTypeList.
                case 62:	                // ProTrac Z Antenne lev./max.
                case 63:	                // ProTrac ZR Antenne lev./max.
                case 67:	                // ProTrac -Z- sing.rod lev./max.
                case 69:	                // ProTrac -ZR- sing.rod lev./max
                    // Wird eine PPM eingestellt, so bleiben eventuell noch
                    // Gehäuse PICS Einstellungen stehen. Dies ist ersichtlich
                    // wenn die aktuellen Daten ohne PPM auf Offline schreiben.
                    // Daher einfach das List-Feld anschauen.
                    switch (arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
                    {
                        // Sensor selections 1 and 3 hide the field. A selection outside 1 to 4
                        // leaves the result of the online test unchanged.
                        case 1:                 // Elektrode passt nicht
                        case 3:
                            retBool = false;    // nicht freigeben
                            break;

                        // Selections 2 and 4 hide the field when the unit is 153, and for types 63
                        // and 69 also when MediumTypeSel is 1. Example: type 69, online, selection
                        // 4, unit 45, medium 1 gives false; the same with medium 0 gives true.
                        case 2:
                        case 4:
                            // Messringkorrektur
                            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                            {
                                retBool = false;    // nicht freigeben
                            }
                            // This test compares the text form of the type number, so it matches
                            // only the exact strings "63" and "69".
                            if (zalvarenDevId.DeviceTypeNo == "63" || zalvarenDevId.DeviceTypeNo == "69")
                            {
                                if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1)
                                {
                                    retBool = false;    // nicht freigeben
                                }
                            }
                            break;
                    }
                    break;
            }
            return retBool;
        }

        /// <summary>
        /// Visible for every device type except 62, including types this file does not name
        /// elsewhere. The method is virtual, so derived DTM classes can replace the rule.
        /// </summary>
        [DtmFunction("Mediumtyp freigeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool MediumTypeVisible(DtmMethodArgument arg)
        {
            bool retBool = true;
            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);


            // Int32.Parse throws on a type number that is not numeric, so no result is returned in
            // that case.
            int deviceTypeNo = Int32.Parse(zalvarenDevId.DeviceTypeNo);
            switch (deviceTypeNo)
            {
                case 62:	                // ProTrac Z Antenne lev./max.
                    retBool = false;
                    break;
            }
            return retBool;
        }

        // -------------------Calibration--------------------------

        /// <summary>
        /// Felder in Calibration nur aktivieren, wenn keine Kapazitätseinheit gewählt ist
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool CalLevelEnabled(DtmMethodArgument arg)
        {
            // Only unit 153 disables the calibration fields. Any other unit value, including ones
            // this file never lists, leaves them enabled.
            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
            {
                // CapMedium
                return false;
            }
            // default
            return true;
        }


        /// <summary>
        /// max. Abgleichwert für EPT und HF wird vorm Editieren in Backupwert geschrieben
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,AdjustMaxPhysicalBackup,AdjustMaxPhysical,AdjustMinPhysicalBackup,AdjustMinPhysical")]
        [UsedFunctions("")]
        public bool PostEditAdjustPhysical(DtmMethodArgument arg)
        {
            // Backups are taken only while the unit is 153; under any other unit they keep their
            // last values. postEditDeviceUnitCal writes these backups back into the adjust values
            // when the unit is switched to 153 again.
            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
            {
                // Messringkorrektur aktiviert => keine Änderung über das Feld ändern.
                arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl;
                arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl;
            }

            // Returns true whether or not the backups were written.
            return true;
        }

        [DtmFunction("")]
        [UsedVariables("AdjustZeroPhysical,AdjustSpanPhysical")]
        [UsedFunctions("")]
        public bool PostEditZeroPhysical(DtmMethodArgument arg)
        {
            // DoubleParse turns the value the field held before the edit into a number, so the old
            // and new zero can be compared.
            double zeroOld = DoubleParse(arg.PostEditOldValue);
            // ggfs. muss die Spannweite in das Gerät geschrieben werden
            if (zeroOld != arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl)
            {
                // The span moves by the same amount as the zero point. Example: old zero 10, new
                // zero 12 and span 100 give a new span of 102, which is passed as text to
                // ChangeVariable.
                double neueSpan = arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl + (arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl - zeroOld);
                ChangeVariable("AdjustSpanPhysical", neueSpan.ToString(), arg, arg.ParameterList);
            }
            // When the zero value is exactly equal to the old one, the span is left as it was.
            return true;
        }

        /// <summary>
        /// Post Read: schreibt wie beim Editieren die Abgleichwerte in die Backupwerte
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("PostEditAdjustPhysical")]
        public bool PostReadAdjustPhysical(DtmMethodArgument arg)
        {
            // Reading from the device applies the same backup rule as an edit. The inner result is
            // ignored and true is always returned.
            PostEditAdjustPhysical(arg);
            return true;
        }


        /// <summary>
        /// Handles a change of DeviceUnit. It returns false when the unit did not actually change,
        /// and true after adjusting the values and recomputing the range. Int32.Parse throws if the
        /// old value is not an integer text.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,AdjustMaxPhysical,AdjustMinPhysical,AdjustMaxPhysicalBackup,AdjustMinPhysicalBackup")]
        [UsedFunctions("UnitConversionTable.ConvertUnit,setAdjustPhysicalRanges")]
        bool postEditDeviceUnitCal(DtmMethodArgument arg)
        {
            int oldUnitId = Int32.Parse(arg.PostEditOldValue);

            // If no branch below sets them, both new values stay 0.
            double newMaxAdjust = 0;
            double newMinAdjust = 0;

            // When the unit is unchanged, the method leaves early, so neither the adjust values
            // nor the range maximum are touched.
            if (oldUnitId == arg.Variables.GetVariable("DeviceUnit").ValueInt)
            {
                return false;
            }

            // von HF auf etwas anderes
            if (oldUnitId == 153)
            {
                // Leaving unit 153: min becomes 0, and max becomes 32 for unit 45 or 32 converted
                // by ConvertUnit(32, 45, 44) for unit 44. For any other target unit, both adjust
                // values are written as 0.
                switch (arg.Variables.GetVariable("DeviceUnit").ValueInt)
                {
                    case 44:    // %
                        newMinAdjust = 0;
                        newMaxAdjust = UnitConversionTable.ConvertUnit(32, 45, 44);
                        break;
                    case 45:    // mm
                        newMinAdjust = 0;
                        newMaxAdjust = 32;
                        break;
                }

                // Each adjust value is flagged with SetOfflineChanged right after it is written.
                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = newMaxAdjust;
                arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = newMinAdjust;
                arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();

            }
            // von etwas anderem auf HF
            else
            {
                // Switching from another unit to 153 restores the backups taken by
                // PostEditAdjustPhysical or PostReadBackup*. Switching between two units other
                // than 153 changes no adjust value, only the range below.
                if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                {
                    //backup wieder herstellen
                    newMaxAdjust = arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl;
                    newMinAdjust = arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl;

                    arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = newMaxAdjust;
                    arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                    arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = newMinAdjust;
                    arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                }
            }

            // Every path that gets past the unchanged-unit test recomputes the range maximum for
            // the new unit.
            setAdjustPhysicalRanges(arg.Variables);

            return true;
        }

        /// <summary>
        /// Neuberechnung von AdjustMaxPhysicalRangeMax. Ueber diese Variable wird die Max.- Bereichsgrenze
        /// in der Abgleichsseite gesetzt.
        /// </summary>
        /// <param name="devData"></param>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,AdjustMaxPhysicalRangeMax")]
        [UsedFunctions("UnitConversionTable.ConvertUnit")]
        void setAdjustPhysicalRanges(InstanceVariables devData)
        {
            // Messringkorrektur braucht ein groesserer Bereich.
            double ams = 60;

            // The range maximum is 60 for unit 45, 60 converted from unit 45 to 44 for unit 44,
            // and 3000 for unit 153. Any other unit keeps the default of 60. Only the upper range
            // variable is written.
            switch (devData.GetVariable("DeviceUnit").ValueInt)
            {
                case 44:    // %
                    ams = UnitConversionTable.ConvertUnit(60, 45, 44);
                    break;
                case 45:    // mm
                    ams = 60;
                    break;
                case 153:
                    ams = 3000;
                    break;
                default:
                    break;
            }

            devData.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl = ams;
        }

        #region Calibration / Actuator

        [DtmFunction("Liste der CAL Sensortypen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList CalSensorTypeList(DtmMethodArgument arg)
        {
            // Types share the display texts "4545" and "4544" but use different item values: 62
            // and 67 give 1 and 2, 63 and 69 give 3 and 4, 64 gives 3, 65 gives 5 and 66 gives 6.
            // Any other type gives an empty list.
            SelectionList list = new SelectionList();

            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            int deviceTypeNo = Int32.Parse(zalvarenDevId.DeviceTypeNo);
            switch (deviceTypeNo)
            {
                case 62:	                // ProTrac Z Antenne lev./max.
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4545")));
                    list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("4544")));
                    break;

                case 63:	                // ProTrac ZR Antenne lev./max.
                    list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("4545")));
                    list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("4544")));
                    break;


                case 64:    // ProTrac S oder SI (min/max)
                    list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("4545")));
                    break;

                case 65:    // MaxTrac S oder SI (min)
                    list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("4545")));
                    break;

                case 66:	// ProTrac -Z-/-ZR-	(lev./max.)
                    list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("4545")));
                    break;

                case 67:	                // ProTrac -Z- sing.rod lev./max.
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4545")));
                    list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("4544")));
                    break;

                case 69:	                // ProTrac -ZR- sing.rod lev./max
                    list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("4545")));
                    list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("4544")));
                    break;
            }
            return list;
        }

        [DtmFunction("Liste der CAL Medientypen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList CalMediumTypeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Item 0 is added for every device type. Types 63, 64, 66 and 69 add item 1 as well,
            // and these are the MediumTypeSel values that DcMeasurementVisibleCal and
            // CalFfSecondaryValue2List test.
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4535")));

            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            int deviceTypeNo = Int32.Parse(zalvarenDevId.DeviceTypeNo);
            switch (deviceTypeNo)
            {
                case 63:	                // ProTrac ZR Antenne lev./max.
                case 64:    // ProTrac S oder SI (min/max)
                case 66:	// ProTrac -Z-/-ZR-	(lev./max.)
                case 69:	                // ProTrac -ZR- sing.rod lev./max
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4534")));
                    break;
            }

            return list;
        }

        /// <summary>
        /// Nach der Aenderung in die PPM die Abgleichwerte rückgängig machen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Post Edit für CAL Medientypen")]
        [UsedVariables("MediumTypeSel,DeviceUnit,AdjustMaxPhysicalBackup,AdjustMinPhysicalBackup,AdjustMaxPhysical,AdjustMinPhysical")]
        [UsedFunctions("setAdjustPhysicalRanges")]
        public bool PostEditCalMediumType(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // Int32.Parse throws on a type number that is not numeric. Types outside 63, 64, 66
            // and 69 make no change, and the method still returns true.
            int deviceTypeNo = Int32.Parse(zalvarenDevId.DeviceTypeNo);
            switch (deviceTypeNo)
            {
                case 63:	                // ProTrac ZR Antenne lev./max.
                case 64:    // ProTrac S oder SI (min/max)
                case 66:	// ProTrac -Z-/-ZR-	(lev./max.)
                case 69:	                // ProTrac -ZR- sing.rod lev./max
                    // Only selecting medium 0 while the unit is not 153 restores values. Selecting
                    // medium 1, or any medium while on unit 153, leaves the adjust values and the
                    // range unchanged.
                    if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 0)
                    {
                        // Messringnkorrektur in HF Messbereich verschieben
                        if (arg.Variables.GetVariable("DeviceUnit").ValueInt != 153)
                        {
                            // The local named minPhys holds the max backup and is written back
                            // into AdjustMaxPhysical, and maxPhys holds the min backup and goes to
                            // AdjustMinPhysical. Max therefore returns to max and min to min.
                            double minPhys = arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl;
                            double maxPhys = arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl;

                            arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = minPhys;
                            arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = maxPhys;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();

                            // The range maximum is recomputed for the current unit after the
                            // restored values are set.
                            setAdjustPhysicalRanges(arg.Variables);
                        }
                    }
                    break;
            }

            return true;
        }

        [DtmFunction("Elektrode nicht bei allen Gerätetypen auswählbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool CalSensorTypeVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            int deviceTypeNo = Int32.Parse(zalvarenDevId.DeviceTypeNo);
            // Hidden for types 64, 66, 67 and 69. Every other type is shown, including 62, 63, 65
            // and any type not listed.
            switch (deviceTypeNo)
            {
                case 64:    // ProTrac S oder SI (min/max)
                case 66:	// ProTrac -Z-/-ZR-	(lev./max.)
                case 67:	                // ProTrac -Z- sing.rod lev./max.
                case 69:	                // ProTrac -ZR- sing.rod lev./max
                    return false;
                default:
                    return true;
            }
        }

        [DtmFunction("Elektrode im Online Mode nur disabled anzeigen")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public bool CalSensorTypeEnabled(DtmMethodArgument arg)
        {
            // The enabled state depends only on the load status of DeviceName: allDataLoaded
            // disables the selection, and any other status enables it.
            if (arg.Variables.GetVariable("DeviceName").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                return false;
            }
            return true;
        }

        [DtmFunction("Label für Max. Abgleichwert")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string CalAdjMaxPhysLabelId(DtmMethodArgument arg)
        {
            int unitId = arg.Variables.GetVariable("DeviceUnit").ValueInt;
            return "textA_sId_244"; // Max. Abgleichwert:
        }

        [DtmFunction("Label für Min. Abgleichwert")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string CalAdjMinPhysLabelId(DtmMethodArgument arg)
        {
            int unitId = arg.Variables.GetVariable("DeviceUnit").ValueInt;
            return "textA_sId_245"; // Min. Abgleichwert:
        }

        #endregion 

        #region SetMeasValueOffsetDevice
        /// <summary>
        /// Setzen der Variable meas_lin_off
        /// 
        /// Diese Methode muss bei einem Post-Write-Event z.B. bei der Variable meas_lin_off_lh aufgerufen werden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("MeasValueOffsetDevice,MeasValueOffset")]
        [UsedFunctions("")]
        public bool SetMeasValueOffsetDevice(DtmMethodArgument arg)
        {
            // The value is copied and then marked allDataLoaded, so MeasValueOffsetDevice counts
            // as loaded even though it was set locally.
            arg.Variables.GetVariable("MeasValueOffsetDevice").ValueDbl = arg.Variables.GetVariable("MeasValueOffset").ValueDbl;
            arg.Variables.GetVariable("MeasValueOffsetDevice").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            return true;
        }

        #endregion

        #region Secondary Value FF Calibration
        /// <summary>
        /// In Abhängigkeit des Sensortyps werden alle möglichen Einheiten in die Liste der Einheiten 
        /// für FF Secondary Value 2 eingetragen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste der Einheiten für FF Secondary Value 2")]
        [UsedVariables("CalSensorTypeSel,MediumTypeSel")]
        [UsedFunctions("")]
        public SelectionList CalFfSecondaryValue2List(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            int[] unitList;
            // The unit list depends on the sensor type: 2 and 4 give 153, 45 and 44; 3 and 6 give
            // all three only when MediumTypeSel is 1, otherwise only 153. Values 1 and 5 and any
            // unknown value give 153 alone.
            int calSensorType = arg.Variables.GetVariable("CalSensorTypeSel").ValueInt;
            switch (calSensorType)
            {
                // Einzelstab
                case 2: // Rod Barren Standard
                case 4: // Rod Barren HTHP
                    unitList = new int[] { 153, 45, 44 };
                    break;

                case 3: // Coax Barren
                case 6:
                    if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1)
                    {
                        unitList = new int[] { 153, 45, 44 };
                    }
                    else
                    {
                        unitList = new int[] { 153 };
                    }
                    break;
                case 1: // Rod Nicht-Barren
                case 5:
                    unitList = new int[] { 153 };
                    break;

                default:
                    unitList = new int[] { 153 };
                    break;
            }
            // Items keep the array order. Each item uses the unit code as text for its value and
            // the UnitList text for that code as its display.
            for (int i = 0; i < unitList.Length; i++)
            {
                UnitList unit;
                unit = new UnitList(2);
                list.Items.Add(new SelctionListItem(unitList[i].ToString(), unit.Unit(unitList[i])));
            }

            return list;
        }

        #endregion

        #region Anwendung sichtbar

        /// <summary>
        /// Der Menüpunkt "Anwendung" im Service-Menü ist nur bei HART- und PB-Geräten
        /// bestimmter ProTrac Sondentypen sichtbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anwendung unter Menue-Service nicht immer sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool AnwendungCalServiceVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            bool retBool = false;

            // Only bus types hart4L, hart2L1, hart2L2 and pb reach the device type check. Every
            // other bus type falls through the switch and leaves false, without parsing the type
            // number.
            switch (zalvarenDevId.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                case ZalvarenSubDeviceId.BusTypes.pb:
                    int deviceTypeNo = Int32.Parse(zalvarenDevId.DeviceTypeNo);
                    // For the four listed bus types, only device types 62, 63, 64, 66 and 69 make
                    // the menu item visible.
                    switch (deviceTypeNo)
                    {
                        case 62:	                // ProTrac Z Antenne lev./max.
                        case 63:	                // ProTrac ZR Antenne lev./max.
                        case 64:    // ProTrac S oder SI (min/max)
                        case 66:	// ProTrac -Z-/-ZR-	(lev./max.)
                        case 69:	                // ProTrac -ZR- sing.rod lev./max
                            retBool = true;
                            break;
                        default:
                            retBool = false;
                            break;
                    }
                    break;
            }
            return retBool;
        }

        #endregion

        #region Abgleichfelder Cap Medium

        /// <summary>
        /// max. Abgleichwert in pF wird in Backupwert geschrieben
        /// wird bei PostReadEvent aufgerufen
        /// </summary>
        [DtmFunction("max. Abgleichwert in pF wird in Backupwert geschrieben")]
        [UsedVariables("AdjustMaxPhysicalBackup,AdjustMaxPhyspF")]
        [UsedFunctions("")]
        public bool PostReadBackupMaxPhys(DtmMethodArgument arg)
        {
            // Writes the same backup variable as PostEditAdjustPhysical, so whichever of the two
            // runs last decides what postEditDeviceUnitCal later restores.
            arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMaxPhyspF").ValueDbl;
            return true;
        }

        /// <summary>
        /// min. Abgleichwert in pF wird in Backupwert geschrieben
        /// wird bei PostReadEvent aufgerufen
        /// </summary>
        [DtmFunction("min. Abgleichwert in pF wird in Backupwert geschrieben")]
        [UsedVariables("AdjustMinPhysicalBackup,AdjustMinPhyspF")]
        [UsedFunctions("")]
        public bool PostReadBackupMinPhys(DtmMethodArgument arg)
        {
            // This is the min counterpart of PostReadBackupMaxPhys; both write
            // AdjustMinPhysicalBackup.
            arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMinPhyspF").ValueDbl;
            return true;
        }

        /// <summary>
        /// Abgleichfelder LEVEL msg anzeigen in Abhängigkeit des DeviceType und der Messringkorrekturwahl
        /// Die Abhängigkeit von der Anzahl der Devices der Domain wird durch die Methode API-File SetVisibility kontrolliert
        /// </summary>
        [DtmFunction("Auswahl physikalisher Messwert der in der Abgleichseite angezeigt wird")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("IsOnline,ZalvarenSubDeviceId.IsHartDevice")]
        public bool IsLevelVisible(DtmMethodArgument arg)
        {
            // Visible only when online, the unit is not 153 and the device is not a HART device.
            // Offline, and online with unit 153, it is false.
            if (IsOnline(arg) == true && arg.Variables.GetVariable("DeviceUnit").ValueInt != 153)
            {
                ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // A HART device hides the level fields even when online with a unit other than
                // 153. In that case IsCapacitanceVisible is false too, so neither set of fields is
                // shown.
                if (zalvarenDevId.IsHartDevice())
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Abgleichfelder CAP Medium anzeigen in Abhängigkeit des DeviceType und der Messringkorrekturwahl
        /// Die Abhängigkeit von der Anzahl der Devices der Domain wird durch die Methode API-File SetVisibility kontrolliert
        /// </summary>
        [DtmFunction("Auswahl physikalisher Messwert der in der Abgleichseite angezeigt wird")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("IsOnline")]
        public bool IsCapacitanceVisible(DtmMethodArgument arg)
        {
            // This is the counterpart of IsLevelVisible: online with unit 153 is the only case
            // that shows it, whatever the bus type.
            if (IsOnline(arg) == true && arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
            {
                return true;
            }
            return false;
        }

        #endregion
        // -------------------  GRafik ---------------------------
        #region Statusanzeigen (Namur) / Diagnose / Statusmeldungen

        #region Diagnosetexte
        /// <summary>
        /// Herstellerspezifische Diagnosetexte
        /// </summary>
        [DtmFunction("Diagnosetexte für Gerätestatus/Messwertstatus")]
        [UsedVariables("")]
        [UsedFunctions("GetStatusText")]
        public override string GetStatusText(DtmMethodArgument arg, string statusNo)
        {
            // A status text that is not numeric, or is empty, leaves statusInt at 0. It then gets
            // the same empty text as OK, and the base class is not consulted.
            int statusInt = 0;

            try
            {
                statusInt = Int32.Parse(statusNo);
            }
            catch
            {
            }

            string retStr = "";
            // Numbers not listed here go to base.GetStatusText with the original string, so the
            // base class supplies texts for every other status.
            switch (statusInt)
            {
                case 0:                //  OK
                    retStr = "";
                    break;

                case 13://        eSensorError     "Gerätefehler - Nachregeln der Empfangskurven nicht erfolgreich. Bitte kontaktieren Sie unseren Service!";
                    retStr = arg.Dictionary.Text("3607");
                    break;

                case 17:// 			eCBevorCalib	"Konfigurationsfehler - Vakuummessung noch in Bearbeitung. Dichtungstest und Nachregeln der Empfangskurven noch nicht erfolgt!";
                    retStr = arg.Dictionary.Text("3608");
                    break;
                    // Statuswarning details
                case 34:// 			eEchoNoise 		"Elektronikdifferenzkurve out-of-range - Entstörvorgang lauft";
                    retStr = arg.Dictionary.Text("3609");
                    break;
                case 36:// 			eEmpty 			"außerhalb vom Messbereich - Entstörvorgang lauft";
                    retStr = arg.Dictionary.Text("3610");
                    break;

                // Statuses 40 to 49 all share dictionary text "3611".
                case 40://			eLBus 			"Stromunterbrechung - Tastsignal ausgefallen oder Magnetkontaktschalter vorübergehend geöffnet";
                case 41:// 			eLDefect 		"Sensor auf der Oberfläche aufgeliegen oder Durchgang einer Platte ohne Erkennung.";
                case 42:// 			eLHalfImmers 	"Sensoerdrah endet, messe im Metallrohr.";
                case 43:// 			eLFewLevel 		"Schaumbildung auf der Oberfläche oder Wellenberg";
                case 44:// 			eLDelay 		"Schnelle Pegeländerung.";
                case 45:// 			eLWire 			"Abschnitt des Schwimmerplattendrahts.";
                case 46:// 			eLMedium 		"Mehrphasen, starker Schaum oder trennbare Schichten.";
                case 47:// 			eLSpeed 		"Schnelle Bewegungen des Pegels.";
                case 48:// 			eLDetect 		"Durchgang einer Platte.";
                case 49:// 			eLPrimaryForO	"Pegeländerung von oberes Ende des Sensors in Richtung Sensorkopf";
                    retStr = arg.Dictionary.Text("3611");
                    break;
                    //  Statusfailure details
                case 113: //		eStatusWuFailure	Ueberwachung auf Masskreis oder Sonde (U_in out-of-range)
                    retStr = arg.Dictionary.Text("3612");
                    break;

                default:
                    retStr = base.GetStatusText(arg, statusNo);
                    break;
            }
            return retStr;
        }

        #endregion

        #region Iconsfür Statusanzeige
        /// <summary>
        /// Jedem Namur-Symbol wird ein Status zugeordnet
        /// </summary>
        [DtmFunction("Namur-Icon für Statusanzeige aus VVO Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo)
        {
            // An empty status gives an invisible icon before any parsing is done.
            if (statusNo == "")
            {
                return StatusIconId.unvisible;
            }

            // alle Warnungen
            int[] warningList = new int[] { 7, 11, 13, 14, 15, 16, 17, 21, 22, 26, 30, 44,
				52, 53, 62, 86, 100, 104, 110, 111, 112, 116, 125 };

            // alle Fehler
            int[] failureList = new int[] { 8, 12, 34, 35, 36, 37, 40, 41, 42, 43, 80, 113, 115 };

            //alle Wartung
            int[] maintenanceList = new int[] { 117 };

            // ok
            int status = IntParse(statusNo);
            // The tests run in order: 0, then 29, then the warning, failure and maintenance lists;
            // the first match wins. Example: "44" gives warning, "41" gives error, "117" gives
            // maintenance, and "45" gives unvisible because it is in no list.
            if (status == 0)
            {
                return StatusIconId.ok;
            }

            // suspended
            if (status == 29)
            {
                return StatusIconId.temporarilyInvalid;
            }

            // Warnungen
            for (int i = 0; i < warningList.Length; i++)
            {
                if (warningList[i] == status)
                {
                    return StatusIconId.warning;
                }
            }

            // Fehler
            for (int i = 0; i < failureList.Length; i++)
            {
                if (failureList[i] == status)
                {
                    return StatusIconId.error;
                }
            }

            // Maintenance
            for (int i = 0; i < maintenanceList.Length; i++)
            {
                if (maintenanceList[i] == status)
                {
                    return StatusIconId.maintenance;
                }
            }
            // Any number outside all the lists, including statuses that GetStatusText has a text
            // for, gets no visible icon.
            return StatusIconId.unvisible;
        }
        #endregion

        #region Import Parameter check

        /// <summary>
        /// Parameter des Devices 
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="result"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion,ApprovalWhg,RadarFrequency,MeasRangeMax,MeasRangeMin,CalSensorTypeSel")]
        [UsedFunctions("getImportValue")]
        public override bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData, ref ImportCheckItem[] result)
        {
            // The result starts as true, and every check that sets error also sets it to false.
            // Warnings never change it.
            bool retBool = true;
            ArrayList list = new ArrayList();

            // The sub-device ids parsed from the two SubDeviceType texts drive the type,
            // measuring-type, family and bus comparisons. The id from the context below only
            // chooses the first label.
            ZalvarenSubDeviceId importSubType = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId actSubDev = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // Device-Tag
            ImportCheckItem checkItem = new ImportCheckItem();

            ZalvarenSubDeviceId zalvarenDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The label text for the tag row depends on the measuring type of the context device,
            // not of the import.
            if (zalvarenDevId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
            {
                checkItem.Label = arg.Dictionary.Text("textB_sId_235");// Description:
            }
            else
            {
                checkItem.Label = arg.Dictionary.Text("3922");// Point-Tag:

            }
            //Description	
            checkItem.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            // The tag row sets neither IsRelevant nor Compatibility, so its state is never error.
            checkItem.ImportValue = getImportValue("DeviceTag", importData, arg);

            list.Add(checkItem);

            // Serial
            checkItem = new ImportCheckItem();
            checkItem.Label = arg.Dictionary.Text("1099");// Serial Number:
            //Serial	
            checkItem.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            checkItem.ImportValue = getImportValue("Serialnumber", importData, arg);
            list.Add(checkItem);

            // DeviceName
            checkItem = new ImportCheckItem();
            checkItem.Label = arg.Dictionary.Text("28");// Device:
            //DeviceName	
            String actualDeviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
            String importDeviceName = importData.GetVariable("DeviceName").ValueStr;

            checkItem.CurrentValue = actualDeviceName;
            checkItem.ImportValue = getImportValue("DeviceName", importData, arg);

            // The device row turns into an error when the type numbers differ as text, or when the
            // measuring types differ.
            checkItem.IsRelevant = true;

            // DeviceType
            if (importSubType.DeviceTypeNo != actSubDev.DeviceTypeNo)
            {
                checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                retBool = false;
            }
            // ZR und S duerfen nicht kompatibel sein
            if (importSubType.MeasType != actSubDev.MeasType)
            {
                // The only mismatch allowed is between barAbs and barRel in either direction.
                // Example: import barRel into current barAbs passes this check; import barAbs into
                // current barDif is an error.
                if ((importSubType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs)
                  || (importSubType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel))
                {
                    //ALLOW importSubType.MeasType-Typen gleichzeitig
                    if (
                        (actSubDev.MeasType != ZalvarenSubDeviceId.MeasuringTypes.barAbs)
                       && (actSubDev.MeasType != ZalvarenSubDeviceId.MeasuringTypes.barRel)
                        )
                    {
                        checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                        retBool = false;
                    }
                }
                else
                {
                    checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                    retBool = false;
                }
            }
            list.Add(checkItem);


            // Software-Version
            checkItem = new ImportCheckItem();
            checkItem.Label = arg.Dictionary.Text("2223");// Software version
            DeviceVersionInfo devVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            checkItem.CurrentValue = devVersion.ToString();
            checkItem.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            checkItem.IsRelevant = true;

            // A different family is always an error. Within the same family, a differing version
            // text only warns, and only when the current FirmwareVersion status is allDataLoaded.
            if (importSubType.FamilyName != actSubDev.FamilyName)
            {
                checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                retBool = false;
            }
            else if (checkItem.CurrentValue != checkItem.ImportValue)
            {
                if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    checkItem.Message = arg.Dictionary.Text("textC_sId_22");
                    checkItem.MessageType = ImportCheckItem.MessageRef.withCompatabilityInfo;
                    checkItem.Compatibility = ImportCheckItem.CompatibilityState.warning;
                }
            }

            list.Add(checkItem);

            // CommKind (HART/FF dann abfragen)

            checkItem = new ImportCheckItem();
            checkItem.Label = arg.Dictionary.Text("textB_sId_204");// HART
            checkItem.CurrentValue = actSubDev.BusTypeName;
            checkItem.ImportValue = importSubType.BusTypeName;
            checkItem.IsRelevant = true;
            // The bus type names must match exactly, so for example a HART data set cannot be
            // imported into a PB instance.
            if (importSubType.BusTypeName != actSubDev.BusTypeName)
            {
                checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                retBool = false;
            }
            list.Add(checkItem);

            // Approval Whg
            checkItem = new ImportCheckItem();
            checkItem.Label = arg.Dictionary.Text("11066");    // Approval
            // Both sides go through getImportValue, so the approval values are compared in the
            // same text form.
            checkItem.CurrentValue = getImportValue("ApprovalWhg", arg.Variables, arg);
            checkItem.ImportValue = getImportValue("ApprovalWhg", importData, arg);
            checkItem.IsRelevant = true;

            if (checkItem.CurrentValue != checkItem.ImportValue)
            {
                checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                retBool = false;
            }
            list.Add(checkItem);

            // Freq  (nur RTOP)
            if (
                 (importSubType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.radarTopp) &&
                 (actSubDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.radarTopp) &&
                 (actSubDev.Plattform == "P2")
                )
            {
                checkItem = new ImportCheckItem();
                checkItem.Label = arg.Dictionary.Text("31232"); // GUI.RF_SETUP;
                checkItem.CurrentValue = getImportValue("RadarFrequency", arg.Variables, arg);
                checkItem.ImportValue = getImportValue("RadarFrequency", importData, arg);
                checkItem.IsRelevant = true;
                list.Add(checkItem);

                // If RadarFrequency is missing on either side, no comparison is made and the row
                // stays without error.
                if ((arg.Variables.GetVariable("RadarFrequency") != null) &&
                    (importData.GetVariable("RadarFrequency") != null) &&
                    (arg.Variables.GetVariable("RadarFrequency").ValueInt != importData.GetVariable("RadarFrequency").ValueInt)
                    )
                {
                    // gibt es eine Alternative in der der Import statfinden kann
                    if (arg.Variables.GetVariable("RadarFrequency").ValueInt != 3 || importData.GetVariable("RadarFrequency").ValueInt != 4)
                    {
                        if (arg.Variables.GetVariable("RadarFrequency").ValueInt != 4 || importData.GetVariable("RadarFrequency").ValueInt != 3)
                        {
                            checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                            retBool = false;
                        }
                    }
                }
            }


            // measpressure range min/max
            if ((importSubType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) ||
                (importSubType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel) ||
                (importSubType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                )
            {
                checkItem = new ImportCheckItem();
                checkItem.Label = arg.Dictionary.Text("3385");
                checkItem.CurrentValue = getImportValue("MeasRangeMin", arg.Variables, arg) + " bar - " + getImportValue("MeasRangeMax", arg.Variables, arg) + " bar";
                checkItem.ImportValue = getImportValue("MeasRangeMin", importData, arg) + " bar - " + getImportValue("MeasRangeMax", importData, arg) + " bar";
                checkItem.IsRelevant = true;
                list.Add(checkItem);

                // The bounds are compared only when the current MeasRangeMax exists and is not
                // default data. Each bound must then match exactly, and either mismatch marks the
                // same row as error.
                if (
                    arg.Variables.GetVariable("MeasRangeMax") != null
                    && arg.Variables.GetVariable("MeasRangeMax").Status
                    != InstanceVariables.InstanceDataStatusTypes.defaultData
                  )
                {

                    if (arg.Variables.GetVariable("MeasRangeMin").ValueDbl != importData.GetVariable("MeasRangeMin").ValueDbl)
                    {
                        checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                        retBool = false;
                    }
                    if (arg.Variables.GetVariable("MeasRangeMax").ValueDbl != importData.GetVariable("MeasRangeMax").ValueDbl)
                    {
                        checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                        retBool = false;
                    }
                }
            }

            // Calibration->Actuator->Sensor Type (nur CapType)
            if (importSubType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap)
            {
                checkItem = new ImportCheckItem();
                checkItem.Label = arg.Dictionary.Text("4701");
                checkItem.ImportValue = getImportValue("CalSensorTypeSel", arg.Variables, arg);
                checkItem.IsRelevant = true;
                list.Add(checkItem);

                // pruefen, ob das Var in importData existiert
                InstanceVariable importVar = importData.GetVariable("CalSensorTypeSel");

                if (importVar != null)
                {
                    // pruefen, ob das Var in importData einen richtigen Wert enthält
                    if (
                        importVar.Status != InstanceVariables.InstanceDataStatusTypes.defaultData
                        && importVar.ValueInt != arg.Variables.GetVariable("CalSensorTypeSel").ValueInt
                      )
                    {
                        checkItem.Compatibility = ImportCheckItem.CompatibilityState.error;
                        retBool = false;
                    }
                }
            }

            // The result array is replaced by a new one that holds the rows in the order they were
            // added.
            result = new ImportCheckItem[list.Count];
            list.CopyTo(result);
            return retBool;
        }
        #endregion

        #endregion

    }
}

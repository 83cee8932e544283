/*
 * Builds selection lists, checks and enforces a fixed set of WHG parameter values, maps
 * device-variable codes to units and turns false-signal inputs into XML request strings. Every
 * method reads and writes named instance variables through arg.Variables.GetVariable or
 * devData.GetVariable, so those variables are the state the methods share. The WHG methods work as
 * a chain. CheckWhg decides from the device type whether WHG is offered at all. PreChangeCheckWhg
 * asks the user and calls CheckWhgParameter only to inspect the values. PostEditChangeWhg calls
 * CheckWhgParameter again, this time letting it rewrite non-conforming values.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Common functions provided by ZALVAREN, which are not implemented in EDDL, but frequently used
    /// in EDevice DTM (= DTM auf Basis Endgeräte-Beschreibung)
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// returns the selectionlist for function InterfaceEchoSelectionList
        /// </summary>
        /// <param name="arg">Method Arguments</param>
        /// <returns>selectionlist</returns>
        [DtmFunction("Auswahl Trennschichtecho")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList InterfaceEchoSelectionList(DtmMethodArgument arg)
        {
            // A new list is built on every call. Item keys run "0" to "2" in the order added, and
            // each display text is looked up in arg.Dictionary by its key, so the shown text
            // depends on the dictionary passed in.
            SelectionList interfaceEchoSelectionList = new SelectionList();
            interfaceEchoSelectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("teamA_sId_91")));
            interfaceEchoSelectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("teamA_sId_92")));
            interfaceEchoSelectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("teamB_sId_141223_090716")));
            return interfaceEchoSelectionList;
        }


        /// <summary>
        /// returns the selectionlist for function ProbeLengthCalculationActionList
        /// </summary>
        /// <param name="arg">Method Arguments</param>
        /// <returns>selectionlist</returns>
        [DtmFunction("Sondenlänge automatisch bestimmen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ProbeLengthCalculationActionList(DtmMethodArgument arg)
        {
            // Uses the same pattern as the echo list: three string keys "0", "1" and "2", each
            // with a text looked up by key in arg.Dictionary at call time.
            SelectionList probeLengthCalculationActionList = new SelectionList();
            probeLengthCalculationActionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            probeLengthCalculationActionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("teamB_sId_141223_110924")));
            probeLengthCalculationActionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("5323")));

            return probeLengthCalculationActionList;
        }


        #region "WHG"

        /// <summary>
        /// Prüft und ändert WHG Parameter
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="changeParameters"></param>
        /// <returns></returns>
        [DtmFunction("Prüft und ändert WHG Parameter")]
        [UsedVariables("SubDeviceType," +
                       "Level_AdjustmentData_MaxPhysicalValue," +
                       "AdjustMaxPhysical," +
                       "Level_AdjustmentData_MinPhysicalValue," +
                       "Level_AdjustmentData_MaxPercentValue," +
                       "Level_AdjustmentData_MinPercentValue," +
                       "Interface_AdjustmentData_MaxPhysicalValue," +
                       "Interface_AdjustmentData_MinPhysicalValue," +
                       "Interface_AdjustmentData_MaxPercentValue," +
                       "Interface_AdjustmentData_MinPercentValue," +
                       "EchoLossDetection_Mode," +
                       "EchoLossDetection_EchoLossTime," +
                       "MainCurrentOutput_Configuration_GradientType," +
                       "MainCurrentOutput_Configuration_ErrorCurrentType," +
                       "AnalogChannel2_CurrentOutputData_ErrorCurrentType," +
                       "AdjustMaxPhysical," +
                       "AdjustMinPhysical," +
                       "AdjustMaxPercent," +
                       "AdjustMinPercent," +
                       "EchoDecider_FaultSignalOnLossOfEcho," +
                       "EchoDecider_MaxTimeForInvisibleLevelEcho," +
                       "CurrentModeSel," +
                       "CurrentFailureModeSel," +
                       "PA_FB1_Channel_Data," +
                       "PA_FB1_OutScale_UnitCode," +
                       "PA_FB1_FSafeType," +
                       "PA_FB1_OutScale_HiScale," +
                       "PA_FB1_OutScale_LoScale," +
                       "PA_FB1_PVscale_HiScale," +
                       "PA_FB1_PVscale_LoScale")]
        [UsedFunctions("IsInterfaceApp")]
        public override bool CheckWhgParameter(DtmMethodArgument arg, bool changeParameters)
        {
            // Starts out conforming, and each failing check clears the flag. No check returns
            // early, so with changeParameters true one call corrects every deviation, and with
            // false it only reports without touching any variable.
            bool conforming = true;
            // The device type is parsed from the SubDeviceType string. Its measuring type selects
            // the branch below, and its HART and bus type decide whether the current-output and
            // Profibus blocks run.
            ZalvarenSubDeviceId gerType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            // Only the flex and puls branches contain checks. For the other listed types, and for
            // any unlisted type, the result depends on the Profibus block alone.
            switch (gerType.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    #region ProfiProbe
                    // The physical pair counts as non-conforming when max is greater than or equal
                    // to min. For example, max 10 and min 2 is flagged, and the swap below turns
                    // it into max 2 and min 10.
                    if (arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl >= arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl)
                    {
                        conforming = false;
                        if (changeParameters)
                        {
                            // The old max is saved before it is overwritten, so the two values can
                            // be exchanged. SetOfflineChanged follows each write so that both
                            // swapped variables are marked as changed.
                            double temp = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineChanged();
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl = temp;
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineChanged();
                        }
                    }

                    // The percent pair is flagged the other way round, when max is less than or
                    // equal to min. Max 0 and min 100 becomes max 100 and min 0. Equal values are
                    // flagged in both pairs, and swapping leaves them equal.
                    if (arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl <= arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl)
                    {
                        conforming = false;
                        if (changeParameters)
                        {
                            double temp = arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").SetOfflineChanged();
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl = temp;
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").SetOfflineChanged();
                        }
                    }

                    // The interface pairs are checked only when IsInterfaceApp is true. They
                    // follow the same two rules as the level pairs: physical max must be below
                    // min, and percent max must be above min.
                    if (IsInterfaceApp(arg))
                    {
                        if (arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl >= arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl)
                        {
                            conforming = false;
                            if (changeParameters)
                            {
                                double temp = arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl = arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").SetOfflineChanged();
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl = temp;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").SetOfflineChanged();
                            }
                        }

                        if (arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").ValueDbl <= arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").ValueDbl)
                        {
                            conforming = false;
                            if (changeParameters)
                            {
                                double temp = arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").ValueDbl = arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").SetOfflineChanged();
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").ValueDbl = temp;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").SetOfflineChanged();
                            }
                        }
                    }

                    //Notification for lost producedt détected
                    if (arg.Variables.GetVariable("EchoLossDetection_Mode").ValueInt != 1)
                    {
                        // EchoLossDetection_Mode must be exactly 1. Any other value, including 0,
                        // makes the result non-conforming and is replaced by 1 in change mode.
                        conforming = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoLossDetection_Mode").ValueInt = 1;
                            arg.Variables.GetVariable("EchoLossDetection_Mode").SetOfflineChanged();
                        }
                    }

                    // EchoLossTime must be exactly 15. Both larger and smaller values are flagged
                    // and reset to 15.
                    if (arg.Variables.GetVariable("EchoLossDetection_EchoLossTime").ValueInt != 15)
                    {
                        conforming = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoLossDetection_EchoLossTime").ValueInt = 15;
                            arg.Variables.GetVariable("EchoLossDetection_EchoLossTime").SetOfflineChanged();
                        }
                    }

                    //only HART-Devices 
                    if (gerType.IsHartDevice())
                    {
                        // Runs only for HART devices. The main current output gradient type must
                        // be 0.
                        if (arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt != 0)
                        {
                            conforming = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt = 0;
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").SetOfflineChanged();
                            }
                        }

                        // The main error current type accepts either 0 or 4. Any other value is
                        // flagged and reset to 0, while an existing 4 is left alone.
                        if ((arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt != 0)
                            && (arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt != 4))
                        {
                            conforming = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt = 0;
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").SetOfflineChanged();
                            }
                        }

                        // The second channel's gradient type is checked only when
                        // CurrentOutput2Visible returns true. It must be 0.
                        if (CurrentOutput2Visible(arg))
                        {
                            if (arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt != 0)
                            {
                                conforming = false;
                                if (changeParameters)
                                {
                                    arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt = 0;
                                    arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").SetOfflineChanged();
                                }
                            }
                        }

                        // The second channel's error current type is checked for every HART flex
                        // device, whether or not CurrentOutput2Visible is true. It uses the same
                        // accepted values as the main output, 0 or 4, and resets to 0.
                        if ((arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt != 0)
                            && (arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt != 4))
                        {
                            conforming = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt = 0;
                                arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").SetOfflineChanged();
                            }
                        }
                    }
                    #endregion
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    #region Pulsar
                    //Process Value PV
                    if (arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl)
                    {
                        // The puls physical adjustment pair follows the same rule as the flex
                        // level pair. It is flagged when max is greater than or equal to min, and
                        // it is swapped in change mode.
                        conforming = false;
                        if (changeParameters)
                        {
                            double temp = arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = temp;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }
                    }

                    if (arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl <= arg.Variables.GetVariable("AdjustMinPercent").ValueDbl)
                    {
                        // The puls percent pair is flagged when max is less than or equal to min.
                        // Swapping, for example, 0 and 100 gives max 100 and min 0.
                        conforming = false;
                        if (changeParameters)
                        {
                            double temp = arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl = arg.Variables.GetVariable("AdjustMinPercent").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPercent").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPercent").ValueDbl = temp;
                            arg.Variables.GetVariable("AdjustMinPercent").SetOfflineChanged();
                        }
                    }

                    //Notification for lost producedt détected
                    if (arg.Variables.GetVariable("EchoDecider_FaultSignalOnLossOfEcho").ValueInt != 1)
                    {
                        // FaultSignalOnLossOfEcho must be exactly 1. Any other value is replaced
                        // by 1 in change mode.
                        conforming = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoDecider_FaultSignalOnLossOfEcho").ValueInt = 1;
                            arg.Variables.GetVariable("EchoDecider_FaultSignalOnLossOfEcho").SetOfflineChanged();
                        }
                    }

                    // Only an upper bound is enforced here. A value above 60 is clamped, so 90
                    // becomes 60, while 60 and anything below, including 0 or negative values,
                    // pass.
                    if (arg.Variables.GetVariable("EchoDecider_MaxTimeForInvisibleLevelEcho").ValueInt > 60)
                    {
                        conforming = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoDecider_MaxTimeForInvisibleLevelEcho").ValueInt = 60;
                            arg.Variables.GetVariable("EchoDecider_MaxTimeForInvisibleLevelEcho").SetOfflineChanged();
                        }
                    }

                    //only HART-Devices 
                    if (gerType.IsHartDevice())
                    {
                        // Runs for HART puls devices only. CurrentModeSel must be 0.
                        if (arg.Variables.GetVariable("CurrentModeSel").ValueInt != 0)
                        {
                            conforming = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("CurrentModeSel").ValueInt = 0;
                                arg.Variables.GetVariable("CurrentModeSel").SetOfflineChanged();
                            }
                        }

                        // CurrentFailureModeSel accepts 1 or 2. Any other value, such as 0 or 3,
                        // is flagged and set to 1.
                        if ((arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt != 1)
                            && (arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt != 2))
                        {
                            conforming = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt = 1;
                                arg.Variables.GetVariable("CurrentFailureModeSel").SetOfflineChanged();
                            }
                        }
                    }
#endregion
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    #region Capaflex
                    #endregion
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    #region Sonic
                    #endregion
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.vib:
                    #region Vibration
                    #endregion
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                    #region ProTrac
                    #endregion
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    #region BarDif
                    #endregion
                    break;
            }

            #region PROFIBUS  
            //only Profibus-devices
            if (gerType.BusType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                // Runs after the measuring-type switch for any device whose bus type is pb, so it
                // also covers types with no checks of their own. Each of the seven variables is
                // compared with one fixed integer and overwritten with it in change mode.
                if (arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt != 264)
                {
                    conforming = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt = 264;
                        arg.Variables.GetVariable("PA_FB1_Channel_Data").SetOfflineChanged();
                    }
                }

                if (arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt != 1342)
                {
                    conforming = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = 1342;
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                    }
                }

                if (arg.Variables.GetVariable("PA_FB1_FSafeType").ValueInt != 1)
                {
                    conforming = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_FSafeType").ValueInt = 1;
                        arg.Variables.GetVariable("PA_FB1_FSafeType").SetOfflineChanged();
                    }
                }

                // The scale limits are read and written through ValueInt, so they are compared and
                // set as whole numbers.
                if (arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueInt != 100)
                {
                    conforming = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueInt = 100;
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                    }
                }

                if (arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueInt != 0)
                {
                    conforming = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueInt = 0;
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();
                    }
                }

                if (arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").ValueInt != 100)
                {
                    conforming = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").ValueInt = 100;
                        arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").SetOfflineChanged();
                    }
                }


                if (arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").ValueInt != 0)
                {
                    conforming = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").ValueInt = 0;
                        arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").SetOfflineChanged();
                    }
                }
            }


            #endregion

            // True only if no check in the type branch or in the Profibus block found a deviation.
            // This holds whether or not the values were corrected in this call.
            return conforming;
        }

        /// <summary>
        /// Linearisierung in WHG Geräten erlaubt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ab bestimmten Firmwareversionen kann in WHG Geräten auch die Linearisierung verwendet werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private bool linearizationWithWhgAllowed(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Prüft ob das Gerät WHG unterstützt
        /// </summary>
        /// <param name="context">Methoden-Context</param>
        /// <param name="version">SR-Version == OprMth</param>
        /// <returns></returns>
        [DtmFunction("Prüft ob das Gerät WHG unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("IsSR68")]
        public override bool CheckWhg(DtmContext context, int version)
        {
            // Defaults to false, so a device type without the ApprovalWhg flag in its type data
            // never gets WHG support.
            bool approvalWhg = false;
            if (context.TypeData.ApprovalWhg)
            {
                approvalWhg = true;
                ZalvarenSubDeviceId gerType = new ZalvarenSubDeviceId(context.DeviceTypeId);
                #region general
                // The ff and modbus bus types are excluded. The measuring-type switch below can
                // only clear the flag, never set it back to true, so this exclusion cannot be
                // overridden.
                if ((gerType.BusType == ZalvarenSubDeviceId.BusTypes.ff) || (gerType.BusType == ZalvarenSubDeviceId.BusTypes.modbus))
                {
                    approvalWhg = false;
                }
                switch (gerType.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        #region Pulsar
                        // A puls device loses support only when IsSR68 is true for its device type
                        // id. Other puls devices keep the value set above.
                        if (IsSR68(context.DeviceTypeId))
                        {
                            approvalWhg = false;
                        }
                        #endregion
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                        #region Sonic
                        // Sonic devices never support WHG, whatever their bus type.
                        approvalWhg = false;
                        #endregion
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        #region DRUCK
                        #endregion
                        // barDif devices are excluded the same way. Measuring types not listed in
                        // the switch keep the result of the bus check. For example, a flex device
                        // on a non-excluded bus with ApprovalWhg set returns true.
                        approvalWhg = false;
                        break;
                }
                #endregion
            }

            // Depends only on the context's device type id and type data. The version parameter is
            // not read here.
            return approvalWhg;
        }

        
        /// <summary>
        /// Pre Edit Methode für WHG
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Pre Edit Methode für WHG")]
        [UsedVariables("")]
        [UsedFunctions("CheckWhgParameter")]
        public virtual bool PreChangeCheckWhg(DtmMethodArgument arg)
        {
            #region normativer Anteil
            //WHG-Wert ändern
            if (arg.ValueToCheck == "1")
            {
                //Einstellungen nach WHG umstellen (Q als 0)?
                VvoDialogResult vvoDialogResult = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3403"), VvoMessageBoxButtons.OKCancel);
                // This branch is taken when the proposed value is "1". The user is first asked
                // with dictionary text 3403, and any answer other than OK rejects the change by
                // returning false.
                if (vvoDialogResult == VvoDialogResult.OK)
                {
                    // Called in check-only mode, so no variable is changed while the user is still
                    // deciding. Any correction is left to PostEditChangeWhg.
                    bool conforming = CheckWhgParameter(arg, false);
                    if (conforming)
                    {   //Einstellungen passen bereits zur WHG
                        // When the settings already conform, the result is forced to OK so that
                        // the second question is skipped.
                        vvoDialogResult = VvoDialogResult.OK;
                    }
                    else
                    { //Einstellungen anpassen
                        // When some settings deviate, a second question (text 3404) asks whether
                        // to go ahead. Its answer alone decides the outcome.
                        vvoDialogResult = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3404"), VvoMessageBoxButtons.OKCancel);
                    }

                    // Returns true only if the user confirmed every question that was shown: one
                    // question when the settings conform, two when they do not.
                    if (vvoDialogResult == VvoDialogResult.OK)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else //Einstellungen nicht nach WHG umstellen (Q als 0)?
                {
                    return false;
                }
            }
            else //WHG ausschalten --> Einstellungen unabhänig vom WHG-Schalter behalten 
            {
                //WHG deaktivieren?
                VvoDialogResult vvoDialogResult = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3406"), VvoMessageBoxButtons.OKCancel);
                // Any proposed value other than "1", including an empty string, is treated as
                // switching WHG off. The change is accepted only on OK to the question with text
                // 3406, and the existing settings are left as they are.
                if (vvoDialogResult == VvoDialogResult.OK)
                {
                    return true;
                }
                return false;
            }
            #endregion
        }
        /// <summary>
        /// Post Edit Methode für WHG
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Post Edit Methode für WHG")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("CheckWhgParameter")]
        public void PostEditChangeWhg(DtmMethodArgument arg)
        {
            // The settings are rewritten only when ApprovalWhg is 1. The conformity result is
            // discarded, and any other value leaves all parameters untouched.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                CheckWhgParameter(arg, true);
            }
        }


        #endregion

        /// <summary>
        /// Wenn nach einer Längeneinheit gefragt wird,
        /// muss auch die Anzeigelänge und die Phase 2-einheit geändert werden
        /// </summary>
        /// <param name="arg">argumente</param>
        [DtmFunction("Längenabhängige Einheiten ändern und abh. Variablen umrechnen")]
        [UsedVariables("")]
        [UsedFunctions("ChangeLengthDependendUnit")]
        public void PostEditChangeLengthDependendUnits(DtmMethodArgument arg)
        {
            // Both unit variables are updated against the same DeviceUnit, each independently.
            // Passing true sends any change through ChangeVariable rather than a direct write.
            ChangeLengthDependendUnit(arg, "VelocityUnit", true);
            ChangeLengthDependendUnit(arg, "DampingUnit", true);
        }

        /// <summary>
        /// Wenn nach einer Längeneinheit gefragt wird,
        /// muss auch die Anzeigelänge und die Phase 2-einheit geändert werden
        /// </summary>
        /// <param name="arg">argumente</param>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("ChangeVariable")]
        private void ChangeLengthDependendUnit(DtmMethodArgument arg, string unitVar, bool changeVariables)
        {
            // DeviceUnit is the length unit that decides which of the two related unit codes the
            // dependent variable must hold.
            int langeinheit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
            int phase2;

            // A value of zero means no change. It remains zero when no rule below matches,
            // including for a unit variable name the switch does not handle.
            phase2 = 0;
            InstanceVariable phaseVar = arg.Variables.GetVariable(unitVar);
            // If the named unit variable does not exist, the method returns without doing
            // anything.
            if (phaseVar != null)
            {
                switch (unitVar)
                {
                    case "VelocityUnit":
                        // Example: if VelocityUnit holds the code mapped from HART 120 and
                        // DeviceUnit holds the code mapped from 44, phase2 becomes the code mapped
                        // from 1004. The second rule maps that back when DeviceUnit matches the
                        // code from 45. Every code is resolved through UnitList for arg.Context.
                        if ((phaseVar.ValueInt == UnitList.GetUnitCodeFromHart(120, arg.Context)) && (langeinheit == UnitList.GetUnitCodeFromHart(44, arg.Context)))
                            phase2 = UnitList.GetUnitCodeFromHart(1004, arg.Context);

                        // This is the reverse direction. A dependent unit already paired with the
                        // other length unit is switched back, so toggling DeviceUnit between the
                        // two codes keeps the dependent unit in step.
                        if ((phaseVar.ValueInt == UnitList.GetUnitCodeFromHart(1004, arg.Context)) && (langeinheit == UnitList.GetUnitCodeFromHart(45, arg.Context)))
                            phase2 = UnitList.GetUnitCodeFromHart(120, arg.Context);


                        break;
                    case "DampingUnit":
                        // DampingUnit toggles between the codes mapped from HART 1007 and 1008
                        // under the same two DeviceUnit conditions used for velocity.
                        if ((phaseVar.ValueInt == UnitList.GetUnitCodeFromHart(1007, arg.Context)) && (langeinheit == UnitList.GetUnitCodeFromHart(44, arg.Context)))
                            phase2 = UnitList.GetUnitCodeFromHart(1008, arg.Context);

                        if ((phaseVar.ValueInt == UnitList.GetUnitCodeFromHart(1008, arg.Context)) && (langeinheit == UnitList.GetUnitCodeFromHart(45, arg.Context)))
                            phase2 = UnitList.GetUnitCodeFromHart(1007, arg.Context);

                        break;


                }
                // Only a positive code is applied. If a mapping yields zero or a negative code,
                // the variable is left unchanged.
                if (phase2 > 0)
                {
                    if (changeVariables)
                    {
                        // With changeVariables true, the new code goes to ChangeVariable as a
                        // string together with arg.ParameterList. Otherwise ValueInt is written
                        // directly, with no further handling.
                        ChangeVariable(unitVar, phase2.ToString(), arg, arg.ParameterList);
                    }
                    else
                        phaseVar.ValueInt = phase2;

                }
            }
        }

        /// <summary>
        /// Prüfung, ob alle Parameter für die Dichtebestimmung im Gerät vorhanden sind.
        /// Funktion erwartet noch den Requested device, nicht den aktuellen.
        /// </summary>
        /// <param name="devData">Gerätedaten</param>
        /// <returns>true = Upload notwendig</returns>
        [DtmFunction("Sind alle zur Berechnung notwendigen Parameter im Gerät gespeichert?")]
        [UsedVariables("MediumType,ApplicationTypeLiquids")]
        [UsedFunctions("")]
        public bool StartDielectricAssiDn(InstanceVariables devData)
        {
            // Defaults to no upload. An upload is needed unless both MediumType and
            // ApplicationTypeLiquids are fully loaded.
            bool uploadNeeded = false;
            if (devData.GetVariable("MediumType").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                // MediumType is loaded but ApplicationTypeLiquids is not, so an upload is still
                // needed.
                if (devData.GetVariable("ApplicationTypeLiquids").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    uploadNeeded = true;
                }
            }
            else
            {
                // When MediumType itself is not fully loaded, an upload is needed without looking
                // at ApplicationTypeLiquids.
                uploadNeeded = true;
            }

            return uploadNeeded;
        }

        [DtmFunction("xml-String für die Action-Function: FalseSignalActionFlexP3 aufbauen")]
        [UsedVariables("ProfileManualAction_Action,ProfileManualAction_Distance,DeviceUnit")]
        [UsedFunctions("")]
        public string FalseSignalActionFlexP3(InstanceVariables devData)
        {
            // The request is marked as a false-signal request. It carries the manual action code,
            // its distance and the DeviceUnit code, so the distance is sent together with its
            // unit.
            RequestEchoCurvesP3 echoCurveRequest = new RequestEchoCurvesP3();
            echoCurveRequest.FalseSignal = true; //Falsches Signal
            echoCurveRequest.FalseSignalAction = devData.GetVariable("ProfileManualAction_Action").ValueInt; //Falsches Signal Manuell
            echoCurveRequest.FalseSignalFunctionDistance = devData.GetVariable("ProfileManualAction_Distance").ValueDbl; //ProfileManualAction_Distance
            echoCurveRequest.UnitCode = devData.GetVariable("DeviceUnit").ValueInt;
            // ResetModified is called only after both values have been copied into the request, so
            // the request still holds what the user entered.
            devData.GetVariable("ProfileManualAction_Action").ResetModified();
            devData.GetVariable("ProfileManualAction_Distance").ResetModified();
            // The return value is the XML text of the request as produced by SerializeXml. Nothing
            // is sent to the device here.
            return echoCurveRequest.SerializeXml();
        }

        [DtmFunction("xml-String für die Action-Function: FalseSignalActionP3 aufbauen")]
        [UsedVariables("FalseSignalFunctionSel,FalseSignalFunctionRangeFrom,FalseSignalFunctionRangeTo,FalseSignalFunctionDistance,DeviceUnit")]
        [UsedFunctions("")]
        public string FalseSignalActionP3(InstanceVariables devData)
        {
            // Same as the flex variant, but the request also carries the from and to range of the
            // false-signal function as well as the single distance.
            RequestEchoCurvesP3 echoCurveRequest = new RequestEchoCurvesP3();
            echoCurveRequest.FalseSignal = true; //Falsches Signal
            echoCurveRequest.FalseSignalAction = devData.GetVariable("FalseSignalFunctionSel").ValueInt; //Falsches Signal Aktion
            echoCurveRequest.FalseSignalFunctionRangeFrom = devData.GetVariable("FalseSignalFunctionRangeFrom").ValueDbl; //FalseSignalFunctionRangeFrom
            echoCurveRequest.FalseSignalFunctionRangeTo = devData.GetVariable("FalseSignalFunctionRangeTo").ValueDbl; //FalseSignalFunctionRangeTo
            echoCurveRequest.FalseSignalFunctionDistance = devData.GetVariable("FalseSignalFunctionDistance").ValueDbl; //FalseSignalFunctionDistance
            echoCurveRequest.UnitCode = devData.GetVariable("DeviceUnit").ValueInt;
            // ResetModified is called on each of the four consumed inputs after they are copied.
            // DeviceUnit is only read, so its state is not touched.
            devData.GetVariable("FalseSignalFunctionSel").ResetModified();
            devData.GetVariable("FalseSignalFunctionRangeFrom").ResetModified();
            devData.GetVariable("FalseSignalFunctionRangeTo").ResetModified();
            devData.GetVariable("FalseSignalFunctionDistance").ResetModified();
            return echoCurveRequest.SerializeXml();
        }

        [DtmFunction("")]
        [UsedVariables("DeviceVariableCodeForPV")]
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForPVUnit(DtmMethodArgument arg)
        {
            // The PV's stored device-variable code string is passed to DeviceVariableCodeUnit, so
            // the PV unit follows whatever that code maps to.
            return DeviceVariableCodeUnit(arg,arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueStr);
        }

        [DtmFunction("")]
        [UsedVariables("DeviceVariableCodeForSV")]
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForSVUnit(DtmMethodArgument arg)
        {
            // Same delegation as for PV, using the code stored in DeviceVariableCodeForSV.
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueStr); 
        }

        [DtmFunction("")]
        [UsedVariables("DeviceUnit,Level_Scaling_ScalingUnit,Interface_Scaling_ScalingUnit,Level_ReliabilityValue_Unit,Interface_ReliabilityValue_Unit,TemperatureUnit")]
        [UsedFunctions("")]
        public override int DeviceVariableCodeUnit(DtmMethodArgument arg, string id)
        {
            // Any id not listed below keeps this default, which is also the value returned for ids
            // "1", "2", "7" and "8".
            int returnValue = 57;
            // The id is matched as an exact string, so "03" or " 3" do not match "3" and fall back
            // to the default.
            switch (id)
            {
                // These five ids take their unit from DeviceUnit, so they change whenever the
                // length unit changes.
                case "0":
                case "6":
                case "4":
                case "10":
                case "12":
                    returnValue = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case "1":
                case "2":
                case "7":
                case "8":
                    returnValue = 57;
                    break;
                // Ids "3" and "9" return the scaling unit for level and interface respectively.
                case "3":
                    returnValue = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
                    break;
                case "9":
                    returnValue = arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").ValueInt;
                    break;
                // Ids "5" and "11" return the reliability-value unit for level and interface.
                case "5":
                    returnValue = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case "11":
                    returnValue = arg.Variables.GetVariable("Interface_ReliabilityValue_Unit").ValueInt;
                    break;
                case "13":
                    // Id "13" always returns this fixed code, no matter what is in the instance
                    // variables.
                    returnValue = 255;
                    break;
                case "14":
                    returnValue = arg.Variables.GetVariable("TemperatureUnit").ValueInt;
                    break;
            }

            return returnValue;
        }

        [DtmFunction("Parameter (Einheiten), die zum Auslesen der Schleppzeiger benötigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMinMaxUnitInfo(DtmMethodArgument arg, string parName)
        {
            // Flex device types and all other device types use separate name lists. Matching is by
            // exact, case-sensitive name.
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                // For flex devices, the level and interface distance and height units, their
                // reliability units and the electronics temperature unit are reported.
                if (parName == "Interface_PhysicalDistanceAndHeightValues_Unit1" || parName == "Interface_ReliabilityValue_Unit" || parName == "Level_PhysicalDistanceAndHeightValues_Unit1" || parName == "Level_ReliabilityValue_Unit" || parName == "ElectronicTemperatureValue_Unit")
                {
                    return true;
                }
                return false;
            }
            else
            {
                // For all other devices only TemperatureUnit, DeviceUnit and
                // Level_ReliabilityValue_Unit count. Any other name, including a flex-only one,
                // returns false.
                if (parName == "TemperatureUnit" || parName == "DeviceUnit" || parName == "Level_ReliabilityValue_Unit")
                {
                    return true;
                }
                return false;
            }
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditSecValueXUnit(DtmMethodArgument arg)
        {
        }


        /// <summary>
        /// Überlagerte Gasphase vorbelegen
        /// Feld "Überlagerte Gasphase" muss nullpunktsbezogen belegt werden
        /// </summary>
        /// <param name="arg">Methodenargumente</param>
        [DtmFunction("Überlagerte Gasphase vorbelegen")]
        [UsedVariables("MediumType,ApplicationTypeLiquids,OverlappedGasPhase")]
        [UsedFunctions("ProbeTypeCoaxRef,ProbeTypeCableRef")]
        public void PostEditApplicationTypeLiquids(DtmMethodArgument arg)
        {
            // Nothing happens unless MediumType is 0. For any other medium type,
            // OverlappedGasPhase keeps its value.
            if (arg.Variables.GetVariable("MediumType").ValueInt == 0) // Mediumtyp Flüssigkeit
            {
                //Variable Überlagerte Gasphase wird nur bei Koaxialsonde oder bei Ölbeurteilung verändert.
                bool setVariable = false;
                // For a coax probe, application types 2 and 3 both select the reset.
                if (ProbeTypeCoaxRef(arg))
                {
                    if ((arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 2) || //Wasserbasierte Emulsionen
                        (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3))  //Nichtwasserbasierte Emulsionen
                    {
                        setVariable = true;
                    }
                }
                
                // For a cable probe, only application type 3 selects the reset. Both probe checks
                // run, so if either one matches, the variable is reset.
                if (ProbeTypeCableRef(arg))
                {
                    if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3)  //Nichtwasserbasierte Emulsionen
                    {
                        setVariable = true;
                    }
                }

                if (setVariable)
                {
                    // The write happens only when the value is not already 0, so an unchanged
                    // variable keeps its status.
                    if (arg.Variables.GetVariable("OverlappedGasPhase").ValueInt != 0)
                    {
                        //überlagerte Gasphase ändern
                        arg.Variables.GetVariable("OverlappedGasPhase").ValueInt = 0;
                        // The status is set directly to validModified instead of calling
                        // SetOfflineChanged.
                        arg.Variables.GetVariable("OverlappedGasPhase").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }
                }
            }
        }

        /// <summary>
        /// Überlagerte Gasphase vorbelegen
        /// Feld "Überlagerte Gasphase" muss nullpunktsbezogen belegt werden
        /// </summary>
        /// <param name="arg">Methodenargumente</param>
        [DtmFunction("Überlagerte Gasphase vorbelegen")]
        [UsedVariables("")]
        [UsedFunctions("PostEditApplicationTypeLiquids")]
        public void PostEditProbeFlex_Type(DtmMethodArgument arg)
        {
            // Changing the probe type runs the same gas-phase check, because the outcome depends
            // on both the probe type and the application type.
            PostEditApplicationTypeLiquids(arg);
        }

        /// <summary>
        /// Wenn der Auswahlwert des Fisco-Gerinnetyps geändert wird,
        /// muss auch der Wert der 'stupid'-Variable geändert werden
        /// </summary>
        /// <param name="arg">Methodenargumente</param>
        [DtmFunction("Gerinnetyp auf möglichen Defaultwert ändern")]
        [UsedVariables("FlowOpenChannelTypePreselection,DeviceUnit,FlowIscoFlowUnit,FlowOpenChannelType")]
        [UsedFunctions("")]
        public void PostEditFlowOpenChannelTypePreselection(DtmMethodArgument arg)
        {
            // Stays 0 when the preselection is not 1 to 5, so an unknown selection writes 0 to
            // FlowOpenChannelType.
            int newWert = 0;

            // Each preselection value from 1 to 5 maps to one fixed channel-type code, as shown in
            // the cases below.
            int auswahlWert = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            switch (auswahlWert)
            {
                case 1:
                    newWert = 6;  //parshall rechteck
                    break;
                case 2:
                    newWert = 241;  //v-Notch 90°
                    break;
                case 3:
                    newWert = 10; //wehr rechteck
                    break;
                case 4:
                    newWert = 9; //isco
                    // Only selection 4 also sets FlowIscoFlowUnit. It gets the code mapped from
                    // HART 24 when DeviceUnit equals the code mapped from 45, and the code mapped
                    // from 26 otherwise.
                    if (arg.Variables.GetVariable("DeviceUnit").ValueInt == UnitList.GetUnitCodeFromHart(45, arg.Context))
                    {
                        arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);

                    }
                    else
                    {
                        arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context);

                    }
                    break;
                case 5:
                    newWert = 128; //Palmer Bowls
                    break;
            }
            // Always written, including 0 for an unknown selection. This runs after the switch, so
            // the Isco flow unit is already set when the type changes to 9.
            arg.Variables.GetVariable("FlowOpenChannelType").ValueInt = newWert;
        }

        /// <summary>
        /// Post Edit für die Auswahl des Ersten HART-Wert(PV)
        /// </summary>
        /// <param name="arg">Methodenargumente</param>
        [DtmFunction("Post Edit für die Auswahl des Ersten HART-Wert(PV)")]
        [UsedVariables("DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange")]
        [UsedFunctions("")]
        public override void PostEditDeviceVariableCodeForPV(DtmMethodArgument arg)
        {
            //When the PV was changed, the values of PV (sw- and lower range value) have to be updated.
            if (arg.Variables.GetVariable("DeviceVariableCodeForPV").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                // The range values themselves are not changed. Both are only marked as changed,
                // and only when the PV selection's status is validModified.
                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").SetOfflineChanged();
                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").SetOfflineChanged();
            }
        }
    }
}

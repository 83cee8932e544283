/*
 * Answers device-description rule queries for a DTM. Each query is evaluated against one
 * DtmMethodArgument, reading its context (connection, lock and mode flags, online device info),
 * its instance variables and its text dictionary. The lock predicates combine
 * CommunicationPossible, DeviceUnLocked, OnlineInfo.LockState and, outside synchronized mode,
 * IsDeviceConnected; DeviceLockedNoteVisible negates DeviceLockedEnabled, which builds on
 * DeviceLocked. Selection lists pair fixed codes with dictionary texts, and post-read/post-edit
 * hooks convert between raw and display forms of a variable. The static family tests classify a
 * sub-device id, either by its measuring type or by exact id strings, and feed the visibility and
 * assistant checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public partial class P3Functions : DtmMethodsBase {

        /// <summary>
        /// Returns no list at this level; the method is virtual, so a derived class can override it
        /// and supply the units, and callers get null otherwise.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 2", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableUnitList, DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public virtual SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg) {
            return null;
        }

        /// <summary>
        /// Like the secondary-value list above, this returns null unless a derived class overrides
        /// it.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableUnitList, DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public virtual SelectionList PA_TB1_PrimaryValueUnitList(DtmMethodArgument arg) {
            return null;
        }

        /// <summary>
        /// Returns 7 when the lock state is lockedNotSIL or safeOperatingModeSIL and 6 for every
        /// other lock state, verifySIL included; the caller interprets the two codes.
        /// </summary>
        [DtmFunction("Pin verstecken, wenn das Gerät gelockt ist", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public int PinFormat(DtmMethodArgument arg) {
            // The starting value 6 is reassigned in both branches, so the result depends only on
            // the lock state.
            int num = 6;
            var lockState = arg.Context.OnlineInfo.LockState;
            if (lockState == DtmContext.DeviceLockStates.lockedNotSIL || lockState == DtmContext.DeviceLockStates.safeOperatingModeSIL) {
                num = 7;
            } else {
                num = 6;
            }
            return num;
        }

        /// <summary>
        /// Returns an empty string when the connected device is acceptable, otherwise a message.
        /// Example: connected P3 device with a different sub-device type, not in boot part, and
        /// SilDevice 1 gives "\n" + text 4217 + "\n" + text 4229 filled with the device name plus "
        /// SIL" and this DTM's type name.
        /// </summary>
        [DtmFunction("Prüft Typ des angeschlossenen Gerätes", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public override string CheckDeviceType(DtmMethodArgument arg, VvoDeviceTypeInfo thisDeviceType, string lastCommError) {
            string result = "";
            // OnlineInfo is checked before any of its members are read; without it the dictionary
            // text 10119 is returned at once.
            if (arg.Context.OnlineInfo == null) {
                return arg.Dictionary.Text("10119");
            }
            if (arg.Context.OnlineInfo.IsDeviceConnected) {
                // Only platforms "P3" and "P2" are compared; a connected device on any other
                // platform, or with a matching sub-device type, yields "".
                if ((((arg.Context.OnlineInfo.Plattform == "P3") || (arg.Context.OnlineInfo.Plattform == "P2"))) && !(thisDeviceType.SubDeviceType == arg.Context.OnlineInfo.SubDeviceType)) {
                    // While the device runs its boot part, only text 3610 is returned and the type
                    // mismatch text is not built.
                    if (arg.Context.OnlineInfo.IsRunningBootPart) {
                        result = arg.Dictionary.Text("3610");

                    } else {
                        string newDeviceName = arg.Context.OnlineInfo.DeviceName;
                        // Only the exact value 1 appends " SIL"; any other SilDevice value leaves
                        // the name unchanged.
                        if (arg.Context.OnlineInfo.SilDevice == 1) {
                            newDeviceName += " SIL";
                        }
                        // result is still "" here, so the message starts with a line break before
                        // the two dictionary texts.
                        result = result + "\n" + arg.Dictionary.Text("4217") + "\n" + arg.Dictionary.Text("4229", newDeviceName, arg.Context.TypeData.DtmTypeName);
                    }
                }
            } else {
                // When no device is connected the caller's last communication error is passed
                // through unchanged, so the result may be whatever the caller supplied.
                result = lastCommError;
            }
            return result;
        }

        /// <summary>
        /// True when the device id belongs to the flex, bar (absolute, differential or relative) or
        /// FMCW measuring families; each test is evaluated on DeviceTypeId separately, and
        /// evaluation stops at the first match.
        /// </summary>
        [DtmFunction("FDT Application-ID MainOperation sichtbar (=Inbetriebnahme und Wartung)", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("IsFlex,IsBar,IsFmcw")]
        public override bool MainOperationVisible(DtmMethodArgument arg) {
            return ((P3Functions.IsFlex(arg.Context.DeviceTypeId) || P3Functions.IsBar(arg.Context.DeviceTypeId)) || P3Functions.IsFmcw(arg.Context.DeviceTypeId));
        }

        /// <summary>
        /// Returns "download", "cancel" or "". The check runs only when communication is possible,
        /// the device is not a pulse-type device, and the provisional data set state is
        /// validModified; otherwise "" is returned without asking.
        /// </summary>
        [DtmFunction("Check vor dem Start des Linearisierungsassistent", new string[] {  }, new string[] {  }), UsedVariables("DeviceUnits_PhysicalValueUnit,DeviceUnits_PressureUnit,ConfigLevelMeasuring_DensityConfigValue,ApplicationConfigPressure_ActiveApplication,DeviceUnit"), UsedFunctions("IsPuls,IsFlex,IsFmcw,IsBar")]
        public string StartLinearizationAssistentCheck(DtmMethodArgument arg) {
            if (((arg.Context.CommunicationPossible && !P3Functions.IsPuls(arg.Context.DeviceTypeId)) && (arg.Variables.ProvDataSetState == InstanceVariables.InstanceDataStatusTypes.validModified))) {
                // flag collects whether any family-relevant unit or configuration variable has a
                // Modified value of exactly 1.
                bool flag = false;
                // For bar devices the four checks are OR-ed, so one modified variable among them
                // is enough.
                if (P3Functions.IsBar(arg.Context.DeviceTypeId)) {
                    flag |= arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").Modified == 1;
                    flag |= arg.Variables.GetVariable("DeviceUnits_PressureUnit").Modified == 1;
                    flag |= arg.Variables.GetVariable("ConfigLevelMeasuring_DensityConfigValue").Modified == 1;
                    flag |= arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").Modified == 1;
                }
                // The flex and FMCW blocks assign rather than OR; the three family tests compare
                // MeasType against different values, so at most one of these blocks sets flag.
                if (P3Functions.IsFlex(arg.Context.DeviceTypeId)) {
                    flag = arg.Variables.GetVariable("DeviceUnit").Modified == 1;
                }
                if (P3Functions.IsFmcw(arg.Context.DeviceTypeId)) {
                    flag = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").Modified == 1;
                }
                if (flag) {
                    // The question is shown only when flag is set; OK yields "download", and every
                    // other dialog result yields "cancel".
                    VvoDialogResult resultOk = arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("DevB_sId_140321_132711"), VvoMessageBoxButtons.OKCancel, VvoMessageBoxIcon.Question, VvoMessageBoxDefaultButton.Button1);
                    if (resultOk == VvoDialogResult.OK) {
                        return "download";
                    } else {
                        return "cancel";
                    }
                }
            }
            // Reached when the preconditions fail or no checked variable was modified; device
            // families other than bar, flex and FMCW always end here because flag stays false.
            return "";
        }

        /// <summary>
        /// Builds the variant list from ElectronicsVariantName. Entry 0 is "---", then every code
        /// from 1 to 65534 is probed and only named codes are kept in ascending order; with the
        /// current name table that is codes 1–38, 46, 48 and 50, giving 42 items in total.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("ElectronicsVariantName"), DDExportableList]
        public virtual SelectionList ElectronicsVariantList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Size = "2";
            rValue.Items.Add(new SelctionListItem(0, "---"));
            // The bound 0xFFFF is exclusive, so each list build calls ElectronicsVariantName 65534
            // times.
            for (int i = 1; i < 0xFFFF; i++) {
                string name = P3Functions.ElectronicsVariantName(i);
                // "---" is the name returned for unknown codes, so it is used here to skip them.
                if ((name == "---")) {
                    continue;
                }
                rValue.Items.Add(new SelctionListItem(i, name));
            }
            return rValue;
        }

        /// <summary>
        /// True when communication is possible and either the device is not unlocked or its lock
        /// state is verifySIL. Outside synchronized mode the device must also be connected.
        /// Example: communication possible, DeviceUnLocked true, LockState verifySIL gives true in
        /// synchronized mode, but false outside it if IsDeviceConnected is false.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public bool DeviceLocked(DtmMethodArgument arg) {
            if (arg.Context.SynchronizedModeActive) {
                // Short-circuiting means OnlineInfo is read only when communication is possible
                // and the device reports itself unlocked.
                return ((arg.Context.CommunicationPossible && !arg.Context.DeviceUnLocked) || ((arg.Context.CommunicationPossible && (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL))));
            } else {
                // Since && binds tighter than ||, this equals CommunicationPossible &&
                // IsDeviceConnected && (!DeviceUnLocked || LockState == verifySIL).
                return ((arg.Context.CommunicationPossible && !arg.Context.DeviceUnLocked) && arg.Context.OnlineInfo.IsDeviceConnected || ((arg.Context.CommunicationPossible && (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL)) && arg.Context.OnlineInfo.IsDeviceConnected));
            }
        }

        /// <summary>
        /// True for lock states verifySIL and safeOperatingModeSIL when communication is possible,
        /// and outside synchronized mode also only with a connected device; the lock state is read
        /// before the other conditions.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public bool DeviceLockedSil(DtmMethodArgument arg) {
            bool deviceLocked = ((arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL)
                            || (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.safeOperatingModeSIL));
            if (arg.Context.SynchronizedModeActive) {
                return deviceLocked && arg.Context.CommunicationPossible;
            } else {
                return deviceLocked && arg.Context.CommunicationPossible &&
                    arg.Context.OnlineInfo.IsDeviceConnected;
            }
        }

        /// <summary>
        /// True only for lockedNotSIL, with the same communication and connection gating as
        /// DeviceLockedSil; for any one lock state at most one of the two methods can be true.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public bool DeviceLockedNonSil(DtmMethodArgument arg) {
            bool deviceLocked = (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.lockedNotSIL);
            if (arg.Context.SynchronizedModeActive) {
                return deviceLocked && arg.Context.CommunicationPossible;
            } else {
                return deviceLocked && arg.Context.CommunicationPossible &&
                    arg.Context.OnlineInfo.IsDeviceConnected;
            }
        }

        /// <summary>
        /// True when communication is possible, the device is unlocked and ApprovalSil is nonzero;
        /// unlike DeviceNotLocked it checks neither synchronized mode nor the connection flag.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables("ApprovalSil"), UsedFunctions("")]
        public bool SilDeviceNotLocked(DtmMethodArgument arg) {
            return ((arg.Context.CommunicationPossible && arg.Context.DeviceUnLocked) && (arg.Variables.GetVariable("ApprovalSil").ValueInt != 0));
        }

        /// <summary>
        /// Gerät im abgesicherten Zustand
        /// </summary>
        [DtmFunction("Gerät im abgesicherten Zustand", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public bool SilDeviceLocked(DtmMethodArgument arg) {
            // Only safeOperatingModeSIL counts; verifySIL is reported by DeviceLockedForVerify,
            // and neither synchronized mode nor the connection flag is consulted.
            return ((arg.Context.CommunicationPossible) && (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.safeOperatingModeSIL));
        }

        /// <summary>
        /// Counterpart of SilDeviceNotLocked for ApprovalSil equal to 0; in synchronized mode, with
        /// communication possible and the device unlocked, exactly one of the two is true, while
        /// outside that mode this method also needs a connected device.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables("ApprovalSil"), UsedFunctions("")]
        public bool DeviceNotLocked(DtmMethodArgument arg) {
            if (arg.Context.SynchronizedModeActive) {
                return ((arg.Context.CommunicationPossible && arg.Context.DeviceUnLocked) && (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0));
            } else {
                return ((arg.Context.CommunicationPossible && arg.Context.DeviceUnLocked) && (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0) && arg.Context.OnlineInfo.IsDeviceConnected);
            }
        }

        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public bool DeviceLockedForVerify(DtmMethodArgument arg) {
            // Only verifySIL counts, gated by CommunicationPossible alone.
            return (arg.Context.CommunicationPossible && (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL));
        }

        /// <summary>
        /// Returns false only when DeviceLocked is true, the variable
        /// ParameterizationState_ConnectionState exists, and its value is 1; in every other case,
        /// including a missing variable, the result is true.
        /// </summary>
        [DtmFunction("Änderungen über verschiedene Kommunikationskanäle sollen nicht zeitgleich möglich sein", new string[] {  }, new string[] {  }), UsedVariables("ParameterizationState_ConnectionState,ParameterizationState_State"), UsedFunctions("DeviceLocked")]
        public bool DeviceLockedEnabled(DtmMethodArgument arg) {
            // DeviceLocked is evaluated first, so the variable lookup happens only for a locked
            // device, and the null check keeps device types without this variable enabled.
            if (DeviceLocked(arg) && (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null)) {
                int connectionState = arg.Variables.GetVariable("ParameterizationState_ConnectionState").ValueInt;
                int state = arg.Variables.GetVariable("ParameterizationState_State").ValueInt;
                // Any connection-state value other than 1 falls through to true.
                if (connectionState == 1) {
                    return false;
                }
            }
            return true;
        }

        [DtmFunction("Info anzeigen, wenn das Gerät schon über einen anderen Kommunikationskanal belegt ist", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("DeviceLockedEnabled")]
        public bool DeviceLockedNoteVisible(DtmMethodArgument arg) {
            // Exact negation of DeviceLockedEnabled, so the note shows precisely when editing is
            // disabled by the lock rule above.
            return !DeviceLockedEnabled(arg);
        }

        /// <summary>
        /// Returns 0 at this level; virtual, so a derived class can supply the code.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual int DeviceVariableCodeForPVUnit(DtmMethodArgument arg) {
            return 0;
        }

        /// <summary>
        /// Returns 0 at this level; virtual, so a derived class can supply the code.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual int DeviceVariableCodeForSVUnit(DtmMethodArgument arg) {
            return 0;
        }

        /// <summary>
        /// Returns 0 for any id at this level; virtual, so a derived class can map the id.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual int DeviceVariableCodeUnit(DtmMethodArgument arg, string id) {
            return 0;
        }

        /// <summary>
        /// The body is empty here, so reading performs no post-processing unless a derived class
        /// overrides it.
        /// </summary>
        [DtmFunction("Berechnung des Änderungsdatums aus Einzelwerten", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual void PostReadModificationDate(DtmMethodArgument arg) {
        }

        /// <summary>
        /// Rewrites the profile revision as "major.minor": the integer is padded to four digits,
        /// the first two become the major number without leading zero and the last two the minor
        /// number with two digits. Example: 302 gives "0302", then 3 and 2, giving "3.02"; 1234
        /// gives "12.34".
        /// </summary>
        [DtmFunction("ProfileRevision wird als ByteArray[2] vom Gerät gelesen und soll mit einem Punkt getrennt werden", new string[] {  }, new string[] {  }), UsedVariables("PA_PB_BlockObject_ProfileRevision"), UsedFunctions("")]
        public void PostReadProfileRevision(DtmMethodArgument arg) {
            // The "0000" format guarantees at least four characters for values 0 to 9999, so both
            // Substring calls have enough characters; a five-digit value such as 12345 still gives
            // "12.34" because only the first four digits are taken.
            string StrProfileRevision = arg.Variables.GetVariable("PA_PB_BlockObject_ProfileRevision").ValueInt.ToString("0000");
            int value1 = int.Parse(StrProfileRevision.Substring(0, 2));
            int value2 = int.Parse(StrProfileRevision.Substring(2, 2));

            string[] ProfileRevision = new string[2];
            ProfileRevision[0] = value1.ToString();
            // Padding only the minor part keeps "3.02" distinct from "3.2".
            ProfileRevision[1] = value2.ToString("00");
            string pr = ProfileRevision[0] + "." + ProfileRevision[1];

            // The result is written to ValueStr of the same variable whose ValueInt was read.
            arg.Variables.GetVariable("PA_PB_BlockObject_ProfileRevision").ValueStr = pr;
        }

        /// <summary>
        /// Returns 0 at this level; virtual, like the two following function-block variants.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual int PA_FB1_PvScaleUnit(DtmMethodArgument arg) {
            return 0;
        }

        /// <summary>
        /// Returns 0 at this level; virtual.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual int PA_FB2_PvScaleUnit(DtmMethodArgument arg) {
            return 0;
        }

        /// <summary>
        /// Returns 0 at this level; virtual.
        /// </summary>
        [DtmFunction("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual int PA_FB3_PvScaleUnit(DtmMethodArgument arg) {
            return 0;
        }

        /// <summary>
        /// Decodes the device message: HartMessageBin holds hex text, which is turned into bytes,
        /// unpacked from packed ASCII and stored in HartMessage. Packed ASCII stores four 6-bit
        /// characters in every three bytes. If either variable is missing, nothing happens.
        /// </summary>
        [DtmFunction("Umsetzung packed ASCII -> ASCII", new string[] {  }, new string[] {  }), UsedVariables("HartMessage,HartMessageBin"), UsedFunctions("PackedAscii.PackedAsciiToAscii")]
        public void PostReadHartMessage(DtmMethodArgument arg) {
            InstanceVariable HartMessageBin = arg.Variables.GetVariable("HartMessageBin");
            InstanceVariable HartMessage = arg.Variables.GetVariable("HartMessage");

            if ((HartMessageBin == null) || (HartMessage == null)) {
                return;
            }

            HartMessage.ValueStr = PackedAscii.PackedAsciiToAscii(ByteArray.HexToBytes(HartMessageBin.ValueStr));
            // The modified state is cleared after the assignment, so the decoded text is not left
            // flagged as a user change, and the binary variable's parameter status and an
            // allDataLoaded status are carried over.
            HartMessage.ResetModified();
            HartMessage.ParameterStatus = HartMessageBin.ParameterStatus;
            HartMessage.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Reverse of PostReadHartMessage: the edited text is packed with a length argument of 32,
        /// converted to hex and stored in HartMessageBin, which is then marked as changed offline;
        /// the text variable itself is left as edited.
        /// </summary>
        [DtmFunction("Umsetzung ASCII -> packed ASCII", new string[] {  }, new string[] {  }), UsedVariables("HartMessage,HartMessageBin"), UsedFunctions("")]
        public void PostEditHartMessage(DtmMethodArgument arg) {
            InstanceVariable HartMessageBin = arg.Variables.GetVariable("HartMessageBin");
            InstanceVariable HartMessage = arg.Variables.GetVariable("HartMessage");

            if ((HartMessageBin == null) || (HartMessage == null)) {
                return;
            }

            HartMessageBin.ValueStr = ByteArray.BytesToHex(PackedAscii.AsciiToPackedAscii(HartMessage.ValueStr, 32));
            HartMessageBin.SetOfflineChanged();
        }

        /// <summary>
        /// Two entries, codes "0" and "1", whose labels come from the dictionary.
        /// </summary>
        [DtmFunction("Liste für den Ausgangsmode", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList OutputModeList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_120419_142113")));
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_120419_142134")));

            return rValue;
        }

        /// <summary>
        /// Only the single code "1" is offered, so the second output cannot be switched to another
        /// mode through this list.
        /// </summary>
        [DtmFunction("Liste für den Ausgangsmode von Stromausgang 2 (fixe Einstellung)", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList OutputMode2List(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_120313_134601")));

            return rValue;
        }

        /// <summary>
        /// Codes 0 and 1 carry the literal labels "pnp" and "npn", which are not looked up in the
        /// dictionary.
        /// </summary>
        [DtmFunction("Funktionsweise des Ausgangs", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList VDMATransistorModeList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", "pnp"));
            rValue.Items.Add(new SelctionListItem("1", "npn"));

            return rValue;
        }

        /// <summary>
        /// If LoopCurrentMode exists, multidrop means its value is 0; only when it is missing does
        /// the check fall back to a nonzero HartAddress. Example: no LoopCurrentMode and
        /// HartAddress 5 gives true; LoopCurrentMode 1 gives false whatever the address.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät im HART Multidrop-Betrieb (Adresse!= 0) arbeitet", new string[] {  }, new string[] {  }), UsedVariables("LoopCurrentMode,HartAddress"), UsedFunctions("")]
        public bool CheckHartMultidropP3(DtmMethodArgument arg) {
            bool value = false;
            InstanceVariable LoopCurrentMode = arg.Variables.GetVariable("LoopCurrentMode");
            InstanceVariable HartAddress = arg.Variables.GetVariable("HartAddress");

            // HartAddress is consulted only in this branch.
            if (LoopCurrentMode == null) {
                if (HartAddress.ValueInt != 0) { value = true; }
            } else {
                if (LoopCurrentMode.ValueInt == 0) { value = true; }
            }

            return value;
        }

        /// <summary>
        /// Mirror of CheckHartMultidropP3 with the opposite test on whichever variable is
        /// consulted, so whenever that variable exists exactly one of the two methods returns true.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät im HART Standard-Betrieb (Adresse 0) arbeitet", new string[] {  }, new string[] {  }), UsedVariables("LoopCurrentMode,HartAddress"), UsedFunctions("")]
        public bool CheckHartStandardP3(DtmMethodArgument arg) {
            bool value = false;
            InstanceVariable LoopCurrentMode = arg.Variables.GetVariable("LoopCurrentMode");
            InstanceVariable HartAddress = arg.Variables.GetVariable("HartAddress");

            if (LoopCurrentMode == null) {
                if (HartAddress.ValueInt == 0) { value = true; }
            } else {
                if (LoopCurrentMode.ValueInt != 0) { value = true; }
            }

            return value;
        }

        /// <summary>
        /// Visible only when IsNotSIL is true and the device is in HART standard mode;
        /// CheckHartStandardP3 is evaluated only after IsNotSIL returns true.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("IsNotSIL,CheckHartStandardP3")]
        public bool CurrentOutputAdjVisible(DtmMethodArgument arg) {
            bool value = false;

            if ((IsNotSIL(arg) && CheckHartStandardP3(arg))) {
                value = true;
            }
            return value;
        }

        /// <summary>
        /// Visible only when the global signalisation style and the device-state colour assignment
        /// both have the value 0; the next two methods follow the same rule with a different
        /// assignment variable.
        /// </summary>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Störung'", new string[] {  }, new string[] {  }), UsedVariables("GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_DeviceState"), UsedFunctions("")]
        public bool ColorAdjustmentStateVisible(DtmMethodArgument arg) {
            bool rValue = false;
            if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0 && arg.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0) {
                rValue = true;
            }
            return rValue;
        }

        /// <summary>
        /// Same rule as ColorAdjustmentStateVisible, using the assignment for switching state 1.
        /// </summary>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Schaltausgang'", new string[] {  }, new string[] {  }), UsedVariables("GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_SwitchingState1"), UsedFunctions("")]
        public bool ColorAdjustmentSwitchingStateVisible(DtmMethodArgument arg) {
            bool rValue = false;
            if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0 && arg.Variables.GetVariable("ColorAssignmentStates_SwitchingState1").ValueInt == 0) {
                rValue = true;
            }
            return rValue;
        }

        /// <summary>
        /// Same rule as ColorAdjustmentStateVisible, using the assignment for the operation state.
        /// </summary>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Betriebszustand'", new string[] {  }, new string[] {  }), UsedVariables("GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_OperationState"), UsedFunctions("")]
        public bool ColorAdjustmentOperateVisible(DtmMethodArgument arg) {
            bool rValue = false;
            if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0 && arg.Variables.GetVariable("ColorAssignmentStates_OperationState").ValueInt == 0) {
                rValue = true;
            }
            return rValue;
        }

        /// <summary>
        /// Exact inverse of CurrentOutput2Visible: the secondary-value code is editable only while
        /// the second current output is not visible.
        /// </summary>
        [DtmFunction("SV nur editierbar, wenn keine Zusatzelektronik für den 2. Stromausgang benutzt wird", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("CurrentOutput2Visible")]
        public bool DeviceVariableCodeForSVEnabled(DtmMethodArgument arg) {
            bool enable = true;

            if (CurrentOutput2Visible(arg)) {
                enable = false;
            }

            return enable;
        }

        /// <summary>
        /// For a HART parent bus, copies HartAddress into TargetAddress within the passed variable
        /// set, not arg.Variables; any other bus type leaves both variables untouched.
        /// </summary>
        [DtmFunction("Import der HART-Adresse", new string[] {  }, new string[] {  }), UsedVariables("HartAddress,LoopCurrentMode,TargetAddress"), UsedFunctions("")]
        public void AddressImportCorrections(InstanceVariables var, DtmMethodArgument arg) {
            // ToUpper makes the bus type comparison case-insensitive, so "hart" and "Hart" also
            // match.
            if (arg.Context.BusTypeParent.ToUpper() == "HART") {
                var.GetVariable("TargetAddress").ValueInt = var.GetVariable("HartAddress").ValueInt;
            }
        }

        /// <summary>
        /// Three entries with codes "0" to "2" and dictionary labels.
        /// </summary>
        [DtmFunction("Liste der gültigen Linearisierungspunkte", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList LinTabBothValidList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devC_sId_220")));

            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devC_sId_221")));

            rValue.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devC_sId_222")));
            return rValue;
        }

        /// <summary>
        /// Ten actions with codes "1" to "10"; no entry uses code 0.
        /// </summary>
        [DtmFunction("SIL Aktionen", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList ActionParameterizationList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_201")));
            rValue.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devB_sId_202")));
            rValue.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("devB_sId_236")));
            rValue.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("devB_sId_4")));
            rValue.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_237")));
            rValue.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("devB_sId_522")));
            rValue.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("devB_sId_523")));
            rValue.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("devA_sId_140409_161844")));
            rValue.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_140520_090046")));
            rValue.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("devA_sId_140520_085955")));
            return rValue;
        }

        /// <summary>
        /// Like every reset list below, this starts with code 0 labelled by dictionary text 6178,
        /// followed by the reset-specific choices.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList ResetLinearizationCurveSelectionList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_269")));
            return rValue;
        }

        /// <summary>
        /// Code 0 plus one reset choice, code 1.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList ResetTrendSelectionList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_271")));
            return rValue;
        }

        /// <summary>
        /// Code 0 plus reset choices with codes 1 to 3.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList ResetMinMaxPhysicalValueSelectionList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_373")));
            rValue.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devC_sId_293")));
            rValue.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("devC_sId_294")));
            return rValue;
        }

        /// <summary>
        /// Code 0 plus reset choices with codes 1 to 3.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList ResetUserMinMaxElectronicTemperatureSelectionList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_374")));
            rValue.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devC_sId_296")));
            rValue.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("devC_sId_297")));
            return rValue;
        }

        /// <summary>
        /// Code 0 plus reset choices with codes 1 to 5.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList ResetParameterSelectionList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devC_sId_241")));
            rValue.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devB_sId_239")));
            rValue.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("devB_sId_268")));
            rValue.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("devB_sId_238")));
            rValue.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devC_sId_242")));
            return rValue;
        }

        /// <summary>
        /// Code 0 plus one reset choice, code 1.
        /// </summary>
        [DtmFunction("", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList ResetEventStorageSelectionList(DtmMethodArgument arg) {
            SelectionList rValue = new SelectionList();
            rValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            rValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_412")));
            return rValue;
        }

        /// <summary>
        /// Liefert die Bezeichnung für die im "Service-Typ" hinterlegte "Electronics-Variant"
        /// </summary>
        /// <returns>Bezeichnung</returns>
        [DtmFunction("Bezeichnung der Elektronikvariante (VVO3 Parameter 233 EnumElectronicsVariant)", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public static string ElectronicsVariantName(int i) {
            // Codes 1 to 38 are consecutive, then only 46, 48 and 50 follow; the gaps 39 to 45, 47
            // and 49, any code of 0 or less and any code above 50 fall through to "---". Example:
            // 16 gives "FX80HSIL", 47 gives "---".
            if (i == 1) return "PS60HC";
            else if (i == 2) return "PS60HK";
            else if (i == 3) return "PS60HS";
            else if (i == 4) return "PS60PAC";
            else if (i == 5) return "PS60PAK";
            else if (i == 6) return "PS60PAS";
            else if (i == 7) return "PS60FFC";
            else if (i == 8) return "PS60FFK";
            else if (i == 9) return "PS60FFS";
            else if (i == 10) return "PLICSZEBVL";
            else if (i == 11) return "PLICSZEBVH";
            else if (i == 12) return "PS60WLH";
            else if (i == 13) return "PS60WLPA";
            else if (i == 14) return "PS60WLFF";
            else if (i == 15) return "FX80H";
            else if (i == 16) return "FX80HSIL";
            else if (i == 17) return "FX80PA";
            else if (i == 18) return "FX80FF";
            else if (i == 19) return "PLICSZEZSA";
            else if (i == 20) return "BR80H";
            else if (i == 21) return "BR80HSIL";
            else if (i == 22) return "BR80PA";
            else if (i == 23) return "BR80FF";
            else if (i == 24) return "BR80Z";
            else if (i == 25) return "BR80HK";
            else if (i == 26) return "BR80HKSIL";
            else if (i == 27) return "BR80PAK";
            else if (i == 28) return "BR80FFK";
            else if (i == 29) return "BR80ZK";
            else if (i == 30) return "PS60HW";
            else if (i == 31) return "PS60PAW";
            else if (i == 32) return "PS60FFW";
            else if (i == 33) return "FX80MB";
            else if (i == 34) return "PS64HW";
            else if (i == 35) return "BRPL-2L";
            else if (i == 36) return "BR18-2LE";
            else if (i == 37) return "BRPL-2LEB";
            else if (i == 38) return "BRPL-3L";
            else if (i == 46) return "BRPL-3LB";
            else if (i == 48) return "IMP-2LB";
            else if (i == 50) return "IMP-3LB";

            // This "---" is the value ElectronicsVariantList uses to skip codes and to label its
            // entry 0.
            return "---";
        }

        /// <summary>
        /// Eigene Parameter zur Überprüfung für eine eingeschaltete Simulation
        /// </summary>
        [DtmFunction("Eigene Parameter zur Überprüfung für eine eingeschaltete Simulation", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public virtual string GetSimulationValueName(DtmMethodArgument arg, string MwSimulationName) {
            // Maps three measured-value names to the name of their simulation enable parameter;
            // null or any other name gives "". The method is virtual, so a derived class can
            // extend the mapping.
            string value = "";
            if (MwSimulationName != null) {
                switch (MwSimulationName) {
                    case "Level_PhysicalDistanceAndHeightValues_Value1":
                        value = "Level_SimulationPhysical_Enable";
                        break;

                    case "Level_ProportionalValueAndLinValues_Value1":
                        value = "Level_SimulationPercent_Enable";
                        break;

                    case "Level_ProportionalValueAndLinValues_Value2":
                        value = "Level_SimulationLinPercent_Enable";
                        break;
                }
            }
            return value;
        }


        /// <summary>
        /// The id-based family tests compare only the MeasType of the sub-device id.
        /// </summary>
        public static bool IsPuls(ZalvarenSubDeviceId id) {
            if ((id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new ZalvarenSubDeviceId on each call and delegates to the id-based test;
        /// IsFlex, IsBar and IsFmcw use the same pattern.
        /// </summary>
        public static bool IsPuls(string subDeviceId) {
            return IsPuls(new ZalvarenSubDeviceId(subDeviceId));
        }

        public static bool IsFlex(ZalvarenSubDeviceId id) {
            if ((id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Three measuring types (barAbs, barDif, barRel) count as bar.
        /// </summary>
        public static bool IsBar(ZalvarenSubDeviceId id) {
            if ((id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs) || (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) || (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel)) {
                return true;
            }
            return false;
        }

        public static bool IsFlex(string subDeviceId) {
            return IsFlex(new ZalvarenSubDeviceId(subDeviceId));
        }

        public static bool IsBar(string subDeviceId) {
            return IsBar(new ZalvarenSubDeviceId(subDeviceId));
        }

        /// <summary>
        /// Ist das Produkt bloss ein BAR1x
        /// </summary>
        /// <param name="subDevTypeId"></param>
        /// <returns></returns>
        public static bool IsBar1x(string subDevTypeId) {
            // Exact string match on two ids; null gives false, and no parsing is done, so an id
            // with extra characters does not match.
            if ((subDevTypeId != null)) {
                if ((subDevTypeId == "50110") || (subDevTypeId == "51110")) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ist das Produkt in der schnittstelle 2.0 kommunikationstechnisch unterwegs
        /// </summary>
        /// <param name="subDevTypeId"></param>
        /// <returns></returns>
        public static bool IsLockUnlockV2(string subDevTypeId) {
            // True when any one of the five product checks matches; they are evaluated left to
            // right and stop at the first true result.
            if (P3Functions.IsPuls2x(subDevTypeId) || P3Functions.IsBar1x(subDevTypeId) || P3Functions.IsPoint2x(subDevTypeId) || P3Functions.IsIotTerminal(subDevTypeId) || P3Functions.IsMetV2(subDevTypeId)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ist das Produkt bloss ein POINT2x
        /// </summary>
        /// <param name="subDevTypeId"></param>
        /// <returns></returns>
        public static bool IsPoint2x(string subDevTypeId) {
            // Matches exactly one id string; null gives false.
            if ((subDevTypeId != null)) {
                if ((subDevTypeId == "1000020")) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ist das Produkt ein IoT-Terminal
        /// </summary>
        /// <param name="subDevTypeId"></param>
        /// <returns></returns>
        public static bool IsIotTerminal(string subDevTypeId) {
            // Matches exactly one id string; null gives false.
            if ((subDevTypeId != null)) {
                if ((subDevTypeId == "163011")) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// FMCW Funktion
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsFmcw(ZalvarenSubDeviceId id) {
            // Only MeasType fmcw counts.
            if ((id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// FMCW Funktion
        /// </summary>
        /// <param name="subDeviceId"></param>
        /// <returns></returns>
        public static bool IsFmcw(string subDeviceId) {
            return IsFmcw(new ZalvarenSubDeviceId(subDeviceId));
        }


        public static bool IsMetV2(string subDeviceId) {
            // Membership test against six literal ids using LINQ Contains on a new array each
            // call; a null id matches none of them and gives false.
            return new string[] { "162140", "162160", "162340", "162360", "162840", "162860" }.Contains(subDeviceId);
        }

        /// <summary>
        /// PULS 69 unabhängig vom Bustyp angeschlossen?
        /// </summary>
        /// <param name="subDevTypeId"></param>
        /// <returns></returns>
        [DtmFunction("PULS 69 unabhängig vom Bustyp angeschlossen?", new string[] {  }, new string[] {  }), UsedVariables(""), UsedFunctions("")]
        public static bool IsPuls69(string subDevTypeId) {
            // Matches exactly three id strings; null gives false.
            if (subDevTypeId != null) {
                if (subDevTypeId == "11169" || subDevTypeId == "12169" || subDevTypeId == "14169") {
                    return true;
                }
            }
            return false;
        }
    }
}

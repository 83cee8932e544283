/*
 * Applies a change of application to a ProTrac device's instance variables and answers questions
 * about the slave inputs configured for it. ChangeApplication stores the new application
 * selection, derives the units and resets the dependent options to defaults, calling
 * SetOfflineChanged on the options it resets. A set of lookups maps an application to the name of
 * its address list variable and to the number of inputs configured for it. SlaveIndexInList and
 * GetSlaveUsage use these lookups to find which slave lists contain a given address, and
 * GetSlaveUsageText turns that result into dictionary text. The ValidationCheck methods parse a
 * proposed min or max adjustment value, check it with RangeChecker, require min to be below max,
 * and update the modified status of both bounds.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.PlicsMethods
    {
        /// <summary>
        /// ChangeApplication
        /// "Anwendung ändern und mit Defaultwerten vorbelegen"
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="newApplication"></param>
        [DtmFunction("Anwendung ändern und mit Defaultwerten vorbelegen")]
        [UsedVariables("ApplicationTypeSel,DeviceUnit,DensityAdjustUnit,LevelAdjustUnit,"
            +"PvUnit,OptSummation,OptAutostandardize,InpAutostandardizeDig,OptVaporcomp,OptXRay,InpXRayDig,"
            +"OptTempcomp,OptMoistcomp,InpMoist,InpFlow,InpProcessSpeed,OptXRaySuppression")]
        [UsedFunctions("IsCompatibleVersion")]
        public void ChangeApplication(DtmMethodArgument arg, ProTracFunctions.Applications newApplication)
        {
            // Anwendung setzen
            arg.Variables.GetVariable("ApplicationTypeSel").ValueInt = (int)newApplication;
            // The selection is written before anything else, so the later steps here, including
            // GetProcessValueUnit, run with the new application already stored in the variables.
            arg.Variables.GetVariable("ApplicationTypeSel").SetOfflineChanged();

            // Einheit Geraet abhaengig von Anwendung setzen
            if (CheckForDensityApp(newApplication))
            {
                // Applications that CheckForDensityApp accepts take the device unit from
                // DensityAdjustUnit; all other applications take it from LevelAdjustUnit.
                arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
            }
            else
            {
                arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
            }

            // Einheit Prozesswert abhaengig von Anwendung setzen
            ChangeVariable("PvUnit", GetProcessValueUnit(arg).ToString(),arg,arg.ParameterList);

            // Default Summation = einfach
            arg.Variables.GetVariable("OptSummation").ValueInt = 0;
            // Each reset below follows the same pattern: write ValueInt, then call
            // SetOfflineChanged so the new default counts as a pending offline change.
            arg.Variables.GetVariable("OptSummation").SetOfflineChanged();

            // Default Istwertkorrektur = 0
            arg.Variables.GetVariable("OptAutostandardize").ValueInt = 0;
            arg.Variables.GetVariable("OptAutostandardize").SetOfflineChanged();

            // Default Digitaleingang:  nicht aktiviert (Analogeingang)
            arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt = 0;
            arg.Variables.GetVariable("InpAutostandardizeDig").SetOfflineChanged();

            // Default Dampfkompensation:  nicht aktiviert
            arg.Variables.GetVariable("OptVaporcomp").ValueInt = 0;
            arg.Variables.GetVariable("OptVaporcomp").SetOfflineChanged();

            // Default Stahldickenmessung:  nicht aktiviert
            arg.Variables.GetVariable("OptXRay").ValueInt = 0;
            arg.Variables.GetVariable("OptXRay").SetOfflineChanged();

            // Default Sammelalarmeingang:  nicht aktiviert (Analogeingang)
            arg.Variables.GetVariable("InpXRayDig").ValueInt = 0;
            arg.Variables.GetVariable("InpXRayDig").SetOfflineChanged();

            // Default Temperaturkompensation:  keine
            arg.Variables.GetVariable("OptTempcomp").ValueInt = 0;
            arg.Variables.GetVariable("OptTempcomp").SetOfflineChanged();

            // Default Feuchtigkeitskompensation:  keine
            if (IsCompatibleVersion("H", arg.Variables) && IsNotSIL(arg))
            {
                // The moisture options are reset only when IsCompatibleVersion accepts "H" and
                // IsNotSIL holds for this argument. Otherwise OptMoistcomp and InpMoist keep their
                // current values.
                arg.Variables.GetVariable("OptMoistcomp").ValueInt = 0;
                arg.Variables.GetVariable("OptMoistcomp").SetOfflineChanged();

                // Default Feuchtigkeit: Analogeingang
                arg.Variables.GetVariable("InpMoist").ValueInt = 0;
            }
            // Default Normdichtekorrektur:  keine
            if (IsCompatibleVersion("J", arg.Variables))
            {
                // Norm density correction and the auto null rate option are reset only for
                // "J"-compatible versions. For other versions both variables are left untouched.
                arg.Variables.GetVariable("OptNormCompensation").ValueInt = 0;
                arg.Variables.GetVariable("OptNormCompensation").SetOfflineChanged();

                // Default Nullkalibrierung:  keine
                arg.Variables.GetVariable("OptAutoNullrate").ValueInt = 0;
                arg.Variables.GetVariable("OptAutoNullrate").SetOfflineChanged();
            }

            // OptXRaySuppression is reset only when the version check passes for "K". The other
            // version-gated blocks do not depend on it.
            if (IsCompatibleVersion("K", arg.Variables))
            {
                arg.Variables.GetVariable("OptXRaySuppression").ValueInt = 0;
                arg.Variables.GetVariable("OptXRaySuppression").SetOfflineChanged();
            }

            // Default Durchfluss: Analogeingang
            if (newApplication == ProTracFunctions.Applications.massFlow)
            {
                // Mass flow is the only application whose flow input defaults to 1; every other
                // application gets 0. SetOfflineChanged is called once after the branch and covers
                // both cases.
                arg.Variables.GetVariable("InpFlow").ValueInt = 1;
            }
            else
            {
                arg.Variables.GetVariable("InpFlow").ValueInt = 0;
            }
            arg.Variables.GetVariable("InpFlow").SetOfflineChanged();

            // Default Fahrtgeschwindigkeit: Analogeingang
            arg.Variables.GetVariable("InpProcessSpeed").ValueInt = 0;
            arg.Variables.GetVariable("InpProcessSpeed").SetOfflineChanged();

            // Default Anzeige: Prozentwert
            arg.Variables.GetVariable("DisplayValueSel").ValueInt = 0;
            // DisplayValueSel is reset for every version, while DisplayedValue2 below depends on
            // the same "J" check used for the norm density options.
            arg.Variables.GetVariable("DisplayValueSel").SetOfflineChanged();

            // Default Anzeige 2: Prozentwert
            if (IsCompatibleVersion("J", arg.Variables))
            {
                arg.Variables.GetVariable("DisplayedValue2").ValueInt = 0;
                arg.Variables.GetVariable("DisplayedValue2").SetOfflineChanged();
            }
        }

        /// <summary>
        /// GetInputListName
        /// "Liefert den Namen der Eingangsliste der entspechende Anwendung"
        /// </summary>
        /// <param name="slaveApplication"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetInputListName(ProTracFunctions.Applications slaveApplication)
        {
            // Applications without a case, such as level, density, massFlow or undefined, return
            // the empty string. SlaveIndexInList treats an empty name as having no list and
            // returns -1.
            string returnString = "";

            switch (slaveApplication)
            {
                case ProTracFunctions.Applications.xRayAlarm:
                    // Stahldickenmessung
                    returnString = "InpXRayAddr";
                    break;
                case ProTracFunctions.Applications.vaporCompensation:
                    // Dampfkompensation
                    returnString = "InpVaporcompAddr";
                    break;
                case ProTracFunctions.Applications.stdSlave:
                    // Autostandardisierung Slave
                    returnString = "InpAutostandardizeAddr";
                    break;
                case ProTracFunctions.Applications.summationSlave:
                    // Summationsslave
                    returnString = "InpSummationAddr";
                    break;
                // Both summation slave kinds return the same name, so a weigh scale summation
                // slave and a level summation slave search the same InpSummationAddr entries.
                case ProTracFunctions.Applications.weighScaleSumSlave:
                    // Summationsslave
                    returnString = "InpSummationAddr";
                    break;
                case ProTracFunctions.Applications.normCompensation:
                    // Normdichtekorrektur
                    returnString = "InpNormCompAddr";
                    break;

            }
            return returnString;
        }

        /// <summary>
        /// GetInpAutostandardizeValName
        /// Gibt den Parametername für den Korrekturwert der automatischen Istwertkorrektur aus
        /// </summary>
        /// <param name="variables"></param>
        /// <returns></returns>
        [DtmFunction("Gibt den Parametername für den Korrekturwert der automatischen Istwertkorrektur aus")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public string GetInpAutostandardizeValName(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            // The correction value lives under a different parameter name depending on the
            // version. "J"-compatible devices use InpAutostandardizeAutoVal and all others use
            // InpAutostandardizeVal, so callers should look up the returned name rather than
            // hard-code either one.
            if (IsCompatibleVersion("J", variables))
            {
                return "InpAutostandardizeAutoVal";
            }
            else
            {
                return "InpAutostandardizeVal";
            }
        }

        /// <summary>
        /// GetInputListMaxCount
        /// int   - "Anzahl der möglichen Eingänge für eine bestimmte Verwendung"
        /// </summary>
        /// <param name="slaveApplication"></param>
        /// <param name="variables"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("GetInputListName")]
        public int GetInputListMaxCount(ProTracFunctions.Applications slaveApplication, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            // The maximum is the element count of the address list array named by
            // GetInputListName, not the number of inputs in use. For example, a list with 4
            // elements returns 4 even when OptXRay is 1. The variable must be an
            // InstanceVariableArray or the explicit cast throws.
            return ((InstanceVariableArray) variables.GetVariable(GetInputListName(slaveApplication))).Variables.Count;
        }

        /// <summary>
        /// GetInputCount
        /// "Anzahl der Eingänge für eine bestimmte Verwendung (mit Digitaleingang)"
        /// </summary>
        /// <param name="slaveApplication"></param>
        /// <param name="variables"></param>
        /// <returns></returns>
        [DtmFunction("Anzahl der Eingänge für eine bestimmte Verwendung (mit Digitaleingang)")]
        [UsedVariables("InpXRayDig,OptXRay,OptVaporcomp,InpAutostandardizeDig,OptAutostandardize,OptSummation")]
        [UsedFunctions("")]
        public int GetInputCount(ProTracFunctions.Applications slaveApplication, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            // The count is the application's option value, plus one when that application's
            // digital input switch is nonzero. Applications without a case return 0.
            int returnValue = 0;
            switch (slaveApplication)
            {
                // Example: OptXRay = 2 with InpXRayDig = 0 gives 2. With InpXRayDig = 1, or any
                // other nonzero value, it gives 3.
                case ProTracFunctions.Applications.xRayAlarm:
                    // Stahldickenmessung
                    if (variables.GetVariable("InpXRayDig").ValueInt == 0)
                    {
                        // Analog
                        returnValue = variables.GetVariable("OptXRay").ValueInt;
                    }
                    else
                    {
                        // Digital
                        returnValue = variables.GetVariable("OptXRay").ValueInt + 1;
                    }
                    break;
                // Vapor compensation has no digital switch here, so its count is OptVaporcomp
                // exactly as stored.
                case ProTracFunctions.Applications.vaporCompensation:
                    // Dampfkompensation
                    returnValue = variables.GetVariable("OptVaporcomp").ValueInt;
                    break;
                // This follows the same rule as the X-ray case, driven by InpAutostandardizeDig
                // and OptAutostandardize.
                case ProTracFunctions.Applications.stdSlave:
                    // Autostandardisierung Slave
                    if (variables.GetVariable("InpAutostandardizeDig").ValueInt == 0)
                    {
                        // Analog
                        returnValue = variables.GetVariable("OptAutostandardize").ValueInt;
                    }
                    else
                    {
                        // Digital
                        returnValue = variables.GetVariable("OptAutostandardize").ValueInt + 1;
                    }
                    break;
                case ProTracFunctions.Applications.summationSlave:
                    // Summationsslave
                    returnValue = variables.GetVariable("OptSummation").ValueInt;
                    break;
                case ProTracFunctions.Applications.weighScaleSumSlave:
                    // Summationsslave
                    returnValue = variables.GetVariable("OptSummation").ValueInt;
                    break;
                // OptNormCompensation is read as stored; the mapping of a stored 255 to 0 is done
                // separately by CheckInputCount.
                case ProTracFunctions.Applications.normCompensation:
                    // Normdichtekompensation
                    returnValue = variables.GetVariable("OptNormCompensation").ValueInt;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// GetSlaveInputCount
        /// int  - "Anzahl der Eingänge für eine bestimmte Verwendung (ohne Digitaleingang)"
        /// </summary>
        /// <param name="slaveApplication"></param>
        /// <param name="variables"></param>
        /// <returns></returns>
        [DtmFunction("Anzahl der Slaves für eine bestimmte Verwendung (ohne Digitaleingang)")]
        [UsedVariables("OptXRay,OptVaporcomp,OptAutostandardize,OptSummation")]
        [UsedFunctions("")]
        public int GetSlaveInputCount(ProTracFunctions.Applications slaveApplication, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            // This uses the same mapping as GetInputCount except in the X-ray case, which returns
            // OptXRay without adding one for a digital input. SlaveIndexInList uses this count as
            // the number of list entries it scans.
            int returnValue = 0;
            switch (slaveApplication)
            {
                case ProTracFunctions.Applications.xRayAlarm:
                    // Stahldickenmessung
                    returnValue = variables.GetVariable("OptXRay").ValueInt;
                    break;
                case ProTracFunctions.Applications.vaporCompensation:
                    // Dampfkompensation
                    returnValue = variables.GetVariable("OptVaporcomp").ValueInt;
                    break;
                // Example: OptAutostandardize = 1 with InpAutostandardizeDig = 1 gives 2, so the
                // first two entries of InpAutostandardizeAddr are searched.
                case ProTracFunctions.Applications.stdSlave:
                    // Autostandardisierung Slave
                    if (variables.GetVariable("InpAutostandardizeDig").ValueInt == 0)
                    {
                        // Analog
                        returnValue = variables.GetVariable("OptAutostandardize").ValueInt;
                    }
                    else
                    {
                        // Digital
                        returnValue = variables.GetVariable("OptAutostandardize").ValueInt + 1;
                    }
                    break;
                case ProTracFunctions.Applications.summationSlave:
                    // Summationsslave
                    returnValue = variables.GetVariable("OptSummation").ValueInt;
                    break;
                case ProTracFunctions.Applications.weighScaleSumSlave:
                    // Summationsslave
                    returnValue = variables.GetVariable("OptSummation").ValueInt;
                    break;
                case ProTracFunctions.Applications.normCompensation:
                    // Normdichtekompensation
                    returnValue = variables.GetVariable("OptNormCompensation").ValueInt;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// GetArrayListCount
        /// "Ermittlung der Anzahl aktuell genutzter Listen"
        /// </summary>
        /// <param name="listParName"></param>
        /// <param name="variables"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("TempCompPoints,TempCompApiPoints")]
        [UsedFunctions("GetInputCount")]
        public int GetArrayListCount(String listParName, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            // Temperature compensation tables are sized by their point counters, and address lists
            // by GetInputCount. Any other list name, including InpVaporcompAddr, returns 0.
            int returnValue = 0;
            switch (listParName)
            {
                // The density and temperature columns of the same table share TempCompPoints, so
                // both always report the same length.
                case "TempCompDensity":
                case "TempCompTemp":
                    returnValue = variables.GetVariable("TempCompPoints").ValueInt;
                    break;
                // The API table pairs the same way through TempCompApiPoints, independent of
                // TempCompPoints.
                case "TempCompApiDensity":
                case "TempCompApiCoeff":
                    returnValue = variables.GetVariable("TempCompApiPoints").ValueInt;
                    break;
                // Address lists report the count including the digital input where one is active.
                // For example, OptXRay = 1 with InpXRayDig = 1 reports 2 entries.
                case "InpXRayAddr":
                    returnValue = GetInputCount(Applications.xRayAlarm, variables);
                    break;
                case "InpAutostandardizeAddr":
                    returnValue = GetInputCount(Applications.stdSlave, variables);
                    break;
                case "InpSummationAddr":
                    returnValue = GetInputCount(Applications.summationSlave, variables);
                    break;
                case "InpNormCompAddr":
                    returnValue = GetInputCount(Applications.normCompensation, variables);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// CheckInputCount
        /// </summary>
        /// <param name="devData"></param>
        [DtmFunction("Eingang auf gültigen Wert kontrollieren")]
        [UsedVariables("OptNormCompensation,OptAutoNullrate")]
        [UsedFunctions("")]
        public void CheckInputCount(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData)
        {
            // A stored 255 in either option is replaced by 0. Any other value is left as it is,
            // and SetOfflineChanged is not called for either variable.
            if (devData.GetVariable("OptNormCompensation").ValueInt == 255)
            {
                devData.GetVariable("OptNormCompensation").ValueInt = 0;
            }
            if (devData.GetVariable("OptAutoNullrate").ValueInt == 255)
            {
                devData.GetVariable("OptAutoNullrate").ValueInt = 0;
            }
        }

        /// <summary>
        /// GetSlaveUsage
        /// "Ermittlung der Verwendung einer Adresse als Slave"
        /// "Liefert auch, ob die Adresse für mehr als einen Slave genutzt wird"
        /// </summary>
        /// <param name="address"></param>
        /// <param name="multipleUse"></param>
        /// <param name="variables"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public ProTracFunctions.Applications GetSlaveUsage(int address, ref bool multipleUse, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            // A local flag collects duplicate findings from every SlaveIndexInList call. It is
            // copied to the ref parameter only at the end, so the caller's value is always
            // overwritten.
            bool multUse = false;
            ProTracFunctions.Applications returnApplication = ProTracFunctions.Applications.undefined;
            // The lists are checked in a fixed order, and each later match replaces the earlier
            // result. The returned application is therefore the last list that contains the
            // address, and a match in any second list sets the multiple-use flag.
            if (SlaveIndexInList(address, ref multUse, variables, ProTracFunctions.Applications.xRayAlarm) >= 0)
            {
                returnApplication = ProTracFunctions.Applications.xRayAlarm;
            }
            if (SlaveIndexInList(address, ref multUse, variables, ProTracFunctions.Applications.vaporCompensation) >= 0)
            {
                if (returnApplication != ProTracFunctions.Applications.undefined)
                {
                    multUse = true;
                }
                returnApplication = ProTracFunctions.Applications.vaporCompensation;
            }
            if (SlaveIndexInList(address, ref multUse, variables, ProTracFunctions.Applications.stdSlave) >= 0)
            {
                if (returnApplication != ProTracFunctions.Applications.undefined)
                {
                    multUse = true;
                }
                returnApplication = ProTracFunctions.Applications.stdSlave;
            }
            // The summation list is searched as summationSlave only for a level device, and as
            // weighScaleSumSlave only for a weigh scale. ApplicationTypeSel cannot equal both, so
            // at most one of these two blocks can match.
            if (variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.level)
            {
                if (SlaveIndexInList(address, ref multUse, variables, ProTracFunctions.Applications.summationSlave) >= 0)
                {
                    if (returnApplication != ProTracFunctions.Applications.undefined)
                    {
                        multUse = true;
                    }
                    returnApplication = ProTracFunctions.Applications.summationSlave;
                }
            }
            if (variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.weighScale)
            {
                // Waage
                if (SlaveIndexInList(address, ref multUse, variables, ProTracFunctions.Applications.weighScaleSumSlave) >= 0)
                {
                    if (returnApplication != ProTracFunctions.Applications.undefined)
                    {
                        multUse = true;
                    }
                    returnApplication = ProTracFunctions.Applications.weighScaleSumSlave;
                }
            }
            // Example: an address found at index 0 of InpXRayAddr and at index 1 of
            // InpAutostandardizeAddr returns stdSlave with multipleUse = true. An address found in
            // no list returns undefined with false.
            multipleUse = multUse;
            return returnApplication;
        }

        /// <summary>
        /// GetSlaveUsageText
        /// "Ermittlung der Verwendung einer Adresse als Slave"
        /// "Liefert auch, ob die Adresse für mehr als einen Slave genutzt wird" (Text)
        /// </summary>
        /// <param name="address"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetSlaveUsageText(int address, DtmMethodArgument arg)
        {
            // The text is looked up by dictionary key for the application GetSlaveUsage returns.
            // An undefined result has no case and leaves the empty string.
            bool multUse = false;
            String returnValue = "";
            switch (GetSlaveUsage(address, ref multUse, arg.Variables))
            {
                case ProTracFunctions.Applications.xRayAlarm:
                    returnValue = arg.Dictionary.Text("7603");
                    break;
                case ProTracFunctions.Applications.vaporCompensation:
                    returnValue = arg.Dictionary.Text("7606");
                    break;
                case ProTracFunctions.Applications.stdSlave:
                    returnValue = arg.Dictionary.Text("jdoe_sId_463");
                    break;
                // Both summation kinds map to the same text key, matching their shared address
                // list.
                case ProTracFunctions.Applications.summationSlave:
                    returnValue = arg.Dictionary.Text("7651");
                    break;
                case ProTracFunctions.Applications.weighScaleSumSlave:
                    returnValue = arg.Dictionary.Text("7651");
                    break;
            };
            // Multiple use replaces the application text with a single shared text, so the
            // returned string does not say which lists are involved.
            if (multUse)
            {
                returnValue = arg.Dictionary.Text("jdoe_sId_354");
            }
            return returnValue;
        }

        /// <summary>
        /// SlaveIndexInList
        /// </summary>
        /// <param name="address"></param>
        /// <param name="multipleUse"></param>
        /// <param name="variables"></param>
        /// <param name="app"></param> 
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int SlaveIndexInList(int address, ref bool multipleUse, ZALVAREN .EddDtmSuite.Runtime.Variables.InstanceVariables variables, ProTracFunctions.Applications app)
        {
            // The result stays -1 when the address is not found or the application has no list
            // name. Otherwise it is the index of the last matching entry.
            int returnIndex = -1;
            string variableName = GetInputListName(app);
            // Only the first inputCount entries are scanned. A count of 0 or less scans nothing
            // and returns -1.
            int inputCount = GetSlaveInputCount(app, variables);
            if (variableName != "")
            {
                for (int index = 0; index < inputCount; index++)
                {
                    // Each entry is fetched by array index. When that lookup yields null, the
                    // non-indexed variable of the same name is compared instead.
                    ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable iv = variables.GetVariable(variableName, "", 0, index);
                    if (iv == null)
                    {
                        iv = variables.GetVariable(variableName);
                    }
                    if (iv != null && address == iv.ValueInt)
                    {
                        // A second match inside the same list sets multipleUse. The flag is only
                        // ever set to true here and never cleared, so callers must start it at
                        // false, as GetSlaveUsage does. Example: address 5 in entries [5, 7, 5]
                        // with inputCount 3 returns 2 and sets the flag.
                        if (returnIndex != -1)
                        {
                            multipleUse = true;
                        }
                        returnIndex = index;
                    }
                }
            }
            return returnIndex;
        }

        /// <summary>
        /// IsInputPossible
        /// "Können Eingänge parametriert werden?"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sind Eingänge verfügbar?")]
        [UsedVariables("ApplicationTypeSel,ApprovalSil")]
        [UsedFunctions("GetDeviceClass")]
        public bool IsInputPossible(DtmMethodArgument arg)
        {
            // Inputs are possible by default; the four slave-type applications listed next turn
            // them off.
            bool returnValue = true;
            ProTracFunctions.Applications application = (ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            int sil = arg.Variables.GetVariable("ApprovalSil").ValueInt;
            if (application == ProTracFunctions.Applications.vaporCompensation ||
                application == ProTracFunctions.Applications.stdSlave ||
                application == ProTracFunctions.Applications.weighScaleSumSlave ||
                application == ProTracFunctions.Applications.xRayAlarm)
            {
                returnValue = false;
            }
            // The device class is resolved from the context's device type id every time, but it is
            // only consulted when ApprovalSil equals 1.
            ProTracFunctions.ProtracDeviceClass devClass = this.GetDeviceClass(arg.Context.DeviceTypeId);
            // With ApprovalSil = 1, inputs stay possible only for a soliAndFiber device running
            // the level application; any other class or application returns false. Other
            // ApprovalSil values leave the application-based result unchanged.
            if (sil == 1)
            {
                if (devClass != ProTracFunctions.ProtracDeviceClass.soliAndFiber ||
                    application != ProTracFunctions.Applications.level)
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// GetSlaveOutput
        /// </summary>
        /// <param name="App"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("XRaySlaveOutput,VaporSlaveOutput,SsSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool GetSlaveOutput(ProTracFunctions.Applications App, DtmMethodArgument arg)
        {
            // This picks the output option variable for the application. stdSlave and other
            // applications without a case keep 0 and return false.
            int slaveOutput = 0;
            switch (App)
            {
                case ProTracFunctions.Applications.xRayAlarm:
                    slaveOutput = arg.Variables.GetVariable("XRaySlaveOutput").ValueInt;
                    break;
                case ProTracFunctions.Applications.vaporCompensation:
                    slaveOutput = arg.Variables.GetVariable("VaporSlaveOutput").ValueInt;
                    break;
                case ProTracFunctions.Applications.summationSlave:
                    slaveOutput = arg.Variables.GetVariable("SsSlaveOutput").ValueInt;
                    break;
                case ProTracFunctions.Applications.weighScaleSumSlave:
                    slaveOutput = arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt;
                    break;
            }
            // Only an exact value of 1 counts as true; 0, 2 or any other stored value gives false.
            return (slaveOutput == 1);
        }

        /// <summary>
        /// IsCurrentOutput8to16
        /// "Ist Signalausgang 8-16 mA nutzbar?"
        /// </summary>
        /// <param name="App"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsCurrentOutput8to16(ProTracFunctions.Applications App)
        {
            // Only pointLevel and stdSlave report the 8 to 16 mA output as usable. Every other
            // application, including undefined, gets false.
            bool returnValue = false;
            if (App == ProTracFunctions.Applications.pointLevel || App == ProTracFunctions.Applications.stdSlave)
            {
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// ValidationCheckAdjustOutMaxRange - for downwards compatibility
        /// "Überprüfung auf Grenzwerte für Max.- Abgleich (Für DTM nicht mehr verwendet)"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich (Für DTM nicht mehr verwendet)")]
        [UsedVariables("ApplicationTypeSel,DensityAdjustOutMin,LevelAdjustOutMin,WeighAdjustOutMin,"
            + "DensityAdjustOutMax,LevelAdjustOutMax,WeighAdjustOutMax")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustOutMaxRange(DtmMethodArgument arg)
        {
            // The application selects one of three bound sets, and aType becomes the prefix for
            // both the AdjustOutMin and AdjustOutMax variable and parameter names. For example,
            // summationSlave uses LevelAdjustOutMin and LevelAdjustOutMax, and xRayAlarm uses the
            // Density pair.
            string aType = "";
            switch ((ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case Applications.density:
                case Applications.pointLevel:
                case Applications.massFlow:
                case Applications.xRayAlarm:
                case Applications.stdSlave:
                case Applications.vaporCompensation:
                    aType = "Density";
                    break;

                case Applications.level:
                case Applications.summationSlave:
                    aType = "Level";
                    break;

                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    aType = "Weigh";
                    break;
            }
            // The stored minimum is the fixed reference, and arg.ValueToCheck is the proposed
            // maximum as text.
            double minVal = arg.Variables.GetVariable(aType + "AdjustOutMin").ValueDbl;
            double maxVal = 0;
            bool isValid = true;
            try
            {
                // A parse failure is caught and only clears isValid. This leads to the
                // invalidModified branch below, so no exception reaches the caller.
                maxVal = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }
            if (isValid)
            {
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // RangeChecker tests the parsed value against the parameter list entry for the
                // maximum. Its verdict is kept, but the min/max comparison that follows can still
                // reject the value on its own.
                isValid = checker.CheckRanges(arg.ParameterList.Items.GetItemByName(aType + "AdjustOutMax"), maxVal.ToString());
                // Equality is tested first so it gets its own text. For example, min 0 with max 0
                // sets key 3608, and min 10 with max 5 sets key 2046. Both early returns leave the
                // maximum's status as it was.
                if (minVal == maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Max. Wert hat keinen Bereich
                    return false;
                }
                if (minVal >= maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Max. Wert ist nicht größer als min. Wert
                    return false;
                }
            }

            if (isValid)
            {
                // On success the maximum becomes validModified. A minimum that was rejected
                // earlier is written back with its current value and marked validModified too,
                // because the pair now satisfies min below max.
                arg.Variables.GetVariable(aType + "AdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                if (arg.Variables.GetVariable(aType + "AdjustOutMin").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    arg.Variables.GetVariable(aType + "AdjustOutMin").ValueDbl = minVal;
                    arg.Variables.GetVariable(aType + "AdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                return true;
            }
            else
            {
                // This branch is reached when parsing failed or RangeChecker rejected the value,
                // and only the maximum is marked invalidModified.
                arg.Variables.GetVariable(aType + "AdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// ValidationCheckAdjustLevelOutMaxRange 
        ///  "Bei Anwendung Level: Überprüfung auf Grenzwerte für Max.- Abgleich"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bei Anwendung Level: Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("LevelAdjustOutMin,LevelAdjustOutMax")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustLevelOutMaxRange(DtmMethodArgument arg)
        {
            // This is the same logic as ValidationCheckAdjustOutMaxRange, with the Level prefix
            // fixed instead of derived from ApplicationTypeSel.
            double minVal = arg.Variables.GetVariable("LevelAdjustOutMin").ValueDbl;
            double maxVal = 0;
            bool isValid = true;
            try
            {
                maxVal = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }
            if (isValid)
            {
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isValid = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("LevelAdjustOutMax"), maxVal.ToString());
                // Example: LevelAdjustOutMin 20 with a proposed max of 20 returns false with 3608,
                // and 15 returns false with 2046. A proposed 80 passes only if RangeChecker also
                // accepts it.
                if (minVal == maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Max. Wert hat keinen Bereich
                    return false;
                }
                if (minVal >= maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Max. Wert ist nicht größer als min. Wert
                    return false;
                }
            }

            if (isValid)
            {
                arg.Variables.GetVariable("LevelAdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                // A previously rejected minimum is revalidated here, because a valid maximum above
                // it resolves the conflict that caused the rejection.
                if (arg.Variables.GetVariable("LevelAdjustOutMin").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    arg.Variables.GetVariable("LevelAdjustOutMin").ValueDbl = minVal;
                    arg.Variables.GetVariable("LevelAdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                return true;
            }
            else
            {
                // The minimum's status is not touched on failure; only the maximum is marked.
                arg.Variables.GetVariable("LevelAdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// ValidationCheckAdjustDensityOutMaxRange 
        ///  "Bei Anwendung Density: Überprüfung auf Grenzwerte für Max.- Abgleich"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bei Anwendung Density: Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("DensityAdjustOutMin,DensityAdjustOutMax")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustDensityOutMaxRange(DtmMethodArgument arg)
        {
            // This is the Density-prefix version of the same check. These bounds are the ones
            // ValidationCheckAdjustOutMaxRange uses for density, pointLevel, massFlow, xRayAlarm,
            // stdSlave and vaporCompensation.
            double minVal = arg.Variables.GetVariable("DensityAdjustOutMin").ValueDbl;
            double maxVal = 0;
            bool isValid = true;
            try
            {
                maxVal = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }
            if (isValid)
            {
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isValid = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("DensityAdjustOutMax"), maxVal.ToString());
                // A parsed value equal to DensityAdjustOutMin ends here with 3608 even when
                // RangeChecker accepted it.
                if (minVal == maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Max. Wert hat keinen Bereich
                    return false;
                }
                if (minVal >= maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Max. Wert ist nicht größer als min. Wert
                    return false;
                }
            }

            if (isValid)
            {
                arg.Variables.GetVariable("DensityAdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                // The stored minimum is re-marked valid with its unchanged value once the new
                // maximum is accepted.
                if (arg.Variables.GetVariable("DensityAdjustOutMin").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    arg.Variables.GetVariable("DensityAdjustOutMin").ValueDbl = minVal;
                    arg.Variables.GetVariable("DensityAdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                return true;
            }
            else
            {
                arg.Variables.GetVariable("DensityAdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// ValidationCheckAdjustWeighScaleOutMaxRange 
        ///  "Bei Anwendung WeighScale: Überprüfung auf Grenzwerte für Max.- Abgleich"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Bei Anwendung WeighScale: Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("WeighAdjustOutMin,WeighAdjustOutMax")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustWeighScaleOutMaxRange(DtmMethodArgument arg)
        {
            // This is the Weigh-prefix version of the same check, used for weighScale and
            // weighScaleSumSlave in the combined method.
            double minVal = arg.Variables.GetVariable("WeighAdjustOutMin").ValueDbl;
            double maxVal = 0;
            bool isValid = true;
            try
            {
                maxVal = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }
            if (isValid)
            {
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isValid = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("WeighAdjustOutMax"), maxVal.ToString());
                // The order matches the other max checks: equal bounds give 3608, and a maximum
                // below the minimum gives 2046.
                if (minVal == maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Max. Wert hat keinen Bereich
                    return false;
                }
                if (minVal >= maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Max. Wert ist nicht größer als min. Wert
                    return false;
                }
            }

            if (isValid)
            {
                arg.Variables.GetVariable("WeighAdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                // A weigh minimum left invalid by an earlier check becomes valid again here.
                if (arg.Variables.GetVariable("WeighAdjustOutMin").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    arg.Variables.GetVariable("WeighAdjustOutMin").ValueDbl = minVal;
                    arg.Variables.GetVariable("WeighAdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                return true;
            }
            else
            {
                arg.Variables.GetVariable("WeighAdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// ValidationCheckAdjustOutMinRange - for downwards compatibility 
        /// "Überprüfung auf Grenzwerte für Min.- Abgleich (Für DTM nicht mehr verwendet)"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich (Für DTM nicht mehr verwendet)")]
        [UsedVariables("ApplicationTypeSel,DensityAdjustOutMax,LevelAdjustOutMax,WeighAdjustOutMax,"
            + "DensityAdjustOutMin,LevelAdjustOutMin,WeighAdjustOutMin")]
        [UsedFunctions("")]
        public virtual  bool ValidationCheckAdjustOutMinRange(DtmMethodArgument arg)
        {
            // This mirrors the max check: the stored maximum is the reference and arg.ValueToCheck
            // is the proposed minimum. The same application grouping selects the prefix.
            string aType = "";
            switch ((ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case Applications.density:
                case Applications.pointLevel:
                case Applications.massFlow:
                case Applications.xRayAlarm:
                case Applications.stdSlave:
                case Applications.vaporCompensation:
                    aType = "Density";
                    break;

                case Applications.level:
                case Applications.summationSlave:
                    aType = "Level";
                    break;
                   
                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    aType = "Weigh";
                    break;
            }
            double maxVal = arg.Variables.GetVariable(aType + "AdjustOutMax").ValueDbl;
            double minVal = 0;
            bool isValid = true;
            try
            {
                // Parse failures are handled as in the max checks and end in the invalidModified
                // branch for the minimum.
                minVal = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }
            if (isValid)
            {
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isValid = checker.CheckRanges(arg.ParameterList.Items.GetItemByName(aType + "AdjustOutMin"), minVal.ToString());
                // The tests run in the same order as for the maximum, so equal values get 3608 and
                // a minimum above the maximum gets 2046. For example, max 100 with a proposed min
                // of 120 returns false with 2046.
                if (minVal == maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Max. Wert hat keinen Bereich
                    return false;
                }
                if (minVal >= maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Max. Wert ist nicht größer als min. Wert
                    return false;
                }
            }

            if (isValid)
            {
                arg.Variables.GetVariable(aType + "AdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                // A previously rejected maximum is restored to valid once a smaller, valid minimum
                // is accepted.
                if (arg.Variables.GetVariable(aType + "AdjustOutMax").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    arg.Variables.GetVariable(aType + "AdjustOutMax").ValueDbl = maxVal;
                    arg.Variables.GetVariable(aType + "AdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                return true;
            }
            else
            {
                // Only the minimum is marked invalidModified; the stored maximum keeps its status.
                arg.Variables.GetVariable(aType + "AdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// ValidationCheckAdjustLevelOutMinRange
        /// "Anwendung Level: Überprüfung auf Grenzwerte für Min.- Abgleich"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anwendung Level: Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("LevelAdjustOutMax,LevelAdjustOutMin")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustLevelOutMinRange(DtmMethodArgument arg)
        {
            // This is the Level-only mirror of ValidationCheckAdjustOutMinRange, with the prefix
            // fixed.
            double maxVal = arg.Variables.GetVariable("LevelAdjustOutMax").ValueDbl;
            double minVal = 0;
            bool isValid = true;
            try
            {
                minVal = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isValid = false;
            }
            if (isValid)
            {
                RangeChecker checker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isValid = checker.CheckRanges(arg.ParameterList.Items.GetItemByName("LevelAdjustOutMin"), minVal.ToString());
                // Example: LevelAdjustOutMax 50 with a proposed min of 50 returns false with 3608,
                // and 60 returns false with 2046. A proposed 10 passes only if RangeChecker
                // accepts it.
                if (minVal == maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608"); // Max. Wert hat keinen Bereich
                    return false;
                }
                if (minVal >= maxVal)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046"); // Max. Wert ist nicht größer als min. Wert
                    return false;
                }
            }

            if (isValid)
            {
                arg.Variables.GetVariable("LevelAdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                // A level maximum rejected earlier becomes validModified again now that the
                // minimum below it is valid.
                if (arg.Variables.GetVariable("LevelAdjustOutMax").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    arg.Variables.GetVariable("LevelAdjustOutMax").ValueDbl = maxVal;
                    arg.Variables.GetVariable("LevelAdjustOutMax").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                return true;
            }
            else
            {
                // This branch is reached only through a parse failure or a RangeChecker rejection,
                // and it marks just the minimum.
                arg.Variables.GetVariable("LevelAdjustOutMin").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }
    }
}

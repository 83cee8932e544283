/*
 * Decides, from the device type ID and the firmware version, which optional features the Puls and
 * Flex device families offer. Most checks first sort the ID with IsPuls and IsFlex. They then
 * either answer at once or build a DeviceVersionInfo from the FirmwareVersion variable and compare
 * its Composite against a minimum. The minimum comes from a Version helper or from a per-type
 * switch table, so a threshold is changed there rather than in the callers. Several predicates
 * negate or combine others, so they follow any change to the base check.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    
    public partial class P3PulsFlexFunctions : P3Functions
    {
    	public P3PulsFlexFunctions()
    	{
    	}

        /// <summary>
        /// Returns the minimum Composite needed for echo curve storage. Puls and unrecognised IDs
        /// get fixed values. A Flex ID gets 70001 only when ZalvarenSubDeviceId reports a HART
        /// device, and 0 otherwise, which any Composite of 0 or more meets.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls,IsFlex,IsHartDevice")]
        public static int VersionEchoCurveStorageSupported(string subDeviceId)
        {
            if (IsPuls(subDeviceId))
            {
                return 4009902;
            }
            else if (IsFlex(subDeviceId))
            {
                var zalvarenSubDeviceId = new ZalvarenSubDeviceId(subDeviceId);

                return zalvarenSubDeviceId.IsHartDevice() ? 70001 : 0;
            }
            else
            {
                // An ID that is neither Puls nor Flex gets the largest threshold used in this
                // class.
                return 9999999;
            }
        }

        /// <summary>
        /// Private threshold table for parameter change events. CheckParameterChangeEventsSupported
        /// answers Flex IDs itself, so only the Puls value is reached from there.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls,IsFlex")]
        private static int VersionParameterChangeEventsSupported(string subDeviceId)
        {
            if (IsPuls(subDeviceId))
            {
                return 4009902;
            }
            else if (IsFlex(subDeviceId))
            {
                return 0;
            }
            else
            {
                return 9999999;
            }
        }

        [DtmFunction("Prüft ob Parameteränderungsspeicher verfügbar ist")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsPuls,VersionParameterChangeEventsSupported,IsFlex")]
        public override bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
        {
            // Only Puls IDs consult the firmware. Here DeviceVersionInfo is built from the string
            // form of FirmwareVersion, while the echo curve checks pass the integer form.
            if (IsPuls(arg.Context.DeviceTypeId))
            {
                var deviceVersionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);
                return deviceVersionInfo.Composite >= VersionParameterChangeEventsSupported(arg.Context.DeviceTypeId);
            }
            else if (IsFlex(arg.Context.DeviceTypeId))
            {
                // Flex IDs count as supported whatever their firmware.
                return true;
            }
            else
            {
                return false;
            }
        }

        [DtmFunction("Prüft ob Echokurvenspeicher verfügbar ist")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("EchoCurveAvailable,IsFlex,VersionEchoCurveStorageSupported")]
        public override bool EchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            // EchoCurveAvailable gates the whole check: when it fails, FirmwareVersion is never
            // read.
            if (!EchoCurveAvailable(arg.Context.DeviceTypeId))
            {
                // Falls SysVersion noch nicht implementiert ist, immer false ausliefern
                return false;
            }

            // Flex skips the version comparison entirely, so the Flex branch of
            // VersionEchoCurveStorageSupported is not reached from here.
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                // In Hydro2.5 ist in der Konstructfunktion nicht die alte Software Revision für Flex zugewiesen worden.
                return true;
            }
            else
            {
                // For a Puls ID, a Composite of exactly 4009902 passes and 4009901 fails.
                var deviceVersionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

                return deviceVersionInfo.Composite >= VersionEchoCurveStorageSupported(arg.Context.DeviceTypeId);
            }
        }

        [DtmFunction("Prüft ob Störechokurvenspeicher verfügbar ist")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("EchoCurveAvailable,IsFlex,IsSIL")]
        public override bool FalseEchoCurveStorageAvailable(DtmMethodArgument arg)
        {
            // Same gate as EchoCurveStorageAvailable, so false-echo storage is never offered where
            // echo curves are unavailable.
            if (!EchoCurveAvailable(arg.Context.DeviceTypeId))
            {
                // Falls SysVersion noch nicht implementiert ist, immer false ausliefern
                return false;
            }

            if (IsFlex(arg.Context.DeviceTypeId))
            {
                // In Hydro2.5 ist in der Konstructfunktion nicht die alte Software Revision für Flex zugewiesen worden.
                if (IsSIL(arg))
                {
                    // bei SIL unter FLEX: Echokurven nur mit Restriktionen hwExOnlinePar nur im Labormodus,
                    // online-flash nur ohne Labormodus
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Reuses the echo curve storage threshold, so both storage checks move together
                // when it changes.
                var deviceVersionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

                return deviceVersionInfo.Composite >=
           VersionEchoCurveStorageSupported(arg.Context.DeviceTypeId);
            }

        }

        [DtmFunction("Prüft ob der Elektroniktausch für SIL-Geräte verfügbar ist")]
        [UsedVariables("")]
        [UsedFunctions("IsFlex,IsSIL")]
        public override bool HwExchangeSILAvailable(DtmMethodArgument arg)
        {
            // True only when the ID is Flex and IsSIL holds. Every other case, including Puls,
            // gives false.
            if (IsFlex(arg.Context.DeviceTypeId) && IsSIL(arg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        [DtmFunction("Funktionserweiterung für FLEX implementiert")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsFlex")]
        public bool IsFlexRevision2(DtmMethodArgument arg)
        {
            // This default remains for a Flex ID not listed in the switch, and it equals the 31180
            // entry.
            int minVersion = 1020000;
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                switch (arg.Context.DeviceTypeId)
                {
                    case "31180":
                        minVersion = 1020000;
                        break;
                    case "31181":
                        minVersion = 1010000;
                        break;
                    case "32180":
                        minVersion = 1010000;
                        break;
                    case "34180":
                        minVersion = 1020000;
                        break;
                    case "35180":
                        minVersion = 30100;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Non-Flex IDs count as revision 2 without reading FirmwareVersion.
                return true;
            }

            var deviceVersionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true); 
            // Example: a Composite of 1015000 passes for 31181 (at least 1010000) but fails for
            // 31180 (below 1020000).
            return deviceVersionInfo.Composite >= minVersion;
        }

        [DtmFunction("Funktionserweiterung für FLEX implementiert")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsFlex")]
        public bool IsFlexRevision3(DtmMethodArgument arg)
        {
            // Each revision 3 minimum, the default included, is at or above the revision 2 minimum
            // for the same ID. A device that passes this check therefore also passes
            // IsFlexRevision2.
            int minVersion = 1030000;
            if (IsFlex(arg.Context.DeviceTypeId))
            {
                switch (arg.Context.DeviceTypeId)
                {
                    case "31180":
                        minVersion = 1030000;
                        break;
                    case "31181":
                        minVersion = 1020000;
                        break;
                    case "32180":
                        minVersion = 1020000;
                        break;
                    case "34180":
                        minVersion = 1030000;
                        break;
                    case "35180":
                        minVersion = 30101;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                return true;
            }
            DeviceVersionInfo versionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            return versionInfo.Composite >= minVersion;
        }

        [DtmFunction("Funktionserweiterung für FLEX implementiert")]
        [UsedVariables("")]
        [UsedFunctions("IsFlexRevision3")]
        public bool IsNotFlexRevision3(DtmMethodArgument arg)
        {
            // Because IsFlexRevision3 returns true for every non-Flex ID, this returns false for
            // them.
            return !IsFlexRevision3(arg);
        }

        [DtmFunction("Defaultwerte setzten die durch Spezialisierungen nicht möglich sind")]
        [UsedVariables("DeviceTypeId")]
        [UsedFunctions("")]
        public override void SetSpecialDefaultValues(DtmMethodArgument arg, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo thisDeviceInfo)
        {
            // The DeviceTypeId variable is looked up by name, so an instance without it is left
            // untouched.
            Runtime.Variables.InstanceVariable deviceTypeIdVar = arg.Variables.GetVariable("DeviceTypeId");

            // initialize the device-specific (sub device id) variable so that it is reading out correctly after a construction method was executed
            if (deviceTypeIdVar != null)
            {
                // Copies the type ID from thisDeviceInfo, overwriting any value already in the
                // variable.
                deviceTypeIdVar.ValueStr = thisDeviceInfo.DeviceTypeId;
            }
        }

        [DtmFunction("Elektroniktausch existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            // These three IDs never support hardware exchange, whatever the vendor setting says.
            // Every other ID defers to the vendor flag.
            switch (context.DeviceTypeId)
            {
                case "11171":
                case "12171":
                case "14171":
                    return false;
            }
            return context.DtmVendor.HardwareExchangeFunction;
        }

        [DtmFunction("Gerätetyp Short Range Radar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsSR68(string subDevTypeId)
        {
            // True only for the three listed IDs, compared as exact strings.
            switch (subDevTypeId)
            {
                case "11172":
                case "12172":
                case "14172":
                    return true;
                default:
                    return false;
            }
        }

        [DtmFunction("Anwendung Trennschichtmessung")]
        [UsedVariables("MediumType,ApplicationTypeLiquids")]
        [UsedFunctions("IsFlex")]
        public override bool IsInterfaceApp(DtmMethodArgument arg)
        {
            var mediumType = arg.Variables.GetVariable("MediumType");

            // The short-circuit order matters. ApplicationTypeLiquids is read only once MediumType
            // exists, the ID is Flex and the medium value is 0.
            if (mediumType != null && IsFlex(arg.Context.DeviceTypeId) && mediumType.ValueInt == 0)
            {
                int appType = arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt;

                // Only application types 2 and 3 count. For example, appType 1 falls through to
                // false.
                if (appType == 2 || appType == 3)
                    return true;
            }

            return false;
        }

        [DtmFunction("Anwendung nicht Trennschichtmessung")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp")]
        public override bool IsNotInterfaceApp(DtmMethodArgument arg)
        {
            // Also true for non-Flex IDs, when MediumType is missing, and when the medium value is
            // non-zero.
            return !IsInterfaceApp(arg);
        }

        [DtmFunction("Anwendung Trennschichtmessung & HART")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,IsHart,IsModbus")]
        public bool IsHartInterfaceApp(DtmMethodArgument arg)
        {
            if (IsInterfaceApp(arg))
            {
                // A Modbus device qualifies here as well as a HART one.
                if (IsHart(arg) || IsModbus(arg))
                    return true;
            }
            return false;
        }

        [DtmFunction("Anwendung Trennschichtmessung & ZalvarenService")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp,IsZalvarenService")]
        public bool IsZalvarenServiceInterfaceApp(DtmMethodArgument arg)
        {
            // Both conditions are required, and IsZalvarenService is evaluated only when
            // IsInterfaceApp already holds.
            if (IsInterfaceApp(arg) && IsZalvarenService(arg))
                return true;
            return false;
        }

        [DtmFunction("Prüft ob ein zweiter Stromausgang möglich ist")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("IsFlex,IsHart")]
        public override bool ShowConfigurationOutput2(DtmMethodArgument arg)
        {
            bool result = false;
            // Evaluated left to right: IsHart and the DeviceConfig_AdditionalElectronicsType
            // lookup run only for Flex IDs. The result is true only when that variable's string
            // value is non-null.
            if (IsFlex(arg.Context.DeviceTypeId) && IsHart(arg) && arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType").ValueStr != null)
            {
                result = true;
            }
            return result;
        }
    }
}

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The device model's names of the lock states. Those the runtime's DeviceLockStates (004)
    /// holds stand for its members; the others get values beyond its own.
    /// </summary>
    public static class AppDeviceLockStates
    {
        public const DtmContext.DeviceLockStates Unlocked = DtmContext.DeviceLockStates.parameterizationNotSIL;
        public const DtmContext.DeviceLockStates Locked = DtmContext.DeviceLockStates.lockedNotSIL;
        public const DtmContext.DeviceLockStates UnlockedSil = DtmContext.DeviceLockStates.parameterizationSIL;
        public const DtmContext.DeviceLockStates SIL = DtmContext.DeviceLockStates.verifySIL;
        public const DtmContext.DeviceLockStates LockedSil = DtmContext.DeviceLockStates.safeOperatingModeSIL;
        public const DtmContext.DeviceLockStates LockedFailure = (DtmContext.DeviceLockStates)5;
        public const DtmContext.DeviceLockStates NonParameterized = (DtmContext.DeviceLockStates)6;
        public const DtmContext.DeviceLockStates Parameterized = (DtmContext.DeviceLockStates)7;
        public const DtmContext.DeviceLockStates ProTrac = (DtmContext.DeviceLockStates)8;
        public const DtmContext.DeviceLockStates P4 = (DtmContext.DeviceLockStates)9;
    }

    /// <summary>
    /// The device model's names of the ProTrac applications and input tables. Those the
    /// runtime's Applications (004) holds stand for its members; the others get values beyond its own.
    /// </summary>
    public static class AppProTracApplications
    {
        public const ProTracFunctions.Applications Level = ProTracFunctions.Applications.level;
        public const ProTracFunctions.Applications Flow_C = ProTracFunctions.Applications.massFlow;
        public const ProTracFunctions.Applications Weigh = ProTracFunctions.Applications.weighScale;
        public const ProTracFunctions.Applications WeighScale = ProTracFunctions.Applications.weighScale;
        public const ProTracFunctions.Applications WeighScaleSumSlave = ProTracFunctions.Applications.weighScaleSumSlave;
        public const ProTracFunctions.Applications VaporCompensation = ProTracFunctions.Applications.vaporCompensation;
        public const ProTracFunctions.Applications DensitySummationSlave = ProTracFunctions.Applications.densitySlave;
        public const ProTracFunctions.Applications Summation = ProTracFunctions.Applications.summationSlave;
        public const ProTracFunctions.Applications Normalization = ProTracFunctions.Applications.normCompensation;
        public const ProTracFunctions.Applications XRayLevel = ProTracFunctions.Applications.xRayAlarm;
        public const ProTracFunctions.Applications Interface = (ProTracFunctions.Applications)16;
        public const ProTracFunctions.Applications Flow_V = (ProTracFunctions.Applications)17;
        public const ProTracFunctions.Applications Autostandardize = (ProTracFunctions.Applications)18;
    }
}

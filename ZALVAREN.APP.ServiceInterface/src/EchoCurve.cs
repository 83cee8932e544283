/*
 * Describes one curve of an echo diagram: a flag set that names its kind, plus an array of
 * distance and amplitude points. The flag enum merges the bit layouts of several loaders under
 * alias names, so different names often share one bit.
 */
using System;

namespace ZALVAREN.APP.ServiceInterface
{
    public class EchoCurve
    {
        /// <summary>
        /// Bits 1 to 512 match EchoCurveTypes.EchoCurves, so those values convert one to one. The
        /// control names start at bit 16, so they fit only this uint enum and not the ushort enums.
        /// </summary>
        [Flags]
        public enum EchoCurvesSelection : uint
        {
            EchoCurve = 1,
            SensitivityReferenceCurve = 2,
            FalseSignalSuppressionCurve = 4,
            EchoData = 8,
            LogEchoCurve = 16,
            DetectionCurve = 32,
            DifferentialCurve = 64,
            DetectionThresholdCurve = 128,
            UnfilteredEchoCurve = 256,
            UsefulEchoHistory = 512,

            //0x800 is occupied by EchoCurveTypes.EchoCurves.SilFunctionTestPoints 

            SilFunctionTestCurveWithMedium = 8 * 1024,
            /// <summary>
            /// 16384 is the second-highest bit of the 16-bit device layout; the names of the
            /// echo curve control use the bits above it.
            /// </summary>
            SilFunctionTestCurveWithoutMedium = 16 * 1024,

            // Names of the P2 loader (curves of the VVO2 echo request).
            EchoCurveRwkLin = EchoCurve,
            EchoCurveSwk = SensitivityReferenceCurve,
            EchoCurveFalseEcho = FalseSignalSuppressionCurve,
            EchoCurveEchos = EchoData,
            EchoCurveRwkLog = LogEchoCurve,
            /// <summary>
            /// 32 * 1024 is 0x8000, the top bit of a 16-bit value, and no other name here uses it.
            /// </summary>
            EchoCurveBlp = 32 * 1024,

            // Names of the P3 selection.
            Raw = EchoCurve,
            Baseline = SensitivityReferenceCurve,
            FalseSignal = FalseSignalSuppressionCurve,
            PullUpFiltered = LogEchoCurve,
            Detection = DetectionCurve,
            BaselineDifference = DifferentialCurve,
            FixedParameter = DetectionThresholdCurve,
            OverfillingDetection = 1024,
            /// <summary>
            /// Sets two bits at once: 2 | 64 = 66. A CheckCurveType test for it is true only if
            /// both Baseline and BaselineDifference are set.
            /// </summary>
            BaselineCurveAndEnvelope = Baseline | BaselineDifference,
            SilTestWithMedium = SilFunctionTestCurveWithMedium,
            SilTestWithoutMedium = SilFunctionTestCurveWithoutMedium,

            // Names of the echo curve control.
            NoCurve = 0,
            MainCurve = EchoCurve,
            TeachCurve = FalseSignalSuppressionCurve,
            DynThreshold = DetectionThresholdCurve,
            SilFunctionTestDataWithMedium = SilFunctionTestCurveWithMedium,
            SilFunctionTestDataWithoutMedium = SilFunctionTestCurveWithoutMedium,
            LineCurve = 1 << 16, LostEcho = 1 << 17, MeasDistance = 1 << 18, LockGate = 1 << 19,
            SecondEcho = 1 << 20, PredictedEcho = 1 << 21, LockGateLockEdges = 1 << 22, LockGateFocusEdges = 1 << 23,
            DistanceUnit = 1 << 24, Distance = 1 << 25, EchoAmplitude = 1 << 26, EchoAmplitudeBar = 1 << 27,
            EchoAmplitudeSTCSEK = 1 << 28, LineAmp = 1 << 29,
        }

        public EchoCurvesSelection CurveType { get; set; }
        public EchoCurvePoint[] Points { get; set; }
    }
}

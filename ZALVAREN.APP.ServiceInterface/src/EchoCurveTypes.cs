/*
 * Defines the curve-type enums of the device loaders and a bit test used on them. EchoCurves uses
 * the same bits as EchoCurve.EchoCurvesSelection up to 16384. EchoCurvesP3 numbers its curves
 * differently, so a cast lands on a different curve: DetectionCurve is 4 there and 32 in the
 * selection.
 */
using System;

namespace ZALVAREN.APP.ServiceInterface
{
    public class EchoCurveTypes
    {
        /// <summary>
        /// High, Low and None are 0, 1 and 2; Xhigh and Xlow only alias the first two.
        /// </summary>
        public enum Resolution
        {
            High,
            Low,
            None,
            Xhigh = High,
            Xlow = Low
        }

        /// <summary>
        /// Bit 1024 is unused here, while 2048 and 4096 are taken by the SIL function test entries.
        /// </summary>
        [Flags]
        public enum EchoCurves : ushort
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
            SilFunctionTestCurve = 2048,
            SilFunctionTestData = 4096,
            SilFunctionTestCurveWithMedium = 8192,
            SilFunctionTestCurveWithoutMedium = 16384
        }

        [Flags]
        public enum EchoCurvesP3 : ushort
        {
            RawEchoCurve = 1,
            PullUpFilteredCurve = 2,
            DetectionCurve = 4,
            Echos = 8,
            FalseSignalCurve = 16,
            AdditionalInformationEchoCurve = 64,
            OverfillingDetectionData = 128,
            Baseline = 256,
            DifferenceBaseline = 512,
            DetectionCurveInfo = 1024,
            SilFunctionTestCurve = 2048,
            SilFunctionTestData = 4096,

            // Names of the P3 echo loader.
            Raw = RawEchoCurve,
            PullUpFiltered = PullUpFilteredCurve,
            Detection = DetectionCurve,
            FalseSignal = FalseSignalCurve,
            /// <summary>
            /// FixedParameter is the only loader name with its own bit, 32, which none of the names
            /// above use.
            /// </summary>
            FixedParameter = 32,
            OverfillingDetection = OverfillingDetectionData,
            BaselineDifference = DifferenceBaseline,
            SilFunctionTest = SilFunctionTestCurve
        }

        public enum YAxisType
        {
            DB,
            Volt,
            Decibel = DB
        }

        /// <summary>
        /// Check, if an echo curve is flagged via the enum EchoCurveTypes.EchoCurves
        /// </summary>
        /// <param name="curves"></param>
        /// <param name="curveToCheck"></param>
        /// <returns></returns>
        public static bool CheckCurveType(EchoCurves curves, EchoCurves curveToCheck)
        {
            // True only when every bit of curveToCheck is set in curves. For example, curves = 9
            // (EchoCurve | EchoData) and curveToCheck = 17 (EchoCurve | LogEchoCurve) give 9 & 17
            // = 1, not 17, so the result is false. A zero curveToCheck is always true.
            return ((curves & curveToCheck) == curveToCheck);
        }

        /// <summary>
        /// Check, if an echo curve is flagged via the enum EchoCurve.EchoCurvesSelection
        /// </summary>
        /// <param name="curves"></param>
        /// <param name="curveToCheck"></param>
        /// <returns></returns>
        public static bool CheckCurveType(EchoCurve.EchoCurvesSelection curves, EchoCurve.EchoCurvesSelection curveToCheck)
        {
            return ((curves & curveToCheck) == curveToCheck);
        }
    }
}

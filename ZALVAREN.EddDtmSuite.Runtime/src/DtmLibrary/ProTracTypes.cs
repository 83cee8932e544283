namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions
    {
        /// <summary>
        /// The application (ApplicationTypeSel) of a ProTrac device; the numbers are those the demo
        /// device's ProtracLinSimulator stores in ApplicationTypeSel.
        /// </summary>
        public enum Applications
        {
            undefined = 0,
            level = 1,
            density = 2,
            pointLevel = 3,
            massFlow = 4,
            weighScale = 5,
            summationSlave = 6,
            xRayAlarm = 7,
            stdSlave = 8,
            vaporCompensation = 9,
            weighScaleSumSlave = 10,
            normCompensation = 11,
            customized1 = 12,
            customized2 = 13,
            pointLevelSlave = 14,
            densitySlave = 15,
            Interface = 16,
            Flow_V = 17,
            Level = level,
            Flow_C = massFlow,
            Weigh = weighScale,
            WeighScale = weighScale,
            WeighScaleSumSlave = weighScaleSumSlave,
            VaporCompensation = vaporCompensation,
            DensitySummationSlave = densitySlave,
            Summation = summationSlave,
            Normalization = normCompensation,
            XRayLevel = xRayAlarm,
            Autostandardize = stdSlave
        }

        /// <summary>
        /// The inputs an application may need.
        /// </summary>
        public enum InputTypes
        {
            xRay, xRaySuppression, autoStandardize, autoNullrate, summation, norm, vapor, temperature, processSpeed, flow, moist
        }

        /// <summary>
        /// The functions a digital input can be set to.
        /// </summary>
        public enum enDigInput
        {
            inpDigNone, inpDigXRay, inpDigAS, inpDigBS, inpDigFlow, inpDigAutoNullRate
        }

        /// <summary>
        /// The functions an analog input can be set to.
        /// </summary>
        public enum enAnalogInput
        {
            inpAnalogNone, inpAnalogBS, inpAnalogFlow, inpAnalogMoist, inpAnalogTC
        }
    }
}

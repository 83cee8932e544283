namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions
    {
        /// <summary>
        /// The application (ApplicationTypeSel) of a ProTrac device.
        /// </summary>
        public enum Applications
        {
            undefined = 0,
            density = 1,
            pointLevel = 2,
            level = 3,
            massFlow = 4,
            xRayAlarm = 5,
            stdSlave = 6,
            weighScale = 7,
            summationSlave = 8,
            customized1 = 9,
            customized2 = 10,
            weighScaleSumSlave = 11,
            vaporCompensation = 12,
            normCompensation = 13,
            pointLevelSlave = 14,
            densitySlave = 15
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

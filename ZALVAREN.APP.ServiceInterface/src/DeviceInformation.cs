/*
 * Device identity and capability data filled by IDiagnosis.ReadDeviceInformation; dates and
 * versions are plain strings, so no parsing or format is applied here.
 */
namespace ZALVAREN.APP.ServiceInterface
{
    public class DeviceInformation
    {
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string Tag { get; set; }
        public string SoftwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public string LastModificationDate { get; set; }
        public string CalibrationDate { get; set; }
        public string DeviceAddress { get; set; }
        public string TypeNumber { get; set; } // typeNumber or customizing
        public bool IsEventLogAvailable { get; set; }
        public bool IsEchoCurveAvailable { get; set; }
        public VvoGenerations VvoGeneration { get; set; }
        public string PlicscomSerialnumber { get; set; }
        public string PlicscomVersion { get; set; }

        /// <summary>
        /// VVO2 is 0 and VVO3 is 1. P3 shares the value of VVO3, so a stored P3 reads back
        /// identical to VVO3, and a switch cannot have separate cases for both.
        /// </summary>
        public enum VvoGenerations
        {
            VVO2,
            VVO3,
            P3 = VVO3, // the P3 platform speaks VVO3
        }
    }
}

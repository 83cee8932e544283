namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// Severity levels run 0 to 4 in declaration order, so Ok is also the default value. Adding a
    /// member in the middle shifts all later values.
    /// </summary>
    public enum NamurStatus
    {  
        Ok = 0,                 
        FunctionCheck,          
        MaintenanceRequired,        
        OutOfSpecification,      
        Failure,
        QuellwertMonitoring,
        SYNTAX_ERROR,
    };

    /// <summary>
    /// DeviceStatus carries one status in several forms: a platform-independent severity, a raw EDD
    /// state and texts.
    /// </summary>
    public class DeviceStatus
    {
        /// <summary>
        /// Platform independent device status.
        /// </summary>
        public NamurStatus NamurStatus { get; set; }

        /// <summary>
        /// Platform or Firmware specific device status, always filled (as fall back)
        /// </summary>
        public string NamurStatusText { get; set; }

        /// <summary>
        /// EDD state enum
        /// </summary>
        public int ZalvarenState { get; set; }    // should be sufficiant for all platforms

        /// <summary>
        /// Platform or Firmware specific device status, always filled (as fall back)
        /// </summary>
        public string ZalvarenStatus { get; set; }

        /// <summary>
        /// Further detail of what is actually wrong. Platform or Firmware specific, may or may not be always filled.
        /// </summary>
        public string DetailStatus { get; set; }
    }
}

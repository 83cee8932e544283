namespace ZALVAREN.EddDtmSuite.Runtime
{
    public partial class OnlineDeviceTypeInfo
    {
        /// <summary>
        /// The Bluetooth PIN last read from the device, kept for the connection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string BlePinCache { get; set; }
    }
}

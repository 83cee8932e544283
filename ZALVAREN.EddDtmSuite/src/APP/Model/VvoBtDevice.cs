using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// This class is not used at this place
    /// </summary>
    public class VvoBtDevice
    {
        /// <summary>
        /// see 9.10.1
        /// </summary>
        public static Guid VvoBtUuid = Guid.Parse("569A1101-B87F-490C-92CB-11BA5EA5167C");

        /// <summary>
        /// Holds the Bluetooth address of the device.
        /// </summary>
        public BtAddress Address { get; set; }
        /// <summary>
        /// Das sind die Daten, die wir im Advertising senden; u. a. die Seriennummer, Kernus-Id, ...
        /// </summary>
        public string ShortName { get; set; }
    }
}

using System;

namespace ZALVAREN.EddDtmSuite.APP.Model {
    /// <summary>
    /// This attribute defines, that the next download on a device should
    /// not be interruptable. if its not the last downloadlist to a device.
    /// </summary>
    public class PreventInterruption : Attribute{

        /// <summary>
        /// Marker only; it carries no data.
        /// </summary>
        public PreventInterruption() {

        }

    }
}

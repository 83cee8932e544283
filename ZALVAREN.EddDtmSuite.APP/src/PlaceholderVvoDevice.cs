/*
 * A VvoDevice subclass that adds no members and takes no constructor arguments.
 */
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class PlaceholderVvoDevice : VvoDevice
    {
        public PlaceholderVvoDevice()
        {
        }
    }
}

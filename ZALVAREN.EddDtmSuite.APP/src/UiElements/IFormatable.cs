using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// An element whose value is entered in a format of the device description.
    /// </summary>
    public interface IFormatable
    {
        FormatValues InputFormat { get; set; }
    }
}

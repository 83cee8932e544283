namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The firmware version text the device model (ZALVAREN.EddDtmSuite) shows for a display.
    /// </summary>
    public partial class DisFunctions
    {
        public string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SoftwareVersion")?.ValueStr ?? "";
        }
    }
}

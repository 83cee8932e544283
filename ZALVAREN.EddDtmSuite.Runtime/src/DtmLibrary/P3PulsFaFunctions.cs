namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The functions of the P3 pulse radar devices with a display with coloured areas.
    /// </summary>
    public partial class P3PulsFaFunctions : P3PulsFlexFunctions
    {
    }
}

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The functions of the DIS sensors (context FunctionNameSpace "Dis").
    /// </summary>
    public partial class DisFunctions : DtmMethodsBase
    {
    }
}

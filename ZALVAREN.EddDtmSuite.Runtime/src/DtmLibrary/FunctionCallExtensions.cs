namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Calls of device functions without a default result (null when the function gives none).
    /// </summary>
    public static class FunctionCallExtensions
    {
        public static object InvokeFunction(this IFunctionCall functionCall, string name, object dtmMethodArgument)
        {
            return functionCall.InvokeFunction(name, dtmMethodArgument, null);
        }
    }

    public partial class PlicsMethods
    {
        /// <summary>
        /// Checks the WHG parameters without changing any.
        /// </summary>
        public bool CheckWhgParameter(DtmMethodArgument arg)
        {
            return CheckWhgParameter(arg, false);
        }
    }

    public partial class PulsP4Functions
    {
        /// <summary>
        /// Sets the real-time clock value of the APL page (seconds since 1970) for the download.
        /// </summary>
        public void SetPageRealTimeClockApl(DtmMethodArgument arg, string secondsSince1970)
        {
            arg.Variables.GetVariable("RealTimeClockApl")?.SetOfflineValue(secondsSince1970);
        }
    }
}

namespace Zalvaren.App.Core.CrossPlatformPlugins.DataObjects
{
    public enum BarCodeScanResult
    {
        /// <summary>
        /// Success is 0, so a default-initialized value reads as Success.
        /// </summary>
        Success,
        Error,
        Canceled,

        // The name the scanner page compares against.
        Cancel = Canceled
    }
}

/*
 * Holds one scan's barcode type, text content and outcome; Success is true only for a Success
 * result.
 */
namespace Zalvaren.App.Core.CrossPlatformPlugins.DataObjects
{
    public class BarCode
    {
        public BarCodeScanResult BarCodeScanResult { get; set; }
        public BarCodeType Type { get; set; }

        public string Content { get; set; }

        public bool Success => BarCodeScanResult == BarCodeScanResult.Success;
    }
}

/*
 * Asks the scanner service resolved from Ioc to look for the requested barcode types, then stops
 * the scan and hands the caller's callback either a cancel or the first scan that passes every
 * filter.
 */
using System;
using System.Text.RegularExpressions;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.Ioc;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls
{
    public class ZalvarenBarCodeScannerPage : ContentPage
    {
        public ZalvarenBarCodeScannerPage(Action<BarCode> finishedAction, BarCodeType barCodeTypeToScan = BarCodeType.Qr | BarCodeType.Code128, String scanForBarcodeMatchingRegex = null)
            : base()
        {
            var barCodeScannerConfiguration = Ioc.Current.GetInstance<IBarCodeScannerConfiguration>();
            barCodeScannerConfiguration.SetBarcodeToScan(barCodeTypeToScan); 

            barCodeScannerConfiguration.Subscribe((barcode) =>
            {
                if(barcode.BarCodeScanResult == BarCodeScanResult.Cancel)
                {
                    barCodeScannerConfiguration.StopScan();
                    finishedAction?.Invoke(barcode);
                }
                else if (barCodeScannerConfiguration.ShouldScan() && barcode.Success &&
                (((barcode.Type & barCodeTypeToScan) != 0) &&
                ((scanForBarcodeMatchingRegex == null || Regex.IsMatch(barcode.Content, scanForBarcodeMatchingRegex)))))
                {
                    barCodeScannerConfiguration.StopScan();
                    finishedAction?.Invoke(barcode); 
                }   
            });
        }
    }
}

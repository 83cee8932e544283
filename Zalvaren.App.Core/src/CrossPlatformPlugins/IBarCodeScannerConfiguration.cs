/*
 * Declares a barcode scanner contract: Subscribe registers a BarCode callback, Send delivers
 * codes, and the other members gate scanning and choose formats.
 */
using System;

using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;

namespace Zalvaren.App.Core.CrossPlatformPlugins
{
    public interface IBarCodeScannerConfiguration
    {
        void Subscribe(Action<BarCode> action);

        void Send(BarCode barCode);

        bool ShouldScan();

        void StopScan();

        void SetBarcodeToScan(BarCodeType barCodeType);

        BarCodeType GetBarCodeTypeToScan();
    }
}

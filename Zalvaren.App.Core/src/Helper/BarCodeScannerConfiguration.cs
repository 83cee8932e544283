/*
 * Holds one barcode callback and a scanning flag that the subscribing code and the scanning code
 * share. Subscribe stores the callback and turns scanning on, and Send passes each barcode to
 * whatever callback is stored. After Reset, Send does nothing. StopScan only clears the flag and
 * keeps the callback.
 */
using System;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;

namespace Zalvaren.App.Core.Helper
{
    public class BarCodeScannerConfiguration : IBarCodeScannerConfiguration
    {
        private Action<BarCode> _action;
        private bool _shouldScan;
        private BarCodeType _barCodeTypeToScan;

        public void Subscribe(Action<BarCode> action)
        {
            _action = action;
            _shouldScan = true;
        }

        public void Send(BarCode barCode)
        {
            _action?.Invoke(barCode);
        }

        public void Reset()
        {
            _action = null;
            _shouldScan = false;
        }

        public bool ShouldScan()
        {
            return _shouldScan;
        }

        public void StopScan()
        {
            _shouldScan = false;
        }

        public void SetBarcodeToScan(BarCodeType barCodeType)
        {
            _barCodeTypeToScan = barCodeType;
        }

        public BarCodeType GetBarCodeTypeToScan()
        {
            // The enum's default value counts as unset, so passing it to SetBarcodeToScan makes
            // the next read return QrcodeAndDatamatrix.
            if (_barCodeTypeToScan == default)
            {
                _barCodeTypeToScan = BarCodeType.QrcodeAndDatamatrix;
            }

            return _barCodeTypeToScan;
        }
    }
}

/*
 * Decodes barcodes from camera frames delivered by an ImageReader and stores the first hit on a
 * Camera2BasicFragment's DetectedBarCode. OnImageAvailable hands each frame to an ImageSaver
 * posted on the fragment's background handler. _busyHandler limits that handler to one pending
 * decode at a time. Both Dynamsoft readers are configured once in the constructor with the formats
 * from the core's IBarCodeScannerConfiguration. The ImageSaver tries the inverted reader before
 * the normal one.
 */
using System;
using Android.Graphics;
using Android.Media;
using Com.Dynamsoft.Barcode;
using Java.Lang;
using JalvaVio.App.Droid.Modules;
using JalvaVio.App.Droid.Modules.Logger;
using BarCode = Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCode;
using BarCodeType = Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCodeType;
using Image = Android.Media.Image;

namespace JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic.Listeners
{
    public class ImageAvailableListener : Java.Lang.Object, ImageReader.IOnImageAvailableListener
    {
        private readonly Camera2BasicFragment _owner;
        private readonly BarcodeReader _reader = new BarcodeReader();
        private readonly BarcodeReader _invertedReader = new BarcodeReader();
        /// <summary>
        /// Holds the handler that has a decode pending, or null. It is volatile because it is
        /// cleared inside the posted work on the handler's thread and read in OnImageAvailable.
        /// </summary>
        private volatile Android.OS.Handler _busyHandler;


        public ImageAvailableListener(Camera2BasicFragment fragment)
        {
            _owner = fragment ?? throw new ArgumentNullException(nameof(fragment));
            InitBarcodeReader();
        }

        public void OnImageAvailable(ImageReader reader)
        {
            // The image is acquired here but closed by ImageSaver only after decoding, so it
            // counts against the ImageReader's limit until then.
            // Frames arriving while a decode is pending on the same handler are dropped.
            var handler = _owner.mBackgroundHandler;
            if (_busyHandler != null && _busyHandler == handler)
            {
                // The frame must still be acquired and closed, or it stays queued in the reader.
                reader.AcquireNextImage()?.Close();
                return;
            }
            _busyHandler = handler;
            var saver = new ImageSaver(_owner, _reader, _invertedReader, reader.AcquireNextImage());
            // The finally clears the flag even if decoding throws; if Post refuses the work, the
            // flag is cleared here so that later frames are not dropped indefinitely.
            if (!handler.Post(() => { try { saver.Run(); } finally { _busyHandler = null; } }))
            {
                _busyHandler = null;
            }
        }

        private void InitBarcodeReader()
        {
            _reader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "YOUR_LICENSE_KEY");
            _invertedReader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "YOUR_LICENSE_KEY");
            // The same format mask from the core configuration is applied to both readers.
            var barCodeTypes = (int)Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<Zalvaren.App.Core.CrossPlatformPlugins.IBarCodeScannerConfiguration>().GetBarCodeTypeToScan();
            var settings = _invertedReader.RuntimeSettings;
            settings.MBarcodeInvertMode = 1;
            settings.MBarcodeFormatIds = barCodeTypes;
            _invertedReader.UpdateRuntimeSettings(settings);
            settings = _reader.RuntimeSettings;
            settings.MBarcodeFormatIds = barCodeTypes;

            _reader.UpdateRuntimeSettings(settings);
        }

        public class ImageSaver : Java.Lang.Object, IRunnable
        {
            private readonly Camera2BasicFragment _fragment;
            private readonly Image _image;
            private readonly BarcodeReader _invertedReader;
            private readonly BarcodeReader _reader;

            public ImageSaver(Camera2BasicFragment fragment, BarcodeReader reader, BarcodeReader invertedReader, Image image)
            {
                _fragment = fragment;
                _reader = reader;
                _invertedReader = invertedReader;
                _image = image;
            }

            /// <summary>
            /// Copies the first plane's buffer, sized by its capacity, into an array and decodes it
            /// as in-memory file data.
            /// </summary>
            public void Run()
            {
                var buffer = _image.GetPlanes()[0].Buffer;
                var bytes = new byte[buffer.Capacity()];
                buffer.Get(bytes);
                var result =  _invertedReader.DecodeFileInMemory(bytes, string.Empty);
                // The normal reader is tried only when the inverted one finds nothing, so at most
                // two decodes run per frame.
                if (result == null || result.Length < 1)
                {
                    result = _reader.DecodeFileInMemory(bytes, string.Empty);
                }

                if (result != null && result.Length > 0)
                {
                    _fragment.DetectedBarCode = new BarCode
                    {
                        BarCodeScanResult = Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCodeScanResult.Success,
                        Content = result[0].BarcodeText,
                        Type = (Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCodeType)(int)result[0].BarcodeFormat,
                    };
                }

                // Closing the image returns its slot to the ImageReader.
                _image.Close();
            }
        }
    }
}

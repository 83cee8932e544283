/*
 * Decodes barcodes from an image file for a Camera2BasicFragment by running two Dynamsoft readers
 * on it in parallel. One reader is configured with invert mode 1 and the other is left as created.
 * Init stores the file path, and Run decodes it and writes the first hit to the fragment's
 * DetectedBarCode. The inverted reader's result wins over the normal one. Each decode's duration
 * goes into a per-name list that PrintStatistics summarises to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.Dynamsoft.Barcode;
using JalvaVio.App.Droid.Modules;
using BarCode = Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCode;

namespace JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic
{
    public class BarcodeRunner
    {
        public enum StatisticNames
        {
            None,
            DecodeFileInverted,
            DecodeFile,
            CreateFileFromBitmap
        }

        private readonly BarcodeReader _invertedReader = new BarcodeReader();
        private readonly BarcodeReader _reader = new BarcodeReader();
        private readonly Camera2BasicFragment _fragment;
        /// <summary>
        /// Maps each StatisticNames value, as a string, to its list of measured durations in
        /// milliseconds.
        /// </summary>
        private readonly Dictionary<string, List<double>> _statistics;
        /// <summary>
        /// A single shared start time: both parallel decodes measure from it, so each duration
        /// covers the time from StartTimeWatch until that decode ends.
        /// </summary>
        private DateTime _begin;
        private string _filePath;
        /// <summary>
        /// These fields hold the last decode results between runs; Run reads them even when it
        /// skipped decoding.
        /// </summary>
        private TextResult[] _invertedReaderResult;
        private TextResult[] _readerResult;

        public BarcodeRunner(Camera2BasicFragment fragment)
        {
            _fragment = fragment ?? throw new ArgumentNullException(nameof(fragment));

            _statistics = new Dictionary<string, List<double>>
            {
                {StatisticNames.None.ToString(), new List<double>()},
                {StatisticNames.DecodeFileInverted.ToString(), new List<double>()},
                {StatisticNames.DecodeFile.ToString(), new List<double>()},
                {StatisticNames.CreateFileFromBitmap.ToString(), new List<double>()},
            };
            InitBarcodeReader();
        }

        /// <summary>
        /// For each list prints the count, mean, minimum and maximum. Durations 10, 20 and 30 print
        /// 3 runs, average 20, Min 10 and Max 30. An empty list prints 0 runs and zeros, so Min and
        /// Max are never called on it.
        /// </summary>
        public void PrintStatistics()
        {
            foreach (var statistic in _statistics)
            {
                var name = statistic.Key;
                var values = statistic.Value;
                var count = values.Count;
                double min = 0;
                double max = 0;
                double average = 0;
                if (count > 0)
                {
                    min = values.Min();
                    max = values.Max();
                    average = values.Average();
                }

                Console.WriteLine($"{name} runs {count} times with average duration of {average} ms (Min: {min} ms, Max {max} ms)");
            }
        }

        public async Task Run()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_filePath))
                {
                    StartTimeWatch();

                    // The two decodes run on thread-pool threads and write separate result fields.
                    var invertedTask = Task.Run(() =>
                    {
                        _invertedReaderResult = _invertedReader.DecodeFile(_filePath, string.Empty);
                        StopTimeWatch(StatisticNames.DecodeFileInverted);
                    });
                    var normalTask = Task.Run(() =>
                    {
                        _readerResult = _reader.DecodeFile(_filePath, string.Empty);
                        StopTimeWatch(StatisticNames.DecodeFile);
                    });
                    // ConfigureAwait(false) lets the rest of Run, including the DetectedBarCode
                    // assignment, continue on a thread-pool thread.
                    await Task.WhenAll(invertedTask, normalTask).ConfigureAwait(false);
                }

                if (_invertedReaderResult != null && _invertedReaderResult.Length > 0)
                {
                    // Only the first result is used, and the Dynamsoft format is carried over by
                    // its numeric value into BarCodeType.
                    _fragment.DetectedBarCode = new BarCode
                    {
                        BarCodeScanResult = Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCodeScanResult.Success,
                        Content = _invertedReaderResult[0].BarcodeText,
                        Type = (Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCodeType)(int)_invertedReaderResult[0].BarcodeFormat,
                    };
                }
                else if (_readerResult != null && _readerResult.Length > 0)
                {
                    _fragment.DetectedBarCode = new BarCode
                    {
                        BarCodeScanResult = Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCodeScanResult.Success,
                        Content = _readerResult[0].BarcodeText,
                        Type = (Zalvaren.App.Core.CrossPlatformPlugins.DataObjects.BarCodeType)(int)_readerResult[0].BarcodeFormat,
                    };
                }

            }
            catch (Exception e)
            {
                // Any decode or assignment failure is only written to the console, so the returned
                // task never faults.
                Console.WriteLine(e);
            }
        }

        private void InitBarcodeReader()
        {
            _reader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "YOUR_LICENSE_KEY");
            _invertedReader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "YOUR_LICENSE_KEY");
            var settings = _invertedReader.RuntimeSettings;
            // Only the inverted reader gets invert mode 1; the other reader's runtime settings are
            // left untouched.
            settings.MBarcodeInvertMode = 1;
            _invertedReader.UpdateRuntimeSettings(settings);
        }

        /// <summary>
        /// Must be called with a non-blank path before Run does any decoding.
        /// </summary>
        public void Init(string filePath)
        {
            _filePath = filePath;
        }

        public void StopTimeWatch(StatisticNames statisticName)
        {
            var end = DateTime.UtcNow;
            _statistics[statisticName.ToString()].Add((end - _begin).TotalMilliseconds);
        }

        public void StartTimeWatch()
        {
            _begin = DateTime.UtcNow;
        }
    }
}

/*
 * Camera2 callbacks and barcode decoding helpers that all act on one shared Camera2BasicFragment.
 * CameraStateListener stores the opened camera and starts the preview session, and
 * CameraCaptureSessionCallback then starts a repeating preview request with continuous autofocus.
 * During a still capture, CameraCaptureListener moves the fragment's mState through focus lock and
 * exposure precapture until it calls CaptureStillPicture, and
 * CameraCaptureStillPictureSessionCallback unlocks focus afterwards. ImageAvailableListener
 * decodes frames on the fragment's background handler with a regular reader and an
 * inverted-barcode reader and stores the first hit in DetectedBarCode. BarcodeRunner does the same
 * for a file while timing each decode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Hardware.Camera2;
using ServiceInterface;
using Com.Dynamsoft.Barcode;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Camera2Api;

namespace JalvaVio.App.Droid.ZalvarenRenderer.Camera2FragmentBasic.Listeners
{
	/// <summary>
	/// Used for statistics purpose.
	/// </summary>
	public class BarcodeRunner
	{
		private readonly BarcodeReader _invertedReader = new BarcodeReader();
		private readonly BarcodeReader _reader = new BarcodeReader();
		private readonly Camera2BasicFragment _fragment;
		private readonly Dictionary<string, List<double>> _statistics;
		/// <summary>
		/// Both decode tasks share one start time, so each recorded duration runs from the common
		/// start to that task's own end.
		/// </summary>
		private DateTime _begin;
		private string _filePath;
		private TextResult[] _invertedReaderResult;
		private TextResult[] _readerResult;

		/// <summary>
		/// 	Initializes a new instance of the <see cref="BarcodeRunner" /> class.
		/// </summary>
		/// <param name="fragment">The fragment.</param>
		/// <exception cref="System.ArgumentNullException">fragment</exception>
		public BarcodeRunner(Camera2BasicFragment fragment)
		{
			_fragment = fragment ?? throw new ArgumentNullException(nameof(fragment));

			// Holds one list per StatisticNames value, so StopTimeWatch always finds its key.
			_statistics = new Dictionary<string, List<double>>
			{
				{ StatisticNames.None.ToString(), new List<double>() },
				{ StatisticNames.DecodeFileInverted.ToString(), new List<double>() },
				{ StatisticNames.DecodeFile.ToString(), new List<double>() },
				{ StatisticNames.CreateFileFromBitmap.ToString(), new List<double>() }
			};

			InitBarcodeReader();
		}

		/// <summary>
		/// 	Prints statistics.
		/// </summary>
		public void PrintStatistics()
		{
			// An entry with no runs prints 0 for all three values. Example: durations of 10, 20
			// and 30 ms print 3 runs, average 20, min 10 and max 30.
			foreach (KeyValuePair<string, List<double>> entry in _statistics)
			{
				string statisticName = entry.Key;
				List<double> values = entry.Value;
				int executions = values.Count;

				double min = 0d;
				double max = 0d;
				double average = 0d;
				if (executions > 0)
				{
					min = values.Min();
					max = values.Max();
					average = values.Average();
				}

				Console.WriteLine($"{statisticName} runs {executions} times with average duration of {average} ms (Min: {min} ms, Max {max} ms)");
			}
		}

		/// <summary>
		/// 	Runs this instance.
		/// </summary>
		/// <returns>Task.</returns>
		public async Task Run()
		{
			try
			{
				// Create decode tasks, each with its own reader

				if (!string.IsNullOrWhiteSpace(_filePath))
				{
					StartTimeWatch();

					Task decodeInverted = Task.Run(() =>
					{
						_invertedReaderResult = _invertedReader.DecodeFile(_filePath, string.Empty);
						StopTimeWatch(StatisticNames.DecodeFileInverted);
					});

					Task decode = Task.Run(() =>
					{
						_readerResult = _reader.DecodeFile(_filePath, string.Empty);
						StopTimeWatch(StatisticNames.DecodeFile);
					});

					// Both readers decode the same file in parallel. ConfigureAwait(false) lets
					// the rest of Run, including the DetectedBarCode write, continue on a pool
					// thread.
					await Task.WhenAll(new Task[] { decodeInverted, decode }).ConfigureAwait(false);
				}



				// The inverted reader's first result wins, and the regular reader's is used only
				// when the inverted one found none. Without a path from Init nothing is decoded,
				// and these checks see the results a previous Run stored.
				if (_invertedReaderResult != null && _invertedReaderResult.Length > 0)
				{
					_fragment.DetectedBarCode = new BarCode
					{
						BarCodeScanResult = BarCodeScanResult.Ok,
						Content = _invertedReaderResult[0].BarcodeText,
						Type = (BarCodeType)_invertedReaderResult[0].BarcodeFormat
					};
				}
				else if (_readerResult != null && _readerResult.Length > 0)
				{
					_fragment.DetectedBarCode = new BarCode
					{
						BarCodeScanResult = BarCodeScanResult.Ok,
						Content = _readerResult[0].BarcodeText,
						Type = (BarCodeType)_readerResult[0].BarcodeFormat
					};
				}
			}
			catch (Exception ex)
			{
				// A failure in either decode is only printed to the console, and DetectedBarCode
				// then keeps its previous value.
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// 	Inits the barcode reader.
		/// </summary>
		private void InitBarcodeReader()
		{
			// Both readers are licensed through the same server call before any decode.
			_reader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "<DYNAMSOFT_LICENSE_KEY>");
			_invertedReader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "<DYNAMSOFT_LICENSE_KEY>");

			// To differentiate barcodes on the same image, the inverted barcode reader is configured to explicitly target inverted barcodes. By configuring the regular reader to also target inverted barcodes, you will find the speed of that reader degrades.
			PublicRuntimeSettings settings = _invertedReader.RuntimeSettings;
			// Only the inverted reader gets this invert mode; the regular reader keeps its default
			// settings.
			settings.MBarcodeInvertMode = 1; // HybridDetectInverted
			_invertedReader.UpdateRuntimeSettings(settings);
		}

		/// <summary>
		/// 	Initializes the specified file path.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		public void Init(string filePath)
		{
			// Must be called before Run for any decoding to happen.
			_filePath = filePath;
		}

		/// <summary>
		/// 	Stops a time watch.
		/// </summary>
		/// <param name="statisticName">Name of the statistic.</param>
		public void StopTimeWatch(StatisticNames statisticName)
		{
			DateTime end = DateTime.UtcNow;

			// The enum name is the dictionary key, and the value is the time in milliseconds since
			// the last StartTimeWatch.
			_statistics[statisticName.ToString()].Add((end - _begin).TotalMilliseconds);
		}

		/// <summary>
		/// 	Starts a time watch.
		/// </summary>
		public void StartTimeWatch()
		{
			_begin = DateTime.UtcNow;
		}

		/// <summary>
		/// Run records only DecodeFileInverted and DecodeFile.
		/// </summary>
		public enum StatisticNames
		{
			None,
			DecodeFileInverted,
			DecodeFile,
			CreateFileFromBitmap
		}
	}


	/// <summary>
	/// Runs the still-capture state machine held in the owner's mState. Partial and complete
	/// results both advance it, so a step can happen before a frame's final result arrives.
	/// </summary>
	public class CameraCaptureListener : CameraCaptureSession.CaptureCallback
    {
        private readonly Camera2BasicFragment owner;

        public CameraCaptureListener(Camera2BasicFragment owner)
        {
            this.owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {
            Process(result);
        }

        public override void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult)
        {
            Process(partialResult);
        }

        private void Process(CaptureResult result)
        {
            switch (owner.mState)
            {
                case Camera2BasicFragment.STATE_PREVIEW:
                    {
                        // We have nothing to do when the camera preview is working normally.
                        break;
                    }
                case Camera2BasicFragment.STATE_WAITING_LOCK:
                    {
                        // When the result carries no autofocus state, the picture is taken at once
                        // without waiting for a lock.
                        var afState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAfState);
                        if (afState == null)
                        {
                            owner.CaptureStillPicture();
                        }
                        else if ((((int)ControlAFState.FocusedLocked) == afState.IntValue()) ||
                            (((int)ControlAFState.NotFocusedLocked) == afState.IntValue()))
                        {
                            // ControlAeState can be null on some devices
                            var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                            // With focus locked, a converged or missing exposure state allows
                            // capture now; otherwise RunPrecaptureSequence is called and mState is
                            // left unchanged here.
                            if (aeState == null ||
                                    aeState.IntValue() == ((int)ControlAEState.Converged))
                            {
                                // mState is set before capturing, so later results, which no case
                                // handles in that state, cannot trigger a second capture.
                                owner.mState = Camera2BasicFragment.STATE_PICTURE_TAKEN;
                                owner.CaptureStillPicture();
                            }
                            else
                            {
                                owner.RunPrecaptureSequence();
                            }
                        }
                        break;
                    }
                case Camera2BasicFragment.STATE_WAITING_PRECAPTURE:
                    {
                        // ControlAeState can be null on some devices
                        var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                        // Precapture or FlashRequired shows that the exposure sequence has
                        // started, so the next state waits for it to finish.
                        if (aeState == null ||
                                aeState.IntValue() == ((int)ControlAEState.Precapture) ||
                                aeState.IntValue() == ((int)ControlAEState.FlashRequired))
                        {
                            owner.mState = Camera2BasicFragment.STATE_WAITING_NON_PRECAPTURE;
                        }
                        break;
                    }
                case Camera2BasicFragment.STATE_WAITING_NON_PRECAPTURE:
                    {
                        // ControlAeState can be null on some devices
                        var aeState = (Java.Lang.Integer)result.Get(CaptureResult.ControlAeState);
                        // Once exposure leaves Precapture or reports no state, the sequence counts
                        // as done and the picture is captured.
                        if (aeState == null || aeState.IntValue() != ((int)ControlAEState.Precapture))
                        {
                            owner.mState = Camera2BasicFragment.STATE_PICTURE_TAKEN;
                            owner.CaptureStillPicture();
                        }
                        break;
                    }
            }
        }
    }

    public class CameraCaptureSessionCallback : CameraCaptureSession.StateCallback
    {
        private readonly Camera2BasicFragment _owner;

        public CameraCaptureSessionCallback(Camera2BasicFragment owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public override void OnConfigureFailed(CameraCaptureSession session)
        {
            _owner.ShowToast("Failed");
        }

        public override void OnConfigured(CameraCaptureSession session)
        {
            // If the camera was closed while the session was being configured, the session is not
            // used.
            if (null == _owner.mCameraDevice)
            {
                return;
            }

            // When the session is ready, we start displaying the preview.
            _owner.mCaptureSession = session;
            try
            {
                // Auto focus should be continuous for camera preview.
                _owner.mPreviewRequestBuilder.Set(CaptureRequest.ControlAfMode, (int)ControlAFMode.ContinuousPicture);

                // Finally, we start displaying the camera preview.
                _owner.mPreviewRequest = _owner.mPreviewRequestBuilder.Build();
                // The preview request has no capture callback, so preview results never reach
                // CameraCaptureListener.
                _owner.mCaptureSession.SetRepeatingRequest(_owner.mPreviewRequest,
                    null, _owner.mBackgroundHandler);
            }
            catch (CameraAccessException e)
            {
                // Access failures are only printed, and the preview then does not start.
                e.PrintStackTrace();
            }
        }
    }

    public class CameraCaptureStillPictureSessionCallback : CameraCaptureSession.CaptureCallback
    {
        static readonly string TAG = "CameraCaptureStillPictureSessionCallback";
        private readonly Camera2BasicFragment owner;

        public CameraCaptureStillPictureSessionCallback(Camera2BasicFragment owner)
        {
            this.owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        /// <summary>
        /// Runs after the still picture is captured. It shows the target file path and unlocks
        /// focus through the owner.
        /// </summary>
        public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
        {

            owner.ShowToast("Saved: " + owner.mFile);
            Log.Debug(TAG, owner.mFile.ToString());
            owner.UnlockFocus();
        }
    }

    public class CameraStateListener : CameraDevice.StateCallback
    {
        private readonly Camera2BasicFragment _owner;

        public CameraStateListener(Camera2BasicFragment owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        /// <summary>
        /// Each of the three callbacks releases mCameraOpenCloseLock exactly once, so a waiter is
        /// freed whether the camera opened, disconnected or failed.
        /// </summary>
        public override void OnOpened(CameraDevice camera)
        {
            _owner.mCameraOpenCloseLock.Release();
            _owner.mCameraDevice = camera;
            _owner.CreateCameraPreviewSession();
        }

        public override void OnDisconnected(CameraDevice camera)
        {
            _owner.mCameraOpenCloseLock.Release();
            camera.Close();
            _owner.mCameraDevice = null;
        }

        public override void OnError(CameraDevice camera, CameraError error)
        {
            _owner.mCameraOpenCloseLock.Release();
            camera.Close();
            _owner.mCameraDevice = null;
            // On error the camera is closed, and the activity is finished if the fragment is still
            // attached to one.
            Activity activity = _owner?.Activity;
            if (activity != null)
            {
                activity.Finish();
            }
        }
    }

    /// <summary>
    /// Decodes camera frames on the owner's background handler. It keeps at most one decode queued
    /// per handler and discards frames that arrive in the meantime.
    /// </summary>
    public class ImageAvailableListener : Java.Lang.Object, ImageReader.IOnImageAvailableListener
    {
        private readonly Camera2BasicFragment _owner;
        private readonly BarcodeReader _reader = new BarcodeReader();
        private readonly BarcodeReader _invertedReader = new BarcodeReader();
        /// <summary>
        /// Holds the handler that has a decode pending, or null. It is compared by reference, so a
        /// new background handler is never blocked by a decode pending on an old one.
        /// </summary>
        private volatile Android.OS.Handler _busyHandler;

        public ImageAvailableListener(Camera2BasicFragment fragment)
        {
            _owner = fragment ?? throw new ArgumentNullException(nameof(fragment));
            InitBarcodeReader();
        }

        public void OnImageAvailable(ImageReader reader)
        {
            // AcquireNextImage passes ownership of the image to the ImageSaver, which closes it.
            // The ImageReader only holds a limited number of open images.
            // Frames arriving while a decode is pending on the same handler are dropped.
            var handler = _owner.mBackgroundHandler;
            // Example: frame 1 posts a decode and marks handler H busy. Frame 2 arrives before
            // that decode ends, so it is acquired and closed at once. Frame 3 arrives after the
            // decode's finally has cleared the mark, so it is decoded.
            if (_busyHandler != null && _busyHandler == handler)
            {
                // Acquiring and closing the skipped image frees its slot in the ImageReader; the
                // null check covers an empty queue.
                reader.AcquireNextImage()?.Close();
                return;
            }
            _busyHandler = handler;
            var saver = new ImageSaver(_owner, _reader, _invertedReader, reader.AcquireNextImage());
            // Post returns false when the handler's looper is exiting, and the busy mark is then
            // cleared so later frames are not dropped forever.
            if (!handler.Post(() => { try { saver.Run(); } finally { _busyHandler = null; } }))
            {
                _busyHandler = null;
            }
        }

        /// <summary>
		///     Inits the barcode reader.
		/// </summary>
		private void InitBarcodeReader()
        {
            _reader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "<DYNAMSOFT_LICENSE_KEY>");
            _invertedReader.InitLicenseFromServer("https://www.dynamsoft.com/api/DbrLicense/Authorize", "<DYNAMSOFT_LICENSE_KEY>");
            var barcodeConfiguration = Zalvaren.App.Core.Ioc.Ioc.Current.GetInstance<IBarCodeScannerConfiguration>();
            // The configured barcode type is applied as the format mask of both readers, so only
            // those types are searched for.
            int toScan = (int)barcodeConfiguration.GetBarCodeTypeToScan();
            // To differentiate barcodes on the same image, the inverted barcode reader is configured to explicitly target inverted barcodes. By configuring the regular reader to also target inverted barcodes, you will find the speed of that reader degrades.
            PublicRuntimeSettings settings = _invertedReader.RuntimeSettings;
            settings.MBarcodeInvertMode = 1; // HybridDetectInverted
            settings.MBarcodeFormatIds = toScan;
            _invertedReader.UpdateRuntimeSettings(settings);

            // change only format. The other settings as mBarcodeInvertMode will stay by init.
            settings = _reader.RuntimeSettings;
            settings.MBarcodeFormatIds = toScan;
            _reader.UpdateRuntimeSettings(settings);


        }

        /// <summary>
        /// Decodes one image with the listener's shared readers, then closes the image.
        /// </summary>
        public class ImageSaver : Java.Lang.Object, Java.Lang.IRunnable
        {
            private readonly Camera2BasicFragment _fragment;
            private readonly Image _image;
            private readonly BarcodeReader _invertedReader;
            private readonly BarcodeReader _reader;

            public ImageSaver(Camera2BasicFragment fragment, BarcodeReader reader, BarcodeReader invertedReader,
                Image image)
            {
                _fragment = fragment;
                _reader = reader;
                _invertedReader = invertedReader;
                _image = image;
            }

            public void Run()
            {
                // The whole first plane is copied into an array sized by the buffer's capacity and
                // passed to the readers as file bytes.
                Java.Nio.ByteBuffer buffer = _image.GetPlanes()[0].Buffer;
                var bytes = new byte[buffer.Capacity()];
                buffer.Get(bytes);
                // Unlike in BarcodeRunner, the readers run one after another: the regular reader
                // is tried only when the inverted one finds nothing.
                TextResult[] result = _invertedReader.DecodeFileInMemory(bytes, string.Empty);
                if (result == null || result.Length < 1)
                {
                    result = _reader.DecodeFileInMemory(bytes, string.Empty);
                }

                // Only the first result is stored; with no result, DetectedBarCode keeps its
                // previous value.
                if (result != null && result.Length > 0)
                {
                    _fragment.DetectedBarCode = new BarCode
                    {
                        BarCodeScanResult = BarCodeScanResult.Ok,
                        Content = result[0].BarcodeText,
                        Type = (BarCodeType)result[0].BarcodeFormat
                    };
                }

                // Closing returns the image's slot to the ImageReader.
                _image.Close();
            }
        }
    }
}

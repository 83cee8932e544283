/*
 * Lets the user choose, take or delete a picture whose file path is kept in a device variable, and
 * can later rotate that stored picture. GetView fills the captions and the ok/cancel commands
 * once. It then shows the choice popup while in SelectMode and a progress popup afterwards. Each
 * Run call advances one step: wait for ok or cancel, then do the picture work on the main thread
 * while the background task blocks on the same waitForOk signal, then finish. Taken or chosen
 * pictures are turned upright from their encoded origin with SkiaSharp and re-saved as JPEG before
 * the path is stored.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using SkiaSharp;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using JalvaVio.App.View.Core;

namespace ZALVAREN.EddDtmSuite.APP
{
    public class AmPictureSelection : ActionManager
	{
		// --------------------------------------
		//  Properties called/read by cs-code
		// --------------------------------------
		#region cs-code Property Getters/Setters

		// Title of the action manager
		public string Title { get; set; }
		/// <summary>
		/// The setter also copies the name into the static _latestParameterName, which is how the
		/// static RotatePictureAsync finds the variable that holds the file path.
		/// </summary>
		public string ParameterName
        {
			get => _parameterName;
            set
            {
				_parameterName = value;
				_latestParameterName = _parameterName;
            }
        }

		public string ChoosePictureCaption { get; set; }
		public string TakePictureCaption { get; set; }
		public string DeletePictureCaption { get; set; }
		public string ProgressInformationTitle { get; set; }

		public string OkButtonText
		{
			get
			{
				// Centers the text by padding both sides up to the minimum length. With a minimum
				// of 10 and "OK", spaceLength is 4, PadLeft(6) adds four leading spaces and
				// PadRight(10) four trailing ones. Text at or above the minimum is returned
				// unchanged.
				int spaceLength = (ZALVAREN.EddDtmSuite.APP.Model.AppConstants.MinimunButtonTextLength - _okButtonText.Length) / 2;
				if (spaceLength <= 0)
                {
					return _okButtonText;
                }

				return _okButtonText.PadLeft(spaceLength + +_okButtonText.Length).PadRight(2 * spaceLength + _okButtonText.Length);
			}
			set
			{
				_okButtonText = value;
			}
		}

		public string CancelButtonText
		{
			get
			{
				// Same centering as OkButtonText.
				int spaceLength = (ZALVAREN.EddDtmSuite.APP.Model.AppConstants.MinimunButtonTextLength - _cancelButtonText.Length) / 2;
				if (spaceLength <= 0)
				{
					return _cancelButtonText;
				}

				return _cancelButtonText.PadLeft(spaceLength + +_cancelButtonText.Length).PadRight(2 * spaceLength + _cancelButtonText.Length);
			}
			set
			{
				_cancelButtonText = value;
			}
		}
		public PictureActions PictureAction
		{
			get => _currentPictureSelectionMode;
			set
			{
				_currentPictureSelectionMode = value;
				// The notification names PictureSelectionModeSelected because that property is
				// derived from this value.
				SendPropertyChanged("PictureSelectionModeSelected");
			}
		}

		public bool PictureSelectionModeSelected => PictureAction != PictureActions.None;
		/// <summary>
		/// True when the variable named by ParameterName holds a non-empty path.
		/// </summary>
		public bool CanDeletePicture => !string.IsNullOrEmpty(dm.DevData.GetVariable(ParameterName).ValueStr);

		#endregion
		enum ActionState { Init, SelectMode, SelectPicture, Done };

        private ActionState _state;
		private string _parameterName;
		private static string _latestParameterName;
		private string _okButtonText;
		private string _cancelButtonText;
		private PictureActions _currentPictureSelectionMode = PictureActions.None;

        public enum PictureActions { None, ChoosePicture, TakePicture, DeletePicture };

		public AmPictureSelection()
		{
			IsUploadRequired = false;
		}

		/// <summary>
		/// Reads the path from the variable named by the most recently set ParameterName, decodes
		/// the picture, rotates it by -90 degrees, overwrites the file as JPEG at quality 100 and
		/// returns the encoded bytes.
		/// </summary>
		public static async Task<byte[]> RotatePictureAsync()
        {
			string pictureFileName = DeviceDataModel.DeviceModel.DevData.GetVariable(_latestParameterName).ValueStr;
			byte[] rotatedPictureData;

            using (var sourceCodec = SKCodec.Create(pictureFileName))
            using (var sourceBitmap = SKBitmap.Decode(sourceCodec))
            using (var pictureBitmap = RotatePicture(sourceBitmap, -90))
			using (var rotatedImage = SKImage.FromBitmap(pictureBitmap))
			using (var pictureData = rotatedImage.Encode(SKEncodedImageFormat.Jpeg, 100))
			{
				// Create truncates the file, so no old trailing bytes stay after the new JPEG.
				using (var destinationStream = File.Create(pictureFileName))
				{
					await pictureData.AsStream(true).CopyToAsync(destinationStream);
					rotatedPictureData = pictureData.ToArray();
				}
			}

			return rotatedPictureData;
		}
		#region cs-code ActionManager Implementation
		public override PopupViewFactory.PopupViewType GetView(DeviceDataModel dataModel)
		{
			dm = dataModel;

			// Captions and commands are set up only on the first call; later calls only pick the
			// popup from the current state.
			if (_state == ActionState.Init)
			{
				Title = dm.Dictionary.Text("UserA_sId_210916_131358");
				ChoosePictureCaption = dm.Dictionary.Text("userb_sId_210108_083224");
				TakePictureCaption = dm.Dictionary.Text("userb_sId_210108_083336");
				DeletePictureCaption = dm.Dictionary.Text("UserB_sId_210121_154038");
				ProgressInformationTitle = dm.Dictionary.Text("userc_vdsID_429");
				OkButtonText = dataModel.Dictionary.Text("5");
				CancelButtonText = dataModel.Dictionary.Text("12");

				// Both commands release the Run task waiting on waitForOk; cancel also sets
				// isCanceled so Run finishes instead of moving to SelectPicture.
				okCommand = new Command(() => { waitForOk.Set(); });
				cancelCommand = new Command(() => { 
					isCanceled = true; 
					waitForOk.Set(); 
				});

				_state = ActionState.SelectMode;
			}

			if (_state == ActionState.SelectMode)
			{
				return PopupViewFactory.PopupViewType.ChoosePicture;
			}
            else
			{
				return PopupViewFactory.PopupViewType.progress;
			}
		}
		public override Task Run()
		{
			return Task.Run(() =>
			{
				// Blocks until ok or cancel is pressed in the choice popup.
				if (_state == ActionState.SelectMode)
				{
					waitForOk.WaitOne();

					if (isCanceled)
					{
						IsFinished = true;
					}
					else
					{
						_state = ActionState.SelectPicture;
					}
				}
				else if (_state == ActionState.SelectPicture)
				{
					// The picker calls run on the main thread. BeginInvokeOnMainThread returns at
					// once, so the task blocks on waitForOk until the lambda sets it at its end.
					ThreadHelper.BeginInvokeOnMainThread(async () => 
					{
						FileResult photoFileResult = null;
						bool success = true;

                        try
                        {
                            if (PictureAction == PictureActions.ChoosePicture)
							{
								photoFileResult = await MediaPicker.PickPhotoAsync();
							}
							else if (PictureAction == PictureActions.TakePicture)
							{
								photoFileResult = await MediaPicker.CapturePhotoAsync();
							}
							else if (PictureAction == PictureActions.DeletePicture)
							{
								// The variable is cleared only when the file exists; a missing
								// file leaves the stored path as it is.
								string filePath = dm.DevData.GetVariable(ParameterName).ValueStr;
								if (File.Exists(filePath))
								{
									File.Delete(filePath);
									dm.DevData.GetVariable(ParameterName).SetOnlineValue(string.Empty);
								}
							}
							else
							{
								// When no action was chosen or the picker throws, success becomes
								// false and nothing is stored, but waitForOk is still set.
								success = false;
							}
						}
						catch
						{
							success = false;
						}

						try
						{
						// Deleting leaves photoFileResult null, so only a picked or captured
						// picture reaches this block, and a null result stores nothing.
						if (success && photoFileResult != null)
						{
							string pictureFullPath = string.Empty;
							if (PictureAction == PictureActions.TakePicture)
							{
								// A captured photo is copied into the app cache under its own file
								// name, and that copy's path is stored; a chosen picture is used
								// where it already is.
								pictureFullPath = Path.Combine(FileSystem.CacheDirectory, photoFileResult.FileName);

								using (var photoStream = await photoFileResult.OpenReadAsync())
								{
									using (var destinationStream = File.OpenWrite(pictureFullPath))
									{
										await photoStream.CopyToAsync(destinationStream);
									}
								}
							}
							else
							{
								pictureFullPath = photoFileResult.FullPath;
							}

							using (var sourceCodec = SKCodec.Create(pictureFullPath))
							using (var sourceBitmap = SKBitmap.Decode(sourceCodec))
							{
								// The origin read by the codec decides the rotation; the file is
								// rewritten at quality 92 only when a rotation happened.
								var (pictureBitmap, sourceBitmapChanged) = FixPictureOrientation(sourceBitmap, sourceCodec.EncodedOrigin);

								if (sourceBitmapChanged)
								{
									using (var scaledImage = SKImage.FromBitmap(pictureBitmap))
									using (var pictureData = scaledImage.Encode(SKEncodedImageFormat.Jpeg, 92))
									{
										using (var destinationStream = File.Create(pictureFullPath))
                                        {
											await pictureData.AsStream(true).CopyToAsync(destinationStream);
										}
									}
								}
							}

							dm.DevData.GetVariable(ParameterName).SetOnlineValue(pictureFullPath);
						}
						}
						catch
						{
							// A picture that cannot be copied, decoded or written is not stored.
						}

						// Reached on every path, including errors, so the waiting task is
						// released.
						waitForOk.Set();
					});

					waitForOk.WaitOne();
					// The next Run sees Done and sets IsFinished.
					_state = ActionState.Done;
				}
                else
                {
					IsFinished = true;
				}
			});
		}

		/// <summary>
		/// Draws the bitmap rotated about its center onto a new bitmap sized to the rotated
		/// bounding box. For 90 degrees sin is 1 and cos is 0, so 4000x3000 becomes 3000x4000. The
		/// canvas moves its origin to the new center, rotates, then shifts back by half the
		/// original size so the source center lands on the new center.
		/// </summary>
		private static SKBitmap RotatePicture(SKBitmap bitmap, double angle)
		{
			double rad = (Math.PI / 180) * angle;
			float sin = (float)Math.Abs(Math.Sin(rad));
			float cos = (float)Math.Abs(Math.Cos(rad));
			int originalWidth = bitmap.Width;
			int originalHeight = bitmap.Height;

			int rotatedWidth = (int)(cos * originalWidth + sin * originalHeight);
			int rotatedHeight = (int)(cos * originalHeight + sin * originalWidth);

			var rotatedBitmap = new SKBitmap(rotatedWidth, rotatedHeight);

			using (var surface = new SKCanvas(rotatedBitmap))
			{
				surface.Translate(rotatedWidth / 2, rotatedHeight / 2);
				surface.RotateDegrees((float)angle);
				surface.Translate(-originalWidth / 2, -originalHeight / 2);
				surface.DrawBitmap(bitmap, new SKPoint());
			}
			return rotatedBitmap;
		}

		private (SKBitmap correctedOrientationBitmap, bool sourceBitmapChanged) FixPictureOrientation(SKBitmap bitmap, SKEncodedOrigin encodedOrigin)
		{
            // Only the four listed non-TopLeft origins are rotated. TopLeft and any other origin
            // return the bitmap unchanged with the flag false, so the caller skips re-encoding.
            switch (encodedOrigin)
            {
				case SKEncodedOrigin.TopLeft:
					// Source picture is ok
					break;
				case SKEncodedOrigin.TopRight:
					return (RotatePicture(bitmap, -180), true);
				case SKEncodedOrigin.BottomRight:
					return (RotatePicture(bitmap, 180), true);
				case SKEncodedOrigin.RightTop:
					return (RotatePicture(bitmap, 90), true);
				case SKEncodedOrigin.LeftBottom:
					return (RotatePicture(bitmap, 270), true);
			}

			return (bitmap, false);
		}

		#endregion
	}
}

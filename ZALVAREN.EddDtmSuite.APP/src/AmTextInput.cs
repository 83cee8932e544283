using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
	/// <summary>
	/// Common action class that implements the basic control of an <see cref="FDM200.APP.SingleValueInputColumn"/>.
	/// </summary>
	/// <remarks>
	/// Pressing the OK button of the user form downloads the new value via SWCI to the sensor.
	/// </remarks>
	public class AmTextInput : ActionManager
	{
		/// <summary>
		/// Action steps
		/// </summary>
		protected enum ActionState
		{
			Init,
			Input,
			Download
		};


		/// <summary>
		/// Gets or sets the direct bound element.
		/// </summary>
		public UiElementTextBox UiElement { get; set; }

		public IPageViewModel PageModel { get; set; }

		/// <summary>
		/// Maximum string length ?
		/// </summary>
		protected int? _maxStringLength = null;

		/// <summary>
		/// Minimum value of the current numeric input.
		/// </summary>
		protected double? _minValue = null;

		/// <summary>
		/// Maximum value of the current numeric input.
		/// </summary>
		protected double? _maxValue = null;

		/// <summary>
		/// Current action state.
		/// </summary>
		protected ActionState _state = ActionState.Init;

		/// <summary>
		/// Gets or sets the name of the current input.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the value of the current input.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// Gets or sets the unit of the current value.
		/// </summary>
		public string Unit { get; set; }

		/// <summary>
		/// Gets or sets the tooltip for the current input.
		/// </summary>
		public string Tooltip { get; set; }

		/// <summary>
		/// Gets or sets the range information for the current input.
		/// </summary>
		public string Range { get; set; }

		/// <summary>
		/// Gets or sets a flag indicating whether an upload is required.
		/// </summary>
		public bool UploadRequired { get; set; }

		// <summary>
		// Gets or sets a flag indicating if the newly entered value is valid.
		// </summary>
		public bool IsValid { get; set; }

		// <summary>
		// Gets or sets a flag indicating if the current user input is of numeric format.
		// </summary>
		public bool IsNumericInput { get; set; }

		// <summary>
		// Gets or sets a flag indicating if the current user input is a password.
		// </summary>
		public bool IsPassword { get; set; }

		/// <summary>
		/// Gets or sets the title of the progress information dialog.
		/// </summary>
		public string ProgressInformationTitle { get; set; }

		/// <summary>
		/// Gets or sets a flag indicating if the progress info dialog should be visible.
		/// </summary>
		public bool ProgressIsVisible { get; set; }

		/// <summary>
		/// Gets or sets a flag indicating if the dialog with the text input is visible.
		/// </summary>
		public bool EditIsVisible { get; set; }

		/// <summary>
		/// Gets or sets the error information of the dialog that has to be displayed if <see cref="ErrorIsVisible"/> is true.
		/// </summary>
		protected string _errorInformation;
		public string ErrorInformation
		{
			get { return _errorInformation; }
			set
			{
				if (value != _errorInformation)
				{
					_errorInformation = value;
					SendPropertyChanged(nameof(ErrorInformation));
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the error information of the dialog is visible. <see cref="ErrorInformation"/>.
		/// </summary>
		protected bool _errorIsVisible;
		public bool ErrorIsVisible
		{
			get { return _errorIsVisible; }
			set
			{
				_errorIsVisible = value;
				SendPropertyChanged(nameof(ErrorIsVisible));
			}
        }

		#region ButtonTexte
		/// <summary>
		/// Gets or sets the text for the OK button.
		/// </summary>
		protected string _okButtonText;
		public string OkButtonText
		{
			get
			{
				// Integer division centres the text by padding both sides equally up to the
				// minimum length. For a minimum of 10 and "OK", difference is 4 and the result is
				// "    OK    ". An odd remainder is dropped, so the result can be one shorter than
				// the minimum. Throws if the text was never set.
				int difference = (Model.AppConstants.MinimunButtonTextLength - _okButtonText.Length) / 2;

				if (difference <= 0)
					return _okButtonText;

				return _okButtonText.PadLeft(difference + _okButtonText.Length).PadRight(2 * difference + _okButtonText.Length);
			}
			set
			{
				_okButtonText = value;
			}
		}

		/// <summary>
		/// Gets or sets the text for the Cancel button.
		/// </summary>
		protected string _cancelButtonText;
		public string CancelButtonText
		{
			get
			{
				// Same centring as OkButtonText; the text must be set before this is read.
				int difference = (Model.AppConstants.MinimunButtonTextLength - _cancelButtonText.Length) / 2;

				if (difference <= 0)
					return _cancelButtonText;

				return _cancelButtonText.PadLeft(difference + _cancelButtonText.Length).PadRight(2 * difference + _cancelButtonText.Length);
			}
			set
			{
				_cancelButtonText = value;
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets a flag indicating whether the tool tip is visible.
		/// </summary>
		protected bool _toolTipIsVisible = false;
		public bool ToolTipIsVisible
		{
			get
			{
				return _toolTipIsVisible;
			}
			set
			{
				if (_toolTipIsVisible != value)
				{
					_toolTipIsVisible = value;
					SendPropertyChanged(nameof(ToolTipIsVisible));
				}
			}
		}

        /// <summary>
        /// Constructor used by <see cref="ActionFactory"/>
        /// </summary>
        public AmTextInput()
		{
		}

		/// <summary>
		/// A helper method that provides the first page for the PopupView.
		/// </summary>
		/// <param name="dataModel">Data model of the device</param>
		/// <returns><see cref="PopupViewType"/> The type of page for the PopupView</returns>
		public override Model.Pages.PopupViewFactory.PopupViewType GetView(Model.DeviceDataModel dataModel)
		{
			dm = dataModel;
			bool isNumeric;
			bool isPassword;

			// Setup runs only on the first call; later calls just pick the page from the current
			// state, so edits and errors survive a redisplay.
			if (_state == ActionState.Init)
			{
				IsValid = true;
				Name = UiElement.Label;
				Value = UiElement.CurrentValue;
				Unit = UiElement.Unit;
				Range = dm.GetRangeText(UiElement.Id, UiElement.BlockIndex, out _maxStringLength, out _minValue, out _maxValue);

				if (_minValue.HasValue && _maxValue.HasValue)
				{
					// An empty or inverted range is treated as no numeric range, so CheckRanges
					// skips both bounds.
					if(_minValue >= _maxValue)
					{
						_minValue = null;
						_maxValue = null;
					}
				}

				// A non-positive length limit means no limit.
				if (_maxStringLength <= 0)
				{
					_maxStringLength = null;
				}

				Tooltip = dm.GetTooltip(UiElement.Id);
				dm.GetFormattingAttributes(out isNumeric, out isPassword, UiElement.InputFormat);
				IsPassword = isPassword;
				IsNumericInput = isNumeric;
				EditIsVisible = true;
				ProgressIsVisible = false;
				// The backing fields are set directly so that no change notification is raised
				// while the page is still being built.
				_errorIsVisible = false;
				ProgressInformationTitle = dm.Dictionary.Text(TextIds.Roland_sId_151222_132541);
				_errorInformation = dm.Dictionary.Text(TextIds.Roland_sId_151222_132627);
				OkButtonText = dm.Dictionary.Text(TextIds.GELB);
				CancelButtonText = dm.Dictionary.Text(TextIds.BUTTON_NCAN);
				UploadRequired = false;
				ToolTipIsVisible = true;
				okCommand = new Command(OnOk);
				// Cancel also releases the wait in Run; isCanceled tells the two buttons apart.
				cancelCommand = new Command(() =>
				{
					isCanceled = true;
					waitForOk.Set();
				});

				_state = ActionState.Input;
			}

			// Input shows the edit form; Download, and Init if setup did not run, show the
			// progress page.
			if (_state == ActionState.Input)
			{
				return Model.Pages.PopupViewFactory.PopupViewType.textInput;
			}
			else
			{
				return Model.Pages.PopupViewFactory.PopupViewType.progress;
			}
		}

		/// <summary>
		/// Command for OK button press.
		/// </summary>
		public void OnOk()
		{
			waitForOk.Set();
		}

		/// <summary>
		/// Executes the wizard action.
		/// </summary>
		public override Task Run()
		{
			return Task.Run(() =>
			{
				if (_state == ActionState.Input)
				{
					// Blocks the worker thread until OK or Cancel signals. The UI thread is not
					// blocked.
					waitForOk.WaitOne();

					if (isCanceled)
					{
						IsFinished = true;
					}
					else
					{
						bool checkRangeResult = CheckRanges(Value);

						if (checkRangeResult)
						{
							UiElement.CurrentValue = Value;

							// Inside a wizard the value is only stored on the element; the device
							// write is left to the wizard.
							if (PageModel.IsExecutedInWizzard)
							{
								IsFinished = true;
							}
							else
							{
								_state = ActionState.Download;
							}
						}
						else
						{
							ErrorInformation = dm.Dictionary.Text(TextIds.Roland_sId_151222_132627);
							ErrorIsVisible = true;
							// Stays in Input so the popup shows the form again with the error for
							// another try.
							_state = ActionState.Input;
						}
					}
				}
				else
				{
					// This branch covers every state except Input, including Init.
					string downloadFunctionName = null;
					bool executionIsSuccess;

					if (UiElement.PageElementDefinition != null)
					{
						// A PostEditAction method on the element replaces the plain parameter
						// write with the named communication function.
						Runtime.DeviceDescription.ElementPropertyMethod method = UiElement.PageElementDefinition.PropertyList.GetItemByName("PostEditAction") as Runtime.DeviceDescription.ElementPropertyMethod;

						if (method != null)
						{
							downloadFunctionName = method.Function;
						}
					}

					if (downloadFunctionName == null)
					{
						executionIsSuccess = dm.WriteChangedDeviceParameter(UiElement.Id, UiElement.ReloadOfParameterAfterDownloadRequired);
					}
					else
					{
						executionIsSuccess = dm.ExecuteCommunicationFunction(downloadFunctionName, null, -1);
					}

					if (executionIsSuccess)
					{
						IsFinished = true;
					}
					else if (dm.IsConnected)
					{
						ErrorIsVisible = true;
						_state = ActionState.Input;
					}

					// Set on every download attempt, whether or not it succeeded.
					UploadRequired = UiElement.ReloadOfParameterAfterDownloadRequired;
        }
			});
		}
        #region Validations

        /// <summary>
        /// Checks the input to be valid.
        /// </summary>
        public void CheckValidity()
		{
			string newValue = Value;

			// The length check comes first and returns early, so an over-long value never gets to
			// the character check.
			if (_maxStringLength.HasValue && UiElement.InputFormat == Model.FormatValues.ASCII)
			{
				if (_maxStringLength > 0 && newValue.Length > _maxStringLength)
				{
					ErrorInformation = dm.Dictionary.Text(TextIds.Roland_sId_151222_132627);
					ErrorIsVisible = true;

					return;
				}
			}

			// Encoding.Unicode is UTF-16 little-endian, so each char gives a low byte and a high
			// byte. Dropping the zero bytes leaves exactly one byte per char only when every high
			// byte is zero and no char is U+0000, i.e. every char lies in U+0001..U+00FF.
			var truncated = Encoding.Unicode.GetBytes(newValue).Where(b => b != 0).ToList();

			// Equal counts mean every char fits in one byte, so any error shown earlier is
			// cleared. This also clears a visible error that came from an earlier range check.
			if (truncated.Count == newValue.Length)
			{
				if (ErrorIsVisible)
				{
					ErrorIsVisible = false;
				}
			}
			else
			{
				List<string> invalidChars = new List<string>();

				for (int i = 0; i < newValue.Length; i++)
				{
					string currentCharacter = newValue[i].ToString();
					byte[] currentCharacterBytes = Encoding.Unicode.GetBytes(currentCharacter);

					// The second byte of a UTF-16LE char is its high byte; a nonzero high byte
					// means the char is above U+00FF. Each offending char is listed once, in order
					// of first occurrence.
					if (currentCharacterBytes.Length > 1 && currentCharacterBytes[1] != 0 && !invalidChars.Contains(currentCharacter))
					{
						invalidChars.Add(currentCharacter);
					}
				}

				// Can stay empty when the mismatch comes only from U+0000 chars; then no error is
				// shown and ErrorIsVisible keeps its previous state.
				if (invalidChars.Count > 0)
				{
					StringBuilder sbChars = new StringBuilder();

					foreach (var invalidChar in invalidChars)
					{
						sbChars.Append("'" + invalidChar + "', ");
					}

					string charsText = sbChars.ToString();

					// Strips the trailing ", " after the last quoted char, e.g. "'€', 'ä', "
					// becomes "'€', 'ä'".
					if (charsText.Length > 2)
					{
						charsText = charsText.Substring(0, charsText.Length - 2);
					}

					ErrorInformation = String.Format(dm.Dictionary.Text(TextIds.FritschA_sId_210205_090322), charsText);
					ErrorIsVisible = true;
				}
			}
		}

		/// <summary>
		/// Checks if the new value is outside of the max. or min. value.
		/// </summary>
		/// <param name="newValue"></param>
		protected bool CheckRanges(string newValue)
		{
			bool isValid = true;

			if (UiElement.InputFormat == Model.FormatValues.Double || UiElement.InputFormat == Model.FormatValues.Float)
			{
				if (String.IsNullOrEmpty(newValue))
				{
					isValid = false;
				}
				else
				{
					// Only Double and Float formats are range-checked, and each bound is applied
					// only when present. An empty value always fails for these formats.
					try
					{
						double value = Runtime.DtmLibrary.DtmMethodsBase.DoubleParse(newValue);

						if (_maxValue.HasValue)
							isValid = (value <= _maxValue);

						if (_minValue.HasValue)
							isValid = isValid && (value >= _minValue);
					}
					catch (FormatException)
					{
						// Text that is no number fails too.
						isValid = false;
					}
				}
			}
			else
			{
				// Non-numeric formats are checked only for ASCII length, and only against a
				// positive limit.
				if (_maxStringLength.HasValue && UiElement.InputFormat == Model.FormatValues.ASCII)
				{
					if (_maxStringLength > 0 && newValue.Length > _maxStringLength)
					{
						isValid = false;
					}
				}
			}

			return isValid;
		}
		#endregion
	}
}

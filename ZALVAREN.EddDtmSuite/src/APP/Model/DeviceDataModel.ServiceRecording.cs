/*
 * Collects peak-indicator, diagnosis, comparison-echo and SIL-test values from the device
 * variables into a PeakIndicators object, and starts and stops a service recording that writes
 * backup, event log, peak indicator, trend, echo and impedance curve files. Start loads the
 * recording status from the key-value store, or builds a new one, then sets
 * ServiceRecordingManager.FolderName and FileNamePattern and runs each element the device function
 * set reports, in a fixed order. Stop needs that stored status and uses the folder and pattern
 * that Start set. It writes the closing files, unregisters the scheduler readers, clears the
 * status and synchronises the folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Helper;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.ServiceRecording;
using Zalvaren.App.Repository.Proxy.NormeBexService.Interfaces;
using Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
	public partial class DeviceDataModel : IDiagnosis
	{
		#region public Methodes
		/// <summary>
		/// Returns true once at least one min/max value, diagnosis value or SIL function test curve
		/// has been written. Time stamps and the comparison echo curve are written too, but they
		/// leave the result unchanged.
		/// </summary>
		public bool AddPeakIndicatorsAndComparisonEchoFromDeviceData(PeakIndicators peakIndicators)
		{
			bool result = false;

			DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
			// Index 0 and this model's ParameterList let property lookups below be evaluated
			// against the current device data.
			DtmMethodArgument arg = new DtmMethodArgument(DevData, Context, Dictionary, 0, ParameterList);
			UnitList unitList = func.GetUnitList(arg);

			CultureInfo info = CultureInfo.InvariantCulture;


			foreach (InstanceVariable instanceVariable in DevData.Variables)
			{
				Parameter parameter = arg.ParameterList.Items.GetItemByName(instanceVariable.ID);
				if (parameter == null)
				{
					continue;
				}

				// Only dynamic parameters are used, except that on ProTrac functions
				// PmtVoltageCalibration passes even when it is not dynamic.
				if (!(bool)parameter.GetPropertyValue("Dynamic", false, "", arg) && !((func is ProTracFunctions) && (parameter.Name == "PmtVoltageCalibration")))
				{
					continue;
				}

				string parameterName = parameter.Name;
				string upper = parameterName.ToUpper(info);
				PeakIndicator peakIndicator = null;
				DiagnosisIndicator diagnosisIndicator = null;

				// On P2, names are matched by a PEAK prefix and a MIN/MAX suffix. Every other
				// platform uses the underscore-separated form handled in the else branch.
				if (Context.Plattform == "P2")
				{
					if (upper.StartsWith("PEAK"))
					{
						string valueStr = instanceVariable.ValueStr;
						int format = (int)parameter.GetPropertyValue("FormatInfo", Context, DevData, null, "", 0, -1);
						int unit = (int)parameter.GetPropertyValue("UnitCode", Context, DevData, null, "", 0);

						// A unit code of 0 means none was given directly, so the textual unit name
						// is mapped to a number through the unit list.
						if (unit == 0)
						{
							string unitName = (string)parameter.GetPropertyValue("Unit", Context, DevData, null, "", 0, "");
							unit = unitList.UnitNo(unitName);
						}

						// Commas become dots so the stored value always uses a dot decimal
						// separator, whatever the device culture.
						valueStr = valueStr.Replace(',', '.');

						// Finds where MIN or MAX starts so the indicator key is the part before
						// it. For example, "PeakDistanceMinTime" gives idx 12 and the key
						// "PeakDistance", so min, max and both times share one indicator.
						int idx = Math.Max(upper.IndexOf("MIN"), upper.IndexOf("MAX"));

						if (idx > 0)
						{
							peakIndicator = peakIndicators.GetUserPeakIndicator(parameterName.Substring(0, idx));
						}
						else
						{
							peakIndicator = peakIndicators.GetUserPeakIndicator(parameterName);
						}
						Parameter parameter1 = ParameterList.Items.GetItemByName(parameterName);

						// A positive unit code on this model's own parameter overrides the unit
						// found above.
						int unitCode = (int)parameter1.GetPropertyValue("UnitCode", 0, "", arg);
						if (unitCode > 0)
							unit = unitCode;

						string labelId = (string)parameter1.GetPropertyValue("LabelId", "", "", arg);


						// The suffix checks do not overlap: a name ending in "MINTIME" does not
						// end in "MIN", so value and time go to separate fields.
						if (upper.EndsWith("MIN"))
						{
							peakIndicator.MinValue = valueStr;
							peakIndicator.Unit = unit;
							peakIndicator.Format = format;
							peakIndicator.MinLabelTextId = labelId;
							result = true;
						}
						if (upper.EndsWith("MAX"))
						{
							peakIndicator.MaxValue = valueStr;
							peakIndicator.Unit = unit;
							peakIndicator.Format = format;
							peakIndicator.MaxLabelTextId = labelId;
							result = true;
						}
						if (upper.EndsWith("MINTIME"))
						{
							// ProTrac values are first turned into a date string and parsed with
							// the current culture. Unless the parameter is marked UTC-Time, the
							// date is treated as local and converted to UTC, then stored as whole
							// seconds since 1970-01-01. If parsing fails, MinTime keeps its
							// previous value.
							if (func is ProTracFunctions)
							{
								string peakValTimeStr = (func as ProTracFunctions).PeakValTimeStr(valueStr);
								DateTime timeStamp;
								if (DateTime.TryParse(peakValTimeStr, out timeStamp))
								{
									if (!(bool)parameter.GetPropertyValue("UTC-Time", false))
									{
										timeStamp = timeStamp.ToUniversalTime();
									}
									peakIndicator.MinTime = (long)timeStamp.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
								}
							}
							else peakIndicator.MinTime = DtmMethodsBase.LongParse(valueStr);
						}
						if (upper.EndsWith("MAXTIME"))
						{
							if (func is ProTracFunctions)
							{
								string peakValTimeStr = (func as ProTracFunctions).PeakValTimeStr(valueStr);
								DateTime timeStamp;
								if (DateTime.TryParse(peakValTimeStr, out timeStamp))
								{
									if (!(bool)parameter.GetPropertyValue("UTC-Time", false))
									{
										timeStamp = timeStamp.ToUniversalTime();
									}
									peakIndicator.MaxTime = (long)timeStamp.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
								}
							}
							else peakIndicator.MaxTime = DtmMethodsBase.LongParse(valueStr);
						}
					}

					// Independently of the PEAK handling, ProTrac devices report these four named
					// parameters as diagnosis indicators, one each, keyed by the parameter name.
					if (func is ProTracFunctions)
					{
						switch (parameterName)
						{
							case "DeltaI":
							case "PmtVoltageCalibration":
							case "DecayCompensationFactor":
							case "StandardizationFactor":
								string valueStr = instanceVariable.ValueStr;
								int format = (int)parameter.GetPropertyValue("FormatInfo", Context, DevData, null, "", 0, -1);
								int unit = (int)parameter.GetPropertyValue("UnitCode", Context, DevData, null, "", 0);

								if (unit == 0)
								{
									string unitName = (string)parameter.GetPropertyValue("Unit", Context, DevData, null, "", 0, "");
									unit = unitList.UnitNo(unitName);
								}

								valueStr = valueStr.Replace(',', '.');
								diagnosisIndicator = peakIndicators.GetDiagnosisIndicators(parameterName);

								Parameter parameter1 = ParameterList.Items.GetItemByName(parameterName);

								int code = (int)parameter1.GetPropertyValue("UnitCode", 0, "", arg);
								if (code > 0)
									unit = code;

								string labelId = (string)parameter1.GetPropertyValue("LabelId", "", "", arg);



								diagnosisIndicator.Value = valueStr;
								diagnosisIndicator.Unit = unit;
								diagnosisIndicator.Format = format;
								diagnosisIndicator.LabelTextId = labelId;
								result = true;
								break;
						}
					}
				}
				else
				{
					// Non-P2 names have the form type_property. For example,
					// "ServiceMinMax1_MinValue" gives type "ServiceMinMax1" and property
					// "MinValue". Names without an underscore are skipped.
					string[] splittedParameterName = parameterName.Split('_');

					if (splittedParameterName.Length < 2)
					{
						continue;
					}

					string pIndicatorType = splittedParameterName[0];
					string pIndicatorTypeToUpper = pIndicatorType.ToUpper(info);

					string valueOrPropertyStr = splittedParameterName[1];
					string valueOrPropertyStrToUpper = valueOrPropertyStr.ToUpper(info);

					string valueStr = instanceVariable.ValueStr;
					int format = (int)parameter.GetPropertyValue("FormatInfo", Context, DevData, null, "", 0, -1);
					int unit = (int)parameter.GetPropertyValue("UnitCode", Context, DevData, null, "", 0);

					if (unit == 0)
					{
						string unitName = (string)parameter.GetPropertyValue("Unit", Context, DevData, null, "", 0, "");
						unit = unitList.UnitNo(unitName);
					}

					valueStr = valueStr.Replace(',', '.');


					// The type prefix decides whether a service or a user indicator is filled.
					// Unknown prefixes are skipped.
					if (pIndicatorTypeToUpper.StartsWith("SERVICEMINMAX"))
					{
						peakIndicator = peakIndicators.GetServicePeakIndicator(pIndicatorType);
					}
					else if (pIndicatorTypeToUpper.StartsWith("USERMINMAX"))
					{
						peakIndicator = peakIndicators.GetUserPeakIndicator(pIndicatorType);
					}
					else if (pIndicatorTypeToUpper.StartsWith("PEAK"))
					{
						// For PEAK types the indicator name comes from the property part with
						// "Time", "Min" and "Max" removed (case-sensitive). For example,
						// "DistanceMinTime" becomes "Distance".
						string peakIndicatorName = valueOrPropertyStr.Replace("Time", "").Replace("Min", "").Replace("Max", "");

						peakIndicator = peakIndicators.GetUserPeakIndicator(peakIndicatorName);
					}
					else
					{
						continue;
					}

					if (peakIndicator != null)
					{
						Parameter parameter1 = ParameterList.Items.GetItemByName(parameterName);

						int code = (int)parameter1.GetPropertyValue("UnitCode", 0, "", arg);
						if (code > 0)
							unit = code;

						string labelId = (string)parameter1.GetPropertyValue("LabelId", "", "", arg);

						// The time checks must come before the MIN/MAX checks, because
						// "MINVALUETIME" also starts with "MIN" and would otherwise be stored as a
						// value.
						if (valueOrPropertyStrToUpper.Equals("MINVALUETIME") || valueOrPropertyStrToUpper.StartsWith("TIMEMIN"))
						{
							// On P3, a local timestamp is converted to UTC unless the parameter is
							// marked UTC-Time. Any parse or conversion error is swallowed and the
							// raw string is parsed instead.
							try
							{
								if (func is P3Functions)
								{
									if (!(bool)parameter.GetPropertyValue("UTC-Time", false))
									{
										long timestamp = long.Parse(valueStr);
										valueStr = (func as P3Functions).SetLocalTimeToUTC(timestamp);
									}
								}
							}
							catch { }
							peakIndicator.MinTime = DtmMethodsBase.LongParse(valueStr);
						}
						else if (valueOrPropertyStrToUpper.Equals("MAXVALUETIME") || valueOrPropertyStrToUpper.StartsWith("TIMEMAX"))
						{
							try
							{
								if (func is P3Functions)
								{
									if (!(bool)parameter.GetPropertyValue("UTC-Time", false))
									{
										long timestamp = long.Parse(valueStr);
										valueStr = (func as P3Functions).SetLocalTimeToUTC(timestamp);
									}
								}
							}
							catch { }
							peakIndicator.MaxTime = DtmMethodsBase.LongParse(valueStr);
						}
						else if (valueOrPropertyStrToUpper.Equals("MINVALUE") || valueOrPropertyStrToUpper.StartsWith("MIN"))
						{
							peakIndicator.MinValue = valueStr;
							peakIndicator.Unit = unit;
							peakIndicator.Format = format;
							peakIndicator.MinLabelTextId = labelId;
							result = true;
						}
						else if (valueOrPropertyStrToUpper.Equals("MAXVALUE") || valueOrPropertyStrToUpper.StartsWith("MAX"))
						{
							peakIndicator.MaxValue = valueStr;
							peakIndicator.Unit = unit;
							peakIndicator.Format = format;
							peakIndicator.MaxLabelTextId = labelId;
							result = true;
						}
					}
				}
			}

			// Echo
			InstanceVariable echovar = DevData.GetVariable("ComparisonEchoCurve");
			// The variable holds "name#curve". The curve is stored only when that named curve is
			// still empty, so an existing curve is never overwritten. Any text after a second '#'
			// is ignored.
			if (!String.IsNullOrEmpty(echovar?.ValueStr))
			{
				string[] splittedNamedEcho = echovar.ValueStr.Split('#');
				if (splittedNamedEcho.Length >= 2)
				{
					string echName = splittedNamedEcho[0];
					ComparisonEchocurve curve = peakIndicators.GetComparisonEchocurve(echName);
					if (String.IsNullOrEmpty(curve.ComparisonEchoCurve))
					{
						curve.ComparisonEchoCurve = splittedNamedEcho[1];
					}
				}
			}

			// SIL-Function-Test current
			InstanceVariable sftvar = DevData.GetVariable("SilFunctionTestCurve");
			// The SIL function test curve is copied unchanged and counts as a written result.
			if (!String.IsNullOrEmpty(sftvar?.ValueStr))
			{
				peakIndicators.SilFunctionTestCurve = sftvar?.ValueStr;
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Service recording is offered only when the model is not running in simulation.
		/// </summary>
		public bool ServiceRecordingIsAvailable()
		{
			return !DeviceDataModel.IsSimulation;
		}

		/// <summary>
		/// Runs each recording element in turn. The first failing element restores the previous
		/// ProgressCallback and returns false, before the status is saved or marked initialized.
		/// </summary>
		public async Task<bool> StartServiceRecordingAsync(System.Threading.CancellationToken cancel, Action<string, int> progressCallback)
		{
			DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
			DtmMethodArgument arg = CreateDtmMethodArgument();

			ServiceRecordingElement[] serviceRecordingElements = func.ServiceRecordingGetElements(arg);

			bool success = false;



			// check for old service recording ID
			var currentSserviceRecording = Ioc.Current.GetInstance<IKeyValueStore>()
				.Load<ServiceRecordingStatus>(NormeBexConstants.User.ServiceRecordingStatus);

			// With no stored status, a new Id is built from the serial number, "_Service_" and the
			// local start time in yyyy-MM-dd_HH-mm-ss format. An existing status keeps its Id, and
			// so its folder.
			if (currentSserviceRecording == null)
			{
				DateTime timeStamp = DateTime.Now;
				string serialNumber = DevData.GetVariable("Serialnumber").ValueStr;

				// The ASCII serial number replaces the plain one whenever the device functions
				// report it as available.
				if (func.SerialnumberAsciiAvailable())
				{
					serialNumber = DevData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
				}

				currentSserviceRecording = new ServiceRecordingStatus()
				{
					Id = serialNumber + "_Service_" + timeStamp.ToString("yyyy-MM-dd_HH-mm-ss")
				};
			}
			else
			{
				// recording active. create new, restart, or do nothing
			}


			// create folder + set pattern-string
			ServiceRecordingManager.FolderName = Path.Combine(
				Ioc.Current.GetInstance<IDataSystemRepository>().ServiceRecordingsFolder, currentSserviceRecording.Id);

			if (!Directory.Exists(ServiceRecordingManager.FolderName))
				Directory.CreateDirectory(ServiceRecordingManager.FolderName);

			// The pattern is folder plus Id. Each element appends its own extension, and the peak
			// indicator files use "-1." at start and "-2." at stop.
			ServiceRecordingManager.FileNamePattern = Path.Combine(
				ServiceRecordingManager.FolderName, currentSserviceRecording.Id);


			// Store progress callback
			Action<ProgressInformation> progressCallbackBackup = ProgressCallback;

			// Model progress is forwarded to the caller's callback with the percent truncated to
			// int. Every exit path below puts the previous callback back.
			ProgressCallback = (p) =>
			{
				progressCallback?.Invoke(p.Title, (int)p.Percent);
			};

			if (serviceRecordingElements.Contains(ServiceRecordingElement.Backup))
			{
				progressCallback?.Invoke(Dictionary.Text("5400"), 0);   // CreateBackup
				success = await ServiceRecordingCreateBackup(ServiceRecordingManager.FileNamePattern + "." + TypeInfo.ExportFileExtension, cancel);
				// Change counters are updated whether or not the backup succeeded. Stop later
				// calls CheckParameterChanged to decide whether another backup is needed.
				UpdateParameterChangeCounters();
				if (!success)
				{
					ProgressCallback = progressCallbackBackup;
					return false;
				}
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.EventLog))
			{
				progressCallback?.Invoke(Dictionary.Text("Tobias_vdsID_13"), 0);  // EventLog	
				// The event log is read on the thread pool, and the caller's callback is passed
				// straight through for progress.
				success = await Task.Run(() => ServiceRecordingReadEventLog(ServiceRecordingManager.FileNamePattern + "." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.EventLog), progressCallback, cancel));
				if (!success)
				{
					ProgressCallback = progressCallbackBackup;
					return false;
				}
			}

			// Peak indicators are read on their own only when there is no trend. With a trend,
			// their file name is handed to the trend creation instead.
			if (serviceRecordingElements.Contains(ServiceRecordingElement.PeakIndicators) && !serviceRecordingElements.Contains(ServiceRecordingElement.Trend))
			{
				progressCallback?.Invoke(Dictionary.Text("Lena_sId_150707_083312"), 0);  // PeakIndicatorns
				success = ServiceRecordingReadPeakIndicators(ServiceRecordingManager.FileNamePattern + "-1." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.PeakIndicators));
				if (!success)
				{
					ProgressCallback = progressCallbackBackup;
					return false;
				}
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.Trend))
			{
				progressCallback?.Invoke(Dictionary.Text("kurt_sId_102"), 0); // Trend
				string peakIndicatorsFileName = null;
				if (serviceRecordingElements.Contains(ServiceRecordingElement.PeakIndicators))
				{
					peakIndicatorsFileName = ServiceRecordingManager.FileNamePattern + "-1." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.PeakIndicators);
				}

				success = ServiceRecordingCreateTrend(ServiceRecordingManager.FileNamePattern + "." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.Trend), peakIndicatorsFileName, cancel);
				if (!success)
				{
					ProgressCallback = progressCallbackBackup;
					return false;
				}
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.Echo))
			{
				// On P3 devices with echo curve storage, the comparison curve is read from the
				// device before the echo file is created.
				if (Context.Plattform == "P3" && (func as P3Functions).EchoCurveStorageAvailable(CreateDtmMethodArgument()))
				{
					progressCallback?.Invoke(Dictionary.Text("lena_sId_399"), 0); // echo-read
					VvoCommunication.ReadComparisonCurve(Context, DevData);
				}

				success = ServiceRecordingCreateEcho(ServiceRecordingManager.FileNamePattern + "." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.Echo), cancel);
				if (!success)
				{
					ProgressCallback = progressCallbackBackup;
					return false;
				}
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.ImpedanceCurve))
			{
				// impedance curve
				progressCallback?.Invoke("~ Impedanz Kurve ~", 0);
				success = ServiceRecordingReadImpedanceCurve(ServiceRecordingManager.FileNamePattern + "." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.ImpedanceCurve), cancel);
				if (!success)
				{
					ProgressCallback = progressCallbackBackup;
					return false;
				}
			}

			// The status is marked initialized and persisted only after every listed element has
			// succeeded. The active flag is then set on the device data.
			currentSserviceRecording.IsInitialized = true;
			Ioc.Current.GetInstance<IKeyValueStore>()
				.Save(NormeBexConstants.User.ServiceRecordingStatus, currentSserviceRecording);

			DevData.GetVariable("ServiceRecording_Active").ValueBool = true;

			ProgressCallback = progressCallbackBackup;

			return success;
		}

		/// <summary>
		/// Closes the recording that Start began. Failures are combined with &amp;=, but only a
		/// failed event log stops the method early. Backup success is assigned rather than
		/// combined.
		/// </summary>
		public async Task<bool> StopServiceRecordingAsync(System.Threading.CancellationToken cancel, Action<string, int> progressCallback)
		{
			DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
			DtmMethodArgument arg = CreateDtmMethodArgument();

			ServiceRecordingElement[] serviceRecordingElements = func.ServiceRecordingGetElements(arg);

			bool success = true;



			var currentSserviceRecording = Ioc.Current.GetInstance<IKeyValueStore>()
				.Load<ServiceRecordingStatus>(NormeBexConstants.User.ServiceRecordingStatus);

			// Without a stored status there is nothing to stop.
			if (currentSserviceRecording == null)
				return false;


			if (serviceRecordingElements.Contains(ServiceRecordingElement.Backup))
			{
				// A closing backup is made only when parameters changed after the counters were
				// last updated. Its result overwrites success.
				if (CheckParameterChanged())
				{
					progressCallback?.Invoke(Dictionary.Text("5400"), 0);   // CreateBackup
					success = await ServiceRecordingCreateBackup(ServiceRecordingManager.FileNamePattern + "." + TypeInfo.ExportFileExtension, cancel);
					UpdateParameterChangeCounters();
				}
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.EventLog))
			{
				progressCallback?.Invoke(Dictionary.Text("Tobias_vdsID_13"), 0);  // EventLog				
				success &= await Task.Run(() => ServiceRecordingReadEventLog(ServiceRecordingManager.FileNamePattern + "." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.EventLog), progressCallback, cancel));


				if (!success)
				{
					return false;
				}
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.PeakIndicators))
			{
				progressCallback?.Invoke(Dictionary.Text("Lena_sId_150707_083312"), 0);  // PeakIndicators
				// Writes the closing peak indicator file, the counterpart of the "-1." file
				// written at start.
				success &= ServiceRecordingReadPeakIndicators(ServiceRecordingManager.FileNamePattern + "-2." + func.ServiceRecordingGetFileExtension(arg, ServiceRecordingElement.PeakIndicators));
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.Trend))
			{
				progressCallback?.Invoke(Dictionary.Text("kurt_sId_102"), 0); // Trend
				Scheduler.UnRegisterServiceRecordingTrendReader(true); // "last read"
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.Echo))
			{
				// The echo file is closed and its result combined before the periodic echo reader
				// is unregistered.
				success &= ServiceRecordingManager.EchoManager.Close();
				Scheduler.UnRegisterServiceRecordingEchoReader(true); // "last read"
			}

			if (serviceRecordingElements.Contains(ServiceRecordingElement.ImpedanceCurve))
			{
				success &= ServiceRecordingManager.ImpedanceCurveManager.StopServiceRecord();
				Scheduler.UnRegisterServiceRecordingImpedancCurveReader(true); // "last read"
			}

			// The active flag and the stored status are cleared whatever the outcome, so the next
			// Start creates a new Id and folder.
			DevData.GetVariable("ServiceRecording_Active").ValueBool = false;
			Ioc.Current.GetInstance<IKeyValueStore>()
				.Save(NormeBexConstants.User.ServiceRecordingStatus, null);


			// synchronise files
			await Ioc.Current.GetInstance<IDocumentationService>().FetchFilesAsync(ServiceRecordingManager.FolderName);
			// Runs after the recording folder has been fetched by the documentation service.
			MyZalvarenCommunication.SynchroniseMyZalvaren();

			return success;
		}

		/// <summary>
		/// Pauses the scheduler while the backup is created and stored on a thread pool task, then
		/// resumes it. The backup is stored to the file only when creation succeeded, and the
		/// method returns true only for an InsertState.Success result.
		/// </summary>
		private async Task<bool> ServiceRecordingCreateBackup(string fileName, System.Threading.CancellationToken cancel)
		{
			bool success = false;
			await Task.Run(async () =>
			{
				Scheduler.Pause();
				success = CreateBackup(cancel);

				if (success)
				{
					InsertState insertState = await StoreBackupAsync(BackupType.ExportToFile, fileName);
					success = insertState == InsertState.Success;
				}
				Scheduler.Resume();
			});

			return success;
		}
		#endregion
	}
}

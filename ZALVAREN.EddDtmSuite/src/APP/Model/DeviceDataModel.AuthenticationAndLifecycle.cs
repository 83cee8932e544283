/*
 * Adds error-text lookup, authentication pass-through, device classification and app sleep/resume
 * handling to the device model. The error lookups search DeviceErrorCodesList for the first entry
 * with a matching code and return either its label ids or their texts resolved through Dictionary.
 * Each authentication call forwards to the shared _authentication object and discards any output
 * the caller does not ask for. OnSleep and OnResume move State among Ready, Reconnecting, Sleeping
 * and NotConnected, and drive the reconnect manager and scheduler; both skip everything but the
 * IsSleeping flag while BleConnectRunning is set. Import and peak-indicator setup read the same
 * DevData variables that the other members query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Repository.Proxy;
using Zalvaren.App.Logging;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.APP.ServiceInterface;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
    {
        #region diagnosis

        /// <summary>
        /// Returns the label ids of the reason texts for the first entry whose ErrorCode matches. A
        /// new empty list comes back when the code list is not loaded or no entry matches, so none
        /// of the four lookups returns null.
        /// </summary>
        public List<string> GetErrorReasonTextIds(int errorCode)
        {
            List<string> resultList = new List<string>();
            if (DeviceErrorCodesList != null)
            {
                var errorCodeItem = DeviceErrorCodesList.Items.FirstOrDefault(item => item.ErrorCode == errorCode);
                if (errorCodeItem != null)
                {
                    resultList = errorCodeItem.ReasonTexte.Select(item => item.LabelId).ToList();
                }
            }

            return resultList;
        }

        /// <summary>
        /// Same lookup as GetErrorReasonTextIds, but each label id is resolved through
        /// Dictionary.Text, so the list holds display text in the same order as the ids.
        /// </summary>
        public List<string> GetErrorReasonText(int errorCode)
        {
            List<string> resultList = new List<string>();
            if (DeviceErrorCodesList != null)
            {
                var errorCodeItem = DeviceErrorCodesList.Items.FirstOrDefault(item => item.ErrorCode == errorCode);
                if (errorCodeItem != null)
                {
                    resultList = errorCodeItem.ReasonTexte.Select(item => Dictionary.Text(item.LabelId)).ToList();
                }
            }

            return resultList;
        }

        /// <summary>
        /// Removal counterpart of GetErrorReasonTextIds: it reads RemovalTexte of the matching
        /// entry instead of ReasonTexte.
        /// </summary>
        public List<string> GetErrorRemovalTextIds(int errorCode)
        {
            List<string> resultList = new List<string>();
            if (DeviceErrorCodesList != null)
            {
                var errorCodeItem = DeviceErrorCodesList.Items.FirstOrDefault(item => item.ErrorCode == errorCode);
                if (errorCodeItem != null)
                {
                    resultList = errorCodeItem.RemovalTexte.Select(item => item.LabelId).ToList();
                }
            }

            return resultList;
        }

        /// <summary>
        /// Resolves the removal label ids of the matching entry through Dictionary.Text, keeping
        /// their order.
        /// </summary>
        public List<string> GetErrorRemovalText(int errorCode)
        {
            List<string> resultList = new List<string>();
            if (DeviceErrorCodesList != null)
            {
                var errorCodeItem = DeviceErrorCodesList.Items.FirstOrDefault(item => item.ErrorCode == errorCode);
                if (errorCodeItem != null)
                {
                    resultList = errorCodeItem.RemovalTexte.Select(item => Dictionary.Text(item.LabelId)).ToList();
                }
            }

            return resultList;
        }

        #endregion

        #region Authentification

        /// <summary>
        /// Forwards to the helper with the cancellation token moved to the front; the helper's
        /// extra out value is discarded.
        /// </summary>
        public bool AuthenticateDemo(byte[] randomNumber, byte[] hash, System.Threading.CancellationToken cancel, out AuthenticationResult result, VvoDevice device)
        {
            return _authentication.AuthenticateDemo(cancel, randomNumber, hash, out result, out var _, device);
        }

        /// <summary>
        /// Overload for callers that do not need the advertising decryption outcome; that value is
        /// dropped after the call.
        /// </summary>
        public bool Authenticate(uint pin, System.Threading.CancellationToken cancel, out AuthenticationResult result, out AuthenticationResultReason reason, int accessCodeFormatId, string serialnumber)
        {
            return _authentication.Authenticate(cancel, pin, out result, out reason, accessCodeFormatId, serialnumber, out var _);
        }

        public bool Authenticate(uint pin, System.Threading.CancellationToken cancel, out AuthenticationResult result, out AuthenticationResultReason reason, int accessCodeFormatId, string serialnumber, out bool advertisingDecryptionResult)
        {
            return _authentication.Authenticate(cancel, pin, out result, out reason, accessCodeFormatId, serialnumber, out advertisingDecryptionResult);
        }

        /// <summary>
        /// PUK variant; the helper's second out value is discarded, so callers get no reason code
        /// here.
        /// </summary>
        public bool AuthenticateWithPuk(string puk, System.Threading.CancellationToken cancel, out AuthenticationResult result, int accessCodeFormatId)
        {
            return _authentication.AuthenticateWithPuk(cancel, puk, out result, out var _, accessCodeFormatId);
        }

        /// <summary>
        /// Reads the wait time, whether authentication is required, and the access code format id
        /// through the helper's P3 method. The token comes last here but first in the helper call.
        /// </summary>
        public bool AuthenticateReadWaitTime(out long waitTime, out bool isRequired, System.Threading.CancellationToken cancel, out int accessCodeFormatId)
        {
            return _authentication.AuthenticateReadWaitTimeP3(cancel, out waitTime, out isRequired, out accessCodeFormatId);
        }

        public bool IsDeviceWithIntegratedBle
        {
            // Evaluated on every read against a newly created method argument, so the answer
            // follows the current context.
            get { return DtmMethodsBase.IsDeviceWithIntegratedBle(CreateDtmMethodArgument()); }
        }

        /// <summary>
        /// Defaults to true. Only platform P2, or P3 with function namespace P3Bar, P3 or P3FMCW,
        /// yields false; P3 with any other namespace stays true, as does any other platform.
        /// </summary>
        public bool IsDeviceWith6DigitPin
        {
            get
            {
                bool result = true;
                if (Context.Plattform == "P2")
                {
                    result = false;
                }
                else if (Context.Plattform == "P3")
                {
                    switch (Context.FunctionNameSpace)
                    {
                        case "P3Bar":
                        case "P3":
                        case "P3FMCW":
                            result = false;
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Uses the same conditions as IsDeviceWith6DigitPin with the results inverted: exactly the
        /// cases that report no six-digit PIN report an identical PIN here.
        /// </summary>
        public bool IsDeviceWithIdenticalPinForBleAndParameterProtection
        {
            get
            {
                bool result = false;
                if (Context.Plattform == "P2")
                {
                    result = true;
                }
                else if (Context.Plattform == "P3")
                {
                    switch (Context.FunctionNameSpace)
                    {
                        case "P3Bar":
                        case "P3":
                        case "P3FMCW":
                            result = true;
                            break;
                    }
                }

                return result;
            }
        }

        public string Serialnumber
        {
            get
            {
                // Starts from the Serialnumber variable and is replaced only when the ASCII
                // variable exists and holds a non-empty value; an empty ASCII value counts as
                // absent.
                string result = DevData.GetVariable("Serialnumber").ValueStr;
                InstanceVariable asciiSerialnumberVariable = DevData.GetVariable("SerialNumberAscii_SerialNumberAscii");
                if (asciiSerialnumberVariable != null && !string.IsNullOrEmpty(asciiSerialnumberVariable.ValueStr))
                {
                    result = asciiSerialnumberVariable.ValueStr;
                }
                return result;
            }
        }


        //static helper methods used to recognize specific devices by DtmId
        public static bool CheckIfDeviceIsSupported(VvoDevice device)
        {
            // Lookup is by exact DtmId key. On a miss, the rejected id and every supported id, one
            // per line, are written to the event log before false is returned.
            bool result = SupportedDeviceTypeList.ContainsKey(device.DtmId);
            if (!result)
            {
                IAppEventLogger logger = Ioc.Current.GetInstance<IAppEventLogger>();
                logger.Log($"Device type {device.DtmId} is not supported", "DeviceDataModel");
                logger.Log($"Supported DTM ids:\n{string.Join("\n", SupportedDeviceTypeList.Keys)}");
            }
            return result;
        }

        public void OnSleep()
        {
            // The flag is set before the BleConnectRunning check, so it changes even when the rest
            // of the sleep handling is skipped.
            IsSleeping = true;
            if (!BleConnectRunning)
            {
                // The stack is told the app sleeps only when communication is not meant to
                // continue during sleep and the stack is the concrete VvoStack type.
                if (!CommunicateInSleepState && VvoCommunication.VvoStack is VvoStack vvoStack)
                {
                    vvoStack.AppSleep();
                }

                // Only Ready and Reconnecting become Sleeping; other states such as NotConnected
                // are left alone, so OnResume later skips its reconnect work for them.
                if (State == States.Ready || State == States.Reconnecting)
                {
                    State = States.Sleeping;
                }

                // With DisconnectOnSleep the scheduler is terminated and the Bluetooth link
                // dropped, so OnResume must reinitialize the scheduler. Otherwise the scheduler is
                // only paused and later resumed.
                if (DisconnectOnSleep)
                {
                    _reconnectManager.OnSleep();
                    Scheduler.Terminate();
                    OnAppSleep?.Invoke();
                    _bluetoothAdapter.Disconnect("OnSleep");
                }
                else
                {
                    _reconnectManager.OnSleep();
                    Scheduler?.Pause();
                    OnAppSleep?.Invoke();
                }
            }
        }

        public void OnResume()
        {
            IsSleeping = false;
            if (!BleConnectRunning)
            {
                // Unlike OnSleep, the stack is resumed regardless of CommunicateInSleepState.
                if (VvoCommunication.VvoStack is VvoStack vvoStack)
                {
                    vvoStack.AppResume();
                }

                // Resume work runs only when OnSleep actually moved the model to Sleeping.
                if (State == States.Sleeping)
                {
                    _reconnectManager.OnResume();
                    int iteration;
                    // The iteration counter is bumped and captured under the manager's lock. If
                    // the counter is bumped again while Reconnect runs, the captured value no
                    // longer matches and this call's result is ignored.
                    lock (_reconnectManager)
                    {
                        _reconnectManager.ReconnectIteration++;
                        iteration = _reconnectManager.ReconnectIteration;
                    }

                    if (IsConnected)
                    {
                        State = States.Ready;
                    }
                    else
                    {
                        // Listeners are told the link is down before the reconnect attempt starts.
                        State = States.Reconnecting;
                        ConnectionStateChanged?.Invoke(false);
                        var reconnectResult = _reconnectManager.Reconnect();
                        // The outcome is applied only if no newer iteration started and nothing
                        // changed State meanwhile. For example, a captured 5 with the counter
                        // still at 5 and State Reconnecting applies it; a counter of 6 discards
                        // it.
                        if (iteration == _reconnectManager.ReconnectIteration && State == States.Reconnecting)
                        {
                            if (reconnectResult == ReconnectManager.ReconnectResult.ok)
                            {
                                ConnectionStateChanged?.Invoke(IsConnected);
                                State = IsConnected ? States.Ready : States.NotConnected;
                            }
                            else
                            {
                                // A failed reconnect takes the same path as a failed
                                // authentication: disconnect, NotConnected and the failure
                                // callback.
                                SendAuthenticationFailedSignal();
                            }
                        }
                    }

                    // Checked again because the reconnect may have connected. The scheduler is
                    // reinitialized after a terminate or resumed after a pause, matching the
                    // DisconnectOnSleep branch taken in OnSleep.
                    if (IsConnected)
                    {
                        if (DisconnectOnSleep)
                        {
                            Scheduler.Initialize(OnCommunicationSchedulerCancelled);
                        }
                        else
                        {
                            Scheduler.Resume();
                        }
                        Scheduler.IsConnected = true;
                    }
                    // Raised after every resume from Sleeping, whether or not the link came back.
                    OnAppResume?.Invoke();
                }
            }
        }

        public bool CheckP2ModificationDateUploadIsNeeded()
        {
            // True only for the listed device families when LastModificationDate exists and its
            // status is anything but Upload; a missing variable gives false.
            if (Context.Plattform == "P2" || IsDis82(Context.DeviceTypeId) || IsPlicsmobile2(Context.DeviceTypeId) || IsMetV2(Context.DeviceTypeId))
            {
                InstanceVariable localModificationDateVariable = DevData.GetVariable("LastModificationDate");
                if (localModificationDateVariable != null)
                {
                    if (localModificationDateVariable.Status != InstanceVariables.InstanceDataStatusTypes.Upload)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void OnAuthentification(bool success)
        {
            // A failed authentication maps to NotConnected rather than a separate failure state.
            State = success ? States.Authenticated : States.NotConnected;
        }

        public GenericWizard GetGenericWizzard(string wizzardId)
        {
            return WizardList.Items.GetItemByName(wizzardId);
        }

        public static bool IsPlicsmobile2(string dtmId)
        {
            return DtmMethodsBase.IsPlicsMobile2(dtmId);
        }

        public static bool IsMetV2(string dtmId)
        {
            return DeviceIdentification.DtmIdMetV2.Contains(dtmId);
        }

        public static bool IsDis82(string dtmId)
        {
            return DeviceIdentification.DtmIdDis82.Contains(dtmId);
        }

        /// <summary>
        /// Exact string comparison against three fixed ids; IsPoint24 matches only the last of
        /// them.
        /// </summary>
        public static bool IsPoint(string dtmId)
        {
            return dtmId == "1000010" || dtmId == "1000020" || dtmId == "1000024";
        }

        public static bool IsPoint24(string dtmId)
        {
            return dtmId == "1000024";
        }

        public static bool IsPuls6x(string dtmId)
        {
            return dtmId == "11260";
        }

        public static bool IsPuls42(string dtmId)
        {
            return dtmId == "10142";
        }

        public static bool IsMetV2WithHart(string dtmId)
        {
            return DeviceIdentification.DtmIdMetV2WithHart.Contains(dtmId);
        }

        public static bool IsProtrac(string dtmId)
        {
            // Parses the id into a ZalvarenSubDeviceId and tests its measuring type, unlike the
            // neighbouring checks, which compare ids directly or look them up in lists.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(dtmId);
            return zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac;
        }

        public void WriteCurrentAuraLocation(double latitude, double longitude, long timestamp)
        {
            VvoCommunication.WriteCurrentLocation(latitude, longitude, timestamp);
        }

        public void UpdateAdvertisingEncryptionData(string snr, byte[] aesKey, long counter)
        {
            // Key and counter are stored only when a key ring storage is attached, but the
            // callback is raised independently; each step is guarded against null on its own.
            KeyRingStorageInterface?.StoreAdvertisingKey(snr, aesKey);
            KeyRingStorageInterface?.StoreAdvertisingCounter(snr, counter);
            AdvertisingEncryptionDataCallback?.Invoke(snr, aesKey, counter);
        }

        public bool ResetMetV2Application()
        {
            // Runs the configuration post-edit step on a new method argument, then writes changed
            // parameters; the return value reflects only the write.
            MetV2Functions metV2 = new MetV2Functions();
            metV2.PostEditConfigurationMet8xx(CreateDtmMethodArgument());
            return WriteChangedDeviceParameter(true, null);
        }

        public bool ImportDeviceParameter(string xml, DtmMethodsBase.ImportMode mode, out DtmMethodsBase.ImportCheckItem[] importChecks)
        {
            bool result = false;
            // A null from DeSerialize skips everything and returns false with importChecks left
            // null.
            InstanceVariables deviceInstanceVariables = InstanceVariables.DeSerialize(xml);
            importChecks = null;

            if (deviceInstanceVariables != null)
            {
                DtmMethodArgument deviceArgument = CreateDtmMethodArgument();
                DtmMethodsBase.ImportDataOptions importOptions = new DtmMethodsBase.ImportDataOptions();

                DtmMethodsBase deviceFunctions = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
                DtmMethodsBase.ImportCheckItem[] checks = null;
                // Validation runs for every mode, so VaultFill and DeviceReplacement still report
                // check items on bad data, but otherwise return false without importing.
                bool correctData = deviceFunctions.CheckImportData(deviceArgument, mode, deviceInstanceVariables, ref checks);

                if (!correctData)
                {
                    // Check items reach the caller only on rejection; on success or an unsupported
                    // mode importChecks stays null.
                    importChecks = checks;
                    return false;
                }
                else
                {
                    List<string> importVariables = new List<string>();
                    switch (mode)
                    {
                        case DtmMethodsBase.ImportMode.DeviceScalingOnly:
                        case DtmMethodsBase.ImportMode.MenuResetOnly:
                            {
                                // Every parameter not marked NotImportable is collected by name;
                                // if none are collected, the import is skipped and false is
                                // returned.
                                foreach (Parameter parameter in deviceArgument.ParameterList.Items)
                                {
                                    if (parameter.ImportOption != Parameter.ImportableStates.NotImportable)
                                    {
                                        importVariables.Add(parameter.Name);
                                    }
                                }
                                result = importVariables.Count > 0;
                                if (result)
                                {
                                    importOptions.ImportModeSelection = mode;
                                    importOptions.ImportVariables = importVariables;
                                    importOptions.ImportTag = true;
                                    // The final result is the import's own outcome, so a failed
                                    // import still returns false after the checks passed.
                                    result = deviceFunctions.ImportData(deviceInstanceVariables, deviceArgument, importOptions);
                                }

                                break;
                            }

                        case DtmMethodsBase.ImportMode.VaultFill:
                        case DtmMethodsBase.ImportMode.DeviceReplacement:
                        default:
                            // These modes, and any unlisted one, pass validation but import
                            // nothing and return false.
                            break;
                    }
                }
            }
            return result;
        }

        public void SendAuthenticationFailedSignal()
        {
            Disconnect("SendAuthenticationFailedSignal");
            // State is set after Disconnect, so it ends as NotConnected whatever Disconnect itself
            // assigned.
            State = States.NotConnected;
            if (AuthenticationFailedCallback != null)
            {
                // The flag is set only when a callback is registered, so without one the model
                // disconnects silently and AuthenticationFailed keeps its previous value.
                AuthenticationFailed = true;
                AuthenticationFailedCallback();
            }
        }

        public bool InitializePeakIndicators(out PeakIndicators peakIndicators)
        {
            // The indicators are built first and assigned to the out parameter before any check,
            // so the caller receives them filled even when false is returned.
            PeakIndicators localPeakIndicators = new PeakIndicators { DeviceId = Context.DeviceTypeId, DtmVersion = Context.DtmVersion, DeviceTag = DevData.GetVariable("DeviceTag").ValueStr, DeviceName = DevData.GetVariable("DeviceName").ValueStr, Serialnumber = DevData.GetVariable("Serialnumber").ValueStr };
            // BackupDate is the UTC time in the invariant sortable pattern, so it does not vary
            // with the current culture.
            localPeakIndicators.BackupDate = DateTime.Now.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture);
            peakIndicators = localPeakIndicators;

            DtmMethodsBase deviceFunctions = DtmMethodsBase.GetFunctionsByNamespace(Context.FunctionNameSpace);
            // Devices without ASCII serial support copy the plain serial number, so
            // SerialnumberAscii is always filled.
            if (deviceFunctions.SerialnumberAsciiAvailable())
            {
                peakIndicators.SerialnumberAscii = DevData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            }
            else
            {
                peakIndicators.SerialnumberAscii = peakIndicators.Serialnumber;
            }
            // The return value says whether any peak variables exist: on P2 an id starting with
            // PEAK, elsewhere SERVICEMINMAX or USERMINMAX, with ids upper-cased first. For
            // example, a P3 device with only peak_max variables returns false.
            return DevData.Variables.Any(variable => Context.Plattform == "P2" ? variable.ID.ToUpper().StartsWith("PEAK") : (variable.ID.ToUpper().StartsWith("SERVICEMINMAX") || variable.ID.ToUpper().StartsWith("USERMINMAX")));
        }
        #endregion

    }
}

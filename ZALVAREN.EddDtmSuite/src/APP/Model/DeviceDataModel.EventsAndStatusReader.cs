using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.XPath;
using ZALVAREN.EddDtmSuite.APP.Model.Mock;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using KeyRingStorage = ZALVAREN.APP.ServiceInterface.KeyRingStorage;
using Xamarin.Essentials;
using System.Linq.Expressions;
using Xamarin.Forms;
using ExpressionType = System.Linq.Expressions.ExpressionType;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Command = System.Windows.Input.ICommand;
using static System.Net.WebRequestMethods;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Net.Http;
using System.Net.Http.Headers;
using Robotics.Mobile.Core.Bluetooth.LE;

#if android
#endif
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public partial class DeviceDataModel : IDiagnosis
    {
        #region Vvo Transactions

        private void AddVvoRangeTransaction(string name, VvoIndex[] index, VvoTransaction.VVODataTypes vVODataTypes, Transactions transactionList)
        {
            var transaction = new VvoTransaction()
            {
                Name = name,
                Escape = 0,
                Number = 35,
                IndexList = index,
                Content = new[]{ new TransactionContent()
                                    {
                                        ArrayLength = 0,
                                        DataType = vVODataTypes,
                                        ParameterName = name + "_Min"
                                    },
                                 new TransactionContent()
                                    {
                                        ArrayLength = 0,
                                        DataType = vVODataTypes,
                                        ParameterName =name + "_Max"
                                    },
                              }
            };
            transactionList.Items.Add(transaction);
        }

        private void AddVvo2Transaction(string name, int parameterNo, VvoIndex[] index, VvoTransaction.VVODataTypes vVODataTypes, Transactions transactionList, int arrayLength = 0)
        {
            var transaction = new VvoTransaction
            {
                Name = name,
                Escape = 1,
                Number = parameterNo,
                IndexList = index,
                Content = new[]{new TransactionContent()
                                {
                                    ArrayLength = arrayLength,
                                    DataType = vVODataTypes,
                                    ParameterName = name
                                }
                          }
            };
            transactionList.Items.Add(transaction);
        }

        #endregion Vvo Transactions

        #region cutting tool

        private void OnCommunicationSchedulerCancelled()
        {
            CancelCommunication();
        }

        #endregion cutting tool

        public bool IsPlicsLg()
        {
            switch (Context.DtmFamily)
            {
                case "PointG3":
                case "Bar1xG3":
                case "Fmcw-v2G3":
                case "MET-v2G1":
                case "AuraG3":
                case "IOT-TERMINALG1":
                    return true;
                default:
                    return false;
            }
        }

        #region on init

        private void SetKeyRingStorage(IKeyRingStorage keyRing, IApplicationSettings applicationSettings)
        {
            KeyRingStorageInterface = keyRing;
            applicationSettings = applicationSettings ?? keyRing as IApplicationSettings;
            ApplicationSettings = applicationSettings;
        }

        internal static void StorePinInKeyRingStorage(string serialnumber, string pin, bool deviceLocked)
        {
            var model = DeviceModel;
            // use static DeviceModel, maybe object of DeviceModel is already replaced by a new connection
            if (model != null && model.KeyRingStorageInterface != null)
            {
                model.KeyRingStorageInterface.StoreDefaultUserAuthorization(serialnumber, DeviceModel.FormatPin(pin, false));
                if (model.IsDeviceWithIdenticalPinForBleAndParameterProtection)
                {
                    model.KeyRingStorageInterface?.StoreBluetoothAuthentication(serialnumber, DeviceModel.FormatPin(pin, true));
                }
                model.KeyRingStorageInterface?.StoreParameterProtectionStatus(serialnumber,
                    deviceLocked ? KeyRingStorage.ParameterProtection.Locked : KeyRingStorage.ParameterProtection.Unlocked);
            }
        }

        #endregion on init

        #region events and sub methods

        private void OnConnectionStateChanged(bool isConnected)
        {
            if (!isConnected) // device was disconnected
            {
                Scheduler.IsConnected = IsConnected;
                if (State != States.Reconnecting)
                {
                    ConnectionStateChanged?.Invoke(isConnected);
                }
                switch (State)
                {
                    case States.Ready:
                        // avoid unstarted activity from webapi test cases
                        if (_activity != null)
                        {
                            State = States.Reconnecting;
                            Task.Run(() =>
                            {
                                int localReconnectIteration;
                                lock (_reconnectManager)
                                {
                                    localReconnectIteration = ++_reconnectManager.ReconnectIteration;
                                }
                                // can be deactivated by canceling connecting by user on progress page
                                _reconnectManager.NewBlePinUiRequest = NewBlePinUiRequestForReconnect;
                                var result = _reconnectManager.Reconnect();
                                _reconnectManager.NewBlePinUiRequest = null;
                                // avoid multiple usage of multiple reconnect instances if it is not stopped because a device was
                                // plugged off while reconnecting
                                if (localReconnectIteration == _reconnectManager.ReconnectIteration && State == States.Reconnecting)
                                {
                                    if (result == ReconnectManager.ReconnectResult.ok)
                                    {
                                        ConnectionStateChanged?.Invoke(IsConnected);
                                        State = IsConnected ? States.Ready : States.NotConnected;
                                    }
                                    else
                                    {
                                        SendAuthenticationFailedSignal();
                                    }
                                }
                                Scheduler.IsConnected = IsConnected;
                            });
                        }
                        break;
                    case States.NotConnected:
                    case States.Connecting:
                    case States.Authenticated:
                        State = States.NotConnected;
                        Scheduler.IsConnected = IsConnected;
                        break;
                }
            }
        }

        private (ReconnectManager.DeviceCheckResult result, long waitTimeInMS) DoDeviceCheckAndAuthenticationAfterReconnect(
            CancellationToken cancel, string sPin)
        {
            long waitTimeInMS = 0L;


            if (_authentication != null && !(_bluetoothAdapter is BluetoothAdapterMock))
            {
                var authResult = AuthenticationResult.Success;
                bool authenticationRequired;
                bool success = DeviceModel.AuthenticateReadWaitTime(out waitTimeInMS, out authenticationRequired, cancel, out int passwordFailDelayed);
                if (success && authenticationRequired)
                {
                    if (waitTimeInMS > 0)
                    {
                        return (ReconnectManager.DeviceCheckResult.failedAuthentication, waitTimeInMS);
                    }
                    uint pinValue;
                    try
                    {
                        if (!string.IsNullOrEmpty(sPin))
                        {
                            pinValue = uint.Parse(sPin);
                        }
                        else
                        {
                            pinValue = uint.Parse(KeyRingStorageInterface.ReadBluetoothAuthentication(DeviceSerialnumberForAuthentication).Pin);
                        }
                    }
                    catch (Exception e)
                    {
                        _bluetoothAdapter.Disconnect("DoDeviceCheckAndAuthenticationAfterReconnect parse pin failed " + e.Message);
                        return (ReconnectManager.DeviceCheckResult.failedAuthentication, waitTimeInMS);
                    }
                    uint calculatedPin = pinValue;
                    if (UsePinGeneratorForPlicscomPin && passwordFailDelayed == 0) // for PlicsCom
                    {
                        calculatedPin = Generate4DigitBlePin(pinValue);
                    }
                    success = _authentication.Authenticate(cancel, calculatedPin, out authResult, out AuthenticationResultReason resultDescription, passwordFailDelayed, DeviceSerialnumberForAuthentication, out bool _);
                }
                if (success) // authentication was successful or not required
                {
                    return (ReconnectManager.DeviceCheckResult.ok, waitTimeInMS);
                }
                else
                {
                    if (authResult == AuthenticationResult.WrongPin)
                    {
                        DeviceModel.AuthenticateReadWaitTime(out waitTimeInMS, out _, cancel, out _);
                        return (ReconnectManager.DeviceCheckResult.failedAuthentication, waitTimeInMS);
                    }
                    else
                    {
                        return (ReconnectManager.DeviceCheckResult.failedAuthentication, waitTimeInMS);
                    }
                }
            }
            else
            {
                return (ReconnectManager.DeviceCheckResult.failedAuthentication, waitTimeInMS);
            }
        }

        public string FormatPin(int value, bool isBluetoothPin)
        {
            // PlicsCom !isBluetoothPin
            // MET Bluetooth isBluetoothPin
            if (IsDeviceWith6DigitPin & isBluetoothPin)
            {
                return value.ToString("000000");
            }
            else
                return value.ToString("0000");
        }

        public string FormatPin(string value, bool isBluetoothPin)
        {
            if (int.TryParse(value, out var intPin))
            {
                return FormatPin(intPin, isBluetoothPin);
            }
            return value;
        }

        private byte GetVvoIndexFromVariableReference(string reference,
                                            int blockNo, string blockType)
        {
            if (string.IsNullOrEmpty(reference))
                return 0;

            var variable = DevData.GetVariable(reference);
            if (string.IsNullOrEmpty(blockType))
            {
                variable = DevData.GetVariable(reference);
            }
            else
            {
                variable = DevData.GetVariable(reference, blockType, blockNo);
            }

            if (variable == null)
                return 0;

            if (byte.TryParse(variable.ValueStr, out byte result))
                return result;
            return 0;
        }

        private VvoDataItem GetVvoItemFromVariable(string variableID, string blockType, int blockNo)
        {
            return GetDataItem(variableID, ParameterList, TransactionList, DevData, Context, blockNo, blockType);
        }

        public InstanceVariables CloneDeviceData()
        {
            return InstanceVariables.DeSerialize(DevData.Serialize());
        }

        public object ResolveFunction(ElementProperty attr, object defaultReturn, string blockType = "", int blockIndex = 0)
        {
            if (attr == null)
            {
                return defaultReturn;
            }
            else if (attr is ElementPropertyMethod)
            {
                var res = attr.GetValue(Context, DevData, Dictionary, blockType, blockIndex, ParameterList);
                // method in an endless loop and cancelled --> silent nothing
                if (res == null)
                    return defaultReturn;
                return res;
            }
            else if (attr is ElementPropertyReference)
            {
                return attr.GetValue(Context, DevData, Dictionary, "", 0, ParameterList);
            }
            else if (attr is ElementPropertyConst)
            {
                return attr.GetValue(null, null, null);
            }
            return null;
        }

        public static object ResolveAttributeValue(ElementProperty attr, object defaultReturn, DtmMethodArgument arg)
        {
            if (attr == null)
            {
                return defaultReturn;
            }
            else if (attr is ElementPropertyMethod)
            {
                object result = null;
                var method = attr as ElementPropertyMethod;
                if (method.Function.StartsWith("DeviceDataModel."))
                {
                    string methodname = method.Function.Substring("DeviceDataModel.".Length);
                    if (DeviceModel.MethodExists(methodname))
                    {
                        result = DeviceModel.ExecuteMethod(methodname);
                    }
                }
                else if (DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace).IsFunctionAvailable(method.Function))
                {
                    result = method.GetValue(arg);
                }
                else if (DeviceModel.MyZalvarenCommunication.MethodExists(method.Function))
                {
                    result = DeviceModel.MyZalvarenCommunication.ExecuteMethod(method.Function, new object[] { arg });
                }
                else if (DeviceModel.MethodExists(method.Function))
                {
                    result = DeviceModel.ExecuteMethod(method.Function);
                }
                if (result == null)
                {
                    // method does not exist, silent nothing
                    return defaultReturn;
                }
                return result;
            }
            else if (attr is ElementPropertyReference)
            {
                return attr.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList);
            }
            else if (attr is ElementPropertyConst)
            {
                if (attr.ReturnType == AttributeReturnTypes.tBool)
                {
                    var constValue = (attr as ElementPropertyConst).ConstValue;
                    if (constValue.ToUpperInvariant() == "FALSE")
                        return false;
                    if (constValue.ToUpperInvariant() == "TRUE")
                        return true;
                    if (constValue == "0")
                        return false;
                    if (constValue == "1")
                        return true;
                    return false;
                }
                if (attr.ReturnType == AttributeReturnTypes.tInt)
                {
                    var constValue = (attr as ElementPropertyConst).ConstValue;
                    if (int.TryParse(constValue, out int intValue))
                    {
                        return intValue;
                    }
                }
                if (attr.ReturnType == AttributeReturnTypes.tDouble)
                {
                    var constValue = (attr as ElementPropertyConst).ConstValue;
                    if (double.TryParse(constValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double doubleValue))
                    {
                        return doubleValue;
                    }
                }
                return (attr as ElementPropertyConst).ConstValue;
            }
            return null;
        }

        public bool MethodExists(string methodName)
        {
            var methods = this.GetType().GetRuntimeMethods();
            if (methods == null)
                throw new MissingMemberException("Method: " + methodName + "; Class: DeviceDataModel");
            return methods.Any(m => m.Name == methodName);
        }

        public bool ExecuteMethod(string methodName)
        {
            MethodInfo method = this.GetType().GetRuntimeMethods()
            .FirstOrDefault(m => m.Name == methodName);

            if (method == null)
                throw new MissingMemberException("Method: " + methodName + "; Class: DeviceDataModel");

            return (bool)method.Invoke(this, null);
        }

        public bool HasDynamicVariablesInUsedVariables(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Page page)
        {
            var result = false;
            var arg = CreateDtmMethodArgument();
            var usedVariables = page.UsedVariables.Select(u => u.Name).ToList();
            foreach (var name in usedVariables)
            {
                var param = ParameterList.Items.GetItemByName(name);
                if (param != null)
                {
                    if ((bool)param.GetPropertyValue("Dynamic", false))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        public void InitializeScheduler()
        {
            Scheduler.Initialize(OnCommunicationSchedulerCancelled);
            Scheduler.IsConnected = IsConnected;
        }

        public void GetStatusBarSettings(
            out MeasurementValueDescriptor[] measurementValuesList,
            out string selectedItemId)
        {
            lock (_lockObject)
            {
                if (_measurementValuesListCache == null)
                {
                    measurementValuesList = new MeasurementValueDescriptor[] { };
                    selectedItemId = null;
                }
                else
                {
                    measurementValuesList = _measurementValuesListCache.ToArray();
                    if (_statusReaderData.SelectedValue == null)
                        selectedItemId = null;
                    else
                    {
                        if (measurementValuesList.Contains(_statusReaderData.SelectedValue))
                            selectedItemId = _statusReaderData.SelectedValue.ID;
                        else
                            selectedItemId = null;
                    }
                }
            }
        }

        public void SetStatusBarSettings(string selectedItem)
        {
            lock (_lockObject)
            {
                if (_measurementValuesListCache != null)
                {
                    _statusReaderData.SelectedValue = _measurementValuesListCache.FirstOrDefault(
                        i => i.ID == selectedItem);
                }
                // store the selection in the background without blocking the UI thread
                Task.Run(() =>
                {
                    try
                    {
                        ApplicationSettings.SetSelectedPrimaryMeasurementValueId(GetSerialnumber(DevData, false), selectedItem);
                    }
                    catch  // should never happen, nevertheless, do not crash the app because of this
                    {
                        // silenty ignore error
                    }
                }
                );
            }
        }

        public void RegisterStatusReader(Action<DeviceStatus, MeasurementValue, bool> statusCallback)
        {
            _statusReaderData = new ReaderDataStatus();
            Scheduler.RegisterStatusReader(
                new CommunicationJob
                {
                    ExecuteJob = delegate (CancellationTokenSource c)
                    {
                        DeviceStatus status;
                        MeasurementValue value;
                        ServiceResult result = ServiceResult.Ok;
                        string selectedValueId = null;
                        if (c.IsCancellationRequested)
                        {
                            return;
                        }
                        bool invalidResult;
                        if (_measurementValuesListCache == null || _measurementValuesListCacheNeedsUpdate)
                        {
                            result = ReadMeasurementValuesList(out _, false);
                            if (c.IsCancellationRequested)
                            {
                                return;
                            }
                        }
                        lock (_lockObject)
                        {
                            if (_measurementValuesListCache != null)
                            {
                                if (_statusReaderData.SelectedValue == null)
                                {
                                    if (ApplicationSettings != null)
                                    {
                                        string defaultId = null;
                                        try
                                        {
                                            defaultId = ApplicationSettings.GetSelectedPrimaryMeasurementValueId(GetSerialnumber(DevData, false));
                                        }
                                        catch  // should never happen, nevertheless, do not crash the app because of this
                                        {
                                            // silenty ignore error
                                        }
                                        if (defaultId != null)
                                        {
                                            if (!_measurementValuesListCache.Any(v => v.ID == defaultId))
                                            {
                                                SetDefaultMeasurementValue();
                                            }
                                            else
                                                _statusReaderData.SelectedValue = _measurementValuesListCache.First(v => v.ID == defaultId);
                                        }
                                        else
                                        {
                                            SetDefaultMeasurementValue();
                                        }
                                    }
                                    else
                                    {
                                        SetDefaultMeasurementValue();
                                    }
                                }
                                else
                                {
                                    if (!_measurementValuesListCache.Any(v => v.ID == _statusReaderData.SelectedValue.ID))
                                    {
                                        SetDefaultMeasurementValue();
                                    }
                                }
                            }
                        }
                        if (_statusReaderData.SelectedValue != null)
                        {
                            selectedValueId = _statusReaderData.SelectedValue.ID;
                        }
                        if (!c.IsCancellationRequested)
                        {
                            result = ReadStatusbarInfo(selectedValueId, out status, out value, c.Token, out invalidResult);
                            if (!c.IsCancellationRequested)
                            {
                                statusCallback(status, value, invalidResult);
                            }
                        }
                    },
                    Id = "Status"
                }
                );
        }

        private void SetDefaultMeasurementValue()
        {
            if (IsMetV2(Context.DeviceTypeId))
            {
                _statusReaderData.SelectedValue = _measurementValuesListCache.FirstOrDefault(i => i.ID.Contains("FbMwLinProzAscii"));
                if (_statusReaderData.SelectedValue == null)
                {
                    _statusReaderData.SelectedValue = _measurementValuesListCache.FirstOrDefault();
                }
            }
            else
            {
                 _statusReaderData.SelectedValue = _measurementValuesListCache.FirstOrDefault();
            }
           
        }

        public void UnregisterStatusReader()
        {
            Scheduler?.UnRegisterStatusReader();
        }

        public bool ReadDeviceParameter(List<string> usedVariables)
        {
            return ReadDeviceParameter(usedVariables
                .Select(s => new VariableDefinition() { Id = s, BlockIndex = 0, BlockType = null }).ToList()
                );
        }

        #endregion

    }
}

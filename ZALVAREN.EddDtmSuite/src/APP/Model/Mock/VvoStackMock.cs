using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.Mock
{
    /// <summary>
    /// The stack of demo mode: the demo device addressed through the mock adapter answers each
    /// item from its VVO data, and writes change that data. Curve transfers, the SIL lock, order
    /// texts, the proTrac data collection and a PLICSMOBILE's provider scan and authorization are
    /// answered by their simulators.
    /// </summary>
    public class VvoStackMock : VvoStack
    {
        private static readonly HashSet<string> SilIds = new HashSet<string>
        {
            "Action_Parameterization_Action", "ActionParametrization", "VerificationRequestState_State",
            "VerificationTextCount_Count", "VerificationTextCountString_TextCount", "VerificationParameterID_ID",
            "VerificationName_VerificationName", "VerificationValue_VerificationValue", "ParameterizationState_SIL_Active",
            "ParameterizationState_State", "VerifyString_VerifyString", "SerialNumberString_SerialNumber",
            "VerificationRequest_Selection"
        };

        private static readonly HashSet<string> OrderTextIds = new HashSet<string>
        {
            "NameOrderTextPointer_TextPointer", "ValueOrderTextPointer_TextPointer", "PartialNameOrderText_Number",
            "PartialNameOrderText_OrderTextName", "PartialValueOrderText_Number", "PartialValueOrderText_OrderTextName"
        };

        private readonly object _lock = new object();
        private readonly Dictionary<SimuVvoDevice, SilMock> _silMocks = new Dictionary<SimuVvoDevice, SilMock>();
        private readonly Dictionary<SimuVvoDevice, IEchoCurveSimulator> _echoSimulators = new Dictionary<SimuVvoDevice, IEchoCurveSimulator>();
        private readonly Dictionary<SimuVvoDevice, ImpedanceCurveSimulator> _impedanceSimulators = new Dictionary<SimuVvoDevice, ImpedanceCurveSimulator>();
        private readonly OrderTextMock _orderTextMock = new OrderTextMock();
        private readonly Plicsmobile2Simulator _plicsmobile2Simulator = new Plicsmobile2Simulator();
        private ProtracLinSimulator _protracSimulatorInstance;

        /// <summary>
        /// Created at the first ProTrac table access, as it reads the application of the connected device.
        /// </summary>
        private ProtracLinSimulator _protracSimulator => _protracSimulatorInstance ?? (_protracSimulatorInstance = new ProtracLinSimulator());

        public override CommunicationActionStatus Read(IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, int? retryAttempts = null, Action<ProgressInformation> progressCallback = null)
        {
            return Communicate(false, items, subaddress, cancel, progressCallback);
        }

        public override CommunicationActionStatus Write(IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, Action<ProgressInformation> progressCallback = null)
        {
            return Communicate(true, items, subaddress, cancel, progressCallback);
        }

        /// <summary>
        /// The demo device at the subaddress of the connected demo Bluetooth device; null when
        /// none is connected or nothing sits at that address.
        /// </summary>
        public SimuVvoDevice GetAddressedDevice(byte[] subaddress)
        {
            return (BluetoothAdapter as BluetoothAdapterMock)?.ConnectedDevice?.GetDevice(subaddress);
        }

        private CommunicationActionStatus Communicate(bool write, IEnumerable<VvoDataItem> items, byte[] subaddress, CancellationToken cancel, Action<ProgressInformation> progressCallback)
        {
            var itemList = items.Where(i => i != null).ToList();
            var device = GetAddressedDevice(subaddress);
            if (device == null && !cancel.IsCancellationRequested && (subaddress == null || subaddress.Length == 0) && (BluetoothAdapter as BluetoothAdapterMock)?.ConnectedDevice != null)
            {
                // The PLICSCOM in front of the device answers at the empty subaddress: it
                // authenticates the user of the device, and holds none of the device's items.
                var front = ((BluetoothAdapterMock)BluetoothAdapter).ConnectedDevice.FrontDevice;
                lock (_lock)
                {
                    foreach (var item in itemList)
                    {
                        item.VvoStatus = 0;
                        if (item.Id.StartsWith("Authentication") && front.VvoData.ContainsKey("AuthenticationState.AuthenticationRequired"))
                            Authenticate(front, write, item);
                        else
                            item.VvoStatus = StatusUnknownParameter;
                    }
                }
                return CreateStatus(false, itemList);
            }
            if (device == null || cancel.IsCancellationRequested)
            {
                foreach (var item in itemList)
                    item.VvoStatus = StatusNoResponse;
                return CreateStatus(true, itemList);
            }

            lock (_lock)
            {
                foreach (var item in itemList)
                {
                    item.VvoStatus = 0;
                    if (write)
                        WriteItem(device, item);
                    else
                        ReadItem(device, item);
                }
            }
            (progressCallback ?? ProgressCallback)?.Invoke(new ProgressInformation(100));
            return CreateStatus(false, itemList);
        }

        private void ReadItem(SimuVvoDevice device, VvoDataItem item)
        {
            if (Simulate(device, false, item))
                return;
            if (SilIds.Contains(item.Id))
            {
                GetSilMock(device).Read(item);
                return;
            }
            if (OrderTextIds.Contains(item.Id))
            {
                _orderTextMock.Read(item);
                return;
            }
            if (ProtracLinSimulator.ParamList.Contains(item.Id))
            {
                _protracSimulator.Read(item);
                return;
            }

            object value;
            // A list in the data is an array parameter, read entry by entry by item number.
            if (device.VvoData.TryGetValue(Key(device, item), out value) && value is string[] entries)
                value = item.ItemNo < entries.Length ? entries[item.ItemNo] : null;
            if (value == null || !SetItemValue(item, value))
                item.VvoStatus = StatusUnknownParameter;
        }

        /// <summary>
        /// The authentication as the PLICSCOM runs it with the state and PIN in the device's data:
        /// the app's hash of the PIN (its four bytes) and its random number is hashed with the
        /// device's random number, and must match the hash the app sends.
        /// </summary>
        private void Authenticate(SimuVvoDevice device, bool write, VvoDataItem item)
        {
            if (!write && item.Id == "AuthenticationGetRandomNumber.RandomNumberDevice")
            {
                ((VvoDataItemByteArray)item).Value = RandomNumberGenerator.GetBytes(28);
                device.VvoData[item.Id] = ((VvoDataItemByteArray)item).Value;
            }
            else if (write && item.Id == "AuthenticationEvaluate.HashPinGui")
            {
                byte[] pinGui = SHA256.HashData(BitConverter.GetBytes(Convert.ToUInt32(device.VvoData["Pin"])).Concat((byte[])device.VvoData["AuthenticationInit.RandomNumberGui"]).ToArray());
                bool ok = SHA256.HashData(pinGui.Concat((byte[])device.VvoData["AuthenticationGetRandomNumber.RandomNumberDevice"]).ToArray()).SequenceEqual(((VvoDataItemByteArray)item).Value);
                device.VvoData["AuthenticationResult.AuthenticationResult"] = (int)(ok ? AuthenticationResult.Success : AuthenticationResult.WrongPin);
                device.VvoData["AuthenticationResult.Reason"] = (int)(ok ? AuthenticationResultReason.Without : AuthenticationResultReason.WrongPin);
            }
            else if (write)
                WriteItem(device, item);
            else
                ReadItem(device, item);
        }

        private void WriteItem(SimuVvoDevice device, VvoDataItem item)
        {
            if (Simulate(device, true, item))
                return;
            if (SilIds.Contains(item.Id))
            {
                GetSilMock(device).Write(item);
                return;
            }
            if (OrderTextIds.Contains(item.Id))
            {
                _orderTextMock.Write(item);
                return;
            }
            if (ProtracLinSimulator.ParamList.Contains(item.Id))
            {
                _protracSimulator.Write(item);
                return;
            }

            object value = GetItemValue(item);
            object existing;
            string key = Key(device, item);
            if (device.VvoData.TryGetValue(key, out existing) && existing != null && !(existing is byte[]) && !(value is byte[]))
            {
                // The stored type stays, since the simulators read the data back with it.
                try
                {
                    value = existing is string ? Convert.ToString(value, CultureInfo.InvariantCulture) : Convert.ChangeType(value, existing.GetType(), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    item.VvoStatus = StatusUnknownParameter;
                    return;
                }
            }
            device.VvoData[key] = value;
            if (item.Id == "FalseSignalFunctionSel" || item.Id == "FalseSignalFunctionDistance")
                RunFalseSignalCommand(device);
        }

        /// <summary>
        /// The false signal command with its distance, as the device runs it on its false signals:
        /// create (2) makes one up to the distance, extend (4) adds one from the last end up to
        /// it, delete (3) removes them all; other commands change nothing.
        /// </summary>
        private static void RunFalseSignalCommand(SimuVvoDevice device)
        {
            object command, distanceValue, table;
            if (!device.VvoData.TryGetValue("FalseSignalFunctionSel", out command) || !device.VvoData.TryGetValue("FalseSignalFunctionDistance", out distanceValue))
                return;
            // Taken with the three decimals the device keeps its false signals in, so that an extend
            // to the end it already holds adds none.
            double distance = Math.Round(Convert.ToDouble(distanceValue, CultureInfo.InvariantCulture), 3, MidpointRounding.AwayFromZero);
            device.VvoData.TryGetValue("FalseSignal", out table);
            var signals = (table as string == null ? null : FalseSignalsDataP3.DeSerialize((string)table))?.FalseSignalDataP3.Where(s => s != null).ToList()
                ?? new List<FalseSignalDataElementP3>();
            double end = signals.Select(s => s.End).DefaultIfEmpty(0).Max();
            switch (Convert.ToInt32(command, CultureInfo.InvariantCulture))
            {
                case (int)Communication.FalseEchosP3Puls.FalseSignalCmds.CreateFalseSignal:
                    signals.Clear();
                    signals.Add(new FalseSignalDataElementP3 { IdNr = 1, Begin = 0, End = distance });
                    break;
                case (int)Communication.FalseEchosP3Puls.FalseSignalCmds.ExtendFalseSignal:
                    if (distance > end)
                        signals.Add(new FalseSignalDataElementP3 { IdNr = signals.Count + 1, Begin = end, End = distance });
                    break;
                case (int)Communication.FalseEchosP3Puls.FalseSignalCmds.DeleteFalseSignal:
                    signals.Clear();
                    break;
                default:
                    return;
            }
            device.VvoData["FalseSignal"] = new FalseSignalsDataP3 { Status = FalseSignalsDataP3.CurveStates.valid, FalseSignalsCount = signals.Count, FalseSignalDataP3 = signals.ToArray() }.Serialize();
        }

        /// <summary>
        /// The key of an item's value: "id@n" holds the value of block n where the device's blocks
        /// differ, the id itself the value of every other block.
        /// </summary>
        private static string Key(SimuVvoDevice device, VvoDataItem item)
        {
            string blockKey = item.Id + "@" + item.BlockNo;
            return item.BlockNo > 0 && device.VvoData.ContainsKey(blockKey) ? blockKey : item.Id;
        }

        /// <summary>
        /// Curve transfers: echo curves by the platform of the device model, then impedance curves;
        /// a PLICSMOBILE's provider scan and authorization.
        /// </summary>
        private bool Simulate(SimuVvoDevice device, bool write, VvoDataItem item)
        {
            if (_plicsmobile2Simulator.Communicate(device, write, item))
                return true;
            IEchoCurveSimulator echo;
            // The platform is known once the description is loaded, after the first reads.
            bool p3 = DeviceModel?.Context?.Plattform == "P3";
            if (!_echoSimulators.TryGetValue(device, out echo) || echo is EchoCurveP3Simulator != p3)
            {
                if (p3)
                    echo = new EchoCurveP3Simulator { DeviceModel = DeviceModel };
                else
                    echo = new EchoCurveP2Simulator(device.DtmId ?? "") { DeviceModel = DeviceModel };
                _echoSimulators[device] = echo;
            }
            if (echo.Communicate(write, item))
                return true;

            ImpedanceCurveSimulator impedance;
            if (!_impedanceSimulators.TryGetValue(device, out impedance))
            {
                impedance = new ImpedanceCurveSimulator { DeviceModel = DeviceModel };
                _impedanceSimulators.Add(device, impedance);
            }
            return impedance.Communicate(write, item);
        }

        private SilMock GetSilMock(SimuVvoDevice device)
        {
            SilMock silMock;
            if (!_silMocks.TryGetValue(device, out silMock))
            {
                silMock = new SilMock(device);
                _silMocks.Add(device, silMock);
            }
            return silMock;
        }

        private static object GetItemValue(VvoDataItem item)
        {
            switch (item)
            {
                case VvoDataItemInt i: return i.Value;
                case VvoDataItemLong l: return l.Value;
                case VvoDataItemFloat f: return f.Value;
                case VvoDataItemString s: return s.Value;
                case VvoDataItemByteArray b: return b.Value?.ToArray();
                default: return null;
            }
        }

        /// <summary>
        /// False when the stored value does not fit the item's type.
        /// </summary>
        private static bool SetItemValue(VvoDataItem item, object value)
        {
            try
            {
                switch (item)
                {
                    case VvoDataItemInt i:
                        i.Value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                        return true;
                    case VvoDataItemLong l:
                        l.Value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                        return true;
                    case VvoDataItemFloat f:
                        f.Value = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                        return true;
                    case VvoDataItemString s:
                        s.Value = value is byte[] bytes ? Encoding.ASCII.GetString(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
                        return true;
                    case VvoDataItemByteArray b:
                        b.Value = value is byte[] data ? data.ToArray() : Encoding.ASCII.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
                        return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Parameters kept in device files are read like any other value of the demo device.
        /// </summary>
        public void ReadFileParameter(IEnumerable<VariableDefinition> variables, byte[] subaddress, InstanceVariables instanceVariables)
        {
            var device = GetAddressedDevice(subaddress);
            if (device == null || variables == null)
                return;
            lock (_lock)
            {
                foreach (var definition in variables)
                {
                    object value;
                    if (device.VvoData.TryGetValue(definition.Id, out value))
                        GetVariable(instanceVariables, definition)?.SetOnlineValue(value);
                }
            }
        }

        public void WriteFileParameter(IEnumerable<VariableDefinition> variables, byte[] subaddress, InstanceVariables instanceVariables)
        {
            var device = GetAddressedDevice(subaddress);
            if (device == null || variables == null)
                return;
            lock (_lock)
            {
                foreach (var definition in variables)
                {
                    var variable = GetVariable(instanceVariables, definition);
                    if (variable != null)
                        device.VvoData[definition.Id] = variable.ValueStr;
                }
            }
        }

        private static InstanceVariable GetVariable(InstanceVariables instanceVariables, VariableDefinition definition)
        {
            return string.IsNullOrEmpty(definition.BlockType)
                ? instanceVariables?.GetVariable(definition.Id)
                : instanceVariables?.GetVariable(definition.Id, definition.BlockType, definition.BlockIndex);
        }

        /// <summary>
        /// The measured values of a MET v2 device: every value of the demo device that the device
        /// data names.
        /// </summary>
        public void ReadDynamicValuesMetV2(InstanceVariables devData)
        {
            var device = GetAddressedDevice(new byte[0]) ?? GetAddressedDevice(new byte[1]);
            if (device == null || devData == null)
                return;
            lock (_lock)
            {
                foreach (var entry in device.VvoData)
                    devData.GetVariable(entry.Key)?.SetOnlineValue(entry.Value);
            }
        }

        /// <summary>
        /// Puts the lock state the app set into the demo device, so it reads back.
        /// </summary>
        public void SetSilLockState(int state)
        {
            var device = GetAddressedDevice(new byte[0]) ?? GetAddressedDevice(new byte[1]);
            if (device == null)
                return;
            lock (_lock)
            {
                string key = device.VvoData.ContainsKey("SilState") && !device.VvoData.ContainsKey("ParameterizationState_State")
                    ? "SilState"
                    : "ParameterizationState_State";
                object existing;
                device.VvoData[key] = device.VvoData.TryGetValue(key, out existing) && existing != null && !(existing is string)
                    ? Convert.ChangeType(state, existing.GetType(), CultureInfo.InvariantCulture)
                    : (object)state;
            }
        }
    }
}
